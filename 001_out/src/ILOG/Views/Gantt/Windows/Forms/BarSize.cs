/*
 * Bar sizes with explicit values that break declaration order, so (BarSize)5 is ThirdUp, not
 * HalfCenter, and a designer editor is named by string.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    using System.ComponentModel;
    using System.Drawing.Design;

    [Editor("ILOG.Views.Gantt.Windows.Forms.BarSizeEditor", typeof(UITypeEditor))]
    internal enum BarSize
    {
        None = 0,
        Normal = 1,
        ThirdDown = 6,
        ThirdUp = 5,
        HalfCenter = 4,
        HalfDown = 3,
        HalfUp = 2,
        ThirdCenter = 7
    }
}
