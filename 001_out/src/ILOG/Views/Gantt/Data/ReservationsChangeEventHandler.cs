/*
 * Handler signature for reservation change events, carrying ReservationsChangeEventArgs from the
 * sender.
 */
namespace ILOG.Views.Gantt.Data
{
    public delegate void ReservationsChangeEventHandler(object sender, ReservationsChangeEventArgs e);
}
