/*
 * Six grid line styles, None being zero and so the default.
 */
namespace ILOG.Views.Windows.Forms
{
    using System;

    [Serializable]
    public enum GridLineStyle
    {
        None,
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot
    }
}
