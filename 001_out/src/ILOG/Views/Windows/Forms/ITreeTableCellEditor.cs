/*
 * Cell editor giving a TreeTable a WinForms Control for one cell's value, selection state, row and
 * column; stop and validate calls pair with events, and Value exposes the result.
 */
namespace ILOG.Views.Windows.Forms
{
    using System;
    using System.Windows.Forms;

    public interface ITreeTableCellEditor
    {
        event EventHandler EditingStopped;

        event EventHandler EditingValidated;

        Control GetEditorControl(TreeTable table, object value, bool isSelected, int row, int column);
        void StopEditing();
        void ValidateEditing();

        object Value { get; }
    }
}
