/*
 * Handler signature asking a reservation's z-order, via QueryReservationZOrderEventArgs.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public delegate void QueryReservationZOrderEventHandler(object sender, QueryReservationZOrderEventArgs e);
}
