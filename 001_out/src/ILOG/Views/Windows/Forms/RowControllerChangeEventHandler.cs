/*
 * Handler signature for row controller changes, taking RowControllerChangeEventArgs from the
 * sender.
 */
namespace ILOG.Views.Windows.Forms
{
    public delegate void RowControllerChangeEventHandler(object sender, RowControllerChangeEventArgs e);
}
