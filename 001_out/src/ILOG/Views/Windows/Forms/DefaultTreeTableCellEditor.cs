/*
 * Edits tree-table cells by reusing one GenericValueEditor control for every cell.
 * GetEditorControl configures that control from the cell's column (property descriptor, converter,
 * UI type editor, format, font, colors, alignment) and loads the value. Pressing Enter, or a value
 * change from a UI type editor, raises EditingValidated and then EditingStopped; ValidateEditing
 * commits the typed text first and throws FormatException when that fails.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Security.Permissions;

namespace ILOG.Views.Windows.Forms {

    // CATEGORY{TreeTable}
    /// <include file='doc.xml' path='doc/DefaultTreeTableCellEditor_Class/*'/>
    [ToolboxItem(false)]
    public class DefaultTreeTableCellEditor : ITreeTableCellEditor {

        /// <summary>
        /// Set while GetEditorControl loads a cell so that ValueChanged does not treat that load as
        /// a user edit.
        /// </summary>
        private bool _settingInitialValue;
        /// <summary>
        /// True while the control's Converter is still its default; only then is it replaced per
        /// cell, so a converter set by the user survives.
        /// </summary>
        private bool _defaultConverter;
        /// <summary>
        /// True while the control's UITypeEditor is still its default; only then is it replaced per
        /// cell.
        /// </summary>
        private bool _defaultEditor;
        private GenericValueEditor _editor;

        /// <include file='doc.xml' path='doc/DefaultTreeTableCellEditorConstructor1/*'/>
        public DefaultTreeTableCellEditor() : this(new GenericValueEditor()) {}

        /// <include file='doc.xml' path='doc/DefaultTreeTableCellEditorConstructor2/*'/>
        [ReflectionPermission(SecurityAction.Assert, Unrestricted=true)]
        public DefaultTreeTableCellEditor(GenericValueEditor editor) {
            _editor = editor;
            _editor.CausesValidation = false;
            _editor.BorderStyle = System.Windows.Forms.BorderStyle.None;
            _editor.AutoSize = false;
            _editor.TextOffset = new Point(2, 2);
            _editor.ValueChanged +=
                new ValueChangedEventHandler(ValueChanged);
            _editor.KeyPress += new KeyPressEventHandler(KeyPress);
            _editor.KeyDown += new KeyEventHandler(KeyDown);
            PropertyDescriptorCollection list =
                TypeDescriptor.GetProperties(_editor);
            // ShouldSerializeValue returns false when the property still has its default value,
            // which is what marks the converter or editor as default.
            _defaultConverter = !list["Converter"].ShouldSerializeValue(_editor);
            _defaultEditor = !list["Editor"].ShouldSerializeValue(_editor);
        }

        /// <include file='doc.xml' path='doc/StopEditing/*'/>
        [Browsable(false)]
        public event EventHandler EditingStopped;

        /// <include file='doc.xml' path='doc/ValidateEditing/*'/>
        [Browsable(false)]
        public event EventHandler EditingValidated;

        /// <include file='doc.xml' path='doc/Value/*'/>
        public virtual object Value {
            get { return _editor.Value; }
        }

        /// <include file='doc.xml' path='doc/StopEditing/*'/>
        public virtual void StopEditing() {
            // Clears the context so the control no longer refers to the row object of the last
            // edited cell.
            _editor.Context = null;
            OnEditingStopped(EventArgs.Empty);
        }

        /// <include file='doc.xml' path='doc/StopEditing/*'/>
        public virtual void ValidateEditing() {
            // On a failed commit neither event is raised.
            if (!_editor.CommitText()) {
                throw new FormatException();
            }
            OnEditingValidated(EventArgs.Empty);
        }

        /// <include file='doc.xml' path='doc/GetEditorControl/*'/>
        [ReflectionPermission(SecurityAction.Assert, Unrestricted=true)]
        public virtual Control GetEditorControl(TreeTable table,
                                                object value,
                                                bool isSelected,
                                                int row, int column) {
            TableColumn c = table.Columns[column];
            _settingInitialValue = true;
            try {
                PropertyDescriptor pd = c.PropertyDescriptor;
                // Without a property descriptor the context, converter, editor and format from the
                // previously edited cell stay in place.
                if (pd!=null) {
                    _editor.Context = new InternalDescriptorContext(table.GetValueAt(row),
                                                                    c.PropertyDescriptor);
                    bool sameType = _editor.EditedType ==
                        c.PropertyDescriptor.PropertyType;
                    // When the edited type changes, the converter and editor are always replaced,
                    // even custom ones, and both are marked default again.
                    if (!sameType) {
                        _editor.EditedType = c.PropertyDescriptor.PropertyType;
                        // A non-empty EditFormat clears the converter so that Format and
                        // FormatInfo drive the text instead.
                        _editor.Converter = (c.EditFormat.Length == 0) ?
                            c.GetTypeConverter() : null;
                        _editor.Editor =
                            (UITypeEditor)c.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
                        _defaultConverter = _defaultEditor = true;
                    } else {
                        if (_defaultConverter) {
                            _editor.Converter = (c.EditFormat.Length == 0) ?
                                c.GetTypeConverter() : null;
                        }
                        if (_defaultEditor) {
                            _editor.Editor =
                                (UITypeEditor)c.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
                        }
                    }
                    _editor.Format = c.EditFormat;
                    _editor.FormatInfo = c.GetFormatProvider();
                    _editor.Font = table.Font;
                }
                _editor.Value = value;
            } finally {
                _settingInitialValue = false;
            }
            // Even rows use BackColor and odd rows AlternatingBackColor: row 3 gets the
            // alternating color.
            _editor.BackColor = (row%2 == 0) ?
                table.BackColor :
                table.AlternatingBackColor;
            _editor.RightToLeft = table.RightToLeft;
            _editor.TextAlign = ToHorizontalAlignment(c.HorizontalTextAlignment);
            // Selects all the text so typing replaces the whole value.
            _editor.SelectionStart = 0;
            _editor.SelectionLength = _editor.Text.Length;
            return _editor;
        }

        // CATEGORY{TreeTable}
        /// <include file='doc.xml' path='doc/Editor/*'/>
        public GenericValueEditor Editor {
            get {
                return _editor;
            }
        }

        private static HorizontalAlignment
            ToHorizontalAlignment(StringAlignment align) {
            switch (align) {
                case StringAlignment.Center:
                    return HorizontalAlignment.Center;

                case StringAlignment.Near:
                    return HorizontalAlignment.Left;

                // Covers Far as well, which maps to Right.
                default:
                    return HorizontalAlignment.Right;
            }
        }

        private void ValueChanged(object sender, ValueChangedEventArgs e) {
            if (!_settingInitialValue) {
                // Only a change coming from a UI type editor ends the edit; typed changes wait for
                // Enter or ValidateEditing.
                if (e.Reason == ValueChangedReason.UITypeEditor) {
                    OnEditingValidated(e);
                    OnEditingStopped(e);
                }
            }
        }

        /// <include file='doc.xml' path='doc/OnEditingStopped/*'/>
        protected virtual void OnEditingStopped(EventArgs e) {
            if (EditingStopped != null) {
                EditingStopped(this, e);
            }
        }

        /// <include file='doc.xml' path='doc/OnEditingValidated/*'/>
        protected virtual void OnEditingValidated(EventArgs e) {
            if (EditingValidated != null) {
                EditingValidated(this, e);
            }
        }

        private void KeyPress(object sender, KeyPressEventArgs ke) {
            // Enter ('\r') and Escape (char 27) are marked handled so the text box does not
            // process them as typed characters.
            if (ke.KeyChar == '\r' || ke.KeyChar == (char)27) {
                ke.Handled = true;
            }
        }

        private void KeyDown(object sender, KeyEventArgs ke) {
            // Enter validates before stopping, so listeners see EditingValidated before
            // EditingStopped.
            if (ke.KeyCode == System.Windows.Forms.Keys.Enter) {
                OnEditingValidated(ke);
                OnEditingStopped(ke);
            }
        }
    }
}
