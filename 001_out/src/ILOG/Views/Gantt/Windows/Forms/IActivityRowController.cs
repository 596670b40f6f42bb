/*
 * Gantt row controller whose rows resolve to activities by row index, current row, or selection.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    using ILOG.Views.Gantt.Data;
    using ILOG.Views.Windows.Forms;

    public interface IActivityRowController : IGanttRowController, IRowController
    {
        IActivity GetActivityAt(int rowIndex);
        IActivity GetCurrentActivity();
        IActivity[] GetSelectedActivities();
    }
}
