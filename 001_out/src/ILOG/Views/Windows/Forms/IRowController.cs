/*
 * Row-indexed view contract covering row heights and pixel positions, mapping rows to values and
 * back, the current and first visible rows, and a selection changed by index intervals or single
 * rows, with adjusting flags beside the first visible row and selection; every change is reported
 * through RowControllerChanged.
 */
namespace ILOG.Views.Windows.Forms
{
    public interface IRowController
    {
        event RowControllerChangeEventHandler RowControllerChanged;

        void AddSelectionInterval(int index0, int index1);
        void ClearSelection();
        bool IsSelected(int row);
        int[] GetSelection();
        int GetRowHeight(int row);
        int GetRowPosition(int row);
        object GetValueAt(int row);
        int IndexOfRow(object value);
        void RemoveSelectionInterval(int index0, int index1);
        void SetRowHeight(int row, int height);
        void SetRowHeights(int height);
        void SetSelected(int row, bool value);
        void SetSelectionInterval(int index0, int index1);

        int FirstVisibleRow { get; set; }
        bool FirstVisibleRowAdjusting { get; set; }
        int CurrentRow { get; set; }
        bool SelectionAdjusting { get; set; }
        int RowCount { get; }
    }
}
