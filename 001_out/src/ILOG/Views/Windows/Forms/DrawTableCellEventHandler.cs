/*
 * Handler signature for table cell drawing, taking DrawTableCellEventArgs from the sender.
 */
namespace ILOG.Views.Windows.Forms
{
    public delegate void DrawTableCellEventHandler(object sender, DrawTableCellEventArgs e);
}
