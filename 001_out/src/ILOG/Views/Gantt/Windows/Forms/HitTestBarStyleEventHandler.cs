/*
 * Handler signature for bar style hit testing, taking HitTestBarStyleEventArgs.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public delegate void HitTestBarStyleEventHandler(object sender, HitTestBarStyleEventArgs e);
}
