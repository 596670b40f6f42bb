using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace ILOG.Views.Internal.Drawing
{
    /// <summary>
    /// Drawing helpers shared by the controls.
    /// </summary>
    internal sealed class DrawUtil
    {
        /// <summary>
        /// Whether the controls draw their texts with GDI+ (Graphics.DrawString) rather than
        /// with GDI (TextRenderer) when their UseCompatibleTextRendering property is not set.
        /// </summary>
        internal static bool UseCompatibleTextRenderingDefault = false;

        private DrawUtil()
        {
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// Handles a WM_NCPAINT message of a control with a one pixel border: draws the
        /// border in the color of the text boxes of the current visual style.
        /// </summary>
        internal static void DrawFlatVisualStyleBorder(ref Message m)
        {
            Control control = Control.FromHandle(m.HWnd);
            IntPtr hdc = GetWindowDC(m.HWnd);
            if (control == null || hdc == IntPtr.Zero)
            {
                return;
            }
            try
            {
                using (Graphics g = Graphics.FromHdc(hdc))
                using (Pen pen = new Pen(VisualStyleInformation.TextControlBorder))
                {
                    g.DrawRectangle(pen, 0, 0, control.Width - 1, control.Height - 1);
                }
            }
            finally
            {
                ReleaseDC(m.HWnd, hdc);
            }
            m.Result = IntPtr.Zero;
        }

        /// <summary>
        /// Returns the length in pixels of one period of the dash pattern of a pen,
        /// or 0 for a solid pen.
        /// </summary>
        internal static int GetDashLength(Pen pen)
        {
            float length;
            switch (pen.DashStyle)
            {
                case DashStyle.Dash: length = 4; break;
                case DashStyle.Dot: length = 2; break;
                case DashStyle.DashDot: length = 6; break;
                case DashStyle.DashDotDot: length = 8; break;
                case DashStyle.Custom:
                    length = 0;
                    foreach (float f in pen.DashPattern)
                        length += f;
                    break;
                default: return 0;
            }
            return (int)Math.Round(length * Math.Max(1, pen.Width));
        }

        /// <summary>
        /// Returns the smallest integer rectangle that contains the given rectangle.
        /// </summary>
        internal static Rectangle CropRectangle(RectangleF rect)
        {
            int left = (int)Math.Floor(rect.Left);
            int top = (int)Math.Floor(rect.Top);
            return new Rectangle(left, top, (int)Math.Ceiling(rect.Right) - left, (int)Math.Ceiling(rect.Bottom) - top);
        }

        /// <summary>
        /// Converts a horizontal string alignment to the flags of TextRenderer.
        /// </summary>
        internal static TextFormatFlags ConvertTextAlignForGDI(StringAlignment alignment, bool rightToLeft)
        {
            switch (alignment)
            {
                case StringAlignment.Center:
                    return TextFormatFlags.HorizontalCenter;
                case StringAlignment.Far:
                    return rightToLeft ? TextFormatFlags.Left : TextFormatFlags.Right;
                default:
                    return rightToLeft ? TextFormatFlags.Right : TextFormatFlags.Left;
            }
        }

        /// <summary>
        /// Converts a vertical string alignment to the flags of TextRenderer.
        /// </summary>
        internal static TextFormatFlags ConvertTextPositionForGDI(StringAlignment alignment)
        {
            switch (alignment)
            {
                case StringAlignment.Center:
                    return TextFormatFlags.VerticalCenter;
                case StringAlignment.Far:
                    return TextFormatFlags.Bottom;
                default:
                    return TextFormatFlags.Top;
            }
        }
    }
}
