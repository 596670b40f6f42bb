namespace ILOG.Views.Windows.Forms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A dialog box that edits a column of a table: the property of the rows it
    /// shows, its header text and its format.
    /// </summary>
    /// <remarks>
    /// The properties offered are the browsable properties of the
    /// <see cref="TableRowType"/>; the formats offered for a property are given by
    /// <see cref="GetFormats"/>, described by <see cref="GetFormatDescriptions"/>.
    /// When the dialog is closed with OK, the choices are applied to the
    /// <see cref="TableColumn"/>.
    /// </remarks>
    [Description("Displays a dialog box to edit the properties of a column of a table.")]
    public class TableColumnDialog : Form
    {
        private Type _tableRowType;
        private TableColumn _column;
        private PropertyDescriptorCollection _properties = PropertyDescriptorCollection.Empty;
        private string[] _formats = new string[0];
        private ListBox _propertyList;
        private TextBox _headerTextBox;
        private ComboBox _formatBox;
        private Button _okButton;
        private Button _cancelButton;

        /// <summary>
        /// Constructs a TableColumnDialog.
        /// </summary>
        public TableColumnDialog()
        {
            Label propertyLabel = new Label();
            Label headerTextLabel = new Label();
            Label formatLabel = new Label();
            _propertyList = new ListBox();
            _headerTextBox = new TextBox();
            _formatBox = new ComboBox();
            _okButton = new Button();
            _cancelButton = new Button();
            SuspendLayout();
            propertyLabel.Text = "Property:";
            propertyLabel.Bounds = new Rectangle(8, 8, 160, 16);
            _propertyList.Bounds = new Rectangle(8, 26, 160, 160);
            _propertyList.SelectedIndexChanged += new EventHandler(PropertySelected);
            headerTextLabel.Text = "Header text:";
            headerTextLabel.Bounds = new Rectangle(180, 8, 180, 16);
            _headerTextBox.Bounds = new Rectangle(180, 26, 180, 20);
            formatLabel.Text = "Format:";
            formatLabel.Bounds = new Rectangle(180, 56, 180, 16);
            _formatBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _formatBox.Bounds = new Rectangle(180, 74, 180, 21);
            _okButton.Text = "OK";
            _okButton.Bounds = new Rectangle(204, 196, 75, 23);
            _okButton.Click += new EventHandler(OkClicked);
            _cancelButton.Text = "Cancel";
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.Bounds = new Rectangle(285, 196, 75, 23);
            Controls.AddRange(new Control[] { propertyLabel, _propertyList, headerTextLabel,
                _headerTextBox, formatLabel, _formatBox, _okButton, _cancelButton });
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            ClientSize = new Size(368, 227);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Column";
            ResumeLayout(false);
        }

        /// <summary>
        /// Gets or sets the type of the rows of the table, whose browsable
        /// properties the dialog offers.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public Type TableRowType
        {
            get { return _tableRowType; }
            set
            {
                if (_tableRowType != value)
                {
                    _tableRowType = value;
                    OnTableRowTypeChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the column edited by the dialog.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public TableColumn TableColumn
        {
            get { return _column; }
            set
            {
                _column = value;
                _headerTextBox.Text = value != null ? value.HeaderText : string.Empty;
                OnTableRowTypeChanged();
            }
        }

        /// <summary>
        /// Called when the <see cref="TableRowType"/> (or what the offered properties
        /// depend on) has changed: lists the properties again.
        /// </summary>
        protected virtual void OnTableRowTypeChanged()
        {
            _properties = TableRowType != null ? GetBrowsableProperties() : PropertyDescriptorCollection.Empty;
            _propertyList.BeginUpdate();
            _propertyList.Items.Clear();
            foreach (PropertyDescriptor pd in _properties)
                _propertyList.Items.Add(pd.Name);
            _propertyList.EndUpdate();
            PropertyDescriptor current = _column != null ? _properties.Find(_column.MappingName, false) : null;
            _propertyList.SelectedIndex = current != null ? _properties.IndexOf(current) : -1;
            if (current == null)
                PropertySelected(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns the properties offered for the column: the browsable properties
        /// of the <see cref="TableRowType"/>.
        /// </summary>
        public virtual PropertyDescriptorCollection GetBrowsableProperties()
        {
            return TypeDescriptor.GetProperties(TableRowType, new Attribute[] { BrowsableAttribute.Yes });
        }

        /// <summary>
        /// Returns the descriptions of the formats offered for a property, in the
        /// order of <see cref="GetFormats"/>.
        /// </summary>
        protected virtual string[] GetFormatDescriptions(PropertyDescriptor pd)
        {
            return new string[] { "Default" };
        }

        /// <summary>
        /// Returns the formats offered for a property; the empty string is the
        /// default format.
        /// </summary>
        protected virtual string[] GetFormats(PropertyDescriptor pd)
        {
            return new string[] { string.Empty };
        }

        private PropertyDescriptor SelectedProperty
        {
            get
            {
                int index = _propertyList.SelectedIndex;
                return index >= 0 ? _properties[index] : null;
            }
        }

        private void PropertySelected(object sender, EventArgs e)
        {
            PropertyDescriptor pd = SelectedProperty;
            _formatBox.Items.Clear();
            _formats = pd != null ? GetFormats(pd) : new string[0];
            if (pd != null)
            {
                _formatBox.Items.AddRange(GetFormatDescriptions(pd));
                int index = _column != null && _column.MappingName == pd.Name ?
                    Array.IndexOf(_formats, _column.Format) : -1;
                _formatBox.SelectedIndex = Math.Max(0, index);
                if (_headerTextBox.Text.Length == 0)
                    _headerTextBox.Text = pd.DisplayName;
            }
            _okButton.Enabled = pd != null;
        }

        private void OkClicked(object sender, EventArgs e)
        {
            PropertyDescriptor pd = SelectedProperty;
            if (_column != null && pd != null)
            {
                _column.MappingName = pd.Name;
                _column.HeaderText = _headerTextBox.Text;
                int index = _formatBox.SelectedIndex;
                _column.Format = index >= 0 && index < _formats.Length ? _formats[index] : string.Empty;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
