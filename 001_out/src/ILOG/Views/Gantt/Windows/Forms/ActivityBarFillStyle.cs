/*
 * Four activity bar fills: hatch and three gradient kinds, marked Serializable.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    using System;

    [Serializable]
    public enum ActivityBarFillStyle
    {
        Hatch,
        HorizontalGradient,
        VerticalGradient,
        VerticalReliefGradient
    }
}
