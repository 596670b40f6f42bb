/*
 * Scroll bar visibility choices; Visible is zero and so the default.
 */
namespace ILOG.Views.Windows.Forms
{
    using System;

    [Serializable]
    public enum ScrollBarVisibility
    {
        Visible,
        Hidden,
        AsNeeded
    }
}
