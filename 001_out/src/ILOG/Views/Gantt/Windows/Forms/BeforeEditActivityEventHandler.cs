/*
 * Handler signature for BeforeEditActivity events, taking BeforeEditActivityEventArgs from the
 * sender.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public delegate void BeforeEditActivityEventHandler(object sender, BeforeEditActivityEventArgs e);
}
