/*
 * Maps a row within a TreeModelView to a group object; RowGroupChanged signals updates.
 */
namespace ILOG.Views.Windows.Forms
{
    using System;

    public interface IRowGroup
    {
        event EventHandler RowGroupChanged;

        object GetGroup(TreeModelView view, object row);
    }
}
