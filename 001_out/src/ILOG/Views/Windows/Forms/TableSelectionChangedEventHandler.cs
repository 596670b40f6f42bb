/*
 * Handler signature for table selection changes, taking TableSelectionChangedEventArgs from the
 * sender.
 */
namespace ILOG.Views.Windows.Forms
{
    public delegate void TableSelectionChangedEventHandler(object sender, TableSelectionChangedEventArgs e);
}
