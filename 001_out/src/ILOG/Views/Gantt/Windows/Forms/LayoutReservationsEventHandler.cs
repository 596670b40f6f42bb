/*
 * Handler signature for reservation layout, taking LayoutReservationsEventArgs from the sender.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public delegate void LayoutReservationsEventHandler(object sender, LayoutReservationsEventArgs e);
}
