/*
 * Handler signature for row layout style events, taking RowLayoutStyleEventArgs.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public delegate void RowLayoutStyleEventHandler(object sender, RowLayoutStyleEventArgs e);
}
