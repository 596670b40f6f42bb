/*
 * Handler signature for tree model changes, taking TreeModelChangeEventArgs from the sender.
 */
namespace ILOG.Views.Windows.Forms
{
    public delegate void TreeModelChangeEventHandler(object sender, TreeModelChangeEventArgs e);
}
