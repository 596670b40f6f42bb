namespace ILOG.Views.Internal
{
    /// <summary>
    /// Win32 constants used by the controls.
    /// </summary>
    internal sealed class NativeMethods
    {
        /// <summary>Window style: thin-line border.</summary>
        public const int WS_BORDER = 0x00800000;

        /// <summary>Extended window style: sunken edge border.</summary>
        public const int WS_EX_CLIENTEDGE = 0x00000200;

        private NativeMethods()
        {
        }
    }
}
