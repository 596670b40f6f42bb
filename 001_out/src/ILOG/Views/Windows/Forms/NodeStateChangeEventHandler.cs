/*
 * Handler signature for node state change events, taking NodeStateChangeEventArgs.
 */
namespace ILOG.Views.Windows.Forms
{
    public delegate void NodeStateChangeEventHandler(object sender, NodeStateChangeEventArgs e);
}
