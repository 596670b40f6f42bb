/*
 * Handler signature for Gantt sheet row drawing, taking DrawGanttSheetRowEventArgs.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public delegate void DrawGanttSheetRowEventHandler(object sender, DrawGanttSheetRowEventArgs e);
}
