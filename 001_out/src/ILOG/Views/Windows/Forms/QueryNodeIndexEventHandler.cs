/*
 * Handler signature for node index queries, taking QueryNodeIndexEventArgs from the sender.
 */
namespace ILOG.Views.Windows.Forms
{
    public delegate void QueryNodeIndexEventHandler(object sender, QueryNodeIndexEventArgs e);
}
