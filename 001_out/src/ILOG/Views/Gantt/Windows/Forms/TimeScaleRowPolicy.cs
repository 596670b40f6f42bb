/*
 * Time scale row policies: Manual, or a fixed one, two or three rows.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    using System;

    [Serializable]
    public enum TimeScaleRowPolicy
    {
        Manual,
        OneRow,
        TwoRows,
        ThreeRows
    }
}
