/*
 * Five kinds of resource change; unlike ReservationsAction, it includes Move.
 */
namespace ILOG.Views.Gantt.Data
{
    public enum ResourcesAction
    {
        Add,
        Delete,
        PropertyChange,
        Move,
        Reset
    }
}
