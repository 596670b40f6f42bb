/*
 * Two calendar bar fills; Hatch is zero and so the default.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public enum CalendarBarFillStyle
    {
        Hatch,
        Solid
    }
}
