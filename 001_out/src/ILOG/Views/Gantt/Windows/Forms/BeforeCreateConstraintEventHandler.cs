/*
 * Handler signature for BeforeCreateConstraint events, taking BeforeCreateConstraintEventArgs from
 * the sender.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public delegate void BeforeCreateConstraintEventHandler(object sender, BeforeCreateConstraintEventArgs e);
}
