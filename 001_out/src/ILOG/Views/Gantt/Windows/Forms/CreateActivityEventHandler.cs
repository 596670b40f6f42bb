/*
 * Handler signature for create activity events, taking CreateActivityEventArgs from the sender.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public delegate void CreateActivityEventHandler(object sender, CreateActivityEventArgs e);
}
