/*
 * Tree of untyped object nodes, walked by parent, child index and child count, with leaf and
 * membership checks and TreeModelChanged notifications.
 */
namespace ILOG.Views.Windows.Forms
{
    public interface ITreeModel
    {
        event TreeModelChangeEventHandler TreeModelChanged;

        object GetChild(object node, int index);
        int GetChildCount(object node);
        bool IsLeaf(object node);
        object GetParent(object node);
        int GetIndexOfChild(object parent, object child);
        bool Contains(object node);
    }
}
