/*
 * Gantt row controller whose rows resolve to resources by row index, current row, or selection.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    using ILOG.Views.Gantt.Data;
    using ILOG.Views.Windows.Forms;

    public interface IResourceRowController : IGanttRowController, IRowController
    {
        IResource GetCurrentResource();
        IResource GetResourceAt(int rowIndex);
        IResource[] GetSelectedResources();
    }
}
