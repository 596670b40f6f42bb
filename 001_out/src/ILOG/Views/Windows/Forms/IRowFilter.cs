/*
 * Decides per row, within a TreeModelView, whether it passes; RowFilterChanged signals updates.
 */
namespace ILOG.Views.Windows.Forms
{
    using System;

    public interface IRowFilter
    {
        event EventHandler RowFilterChanged;

        bool FilterRow(TreeModelView view, object row);
    }
}
