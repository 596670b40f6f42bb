/*
 * Five kinds of table column change, ColumnsCleared being zero and default.
 */
namespace ILOG.Views.Windows.Forms
{
    public enum TableColumnsChangeAction
    {
        ColumnsCleared,
        ColumnsAdded,
        ColumnsRemoved,
        ColumnReplaced,
        ColumnMoved
    }
}
