/*
 * Handler signature for time scale row drawing, taking DrawTimeScaleRowEventArgs.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public delegate void DrawTimeScaleRowEventHandler(object sender, DrawTimeScaleRowEventArgs e);
}
