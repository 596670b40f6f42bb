/*
 * Four kinds of reservation change: add, delete, property change, reset.
 */
namespace ILOG.Views.Gantt.Data
{
    public enum ReservationsAction
    {
        Add,
        Delete,
        PropertyChange,
        Reset
    }
}
