/*
 * Gantt row controller whose rows resolve to reservations by row index, current row, or the
 * selected rows.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    using ILOG.Views.Gantt.Data;
    using ILOG.Views.Windows.Forms;

    public interface IReservationRowController : IGanttRowController, IRowController
    {
        IReservation GetCurrentReservation();
        IReservation GetReservationAt(int rowIndex);
        IReservation[] GetSelectedReservations();
    }
}
