using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace ILOG.Views.Windows.Forms
{
    /// <summary>
    /// Displays a table of data.
    /// </summary>
    public partial class TreeTable : Control, IRowController, ISupportInitialize
    {
        // Editors created from the TreeTableEditor attributes, by editor type name.
        private Hashtable _attributeEditors = new Hashtable();

        //-------------------Behavior

        /// <summary>
        /// Gets or sets whether several rows can be selected.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether several rows can be selected.")]
        [DefaultValue(true)]
        public bool MultiSelect
        {
            get { return GetFlag(FlagMultiSelect); }
            set
            {
                if (MultiSelect != value)
                {
                    SetFlag(FlagMultiSelect, value);
                    OnMultiSelectChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the MultiSelect property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the MultiSelect property is changed on the control.")]
        public event EventHandler MultiSelectChanged
        {
            add { Events.AddHandler(EventMultiSelectChanged, value); }
            remove { Events.RemoveHandler(EventMultiSelectChanged, value); }
        }

        /// <summary>
        /// Raises the <see cref="MultiSelectChanged"/> event.
        /// </summary>
        protected virtual void OnMultiSelectChanged(EventArgs e)
        {
            FireEvent(EventMultiSelectChanged, e);
        }

        /// <summary>
        /// Gets or sets whether the user can resize the columns by dragging the
        /// borders of their headers.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether the user can resize columns.")]
        [DefaultValue(true)]
        public bool CanResizeColumns
        {
            get { return GetFlag(FlagCanResizeColumn); }
            set
            {
                if (CanResizeColumns != value)
                {
                    SetFlag(FlagCanResizeColumn, value);
                    OnCanResizeColumnsChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the CanResizeColumns property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the CanResizeColumns property is changed on the control.")]
        public event EventHandler CanResizeColumnsChanged
        {
            add { Events.AddHandler(EventCanResizeColumnsChanged, value); }
            remove { Events.RemoveHandler(EventCanResizeColumnsChanged, value); }
        }

        /// <summary>
        /// Raises the <see cref="CanResizeColumnsChanged"/> event.
        /// </summary>
        protected virtual void OnCanResizeColumnsChanged(EventArgs e)
        {
            FireEvent(EventCanResizeColumnsChanged, e);
        }

        /// <summary>
        /// Gets or sets whether the user can resize the rows by dragging the
        /// borders of their headers.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether the user can resize rows.")]
        [DefaultValue(true)]
        public bool CanResizeRows
        {
            get { return GetFlag(FlagCanResizeRow); }
            set
            {
                if (CanResizeRows != value)
                {
                    SetFlag(FlagCanResizeRow, value);
                    OnCanResizeRowsChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the CanResizeRows property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the CanResizeRows property is changed on the control.")]
        public event EventHandler CanResizeRowsChanged
        {
            add { Events.AddHandler(EventCanResizeRowsChanged, value); }
            remove { Events.RemoveHandler(EventCanResizeRowsChanged, value); }
        }

        /// <summary>
        /// Raises the <see cref="CanResizeRowsChanged"/> event.
        /// </summary>
        protected virtual void OnCanResizeRowsChanged(EventArgs e)
        {
            FireEvent(EventCanResizeRowsChanged, e);
        }

        /// <summary>
        /// Gets or sets whether the user can move the columns by dragging their headers.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether the user can move columns.")]
        [DefaultValue(true)]
        public bool CanMoveColumns
        {
            get { return GetFlag(FlagCanMoveColumn); }
            set
            {
                if (CanMoveColumns != value)
                {
                    SetFlag(FlagCanMoveColumn, value);
                    OnCanMoveColumnsChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the CanMoveColumns property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the CanMoveColumns property is changed on the control.")]
        public event EventHandler CanMoveColumnsChanged
        {
            add { Events.AddHandler(EventCanMoveColumnsChanged, value); }
            remove { Events.RemoveHandler(EventCanMoveColumnsChanged, value); }
        }

        /// <summary>
        /// Raises the <see cref="CanMoveColumnsChanged"/> event.
        /// </summary>
        protected virtual void OnCanMoveColumnsChanged(EventArgs e)
        {
            FireEvent(EventCanMoveColumnsChanged, e);
        }

        /// <summary>
        /// Gets or sets whether the cells of the table cannot be edited.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether the cells of the table cannot be edited.")]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return GetFlag(FlagReadOnly); }
            set
            {
                if (ReadOnly != value)
                {
                    SetFlag(FlagReadOnly, value);
                    if (value)
                        StopEditing();
                    OnReadOnlyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the ReadOnly property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the ReadOnly property is changed on the control.")]
        public event EventHandler ReadOnlyChanged
        {
            add { Events.AddHandler(EventReadOnlyChanged, value); }
            remove { Events.RemoveHandler(EventReadOnlyChanged, value); }
        }

        /// <summary>
        /// Raises the <see cref="ReadOnlyChanged"/> event.
        /// </summary>
        protected virtual void OnReadOnlyChanged(EventArgs e)
        {
            FireEvent(EventReadOnlyChanged, e);
        }

        //-------------------Editing

        /// <summary>
        /// Occurs when the value edited in a cell has been set on the node of the row.
        /// </summary>
        [Category("Behavior")]
        [Description("Occurs when the value edited in a cell has been validated.")]
        public event EventHandler EditingValidated
        {
            add { Events.AddHandler(EventEditingValidated, value); }
            remove { Events.RemoveHandler(EventEditingValidated, value); }
        }

        /// <summary>
        /// Raises the <see cref="EditingValidated"/> event.
        /// </summary>
        protected virtual void OnEditingValidated(EventArgs e)
        {
            FireEvent(EventEditingValidated, e);
        }

        /// <summary>
        /// Returns whether a cell can be edited: the table is not read-only and the
        /// column can edit the node of the row.
        /// </summary>
        public virtual bool CanEditCell(int row, int column)
        {
            if (ReadOnly || row < 0 || row >= RowCount || column < 0 || column >= Columns.Count)
                return false;
            return Columns[column].IsRowEditable(row);
        }

        /// <summary>
        /// Edits a cell: validates the cell being edited, then shows the control of
        /// the cell editor of the column over the cell.
        /// </summary>
        /// <param name="row">The row of the cell.</param>
        /// <param name="column">The column of the cell.</param>
        /// <param name="e">The event that starts the editing, passed to the
        /// <see cref="BeginEdit"/> handlers; can be null.</param>
        /// <returns>true if the cell is being edited.</returns>
        /// <exception cref="TreeTableValidationException">The value of the cell being
        /// edited is refused.</exception>
        public bool EditCell(int row, int column, EventArgs e)
        {
            if (IsEditing())
            {
                if (EditingRow == row && EditingColumn == column)
                    return true;
                InternalValidateEditing();
            }
            if (!CanEditCell(row, column))
                return false;
            StopTreeEditTimer();
            TableColumn col = Columns[column];
            ITreeTableCellEditor editor = GetCellEditor(col);
            if (editor == null)
                return false;
            EnsureVisible(row, column);
            Control control = editor.GetEditorControl(this, col.GetColumnValueAtRow(row), IsSelected(row), row, column);
            if (control == null)
                return false;
            CellEditor = editor;
            SetEditingCell(row, column);
            _editorComp = control;
            editor.EditingValidated += new EventHandler(EditorValidated);
            editor.EditingStopped += new EventHandler(EditorStopped);
            if (control.Parent != this)
                Controls.Add(control);
            PlaceEditControl();
            control.Visible = true;
            control.BringToFront();
            control.Focus();
            InvalidateCell(row, column);
            OnBeginEdit(e != null ? e : EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Stops editing the cell being edited without validating its value.
        /// </summary>
        public void StopEditing()
        {
            ITreeTableCellEditor editor = CellEditor;
            if (editor == null)
                return;
            int row = EditingRow;
            int column = EditingColumn;
            Control control = _editorComp;
            bool focused = control != null && control.ContainsFocus;
            CellEditor = null;
            SetEditingCell(-1, -1);
            _editorComp = null;
            editor.EditingValidated -= new EventHandler(EditorValidated);
            editor.EditingStopped -= new EventHandler(EditorStopped);
            editor.StopEditing();
            if (control != null)
            {
                control.Visible = false;
                Controls.Remove(control);
            }
            if (focused)
                Focus();
            if (row < RowCount && column < Columns.Count)
                InvalidateCell(row, column);
            OnEndEdit(EventArgs.Empty);
        }

        /// <summary>
        /// Validates the cell being edited, which sets the edited value on the node of
        /// the row, and stops the editing.
        /// </summary>
        /// <exception cref="TreeTableValidationException">The editor or the node refuses
        /// the value; the cell is still being edited.</exception>
        internal void InternalValidateEditing()
        {
            if (!IsEditing())
                return;
            try
            {
                CellEditor.ValidateEditing();
            }
            catch (Exception e)
            {
                throw new TreeTableValidationException(e.Message, e);
            }
            StopEditing();
        }

        private ITreeTableCellEditor GetCellEditor(TableColumn column)
        {
            if (column.CellEditor != null)
                return column.CellEditor;
            PropertyDescriptor pd = column.PropertyDescriptor;
            if (pd != null)
            {
                TreeTableEditorAttribute attribute =
                    (TreeTableEditorAttribute)pd.Attributes[typeof(TreeTableEditorAttribute)];
                if (attribute != null)
                {
                    ITreeTableCellEditor editor = (ITreeTableCellEditor)_attributeEditors[attribute.TypeName];
                    if (editor == null)
                    {
                        editor = attribute.CreateEditor();
                        if (editor != null)
                            _attributeEditors[attribute.TypeName] = editor;
                    }
                    if (editor != null)
                        return editor;
                }
                if (pd.PropertyType == typeof(TimeSpan))
                {
                    if (_defaultTimeSpanEditor == null)
                        _defaultTimeSpanEditor = new DefaultTreeTableCellEditor();
                    return _defaultTimeSpanEditor;
                }
            }
            if (_defaultEditor == null)
                _defaultEditor = new DefaultTreeTableCellEditor();
            return _defaultEditor;
        }

        private void PlaceEditControl()
        {
            if (_editorComp != null && IsEditing())
                _editorComp.Bounds = GetCellBounds(EditingRow, EditingColumn);
        }

        private void EditorValidated(object sender, EventArgs e)
        {
            if (sender != CellEditor)
                return;
            TableColumn column = Columns[EditingColumn];
            object value = CellEditor.Value;
            _settingValueWithEditor = true;
            try
            {
                if (!Equals(column.GetColumnValueAtRow(EditingRow), value))
                    column.SetColumnValueAtRow(EditingRow, value);
            }
            finally
            {
                _settingValueWithEditor = false;
            }
            OnEditingValidated(EventArgs.Empty);
        }

        private void EditorStopped(object sender, EventArgs e)
        {
            if (sender != CellEditor)
                return;
            int row = EditingRow;
            int column = EditingColumn;
            StopEditing();
            KeyEventArgs ke = e as KeyEventArgs;
            if (_editingNavigation && ke != null && ke.KeyCode == Keys.Return && row + 1 < RowCount)
            {
                SetCurrentCell(row + 1, column);
                SetSelectionInterval(row + 1, row + 1);
                EnsureRowVisible(row + 1);
            }
        }

        private void StartTreeEditTimer(int row, int column)
        {
            StopTreeEditTimer();
            EditTreeTimer timer = new EditTreeTimer(this, row, column);
            timer.Interval = SystemInformation.DoubleClickTime;
            _editTimer = timer;
            timer.Start();
        }

        private void StopTreeEditTimer()
        {
            if (_editTimer != null)
            {
                _editTimer.Stop();
                _editTimer.Dispose();
                _editTimer = null;
            }
        }

        //-------------------Column moving and resizing

        private void ColumnResizeDown(MouseEventArgs e, int column)
        {
            SetFlag(FlagResizingColumn, true);
            _resizedColumn = column;
            _resizeColumnPos = e.X;
            ColumnResizeDrawLine();
        }

        private void ColumnMoveDown(MouseEventArgs e, int column)
        {
            SetFlag(FlagMovingColumn, true);
            _movedColumn = column;
            _destinationColumnIndex = column;
            _initialMoveColumnPos = e.X;
            _movedColumnPos = e.X;
            InvalidateColumnHeaders();
        }

        private void ColumnMovingMove(MouseEventArgs e)
        {
            _movedColumnPos = e.X;
            int count = Columns.Count;
            int destination = count;
            for (int i = 0; i < count; i++)
            {
                Rectangle bounds = GetColumnBounds(i);
                int middle = bounds.X + bounds.Width / 2;
                if (IsRightToLeft() ? e.X > middle : e.X < middle)
                {
                    destination = i;
                    break;
                }
            }
            _destinationColumnIndex = destination;
            InvalidateColumnHeaders();
        }

        private void ColumnMoveUp(MouseEventArgs e)
        {
            int moved = _movedColumn;
            int destination = _destinationColumnIndex;
            if (destination != moved && destination != moved + 1)
            {
                // The collection changes while FlagMovingColumn is set: the layout
                // is updated once, below.
                int index = destination > moved ? destination - 1 : destination;
                Columns.Move(moved, index);
                SetFlag(FlagMovingColumn, false);
                CurrentColumn = index;
            }
            else
            {
                SetFlag(FlagMovingColumn, false);
                HitTestInfo info = HitTest(new Point(e.X, e.Y));
                if (info.Type == HitTestType.ColumnHeader && info.Column == moved)
                    CurrentColumn = moved;
            }
            UpdateScroll();
            InternalInvalidate();
        }

        /// <summary>
        /// Sets the width of a column to the width of its widest cell or header.
        /// </summary>
        public void AutoResizeColumn(int column)
        {
            TableColumn col = Columns[column];
            using (Graphics g = CreateGraphics())
            {
                int width = ColumnHeadersVisible ? col.GetPreferredHeaderWidth(g) : 0;
                for (int row = 0; row < RowCount; row++)
                    width = Math.Max(width, col.GetPreferredWidth(g, row));
                col.Width = width;
            }
        }

        /// <summary>
        /// Sets the height of a row to the height of its highest cell.
        /// </summary>
        public void AutoResizeRow(int row)
        {
            int height = Columns.Count == 0 ? PreferredRowHeight : 0;
            using (Graphics g = CreateGraphics())
            {
                foreach (TableColumn col in Columns)
                    height = Math.Max(height, col.GetPreferredHeight(g, row));
            }
            SetRowHeight(row, height);
        }

        //-------------------Interaction errors

        /// <summary>
        /// Occurs when an interaction of the user with the table raises an exception,
        /// for example when an edited value is refused.
        /// </summary>
        [Category("Behavior")]
        [Description("Occurs when an interaction of the user with the table raises an exception.")]
        public event UnhandledExceptionEventHandler UnhandledException
        {
            add { unhandledException += value; }
            remove { unhandledException -= value; }
        }

        /// <summary>
        /// Raises the <see cref="UnhandledException"/> event; without handlers, the
        /// exception is thrown again.
        /// </summary>
        protected virtual void OnInteractionException(UnhandledExceptionEventArgs e)
        {
            if (unhandledException != null)
            {
                unhandledException(this, e);
                return;
            }
            Exception exception = e.ExceptionObject as Exception;
            if (exception != null)
                ExceptionDispatchInfo.Capture(exception).Throw();
        }
    }
}
