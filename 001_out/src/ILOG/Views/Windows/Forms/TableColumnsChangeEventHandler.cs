/*
 * Handler signature for table column changes, taking TableColumnsChangeEventArgs from the sender.
 */
namespace ILOG.Views.Windows.Forms
{
    public delegate void TableColumnsChangeEventHandler(object sender, TableColumnsChangeEventArgs e);
}
