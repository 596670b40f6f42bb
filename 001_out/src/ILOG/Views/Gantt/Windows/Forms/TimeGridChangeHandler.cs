/*
 * Internal callback that receives only the changed TimeGrid, no sender or args.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    internal delegate void TimeGridChangeHandler(TimeGrid grid);
}
