using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ILOG.Views.Util;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Drawing.Design;
using ILOG.Views.Internal;
using ILOG.Views.Internal.Drawing;
using System.Globalization;

namespace ILOG.Views.Windows.Forms
{
    /// <summary>
    /// The <see cref="TableColumn" /> class defines the columns of a <see cref="TreeTable" /> control.
    /// </summary>
    /// <remarks>
    /// The <see cref="TreeTable" /> control lets you display the properties of tree nodes.
    /// <para>
    /// This class inherits from <see cref="Component" />, which provides the base implementation
    /// for all Windows Forms components.
    /// </para>
    /// </remarks>
    /// <seealso cref="TreeTable" />
    [ToolboxItem(false)]
    [TypeConverter("ILOG.Views.Windows.Forms.Design.TableColumnConverter, "
      + "ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340")]
    [DefaultProperty("MappingName")]
    [DesignTimeVisible(false)]
    public class TableColumn : Component
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TableColumn" /> class.
        /// </summary>
        public TableColumn()
            : this(null, null)
        { }

        #region variables
        private int _width;
        private string _headerText;
        private ImageList _imageList;
        private TreeTable _table;
        private string _mappingName;
        private bool _readOnly;
        private bool _showToolTip;
        private PropertyDescriptor _propertyDescriptor;
        private IFormatProvider _formatInfo;
        private StringFormat
            _stringFormat;
        private InternalDescriptorContext _context;
        private string _nullText = String.Empty;
        private string _format = String.Empty;
        private string _editFormat = String.Empty;
        private bool _inheritsVerticalAlignment = true;
        private int _headerImageIndex = -1;
        private Image _headerImage;
        private ITreeTableCellEditor _cellEditor;
        private Hashtable _textValueCache = new Hashtable();
        private bool _computedCacheTextValues;
        private bool _forcedCacheTextValues;
        private bool _cacheTextValues;
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TableColumn" /> class using the specified
        /// header text and mapping name.
        /// </summary>
        /// <param name="headerText">The header text.</param>
        /// <param name="mappingName">The name of a property of a column object.</param>
        public TableColumn(string headerText, string mappingName)
        {
            _headerText = headerText;
            _width = -1;

            _mappingName = mappingName;
            _readOnly = false;
            _showToolTip = false;
            _propertyDescriptor = null;
            InitStringFormat();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableColumn" /> class using the specified
        /// property descriptor.
        /// </summary>
        /// <param name="prop">Property descriptor.</param>
        public TableColumn(PropertyDescriptor prop)
        {
            _width = -1;
            _mappingName = null;
            _headerText = String.Empty;
            _readOnly = false;
            _showToolTip = false;
            _propertyDescriptor = prop;
            if (prop != null)
            {
                _mappingName = prop.Name;
                _headerText = prop.DisplayName;
            }
            InitStringFormat();
        }
        #endregion

        private void InitStringFormat()
        {
            _stringFormat = new StringFormat();
            _stringFormat.Trimming = StringTrimming.EllipsisCharacter;
            _stringFormat.FormatFlags = StringFormatFlags.NoWrap;
            _stringFormat.Alignment = ToStringAlignment(HorizontalAlignment.Left);
        }

        internal void FireEvent(object key, EventArgs e)
        {
            EventHandler eh = (EventHandler)Events[key];
            if (eh != null)
                eh(this, e);
        }

        #region tableChanges
        protected internal virtual void RowControllerChanged(RowControllerChangeEventArgs e)
        {
            if (e.Action == RowControllerAction.Add
                || e.Action == RowControllerAction.Delete
                || e.Action == RowControllerAction.Reset)
                _textValueCache.Clear();
        }

        protected internal virtual void RowsChanged(object[] nodes, int[] indexes, string propertyName)
        {
            if (ShouldInvalidateColumn(propertyName))
            {
                if (nodes == null || indexes == null)
                {
                    _textValueCache.Clear();
                }
                else if (_textValueCache.Count != 0)
                {
                    foreach (int index in indexes)
                        if (index != -1)
                            _textValueCache.Remove(index);
                }
            }
        }

        protected internal virtual bool ShouldInvalidateColumn(string propertyName)
        {
            return propertyName == null || MappingName == propertyName;
        }
        #endregion

        #region defautConverter
        private object GetFirstValidNode()
        {
            if (Table != null)
            {
                for (int i = 0; i < Table.RowCount; i++)
                {
                    object node = Table.GetValueAt(i);
                    if (!Table.IsGroup(i))
                        return node;
                }
            }
            return null;
        }
        #endregion

        #region PropertyDescriptor
        /// <summary>
        /// Gets or sets the property descriptor that describes the display and editing behavior
        /// of the column.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PropertyDescriptor PropertyDescriptor
        {
            get
            {
                if (_propertyDescriptor == null &&
                     MappingName != null)
                {
                    object node = GetFirstValidNode();
                    if (node != null)
                    {
                        _propertyDescriptor = TypeDescriptor.GetProperties(node)[MappingName];
                        if (_propertyDescriptor != null)
                            OnPropertyDescriptorChanged(EventArgs.Empty);
                    }
                }
                return _propertyDescriptor;
            }
            set
            {
                _propertyDescriptor = value;
                _mappingName = (_propertyDescriptor != null) ?
                    _propertyDescriptor.Name : null;
                if (_table != null)
                    _table.ColumnChanged(this, false);
                OnPropertyDescriptorChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the <see cref="PropertyDescriptor" /> property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the PropertyDescriptor property is changed on the control.")]
        [Browsable(false)]
        public event EventHandler PropertyDescriptorChanged
        {
            add { Events.AddHandler(EventPropertyDescriptor, value); }
            remove { Events.RemoveHandler(EventPropertyDescriptor, value); }
        }

        /// <summary>
        /// Called when the <see cref="PropertyDescriptor" /> property value changes.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains no event data.</param>
        protected virtual void OnPropertyDescriptorChanged(EventArgs e)
        {
            _textValueCache.Clear();
            _computedCacheTextValues = false;
            FireEvent(EventPropertyDescriptor, e);
        }

        #endregion

        #region Format/FormatInfo/StringFormat/FormatAlignement/TextAlignment
        /// <summary>
        /// Gets or sets the format information used to format the text in this column.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public IFormatProvider FormatInfo
        {
            get { return _formatInfo; }
            set
            {
                if (_formatInfo == null || !_formatInfo.Equals(value))
                {
                    _textValueCache.Clear();
                    _formatInfo = value;
                }
                if (_table != null)
                    _table.ColumnChanged(this, false);
            }
        }

        /// <summary>
        /// Gets or sets the format string used to format the text in this column.
        /// </summary>
        /// <remarks>
        /// The format string must be in the same format as that used by
        /// the <see cref="String.Format" /> method.
        /// </remarks>
        [Category("Appearance")]
        [DefaultValue("")]
        [Description("The format used to format the text in this column.")]
        [Localizable(true)]
        [Browsable(true)]
        public string Format
        {
            get
            {
                return _format;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Format");
                if (_format != value)
                {
                    _textValueCache.Clear();
                    _format = value;
                    if (_table != null)
                        _table.ColumnChanged(this, false);
                    OnFormatChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="Format" /> property is changed on the column.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the Format property is changed on the column.")]
        public event EventHandler FormatChanged
        {
            add { Events.AddHandler(EventFormat, value); }
            remove { Events.RemoveHandler(EventFormat, value); }
        }

        /// <summary>
        /// Called when the <see cref="Format" /> property value changes.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains no event data.</param>
        protected virtual void OnFormatChanged(EventArgs e)
        {
            FireEvent(EventFormat, e);
        }

        /// <summary>
        /// Gets or sets the format string used to format the text in this column when editing.
        /// </summary>
        /// <remarks>
        /// The format string must be compatible with the <see cref="TypeConverter" />
        /// associated with the objects inside the column.
        /// </remarks>
        [DefaultValue("")]
        [Category("Appearance")]
        [Browsable(true)]
        [Localizable(true)]
        [Description("The format used to format the text in this column when editing.")]
        public string EditFormat
        {
            get
            {
                return _editFormat;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("EditFormat");
                if (_editFormat != value)
                {
                    _editFormat = value;
                    OnEditFormatChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="EditFormat" /> property is changed on the column.
        /// </summary>
        [Description("Occurs when the EditFormat property is changed on the column.")]
        [Category("Property Changed")]
        public event EventHandler EditFormatChanged
        {
            add { Events.AddHandler(EventEditFormat, value); }
            remove { Events.RemoveHandler(EventEditFormat, value); }
        }

        /// <summary>
        /// Called when the <see cref="EditFormat" /> property value changes.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains no event data.</param>
        protected virtual void OnEditFormatChanged(EventArgs e)
        {
            FireEvent(EventEditFormat, e);
        }

        /// <summary>
        /// Gets or sets the <see cref="StringFormat" /> used by
        /// values drawn within the column.
        /// </summary>
        /// <remarks>
        /// This StringFormat is used for the painting of values in Tree Table Columns.
        /// Custom values of StringFormat are indicative; some values will be
        /// ignored during the painting.
        /// </remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public StringFormat StringFormat
        {
            get
            {
                return _stringFormat;
            }
            set
            {
                if (value == null)
                {
                    InitStringFormat();
                }
                else
                {
                    _stringFormat = value;
                }
                if (_table != null)
                    _table.ColumnChanged(this, false);
                OnStringFormatChanged(EventArgs.Empty);
            }
        }

        internal TextFormatFlags GetTextFormatFlags(bool rightToLeft)
        {
            TextFormatFlags textFormatFlags = TextFormatFlags.TextBoxControl | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
            textFormatFlags |= TextFormatFlags.NoPrefix;
            textFormatFlags |= TextFormatFlags.EndEllipsis;

            textFormatFlags |= DrawUtil.ConvertTextAlignForGDI(HorizontalTextAlignment, rightToLeft);
            textFormatFlags |= DrawUtil.ConvertTextPositionForGDI(VerticalTextAlignment);
            if (WordWrapping)
            {
                textFormatFlags |= TextFormatFlags.WordBreak;
            }
            else
            {
                textFormatFlags |= TextFormatFlags.SingleLine;
            }
            if (rightToLeft)
            {
                textFormatFlags |= TextFormatFlags.RightToLeft;
            }

            return textFormatFlags;
        }

        /// <summary>
        /// Occurs when the <see cref="StringFormat" /> property is changed on the column.
        /// </summary>
        [Description("Occurs when the StringFormat property is changed on the column.")]
        [Browsable(false)]
        [Category("Property Changed")]
        public event EventHandler StringFormatChanged
        {
            add { Events.AddHandler(EventStringFormat, value); }
            remove { Events.RemoveHandler(EventStringFormat, value); }
        }

        /// <summary>
        /// Called when the <see cref="StringFormat" /> property value changes.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains no event data.</param>
        protected virtual void OnStringFormatChanged(EventArgs e)
        {
            FireEvent(EventStringFormat, e);
        }


        /// <summary>
        /// Convert a WinForm.HorizontalAlignment enumeration to a System.Drawing.StringAlignment value.
        /// </summary>
        /// <param name="align">The WinForm.HorizontalAlignment enumeration value to convert.</param>
        /// <returns>A <see cref="StringAlignment" /> enumeration to represent the horizontal alignment
        /// for a column.</returns>
        internal static StringAlignment ToStringAlignment(HorizontalAlignment align)
        {
            switch (align)
            {
                case HorizontalAlignment.Center:
                    return StringAlignment.Center;
                case HorizontalAlignment.Left:
                    return StringAlignment.Near;
                default:
                    return StringAlignment.Far;
            }
        }

        /// <summary>
        /// Convert a System.Drawing.StringAlignment value to a WinForm.HorizontalAlignment enumeration.
        /// </summary>
        /// <param name="align">The System.Drawing.StringAlignment value to convert.</param>
        /// <returns>A <see cref="HorizontalAlignment" /> enumeration to represent the StringAlignment
        /// value for a column.</returns>
        internal static HorizontalAlignment ToHorizontalAlignment(StringAlignment align)
        {
            switch (align)
            {
                case StringAlignment.Center:
                    return HorizontalAlignment.Center;
                case StringAlignment.Near:
                    return HorizontalAlignment.Left;
                default:
                    return HorizontalAlignment.Right;
            }
        }

        /// <summary>
        /// Gets or sets the alignment of text in the column.
        /// </summary>
        /// <seealso cref="HorizontalTextAlignment"/>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Obsolete("Please use HorizontalTextAlignment instead")]
        public HorizontalAlignment Alignment
        {
            get
            {
                return ToHorizontalAlignment(HorizontalTextAlignment);
            }
            set
            {
                HorizontalTextAlignment = ToStringAlignment(value);
            }
        }

        /// <summary>
        /// Gets or sets the alignment of text in the column.
        /// </summary>
        /// <seealso cref="HorizontalTextAlignment"/>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete("Please use HorizontalTextAlignment instead")]
        public StringAlignment TextAlign
        {
            get
            {
                return HorizontalTextAlignment;
            }
            set
            {
                HorizontalTextAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of text in a cell of the column.
        /// </summary>
        /// <seealso cref="Format"/>
        [Browsable(true)]
        [Localizable(true)]
        [Description("The alignment of text in a cell of the column.")]
        [Category("Appearance")]
        [DefaultValue(StringAlignment.Near)]
        public StringAlignment HorizontalTextAlignment
        {
            get
            {
                return _stringFormat.Alignment;
            }
            set
            {
                if (HorizontalTextAlignment != value)
                {
                    StringFormat newStringFormat = new StringFormat(StringFormat);
                    newStringFormat.Alignment = value;
                    StringFormat = newStringFormat;
                }
            }
        }


        /// <summary>
        /// Gets or sets the vertical alignment of text in the column.
        /// </summary>
        /// <remarks>This property reflects the table's vertical alignment
        /// until it is changed by the user.</remarks>
        /// <seealso cref="Format"/>
        [Browsable(true)]
        [Localizable(true)]
        [Description("The vertical alignment of text in a cell of the column.")]
        [Category("Appearance")]
        public StringAlignment VerticalTextAlignment
        {
            get
            {
                if (_table != null && _inheritsVerticalAlignment)
                    return _table.VerticalTextAlignment;
                return _stringFormat.LineAlignment;
            }
            set
            {
                if (VerticalTextAlignment != value)
                {
                    _inheritsVerticalAlignment = false;
                    StringFormat newStringFormat = new StringFormat(StringFormat);
                    newStringFormat.LineAlignment = value;
                    StringFormat = newStringFormat;
                }
            }
        }

        internal bool ShouldSerializeVerticalTextAlign()
        {
            return !_inheritsVerticalAlignment;
        }

        internal void ResetVerticalTextAlign()
        {
            _inheritsVerticalAlignment = true;
            StringFormat newStringFormat = new StringFormat(StringFormat);
            newStringFormat.LineAlignment = VerticalTextAlignment;
            StringFormat = newStringFormat;
        }

        /// <summary>
        /// Gets or sets whether the text in a cell should be word-wrapped.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Localizable(true)]
        [Description("Indicates whether the text in a cell should be word-wrapped.")]
        [DefaultValue(false)]
        public bool WordWrapping
        {
            get
            {
                return (_stringFormat.FormatFlags & StringFormatFlags.NoWrap) == 0;
            }

            set
            {
                if (WordWrapping != value)
                {
                    StringFormat newStringFormat = new StringFormat(StringFormat);
                    if (value)
                        newStringFormat.FormatFlags &= ~StringFormatFlags.NoWrap;
                    else
                        newStringFormat.FormatFlags |= StringFormatFlags.NoWrap;
                    StringFormat = newStringFormat;
                }

            }
        }

        #endregion

        #region MappingName
        internal void ResetPropertyDescriptor()
        {

            _propertyDescriptor = null;
            _textValueCache.Clear();
            if (_table != null)
                _table.ColumnChanged(this, false);
        }

        /// <summary>
        /// Gets or sets the name of the property display in the column.
        /// </summary>
        [Browsable(true)]
        [Description("The name of the property displayed in the column.")]
        [Category("Data")]
        [DefaultValue("")]
        public string MappingName
        {
            get
            {
                return _mappingName;
            }
            set
            {

                if (value != _mappingName)
                {
                    _mappingName = value;
                    _propertyDescriptor = null;
                    _textValueCache.Clear();
                    if (_table != null)
                        _table.ColumnChanged(this, false);
                    OnMappingNameChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="MappingName" /> property is changed on the control.
        /// </summary>
        [Description("Occurs when the MappingName property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler MappingNameChanged
        {
            add { Events.AddHandler(EventMappingName, value); }
            remove { Events.RemoveHandler(EventMappingName, value); }
        }

        /// <summary>
        /// Called when the <see cref="MappingName" /> property value changes.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains no event data.</param>
        protected virtual void OnMappingNameChanged(EventArgs e)
        {

            FireEvent(EventMappingName, e);
        }
        #endregion

        #region ReadOnly
        /// <summary>
        /// Gets or sets whether the column is editable or not.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [Description("Indicates whether the column is editable or not.")]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    OnReadOnlyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Returns a value indicating whether the column at the specified row
        /// index is editable.
        /// </summary>
        /// <remarks>
        /// This method returns <c>false</c> if any of the following conditions
        /// is <c>false</c>:
        /// <ul>
        /// <li>The read-only property of the column is <c>false</c>.</li>
        /// <li>The <see cref="PropertyDescriptor"/> associated with the column
        /// is not <c>null</c>.</li>
        /// <li>The <see cref="PropertyDescriptor" /> associated with the column
        /// does not have a read-only attribute set to <c>true</c> for the
        /// object at the specified row index.</li>
        /// <li>The component type of the <see cref="PropertyDescriptor" />
        /// associated with the column is a base class or interface of the
        /// object at the specified row index.</li>
        /// </ul>
        /// </remarks>
        /// <param name="rowIndex">The index of the row to edit.</param>
        /// <returns>
        /// <c>true</c> if the column at the specified row index is editable,
        /// <c>false</c> otherwise.
        /// </returns>
        public virtual bool IsRowEditable(int rowIndex)
        {
            if (ReadOnly)
                return false;
            PropertyDescriptor pd = PropertyDescriptor;
            if (pd == null)
                return false;
            object v = Table.GetValueAt(rowIndex);
            return !PropertyDescriptorUtil.IsPropertyReadOnly(pd, v) &&
              pd.ComponentType.IsInstanceOfType(v);
        }

        /// <summary>
        /// Occurs when the <see cref="ReadOnly" /> property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the ReadOnly property is changed on the control.")]
        public event EventHandler ReadOnlyChanged
        {
            add { Events.AddHandler(EventReadOnly, value); }
            remove { Events.RemoveHandler(EventReadOnly, value); }
        }

        /// <summary>
        /// Called when the <see cref="ReadOnly" /> property value changes.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains no event data.</param>
        protected virtual void OnReadOnlyChanged(EventArgs e)
        {
            FireEvent(EventReadOnly, e);
        }
        #endregion

        #region ToolTip

        /// <summary>
        /// Gets or sets whether the column shows a tooltip or not.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [Description("Indicates whether the column shows a tooltip or not.")]
        [DefaultValue(false)]
        public bool ShowToolTip
        {
            get
            {
                return _showToolTip;
            }
            set
            {

                if (_showToolTip != value)
                {
                    _showToolTip = value;
                    OnShowToolTipChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="ShowToolTip" /> property is changed on the control.
        /// </summary>
        [Description("Occurs when the ShowToolTip property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler ShowToolTipChanged
        {
            add { Events.AddHandler(EventShowToolTip, value); }
            remove { Events.RemoveHandler(EventShowToolTip, value); }
        }

        /// <summary>
        /// Called when the <see cref="ShowToolTip" /> property value changes.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains no event data.</param>
        protected virtual void OnShowToolTipChanged(EventArgs e)
        {
            FireEvent(EventShowToolTip, e);
        }
        #endregion

        #region NullText
        /// <summary>
        /// Gets or sets the text displayed when the value of a cell is <c>null</c>.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Localizable(true)]
        [DefaultValue("")]
        [Description("A text displayed when the value of a cell is a null reference.")]
        public string NullText
        {
            get
            {
                return _nullText;
            }

            set
            {
                if (value == null)
                    throw new ArgumentNullException("NullText");
                if (value != _nullText)
                {
                    _textValueCache.Clear();
                    _nullText = value;

                    if (_table != null)
                        _table.ColumnChanged(this, false);
                    OnNullTextChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="NullText" /> property is changed on the control.
        /// </summary>
        [Description("Occurs when the NullText property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler NullTextChanged
        {
            add { Events.AddHandler(EventNullText, value); }
            remove { Events.RemoveHandler(EventNullText, value); }
        }

        /// <summary>
        /// Called when the <see cref="NullText" /> property value changes.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains no event data.</param>
        protected virtual void OnNullTextChanged(EventArgs e)
        {
            FireEvent(EventNullText, e);
        }
        #endregion

        #region Images
        /// <summary>
        /// Gets or sets the image list that contains image objects used by the column.
        /// </summary>
        /// <remarks>
        /// Use this property only if you want to display images in the
        /// header of the column, that is if you have defined a
        /// <see cref="HeaderImageIndex" /> property. Otherwise there is no
        /// guarantee on this property if the image list is set on two
        /// different columns.
        /// </remarks>
        [DefaultValue(null)]
        [Category("Appearance")]
        [Description("The image list that contains image objects used by the column.")]
        public ImageList ImageList
        {
            get
            {
                return _imageList;
            }
            set
            {
                if (value != _imageList)
                {
                    EventHandler ev = new EventHandler(DetachImageList);
                    if (_imageList != null)
                        _imageList.Disposed -= ev;
                    _imageList = value;
                    if (_imageList != null)
                        _imageList.Disposed += ev;
                    if (_table != null)
                        _table.ColumnChanged(this, false);
                }
            }
        }

        private void DetachImageList(object sender, EventArgs e)
        {
            ImageList = null;
        }

        /// <summary>
        /// Releases all resources used by TableColumn.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_imageList != null)
                    _imageList.Disposed -= new EventHandler(DetachImageList);
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Gets or sets the image displayed for the column with a certain
        /// index in the image list.
        /// </summary>
        [Category("Appearance")]
        [TypeConverterAttribute(typeof(System.Windows.Forms.ImageIndexConverter))]
        [Editor("ILOG.Views.Windows.Forms.Design.ImageIndexEditor, "
          + "ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340",
                typeof(UITypeEditor))]
        [Description("The image displayed in the header of the column.")]
        public int HeaderImageIndex
        {
            get
            {
                if (ImageList == null)
                    return -1;
                else
                {
                    if (_headerImageIndex >= ImageList.Images.Count)
                        return Math.Max(0, ImageList.Images.Count - 1);
                    else
                        return _headerImageIndex;
                }
            }

            set
            {
                if (value < 0)
                    value = -1;
                if (_headerImageIndex != value)
                {
                    _headerImageIndex = value;
                    if (_table != null)
                        _table.ColumnChanged(this, false);
                }
            }
        }

        private bool ShouldSerializeHeaderImageIndex()
        {
            return _headerImageIndex != -1;
        }

        /// <summary>
        /// Gets or sets the image displayed for the column.
        /// </summary>
        /// <remarks>
        /// The value of this property is automatically set when you assign a value to the
        /// <see cref="HeaderImageIndex" /> property.
        /// </remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Image HeaderImage
        {
            get
            {
                if (_headerImage == null && ImageList != null &&
                    HeaderImageIndex >= 0 && HeaderImageIndex < ImageList.Images.Count)
                    return ImageList.Images[HeaderImageIndex];
                return _headerImage;
            }
            set
            {
                if (_headerImage != value)
                {
                    _headerImage = value;
                    if (_headerImage != null)
                        HeaderImageIndex = -1;
                    if (_table != null)
                        _table.ColumnChanged(this, false);
                }
            }
        }

        #endregion

        internal void SetTable(TreeTable table)
        {
            _table = table;
        }

        /// <summary>
        /// Gets the <see cref="TreeTable" /> that owns this column.
        /// </summary>
        [Browsable(false)]
        public TreeTable Table
        {
            get
            {
                return _table;
            }
        }

        /// <summary>
        /// Gets the <see cref="ITreeModel" /> associated with the table
        /// that owns this column.
        /// </summary>
        protected ITreeModel TreeModel
        {
            get
            {
                if (_table == null)
                    return null;
                return _table.TreeModel;
            }
        }

        /// <summary>
        /// Gets the <see cref="TreeModelView" /> associated with the table
        /// that owns this column.
        /// </summary>
        protected TreeModelView TreeModelView
        {
            get
            {
                if (_table == null)
                    return null;
                return _table.TreeModelView;
            }
        }

        #region Size/Width

        /// <summary>
        /// Gets or sets the width in pixels of the column.
        /// </summary>
        [Description("The width of the column.")]
        [AmbientValue(-1)]
        [Localizable(true)]
        [Category("Layout")]
        [Browsable(true)]
        public int Width
        {
            get
            {
                if (_width != -1)
                    return _width;
                if (_table != null)
                    return _table.PreferredColumnWidth;
                return TreeTable.defaultPreferredColumnWidth;
            }
            set
            {
                if (value < 0)
                    value = -1;
                if (_width != value)
                {
                    _width = value;
                    if (_table != null)
                        _table.ColumnChanged(this, true);
                    OnWidthChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="Width" /> property is changed on the control.
        /// </summary>
        [Description("Occurs when the Width property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler WidthChanged
        {
            add { Events.AddHandler(EventWidth, value); }
            remove { Events.RemoveHandler(EventWidth, value); }
        }

        /// <summary>
        /// Called when the <see cref="Width" /> property value changes.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains no event data.</param>
        protected virtual void OnWidthChanged(EventArgs e)
        {
            FireEvent(EventWidth, e);
        }

        private bool ShouldSerializeWidth()
        {
            return _width != -1;
        }

        #endregion

        #region Size
        protected internal virtual int GetPreferredHeight(Graphics g, int row)
        {
            string txt = GetTextValue(row);
            if (WordWrapping && !string.IsNullOrEmpty(txt) &&
                Width < GetPreferredWidth(g, row))
            {
                Size size;

                if (Table.UseCompatibleTextRendering)
                {
                    size = Size.Round(g.MeasureString(txt, Table.Font, Width, _stringFormat));
                }
                else
                {
                    size = TextRenderer.MeasureText(txt,
                        Table.Font,
                        new Size(Width, int.MaxValue),
                        GetTextFormatFlags(Table.RightToLeft == System.Windows.Forms.RightToLeft.Yes));
                }
                return size.Height + 2 + 2;
            }
            return Table.DefaultRowHeight;
        }

        protected internal virtual int GetPreferredWidth(Graphics g, int row)
        {
            Size size;
            if (Table.UseCompatibleTextRendering)
            {
                size = Size.Ceiling(g.MeasureString(GetTextValue(row), Table.Font, int.MaxValue, _stringFormat));
            }
            else
            {
                size = TextRenderer.MeasureText(GetTextValue(row),
                                Table.Font,
                                new Size(int.MaxValue, int.MaxValue),
                                GetTextFormatFlags(Table.RightToLeft == System.Windows.Forms.RightToLeft.Yes));
            }
            return size.Width + 4;
        }

        protected internal virtual int GetPreferredHeaderWidth(Graphics g)
        {
            Size size;
            if (Table.UseCompatibleTextRendering)
            {
                using (StringFormat sf = new StringFormat())
                {
                    sf.Trimming = StringTrimming.EllipsisCharacter;
                    sf.FormatFlags = StringFormatFlags.LineLimit;
                    sf.LineAlignment = StringAlignment.Center;
                    sf.Alignment = StringAlignment.Center;
                    size = Size.Ceiling(g.MeasureString(HeaderText,
                      Table.HeaderFont, int.MaxValue, sf));
                }
            }
            else
            {
                size = TextRenderer.MeasureText(g,
                  HeaderText,
                  Table.HeaderFont,
                  new Size(int.MaxValue, int.MaxValue),
                  TextFormatFlags.EndEllipsis
                    | TextFormatFlags.HorizontalCenter
                    | TextFormatFlags.NoPrefix
                    | TextFormatFlags.VerticalCenter
                    );
            }
            if (HeaderImage != null)
                size.Width += HeaderImage.Width;
            return size.Width + 8;
        }
        #endregion

        internal void EndInitTable()
        {
        }

        #region HeaderText

        /// <summary>
        /// Gets or sets the text displayed in the header of the column.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        [Localizable(true)]
        [Description("The text displayed in the header of the column.")]
        public string HeaderText
        {
            get
            {
                if (_headerText != null)
                    return _headerText;
                return String.Empty;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("HeaderText");

                if (value != _headerText)
                {
                    _headerText = value;
                    if (_table != null)
                        _table.ColumnChanged(this, false);
                    OnHeaderTextChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="HeaderText" /> property is changed on the control.
        /// </summary>
        [Description("Occurs when the HeaderText property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler HeaderTextChanged
        {
            add { Events.AddHandler(EventHeaderText, value); }
            remove { Events.RemoveHandler(EventHeaderText, value); }
        }

        /// <summary>
        /// Called when the <see cref="HeaderText" /> property value changes.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains no event data.</param>
        protected virtual void OnHeaderTextChanged(EventArgs e)
        {
            FireEvent(EventHeaderText, e);
        }
        #endregion

        #region CacheTextValues
        private bool GetCacheTextValues()
        {
            if (!_computedCacheTextValues && !_forcedCacheTextValues)
            {
                _cacheTextValues = ShouldCacheTextValues();
                _computedCacheTextValues = true;
            }
            return _cacheTextValues;
        }

        /// <summary>
        /// Gets or sets whether the <see cref="TableColumn" /> caches calls to
        /// <see cref="GetTextValue" />.
        /// </summary>
        [Browsable(false)]
        public bool CacheTextValues
        {
            get { return _cacheTextValues; }
            set
            {
                _forcedCacheTextValues = true;
                _cacheTextValues = value;
                if (!_cacheTextValues)
                    _textValueCache.Clear();
            }
        }

        private bool ShouldSerializeCacheTextValues()
        {
            return _forcedCacheTextValues;
        }

        private void ResetCacheTextValues()
        {
            _forcedCacheTextValues = false;
            _computedCacheTextValues = false;
            _cacheTextValues = false;
            _textValueCache.Clear();
        }

        /// <summary>
        /// Returns <c>true</c> if the column needs to cache the calls
        /// to <see cref="GetTextValue"/>, <c>false</c> otherwise.
        /// </summary>
        protected virtual bool ShouldCacheTextValues()
        {
            PropertyDescriptor pd = PropertyDescriptor;
            if (pd == null)
                return false;
            Type propertyType = PropertyDescriptor.PropertyType;
            // We cache DateTime and Timespan objects by default, 
            // because their TypeConverter is costly.
            return propertyType == typeof(DateTime) ||
              propertyType == typeof(TimeSpan);
        }
        #endregion

        #region Value
        /// <summary>
        /// Returns the string representation of the property value for the column
        /// at the specified row index, using the <see cref="Format" /> and the
        /// associated <see cref="TypeConverter" />.
        /// </summary>
        /// <remarks>
        /// This method returns empty text if the row at the specified index is a
        /// group. For cells with <c>null</c> values, the text held by the
        /// <see cref="NullText" /> property is returned.
        /// </remarks>
        /// <param name="rowIndex">Row index.</param>
        /// <returns>The text representing the value at the specified row index for
        /// the column.</returns>
        protected internal virtual string GetTextValue(int rowIndex)
        {
            if (Table.IsGroup(rowIndex))
                return string.Empty;
            bool cacheText = GetCacheTextValues();
            string text;
            if (cacheText)
            {
                text = _textValueCache[rowIndex] as string;
                if (text != null)
                {
                    return text;
                }
            }
            object value = GetColumnValueAtRow(rowIndex);
            if (value != null)
            {
                if (_context == null)
                    _context = new InternalDescriptorContext();
                _context.SetValues(Table.GetValueAt(rowIndex), PropertyDescriptor);
                try
                {
                    text = GetText(value);
                }
                finally
                {
                    _context.ResetValues();
                }
            }
            else if (NullText != null)
                text = NullText;
            else
                text = string.Empty;
            if (cacheText)
            {
                _textValueCache[rowIndex] = text;
            }
            return text;
        }

        /// <summary>
        /// Returns whether a tooltip should be shown over the column
        /// at the specified row index, or not, for the specified
        /// location.
        /// </summary>
        /// <remarks>
        /// This method is only called when Tree is showing.
        /// </remarks>
        /// <param name="rowIndex">The row index of the cell.</param>
        /// <param name="p">The location to show the tooltip.</param>
        /// <returns>
        /// <c>true</c> if the tooltip should be displayed at the
        /// specified location for the specified column / row index couple;
        /// <c>false</c> otherwise.
        /// </returns>
        public virtual bool ShouldShowToolTip(int rowIndex, Point p)
        {
            using (Graphics g = Table.CreateGraphics())
            {
                int width = GetPreferredWidth(g, rowIndex);
                int height = GetPreferredHeight(g, rowIndex);
                return (!WordWrapping && Width < width) ||
                    Table.GetRowHeight(rowIndex) < height;
            }
        }


        /// <summary>
        /// Get a value indicating if the tool tip is supporting multiple interactive areas.
        /// </summary>
        /// <returns>
        /// <c>true</c> if multiple interactive areas are supported; <c>false</c> otherwise.
        /// </returns>
        /// <remarks>This method is deprecated.</remarks>
        /// <seealso cref="GetToolTipArea"/>
        /// <seealso cref="GetToolTipAreas"/>
        [Obsolete("Please use GetToolTipAreas instead")]
        protected internal virtual bool SupportMultipleToolTips()
        {
            return false;
        }

        /// <summary>
        /// Returns the string to display as a tooltip for the value located at the
        /// specified row index and the specified native point.
        /// </summary>
        /// <param name="rowIndex">The row index where the tooltip appears.</param>
        /// <param name="p">The native point where the tooltip appears.</param>
        /// <returns>A string containing the text to display in a tooltip.</returns>
        public virtual string GetToolTipValue(int rowIndex, Point p)
        {
            return GetTextValue(rowIndex);
        }

        /// <summary>
        /// Returns the rectangle delimiting the interactive area that supports tooltip
        /// for the cell of this column at the specified row index and native point.
        /// </summary>
        /// <param name="rowIndex">The row index of the cell.</param>
        /// <param name="p">The native point where the tooltip appears.</param>
        /// <returns>A rectangle containing the tooltip of the cell</returns>
        public Rectangle GetToolTipArea(int rowIndex, Point p)
        {
            Rectangle[] rect = GetToolTipAreas(rowIndex);
            foreach (Rectangle r in rect)
            {
                if (r.Contains(p))
                    return r;
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Returns the collection of rectangles delimiting the interactive areas that support tooltip
        /// for the cell of this column at the specified row index.
        /// </summary>
        /// <param name="rowIndex">The row index of the cell.</param>
        /// <returns>An array containing the rectangles of the tooltip cell</returns>
        public virtual Rectangle[] GetToolTipAreas(int rowIndex)
        {
            if (Table == null)
                throw new NullReferenceException("TableColumn not added to a Table !");

            Rectangle rowBounds = new Rectangle(0, 0, Width,
                                                         Table.GetRowHeight(rowIndex));
            return new Rectangle[] { rowBounds };
        }


        /// <summary>
        /// Gets the value of the cell in the column at the specified
        /// row index using the <see cref="PropertyDescriptor" /> associated
        /// with the column.
        /// </summary>
        /// <param name="rowIndex">The row index of the cell.</param>
        /// <returns>The value of the cell in the column at the specified row index.</returns>
        public virtual object GetColumnValueAtRow(int rowIndex)
        {
            object node = Table.GetValueAt(rowIndex);
            PropertyDescriptor pd = PropertyDescriptor;
            if (node == null || pd == null)
                return null;
            try
            {
                return pd.GetValue(node);
            }
            catch (Exception)
            {
                // For example when the value property is not supported for this node
                return null;
            }
        }


        /// <summary>
        /// Sets the value of the cell in the column at the specified
        /// row index using the <see cref="PropertyDescriptor" /> associated
        /// with the column.
        /// </summary>
        /// <param name="rowIndex">Row index.</param>
        /// <param name="value">New value.</param>
        public virtual void SetColumnValueAtRow(int rowIndex, object value)
        {
            PropertyDescriptor pd = PropertyDescriptor;

            if (pd != null && !pd.IsReadOnly && Table != null)
            {
                PropertyDescriptor.SetValue(Table.GetValueAt(rowIndex), value);
            }
        }
        #endregion

        #region CellEditor
        /// <summary>
        /// Gets or sets the editor used to edit cells in the column.
        /// </summary>
        /// <remarks>
        /// When this property is set to a not <c>null</c> value,
        /// the associated editor should be able to edit all the data for the column,
        /// as the <see cref="PropertyDescriptor" /> associated with the column is not used.
        /// <para>
        /// If this property is <c>null</c>, the editor used for a cell is retrieved
        /// using the <see cref="PropertyDescriptor" /> associated with the column.
        /// </para>
        /// </remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        [Category("Behavior")]
        [Browsable(false)]
        public ITreeTableCellEditor CellEditor
        {
            get
            {
                return _cellEditor;
            }
            set
            {
                if (_cellEditor != value)
                {
                    _cellEditor = value;
                    OnCellEditorChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="CellEditor" /> property is changed on the control.
        /// </summary>
        [Description("Occurs when the CellEditor property is changed on the control.")]
        [Browsable(false)]
        [Category("Property Changed")]
        public event EventHandler CellEditorChanged
        {
            add { Events.AddHandler(EventCellEditor, value); }
            remove { Events.RemoveHandler(EventCellEditor, value); }
        }

        /// <summary>
        /// Called when the <see cref="CellEditor" /> property value changes.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains no event data.</param>
        protected virtual void OnCellEditorChanged(EventArgs e)
        {
            FireEvent(EventCellEditor, e);
        }
        #endregion

        #region TextConverter

        /// <summary>
        /// Gets the format provider to use for converting values of the column to
        /// text and text to values.
        /// </summary>
        /// <remarks>
        /// If the <see cref="FormatInfo" /> property has been set to a valid
        /// format provider, it is returned by this function.
        /// If the <see cref="FormatInfo" /> property has not been set or has
        /// been set to a culture info, then a format provider for values of
        /// type <see cref="DateTime" /> (resp. <see cref="TimeSpan" />) is returned if the
        /// column is bound to a property of type <see cref="DateTime" /> (resp.
        /// <see cref="TimeSpan" />).
        /// </remarks>
        internal IFormatProvider GetFormatProvider()
        {
            PropertyDescriptor pd = PropertyDescriptor;
            if (pd != null &&
                (_formatInfo == null || _formatInfo is CultureInfo))
            {
                if (pd.PropertyType == typeof(TimeSpan))
                    // Automatically uses a TimeSpanFormatter to format the text
                    // in the cells when the column is bound to a property of
                    // type TimeSpan.
                    return ExtendedTimeSpanFormatInfo.GetInstance(_formatInfo);
                if (pd.PropertyType == typeof(DateTime))
                    // Automatically uses a DateTimeFormatter to format the text
                    // in the cells when the column is bound to a property of
                    // type DateTime.
                    return ExtendedDateTimeFormatInfo.GetInstance(_formatInfo);
            }
            return _formatInfo;
        }

        internal TypeConverter GetTypeConverter()
        {
            PropertyDescriptor pd = PropertyDescriptor;
            if (pd == null)
                return null;
            if (pd.PropertyType == typeof(TimeSpan) &&
                pd.Converter.GetType() == typeof(TimeSpanConverter))
                // Automatically uses a TimeSpanConverter to convert TimeSpan values
                // if no other TypeConverter is specified.
                return _prettyTimeSpanConverter;
            if (pd.PropertyType == typeof(DateTime) &&
                pd.Converter.GetType() == typeof(DateTimeConverter))
                // Automatically uses a DateTimeConverter to convert DateTime values
                // if no other TypeConverter is specified.
                return _prettyDateTimeConverter;
            return pd.Converter;
        }

        private bool ShouldUseTypeConverter(object value)
        {
            bool useFormat;
            bool customFormatInfo = !HasDefaultFormatInfo;
            bool customTypeConverter = !HasDefaultTypeConverter;
            if (customFormatInfo)
                useFormat = true;
            else if (customTypeConverter)
                useFormat = false;
            else
                useFormat =
                    (value is IFormattable) || !IsValidTypeConverter;
            return !useFormat;
        }

        private bool IsValidTypeConverter
        {
            get
            {
                TypeConverter tc = GetTypeConverter();
                return (tc != null) && (tc.GetType() !=
                  typeof(ReferenceConverter)) &&
                  tc.CanConvertTo(_context, typeof(string));
            }
        }

        private bool HasDefaultTypeConverter
        {
            get
            {
                PropertyDescriptor pd = PropertyDescriptor;
                if (pd == null)
                    return true;
                TypeConverter tc = TypeDescriptor.GetConverter(pd.PropertyType);
                return tc == pd.Converter;
            }
        }

        private bool HasDefaultFormatInfo
        {
            get
            {
                return ((_formatInfo == null || _formatInfo is CultureInfo) &&
                  _format.Length == 0);
            }
        }

        private string GetText(object value)
        {
            if (value is string)
                return (string)value;
            PropertyDescriptor pd = PropertyDescriptor;
            if (pd != null && pd.PropertyType.IsAssignableFrom(value.GetType()))
            {
                try
                {
                    if (ShouldUseTypeConverter(value))
                    {
                        TypeConverter tc = GetTypeConverter();
                        if (tc != null &&
                          tc.CanConvertTo(_context, typeof(string)))
                            return tc.ConvertToString(_context,
                              _formatInfo as CultureInfo, value);
                    }
                    else
                    {
                        // Uses the specified format for the ConvertToString.
                        string format = _format.Length > 0 ? "{0:" + _format + "}" : "{0}";
                        IFormatProvider fp = GetFormatProvider();
                        return string.Format(fp, format, value);
                    }
                }
                catch (Exception)
                {
                }
            }
            if (value == null)
                return String.Empty;
            return value.ToString();
        }
        #endregion

        #region Paint
        protected internal virtual void PaintHeader(Graphics g, Rectangle bounds,
          Brush foreground, Brush background, bool rightToLeft)
        {
            Image img = HeaderImage;
            string txt = HeaderText;
            if (txt.Length == 0)
                txt = null;
            if (txt == null && img == null)
                return;
            bool useCompatibleTextRendering = _table.UseCompatibleTextRendering;
            if (img == null)
            {
                if (useCompatibleTextRendering)
                {
                    using (StringFormat sf = new StringFormat())
                    {
                        sf.Trimming = StringTrimming.EllipsisCharacter;
                        if (Table.HeaderFont.GetHeight(g) < bounds.Height)
                            sf.FormatFlags |= StringFormatFlags.LineLimit;
                        sf.LineAlignment = StringAlignment.Center;
                        sf.Alignment = StringAlignment.Center;
                        if (rightToLeft)
                            sf.FormatFlags = StringFormatFlags.DirectionRightToLeft;
                        g.DrawString(txt, Table.HeaderFont, foreground, bounds, sf);
                    }
                }
                else
                {
                    TextFormatFlags textFormatFlags = 
                        TextFormatFlags.EndEllipsis
                        | TextFormatFlags.HorizontalCenter
                        | TextFormatFlags.NoPrefix
                        | TextFormatFlags.TextBoxControl
                        | TextFormatFlags.VerticalCenter
                        | TextFormatFlags.WordBreak 
                        | TextFormatFlags.PreserveGraphicsClipping 
                        | TextFormatFlags.PreserveGraphicsTranslateTransform;
                    if (rightToLeft)
                        textFormatFlags |= TextFormatFlags.RightToLeft;
                    SolidBrush sb = foreground as SolidBrush;
                    if (sb != null)
                    {
                        TextRenderer.DrawText(g, 
                            txt, 
                            Table.HeaderFont, 
                            bounds,
                            sb.Color,
                            textFormatFlags);
                    }
                }
            }
            else
            {
                if (txt == null)
                {
                    int x;
                    if (rightToLeft)
                    {
                        x = Math.Min(bounds.Right - 2 - img.Width,
                            bounds.X + bounds.Width / 2 - img.Width / 2);
                    }
                    else
                    {
                        x = Math.Max(bounds.X + 2,
                            bounds.X + bounds.Width / 2 - img.Width / 2);
                    }
                    int y = bounds.Y + bounds.Height / 2 - img.Height / 2;
                    g.DrawImageUnscaled(img, x, y);
                }
                else
                {
                    SizeF fSize;
                    if (useCompatibleTextRendering)
                    {
                      fSize = g.MeasureString(txt, Table.HeaderFont);
                    }
                    else
                    {
                      fSize = TextRenderer.MeasureText(txt, Table.HeaderFont);
                    }
                    int maxSize = (int)Math.Ceiling(fSize.Width) +
                        img.Width + 3;
                    int w = Math.Max(0, bounds.Width - maxSize);
                    int x = w / 2;
                    int dx = x < 2 ? 2 - x : 0;
                    if (rightToLeft)
                    {
                        g.DrawImageUnscaled(img,
                            bounds.Right - x - dx - img.Width,
                            bounds.Y + bounds.Height / 2 - img.Height / 2);
                    }
                    else
                    {
                        g.DrawImageUnscaled(img,
                            bounds.X + x + dx,
                            bounds.Y + bounds.Height / 2 - img.Height / 2);
                    }
                    if (!rightToLeft)
                    {
                        int m = x + img.Width;
                        bounds.X += m + dx;
                        bounds.Width -= m + dx;
                    }
                    else
                    {
                        bounds.X += dx + x;
                        bounds.Width -= w + (2 * dx) + img.Width + 3;
                    }
                    if (bounds.Width > 0)
                    {
                        if (useCompatibleTextRendering)
                        {
                            using (StringFormat sf = new StringFormat())
                            {
                                if (rightToLeft)
                                    sf.FormatFlags = StringFormatFlags.DirectionRightToLeft;
                                sf.Trimming = StringTrimming.EllipsisCharacter;
                                if (Table.HeaderFont.GetHeight(g) < bounds.Height)
                                    sf.FormatFlags |= StringFormatFlags.LineLimit;
                                sf.LineAlignment = StringAlignment.Center;
                                sf.Alignment = StringAlignment.Near;
                                g.DrawString(txt, Table.HeaderFont, foreground, bounds, sf);
                            }
                        }
                        else
                        {
                            TextFormatFlags textFormatFlags = 
                                TextFormatFlags.EndEllipsis
                                | TextFormatFlags.HorizontalCenter
                                | TextFormatFlags.TextBoxControl
                                | TextFormatFlags.VerticalCenter
                                | TextFormatFlags.WordBreak
                                | TextFormatFlags.PreserveGraphicsClipping 
                                | TextFormatFlags.PreserveGraphicsTranslateTransform;
                            if (rightToLeft)
                                textFormatFlags |= TextFormatFlags.RightToLeft;
                            TextRenderer.DrawText(g,
                                txt,
                                Table.HeaderFont,
                                bounds,
                                ((SolidBrush)foreground).Color,
                                textFormatFlags);
                        }
                    }
                }
            }
        }

        protected internal virtual void Paint(Graphics g, Rectangle bounds,
            int rowIndex, Brush background, Brush foreground, Font font,
            bool isRightToLeft)
        {
            if (background != null)
                g.FillRectangle(background, bounds);
            if (VerticalTextAlignment == StringAlignment.Near)
                bounds.Y += 2;
            else if (VerticalTextAlignment == StringAlignment.Far)
                bounds.Y -= 2;
            if (_table.UseCompatibleTextRendering)
            {
                using (StringFormat sf = new StringFormat(_stringFormat))
                {
                    if (font != null && foreground != null)
                    {
                        if (WordWrapping && bounds.Height >= Table.DefaultRowHeight)
                            sf.FormatFlags |= StringFormatFlags.LineLimit;
                        if (isRightToLeft)
                            sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                        string text = GetTextValue(rowIndex);
                        g.DrawString(text, font, foreground, bounds, sf);
                    }
                }
            }
            else
            {
                if (font != null && foreground != null && foreground is SolidBrush)
                {
                    string text = GetTextValue(rowIndex);
                    TextRenderer.DrawText(g, 
                        text, 
                        font, 
                        bounds, 
                        ((SolidBrush)foreground).Color,
                        GetTextFormatFlags(isRightToLeft));
                }
            }
        }
        #endregion

        #region Private fields
        private static readonly object EventWidth = new object();
        private static readonly object EventHeaderText = new object();
        private static readonly object EventMappingName = new object();
        private static readonly object EventNullText = new object();
        private static readonly object EventReadOnly = new object();
        private static readonly object EventShowToolTip = new object();
        private static readonly object EventPropertyDescriptor = new object();
        private static readonly object EventCellEditor = new object();
        private static readonly object EventFormat = new object();
        private static readonly object EventEditFormat = new object();
        private static readonly object EventStringFormat = new object();

        private static readonly TypeConverter _prettyTimeSpanConverter = new PrettyTimeSpanConverter();
        private static readonly TypeConverter _prettyDateTimeConverter = new PrettyDateTimeConverter();
        #endregion
    }
}
