namespace ILOG.Views.Windows.Forms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using ILOG.Windows.Forms;

    /// <summary>
    /// A text box that edits a value of any type: the value is shown as text through
    /// a type converter or a format, and the text typed is converted back to the
    /// edited type when it is committed. When a <see cref="UITypeEditor"/> is set, a
    /// button opens it (as a drop-down or a dialog).
    /// </summary>
    [DefaultEvent("ValueChanged")]
    [DefaultProperty("Value")]
    public class GenericValueEditor : Control, IServiceProvider, IWindowsFormsEditorService
    {
        private TextBox _textBox;
        private Button _button;
        private object _value;
        private Type _editedType;
        private TypeConverter _converter;
        private UITypeEditor _editor;
        private string _format = String.Empty;
        private IFormatProvider _formatInfo;
        private ITypeDescriptorContext _context;
        private Point _textOffset;
        private bool _showButton;
        private DropDownForm _dropDown;
        private ValueChangedEventHandler _valueChanged;

        /// <summary>
        /// Creates an editor of text values.
        /// </summary>
        public GenericValueEditor()
        {
            _textBox = new TextBox();
            _textBox.KeyDown += new KeyEventHandler(TextBoxKeyDown);
            _textBox.KeyPress += new KeyPressEventHandler(TextBoxKeyPress);
            _textBox.KeyUp += new KeyEventHandler(TextBoxKeyUp);
            _textBox.TextChanged += new EventHandler(TextBoxTextChanged);
            _button = new Button();
            _button.Visible = false;
            _button.TabStop = false;
            _button.Click += new EventHandler(ButtonClick);
            Controls.AddRange(new Control[] { _textBox, _button });
            _textBox.BackColor = BackColor;
            Size = new Size(100, _textBox.PreferredHeight);
        }

        /// <summary>
        /// Releases the drop-down window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _dropDown != null)
            {
                _dropDown.Dispose();
                _dropDown = null;
            }
            base.Dispose(disposing);
        }

        #region Value

        /// <summary>
        /// Gets or sets the edited value; setting it shows its text.
        /// </summary>
        [Category("Data")]
        [Description("The edited value.")]
        [Browsable(false)]
        [DefaultValue(null)]
        public object Value
        {
            get { return _value; }
            set { SetValue(value, ValueChangedReason.Unknown); }
        }

        /// <summary>
        /// Occurs when the value has changed.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the value has changed.")]
        public event ValueChangedEventHandler ValueChanged
        {
            add { _valueChanged += value; }
            remove { _valueChanged -= value; }
        }

        /// <summary>
        /// Raises the <see cref="ValueChanged"/> event.
        /// </summary>
        protected virtual void OnValueChanged(ValueChangedEventArgs e)
        {
            if (_valueChanged != null)
                _valueChanged(this, e);
        }

        private void SetValue(object value, ValueChangedReason reason)
        {
            bool changed = !Equals(_value, value);
            _value = value;
            _textBox.Text = FormatValue(value);
            if (changed)
                OnValueChanged(new ValueChangedEventArgs(reason));
        }

        /// <summary>
        /// Converts the text to the edited type and makes it the value.
        /// </summary>
        /// <returns>false if the text does not convert; the value is then kept.</returns>
        public bool CommitText()
        {
            return CommitText(ValueChangedReason.Validation);
        }

        private bool CommitText(ValueChangedReason reason)
        {
            object value;
            try
            {
                value = ParseText(_textBox.Text);
            }
            catch (Exception)
            {
                return false;
            }
            SetValue(value, reason);
            return true;
        }

        private CultureInfo Culture
        {
            get
            {
                CultureInfo culture = _formatInfo as CultureInfo;
                return culture != null ? culture : CultureInfo.CurrentCulture;
            }
        }

        private string FormatValue(object value)
        {
            if (value == null)
                return String.Empty;
            if (_converter != null && _converter.CanConvertTo(_context, typeof(string)))
                return _converter.ConvertToString(_context, Culture, value);
            if (_format.Length != 0)
                return String.Format(_formatInfo, "{0:" + _format + "}", value);
            return TypeDescriptor.GetConverter(value).ConvertToString(_context, Culture, value);
        }

        private object ParseText(string text)
        {
            if (_converter != null && _converter.CanConvertFrom(_context, typeof(string)))
                return _converter.ConvertFromString(_context, Culture, text);
            Type type = _editedType != null ? _editedType : (_value != null ? _value.GetType() : typeof(string));
            if (type == typeof(string))
                return text;
            return TypeDescriptor.GetConverter(type).ConvertFromString(_context, Culture, text);
        }

        #endregion

        #region Conversion

        /// <summary>
        /// Gets or sets the type of the edited values.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type EditedType
        {
            get { return _editedType; }
            set { _editedType = value; }
        }

        /// <summary>
        /// Gets or sets the converter between the values and their text; when null, the
        /// <see cref="Format"/> or the converter of the value's type is used.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public TypeConverter Converter
        {
            get { return _converter; }
            set
            {
                _converter = value;
                _textBox.Text = FormatValue(_value);
            }
        }

        /// <summary>
        /// Gets or sets the editor opened by the button of the control.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public UITypeEditor Editor
        {
            get { return _editor; }
            set
            {
                _editor = value;
                UpdateButton();
            }
        }

        /// <summary>
        /// Gets or sets the format of the value when no <see cref="Converter"/> is set.
        /// </summary>
        [Category("Appearance")]
        [Description("The format of the value.")]
        [DefaultValue("")]
        public string Format
        {
            get { return _format; }
            set
            {
                _format = value != null ? value : String.Empty;
                _textBox.Text = FormatValue(_value);
            }
        }

        /// <summary>
        /// Gets or sets the format provider of the <see cref="Format"/>; a culture is
        /// also the culture of the <see cref="Converter"/>.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public IFormatProvider FormatInfo
        {
            get { return _formatInfo; }
            set
            {
                _formatInfo = value;
                _textBox.Text = FormatValue(_value);
            }
        }

        /// <summary>
        /// Gets or sets the context passed to the converter and to the editor.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITypeDescriptorContext Context
        {
            get { return _context; }
            set
            {
                _context = value;
                UpdateButton();
            }
        }

        #endregion

        #region Text box

        /// <summary>
        /// Gets or sets the text of the control.
        /// </summary>
        public override string Text
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        /// <summary>
        /// Gets or sets the border style of the text.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(BorderStyle.Fixed3D)]
        public BorderStyle BorderStyle
        {
            get { return _textBox.BorderStyle; }
            set { _textBox.BorderStyle = value; }
        }

        /// <summary>
        /// Gets or sets the alignment of the text.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment TextAlign
        {
            get { return _textBox.TextAlign; }
            set { _textBox.TextAlign = value; }
        }

        /// <summary>
        /// Gets or sets the offset of the text from the top left corner of the control.
        /// </summary>
        [Category("Layout")]
        public Point TextOffset
        {
            get { return _textOffset; }
            set
            {
                _textOffset = value;
                PerformLayout();
            }
        }

        /// <summary>
        /// Gets or sets the first selected character of the text.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionStart
        {
            get { return _textBox.SelectionStart; }
            set { _textBox.SelectionStart = value; }
        }

        /// <summary>
        /// Gets or sets the number of selected characters of the text.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionLength
        {
            get { return _textBox.SelectionLength; }
            set { _textBox.SelectionLength = value; }
        }

        /// <summary>
        /// Commits the text when Return is pressed: a text that does not convert is refused
        /// and the key is not passed on.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && !CommitText(ValueChangedReason.Return))
            {
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        private void TextBoxKeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        private void TextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        private void TextBoxKeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        private void TextBoxTextChanged(object sender, EventArgs e)
        {
            OnTextChanged(e);
        }

        /// <summary>
        /// Gives the focus to the text.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            _textBox.Focus();
        }

        /// <summary>
        /// Passes the new background color on to the text.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            _textBox.BackColor = BackColor;
        }

        /// <summary>
        /// Passes the new foreground color on to the text.
        /// </summary>
        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            _textBox.ForeColor = ForeColor;
        }

        /// <summary>
        /// Places the text at its offset, and the button of the editor on the side.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            Size size = ClientSize;
            int buttonWidth = _showButton ? Math.Min(size.Width, SystemInformation.VerticalScrollBarWidth) : 0;
            bool rightToLeft = RightToLeft == RightToLeft.Yes;
            _button.SetBounds(rightToLeft ? 0 : size.Width - buttonWidth, 0, buttonWidth, size.Height);
            _textBox.SetBounds((rightToLeft ? buttonWidth : 0) + _textOffset.X, _textOffset.Y,
                Math.Max(0, size.Width - buttonWidth - _textOffset.X), Math.Max(0, size.Height - _textOffset.Y));
        }

        #endregion

        #region Editor

        private void UpdateButton()
        {
            UITypeEditorEditStyle style = _editor != null ? _editor.GetEditStyle(_context) : UITypeEditorEditStyle.None;
            _showButton = style != UITypeEditorEditStyle.None;
            _button.Visible = _showButton;
            _button.Text = style == UITypeEditorEditStyle.Modal ? "..." : "\u25BC";
            PerformLayout();
        }

        private void ButtonClick(object sender, EventArgs e)
        {
            if (_editor == null)
                return;
            object value = _editor.EditValue(_context, this, _value);
            if (!Equals(value, _value))
                SetValue(value, ValueChangedReason.UITypeEditor);
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IWindowsFormsEditorService))
                return this;
            if (_context != null)
                return _context.GetService(serviceType);
            return GetService(serviceType);
        }

        void IWindowsFormsEditorService.DropDownControl(Control control)
        {
            if (_dropDown == null)
            {
                _dropDown = new DropDownForm();
                _dropDown.StartPosition = FormStartPosition.Manual;
            }
            _dropDown.DropDownControl = this;
            _dropDown.Component = control;
            Point location = PointToScreen(new Point(0, Height));
            if (RightToLeft != RightToLeft.Yes)
                location.X += Width - _dropDown.Width;
            _dropDown.Location = location;
            _dropDown.Show();
            control.Focus();
            while (_dropDown.Visible && !IsDisposed)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            _dropDown.Component = null;
            _textBox.Focus();
        }

        void IWindowsFormsEditorService.CloseDropDown()
        {
            if (_dropDown != null)
                _dropDown.Visible = false;
        }

        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
        {
            IUIService service = (IUIService)((IServiceProvider)this).GetService(typeof(IUIService));
            if (service != null)
                return service.ShowDialog(dialog);
            return dialog.ShowDialog(this);
        }

        #endregion
    }
}
