namespace ILOG.Views.Internal
{
    /// <summary>
    /// Window messages handled by the controls.
    /// </summary>
    internal enum Msg
    {
        WM_CANCELMODE = 0x001F,
        WM_CONTEXTMENU = 0x007B
    }
}
