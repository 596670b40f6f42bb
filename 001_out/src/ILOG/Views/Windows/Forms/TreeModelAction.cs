/*
 * Five tree model change kinds; same names as ResourcesAction, but Move precedes PropertyChange.
 */
namespace ILOG.Views.Windows.Forms
{
    public enum TreeModelAction
    {
        Add,
        Delete,
        Move,
        PropertyChange,
        Reset
    }
}
