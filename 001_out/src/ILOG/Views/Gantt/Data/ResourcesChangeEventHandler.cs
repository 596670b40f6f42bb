/*
 * Handler signature for resource change events, carrying ResourcesChangeEventArgs from the sender.
 */
namespace ILOG.Views.Gantt.Data
{
    public delegate void ResourcesChangeEventHandler(object sender, ResourcesChangeEventArgs e);
}
