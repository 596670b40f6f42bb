/*
 * Handler signature for constraint link hit testing, taking HitTestConstraintLinkEventArgs.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public delegate void HitTestConstraintLinkEventHandler(object sender, HitTestConstraintLinkEventArgs e);
}
