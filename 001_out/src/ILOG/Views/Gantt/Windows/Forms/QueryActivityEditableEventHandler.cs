/*
 * Handler signature asking whether an activity is editable, via QueryActivityEditableEventArgs.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public delegate void QueryActivityEditableEventHandler(object sender, QueryActivityEditableEventArgs e);
}
