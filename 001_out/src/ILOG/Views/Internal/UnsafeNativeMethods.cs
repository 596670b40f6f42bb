namespace ILOG.Views.Internal
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Win32 functions used by the controls.
    /// </summary>
    internal sealed class UnsafeNativeMethods
    {
        private UnsafeNativeMethods()
        {
        }

        [DllImport("user32.dll", EntryPoint = "ScrollWindow")]
        private static extern bool ScrollWindowNative(IntPtr hWnd, int xAmount, int yAmount, ref RECT rect, ref RECT clipRect);

        /// <summary>
        /// Scrolls the content of a rectangle of a window. Where user32 does not provide the
        /// function (Mono), the rectangle is repainted instead, as when the window has no handle.
        /// </summary>
        public static bool ScrollWindow(IntPtr hWnd, int xAmount, int yAmount, ref RECT rect, ref RECT clipRect)
        {
            try
            {
                return ScrollWindowNative(hWnd, xAmount, yAmount, ref rect, ref clipRect);
            }
            catch (EntryPointNotFoundException)
            {
            }
            catch (DllNotFoundException)
            {
            }
            Control control = Control.FromHandle(hWnd);
            if (control != null)
                control.Invalidate(rect.ToRectangle());
            return false;
        }
    }
}
