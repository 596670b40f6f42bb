using System;
using System.Drawing;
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
    }
}
