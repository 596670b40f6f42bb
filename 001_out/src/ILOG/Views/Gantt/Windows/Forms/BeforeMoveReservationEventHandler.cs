/*
 * Handler signature for BeforeMoveReservation events, taking BeforeMoveReservationEventArgs from
 * the sender.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public delegate void BeforeMoveReservationEventHandler(object sender, BeforeMoveReservationEventArgs e);
}
