/*
 * Eight kinds of row controller change, from Scroll at zero through Reset.
 */
namespace ILOG.Views.Windows.Forms
{
    public enum RowControllerAction
    {
        Scroll,
        Add,
        Delete,
        Resize,
        CurrentRow,
        SelectionChanged,
        Change,
        Reset
    }
}
