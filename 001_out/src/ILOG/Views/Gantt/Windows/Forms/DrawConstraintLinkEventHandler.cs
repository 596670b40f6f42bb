/*
 * Handler signature for constraint link drawing, taking DrawConstraintLinkEventArgs.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public delegate void DrawConstraintLinkEventHandler(object sender, DrawConstraintLinkEventArgs e);
}
