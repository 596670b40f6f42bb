/*
 * Handler signature for custom bar style drawing, taking DrawBarStyleEventArgs.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public delegate void DrawBarStyleEventHandler(object sender, DrawBarStyleEventArgs e);
}
