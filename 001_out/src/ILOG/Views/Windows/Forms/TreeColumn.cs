using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ILOG.Views.Internal.Drawing;
using Point=System.Drawing.Point;
using Rectangle=System.Drawing.Rectangle;
using Size=System.Drawing.Size;

namespace ILOG.Views.Windows.Forms 
{
    /// <summary>
    /// A <see cref="ILOG.Views.Windows.Forms.TableColumn"/> in a tree structure. 
    /// </summary> 
    /// <seealso cref="ILOG.Views.Windows.Forms.TreeModelColumn"/> 
    /// <seealso cref="ILOG.Views.Windows.Forms.TreeModel"/>
    /// <seealso cref="ILOG.Views.Windows.Forms.TreeTable"/>
    [ToolboxItem(false)]
    public class TreeColumn : TableColumn
    {
        /// <summary>
        /// The default indentation value in pixels.
        /// </summary> 
        private const int defaultIndentValue = 20;
       /// <summary>
        /// The size of the +/- button in pixels.
        /// </summary> 
        private const int _expandButtonSize = 9;
        /// <summary>
        /// The spacing in pixels beween the node and the image.
        /// </summary> 
        private const int _spacing = 2;
        /// <summary>
        /// The spacing in pixels beween the +/- button and the image.
        /// </summary> 
        private const int _expandButtonSpacing = 3;

        /// <summary>
        /// The left margin in pixels between the beginning of the
        /// node and the content.
        /// </summary> 
        private const int _leftmargin = 4;
        
        /// <summary>
        /// The value for the ShowPlusMinus Property changed event.
        /// </summary> 
        private static readonly object EventShowPlusMinus = new object();
        /// <summary>
        /// The value for the LineStyle Property changed event.
        /// </summary> 
        private static readonly object EventLineStyle = new object();
        /// <summary>
        /// The value for the UseBoldFontForParent Property changed event.
        /// </summary> 
        private static readonly object EventUseBoldFontForParent = new object();
        /// <summary>
        /// The value for the Indent Property changed event.
        /// </summary> 
        private static readonly object EventIndent = new object();
        
        /// <summary>
        /// The indentation in pixels.
        /// </summary> 
        private int _indent = defaultIndentValue;
        /// <summary>
        /// The line style.
        /// </summary> 
        private GridLineStyle _lineStyle; 
        /// <summary>
        /// The "+/-" button is shown if true.
        /// </summary> 
        private bool _showPlusMinus = true;
        /// <summary>
        /// Parents nodes are shown bold if true.
        /// </summary> 
        private bool _useBoldFontForParent = true;
        /// <summary>
        /// The last font used as a font.
        /// </summary> 
        private Font _lastFont = null;
        /// <summary>
        /// The last bold font created for the column.
        /// </summary> 
        private Font _boldFont = null;
        /// <summary>
        /// The height of the last font used for the column.
        /// </summary> 
        private int _lastFontHeight = 0;
        /// <summary>
        /// The height of the last bold font created for the column.
        /// </summary> 
        private int _boldFontHeight = 0;
        /// <summary>
        /// For nodes without children, this image is displayed before 
        /// the node.
        /// </summary> 
        private Image _leafImage = null;
        /// <summary>
        /// For expanded nodes, this image is displayed before the node.
        /// </summary> 
        private Image _expandedImage = null;
        /// <summary>
        /// For collapsed nodes, this image is displayed before the node.
        /// </summary> 
        private Image _collapsedImage = null;
        /// <summary>
        /// The image index in Table.ImageList will be displayed for leaf nodes
        /// if LeafImage == null.
        /// </summary> 
        private int _leafImageIndex = -1;
        /// <summary>
        /// For expanded nodes, this image will be displayed
        /// if ExpandedImage == null.
        /// </summary> 
        private int _expandedImageIndex = -1;
        /// <summary>
        /// For collapsed nodes, this image will be displayed
        /// if CollapsedImage == null.
        /// </summary> 
        private int _collapsedImageIndex = -1;

        /// <summary>
        /// Creates a new instance of TreeColumn.
        /// </summary>
        public TreeColumn()
        {
        }

        /// <summary>
        /// Creates a new instance of TreeColumn with the specified header and
        /// property name.
        /// </summary>
        /// <param name="headerText">The text in the header</param>
        /// <param name="mappingName">The name of the property</param>
        public TreeColumn(string headerText, string mappingName)
            : base(headerText, mappingName)
        {
        }

        /// <summary>
        /// Creates a new instance of TreeColumn with the specified property
        /// descriptor.
        /// </summary>
        /// <param name="prop">The PropertyDescriptor of the column</param> 
        public TreeColumn(PropertyDescriptor prop)
            : base(prop)
        {
        }

        /// <summary>
        /// The distance to indent each child node in pixels.
        /// </summary> 
        [Category("Appearance")]
        [Browsable(true)]
        [Description("The distance in pixels to indent each of the child tree levels.")]
        [DefaultValue(defaultIndentValue)]
        public int Indent
        {
            get 
            {
                return _indent;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value must be a positive integer");
                }
                if (value != _indent)
                {
                    _indent = value;
                    if (Table != null)
                    {
                        Table.ColumnChanged(this, false);
                    }
                    OnIndentChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Event raised when the <see cref="ILOG.Views.Windows.Forms.TreeColumn.Indent"/> 
        /// property changed.
        /// If this event is raised during deserialization, the Table property 
        /// will be null.
        /// </summary> 
        [Category("Property Changed")]
        [Description("Occurs when the Indent property is changed on the control.")]
        public event EventHandler IndentChanged
        {
            add
            {
                Events.AddHandler(EventIndent, value);
            }
            remove
            {
                Events.RemoveHandler(EventIndent, value);
            }
        }
        
        /// <summary>
        /// Fires the <see cref="ILOG.Views.Windows.Forms.TreeColumn.IndentChanged"/> event.
        /// </summary> 
        /// <param name="e">The event arguments passed to the event</param>
        protected virtual void OnIndentChanged(EventArgs e) 
        {
            FireEvent(EventIndent, e);
        }

        /// <summary>
        /// Controls whether plus-sign (+) and minus-sign (-) buttons 
        /// are displayed.
        /// </summary> 
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Indicates whether plus-sign (+) and minus-sign (-) buttons are displayed.")]
        [DefaultValue(true)]
        public bool ShowPlusMinus
        {
            get 
            {
                return _showPlusMinus;
            }
            set
            {
                if (value != _showPlusMinus)
                {
                    _showPlusMinus = value;
                    if (Table != null)
                    {
                        Table.ColumnChanged(this, false);
                    }
                    OnShowPlusMinusChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Event raised when the <see cref="ILOG.Views.Windows.Forms.TreeColumn.ShowPlusMinus"/>
        /// property changed.
        /// If this event is raised during deserialization, the Table property 
        /// will be null.
        /// </summary> 
        [Category("Property Changed")]
        [Description("Occurs when the ShowPlusMinus property is changed on the control.")]
        public event EventHandler ShowPlusMinusChanged
        {
            add
            {
                Events.AddHandler(EventShowPlusMinus, value);
            }
            remove
            {
                Events.RemoveHandler(EventShowPlusMinus, value);
            }
        }

        /// <summary>
        /// Fires the <see cref="ILOG.Views.Windows.Forms.TreeColumn.ShowPlusMinusChanged"/>
        /// event.
        /// </summary> 
        /// <param name="e">The event arguments passed to the event</param>
        protected virtual void OnShowPlusMinusChanged(EventArgs e) 
        {
            FireEvent(EventShowPlusMinus, e);
        }

        /// <summary>
        /// The style of lines joining parent and child nodes.
        /// </summary> 
       [Category("Appearance")]
        [Description("The style of lines linking parent and child nodes.")]
        [DefaultValue(GridLineStyle.None)]
        [Localizable(true)]
        public GridLineStyle LineStyle
        {
            get 
            {
                return _lineStyle;
            }
            set
            {
                if (value != _lineStyle)
                {
                    _lineStyle = value;
                    if (Table != null)
                    {
                        Table.ColumnChanged(this, false);
                    }
                    OnLineStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Event raised when the <see cref="ILOG.Views.Windows.Forms.TreeColumn.LineStyle"/>
        /// property changed.
        /// If this event is raised during deserialization, the Table property 
        /// will be null.
        /// </summary> 
        [Category("Property Changed")]
        [Description("Occurs when the LineStyle property is changed on the control.")]
        public event EventHandler LineStyleChanged
        {
            add
            {
                Events.AddHandler(EventLineStyle, value);
            }
            remove
            {
                Events.RemoveHandler(EventLineStyle, value);
            }
        }

        /// <summary>
        /// Fires the <see cref="ILOG.Views.Windows.Forms.TreeColumn.LineStyleChanged"/> event.
        /// </summary> 
        /// <param name="e">The event arguments passed to the event</param>
        protected virtual void OnLineStyleChanged(EventArgs e) 
        {
            FireEvent(EventLineStyle, e);
        }
 
        /// <summary>
        /// Controls whether parent nodes are shown bold.
        /// </summary> 
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Indicates whether parent nodes are displayed using a bold font.")]
        [DefaultValue(true)]
        public bool UseBoldFontForParent
        {
            get 
            {
                return _useBoldFontForParent;
            }
            set
            {
                if (value != _useBoldFontForParent)
                {
                    _useBoldFontForParent = value;
                    if (Table != null)
                    {
                        Table.ColumnChanged(this, false);
                    }
                    OnUseBoldFontForParentChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Event raised when the 
        /// <see cref="ILOG.Views.Windows.Forms.TreeColumn.UseBoldFontForParent"/> property
        /// changed.
        /// If this event is raised during deserialization, the Table property 
        /// will be null.
        /// </summary> 
        [Category("Property Changed")]
        [Description("Occurs when the UseBoldFontForParent property is changed on the control.")]
        public event EventHandler UseBoldFontForParentChanged
        {
            add
            {
                Events.AddHandler(EventUseBoldFontForParent, value);
            }
            remove
            {
                Events.RemoveHandler(EventUseBoldFontForParent, value);
            }
        }

        /// <summary>
        /// Fires the <see cref="ILOG.Views.Windows.Forms.TreeColumn.UseBoldFontForParentChanged"/>
        /// event.
        /// </summary> 
        /// <param name="e">The event arguments passed to the event</param>
        protected virtual void OnUseBoldFontForParentChanged(EventArgs e) 
        {
            FireEvent(EventUseBoldFontForParent, e);
        }

        private bool ShouldSerializeCollapsedImageIndex()
        {
            return (_collapsedImageIndex != -1);
        }

        /// <summary>
        /// A collapsed node is displayed with
        /// <code>
        /// this.ImageList.Images[CollapsedImageIndex] 
        /// </code>
        /// within the ImageList that contains the icon-only Bitmap objects 
        /// to be displayed on the column.Set to -1 for no image.
        /// </summary>
        [Category("Appearance")]
        [Description("The image displayed next to a tree node when it is in the collapsed state.")]
        [Editor(
          "ILOG.Views.Windows.Forms.Design.ImageIndexEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", 
          typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(System.Windows.Forms.ImageIndexConverter))]
        public int CollapsedImageIndex 
        {
            get 
            {
                if (ImageList == null)
                {
                    return -1;
                }
                return (_collapsedImageIndex >= ImageList.Images.Count) 
                    ? System.Math.Max(0, ImageList.Images.Count - 1) 
                    : _collapsedImageIndex;
            }
            set 
            {
                if (value < 0) 
                {
                    value = -1;
                }
                if (_collapsedImageIndex != value) 
                {
                    _collapsedImageIndex= value;
                    if (Table != null) 
                    {
                        Table.ColumnChanged(this, false);
                    }
                }
            }
        }

        /// <summary>
        /// For collapsed nodes, this image is displayed before the node.
        /// If CollapsedImage is null, the image from "ImageList" whose index is
        /// CollapsedImageIndex is displayed instead.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image CollapsedImage
        {
            get 
            {
                if (_collapsedImage == null 
                    && ImageList != null && CollapsedImageIndex >= 0 && CollapsedImageIndex < ImageList.Images.Count)
                {
                    return ImageList.Images[CollapsedImageIndex];
                }
                return _collapsedImage;
            }
            set 
            {
                if (!object.ReferenceEquals(_collapsedImage, value))
                {
                    _collapsedImage = value;
                    if (_collapsedImage != null) 
                    {
                        CollapsedImageIndex = -1;
                    }
                    if (Table != null) 
                    {
                        Table.ColumnChanged(this, false);
                    }
                }
            }
        }

        private bool ShouldSerializeExpandedImageIndex()
        {
            return (_expandedImageIndex != -1);
        }

        /// <summary>
        /// An expanded node is displayed with
        /// <code>
        /// this.ImageList.Images[ExpandedImageIndex]
        /// </code>
        /// within the ImageList that contains the icon-only Bitmap objects 
        /// to be displayed on the column.Set to -1 for no image.
        /// </summary>
        [Category("Appearance")]
        [Description("The image displayed next to a tree node when it is in the expanded state.")]
        [Editor(
          "ILOG.Views.Windows.Forms.Design.ImageIndexEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340",
          typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(System.Windows.Forms.ImageIndexConverter))]
        public int ExpandedImageIndex 
        {
            get 
            {
                if (ImageList == null)
                {
                    return -1;
                }
                return (_expandedImageIndex >= ImageList.Images.Count) 
                    ? System.Math.Max(0, ImageList.Images.Count - 1) 
                    : _expandedImageIndex;
            }
            set 
            {
                if (value < 0) 
                {
                    value = -1;
                }
                if (_expandedImageIndex != value) 
                {
                    _expandedImageIndex = value;
                    if (Table != null) 
                    {
                        Table.ColumnChanged(this, false);
                    }
                }
            }
        }

        /// <summary>
        /// For expanded nodes, this image is displayed before the node.
        /// If ExpandedImage is null, the image from "ImageList" whose index is
        /// ExpandedImageIndex is displayed instead.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image ExpandedImage
        {
            get 
            {
                if (_expandedImage == null 
                    && ImageList != null && ExpandedImageIndex >= 0 && ExpandedImageIndex < ImageList.Images.Count)
                {
                    return ImageList.Images[ExpandedImageIndex];
                }
                return _expandedImage;
            }
            set 
            {
                if (!object.ReferenceEquals(_expandedImage, value))
                {
                    _expandedImage = value;
                    if (_expandedImage != null) 
                    {
                        ExpandedImageIndex = -1;
                    }
                    if (Table != null) 
                    {
                        Table.ColumnChanged(this, false);
                    }
                }
            }
        }

        private bool ShouldSerializeLeafImageIndex()
        {
            return (_leafImageIndex != -1);
        }

        /// <summary>
        /// Nodes without children are displayed with
        /// <code>
        /// this.ImageList.Images[LeafImageIndex]
        /// </code>
        /// within the ImageList that contains the icon-only Bitmap objects 
        /// to be displayed on the column.Set to -1 for no image.
        /// </summary>
        [Category("Appearance")]
        [Description("The image displayed next to a tree node when it has no children.")]
        [Editor(
          "ILOG.Views.Windows.Forms.Design.ImageIndexEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340",
          typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(System.Windows.Forms.ImageIndexConverter))]
        public int LeafImageIndex 
        {
            get 
            {
                if (ImageList == null)
                {
                    return -1;
                }
                return (_leafImageIndex >= ImageList.Images.Count) 
                    ? System.Math.Max(0, ImageList.Images.Count - 1) 
                    : _leafImageIndex;
            }
            set 
            {
                if (value < 0) 
                {
                    value = -1;
                }
                if (_leafImageIndex != value) 
                {
                    _leafImageIndex = value;
                    if (Table != null) 
                    {
                        Table.ColumnChanged(this, false);
                    }
                }
            }
        }

        /// <summary>
        /// For nodes with no children, this image is displayed before the node.
        /// </summary>
        /// <remarks>
        /// <para>
        /// If LeafImage is null, the image from "ImageList" whose index is
        /// LeafImageIndex is displayed instead.
        /// </para>
        /// </remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image LeafImage
        {
            get 
            {
                if (_leafImage == null 
                    && ImageList != null && LeafImageIndex >= 0 && LeafImageIndex < ImageList.Images.Count)
                {
                    return ImageList.Images[LeafImageIndex];
                }
                return _leafImage;
            }
            set 
            {
                if (!object.ReferenceEquals(_leafImage, value))
                {
                    _leafImage = value;
                    if (_leafImage != null) 
                    {
                        LeafImageIndex = -1;
                    }
                    if (Table != null) 
                    {
                        Table.ColumnChanged(this, false);
                    }
                }
            }
        }

        /// <summary>
        /// Determines if the given point is inside the bounds of the expand button.
        /// </summary>
        /// <param name="p">The point to test in table coordinates.</param>
        /// <param name="rowIndex">The row index.</param> 
        /// <param name="bounds">The rectangle where the cell is drawn.</param> 
        /// <param name="isRightToLeft">True if the parent control is rtol.</param>
        /// <returns>True if the point is inside the button, false otherwise.</returns> 
        protected internal virtual bool HitTestExpandButton(Point p, int rowIndex, Rectangle bounds, bool isRightToLeft)
        {
            if (!ShowPlusMinus)
            {
                return false;
            }
            object value = Table.GetValueAt(rowIndex);
            if (value == null)
            {
                return false;
            }
            bool parentRow = !Table.IsLeaf(value);
            if (! parentRow)
            {
                return false;
            }

            Font font = GetFont(parentRow && UseBoldFontForParent);
            int indentOffset = GetIndentOffset(rowIndex);
            int natural = 0;
            if (VerticalTextAlignment != StringAlignment.Near)
            {
                using (Graphics g = Table.CreateGraphics())
                {
                    natural = GetPreferredHeight(g, rowIndex);
                }
            }
            int y;
            switch (VerticalTextAlignment)
            {
                case System.Drawing.StringAlignment.Near:
                    y = bounds.Y;
                    break;
                case System.Drawing.StringAlignment.Center:
                    y = (bounds.Y + (bounds.Height - natural) / 2);
                    break;
                case System.Drawing.StringAlignment.Far:
                    y = (bounds.Y + bounds.Height - natural);
                    break;
                default:
                    throw new Exception();
            }
            y += _spacing + GetFontHeight(font) / 2 - _leftmargin;

            int x = isRightToLeft ? 
                bounds.Right - indentOffset - _leftmargin - _expandButtonSize : 
                bounds.X + indentOffset + _leftmargin;
            return p.X >= x && p.X < x + _expandButtonSize &&
                p.Y >= y && p.Y < y + _expandButtonSize;
        }

        /// <summary>
        /// A button at the given row has been clicked.
        /// </summary>
        /// <param name="row">The row of the clicked button.</param> 
        protected internal virtual void OnExpandButtonClicked(int row)
        {
            Table.ToggleExpandRow(row);
        }

        /// <summary>
        /// The table has been double clicked.
        /// </summary>
        /// <param name="row">The row.</param> 
        protected internal virtual void OnDoubleClick(int row)
        {
            Table.ToggleExpandRow(row);
        }

        /// <summary>
        /// Returns the preferred height for the column.
        /// If WordWrapping is true, this methods return the height to display the complete 
        /// text if possible using the column width. 
        /// If WordWrapping is false, this method returns the height associated with the 
        /// table (Table.DefaultRowHeight).
        /// </summary>
        /// <param name="g">A Graphics object to calculate the text width</param>
        /// <param name="row">
        /// The index of the row to calculate the preferred height</param> 
        /// <returns>The preferred height for the column</returns> 
        protected internal override int GetPreferredHeight(Graphics g, int row)
        {
            string textValue = GetTextValue(row);

           if (!this.WordWrapping || String.IsNullOrEmpty(textValue) || this.Width >= GetPreferredWidth(g, row))
            {
                return Table.DefaultRowHeight;
            }

            object value = Table.GetValueAt(row);
            bool parentRow = ! TreeModelView.IsLeaf(value);
            int width = Width;
            Image image = GetImage(row);
            if (image != null)
            {
                width -= image.Width + _spacing;
            }
            int expandSize = ShowPlusMinus || LineStyle != GridLineStyle.None ? _expandButtonSize + _expandButtonSpacing : 0;
            int indentOffset = GetIndentOffset(row);
            width -= indentOffset + _leftmargin + expandSize;
            Size size;
            Font font = GetFont(parentRow && UseBoldFontForParent);
            if (Table.UseCompatibleTextRendering)
            {
                size = Size.Round(g.MeasureString(textValue, font, width, StringFormat));
            }
            else
            {
                size = TextRenderer.MeasureText(
                    g,
                    textValue,
                    font,
                    new Size(width, Int32.MaxValue),
                    GetTextFormatFlags(Table.RightToLeft == RightToLeft.Yes));               
            }
            return size.Height + _spacing + 2;
        }

        /// <summary>
        /// Returns the preferred width for the column. 
        /// </summary>
        /// <param name="g">A Graphics object to calculate the text width</param>
        /// <param name="row">
        /// The index of the row to calculate the preferred width</param> 
        /// <returns>The preferred width for the column</returns> 
        protected internal override int GetPreferredWidth(Graphics g, int row)
        {
            object value = Table.GetValueAt(row);
            bool parentRow = ! TreeModelView.IsLeaf(value);
            Size size;
            Font font = GetFont(parentRow && UseBoldFontForParent);
            if (Table.UseCompatibleTextRendering)
            {
                size = Size.Ceiling(g.MeasureString(GetTextValue(row), font, Int32.MaxValue, StringFormat));
            }
            else
            {
                size = TextRenderer.MeasureText(
                    g,
                    GetTextValue(row),
                    font,
                    new Size(Int32.MaxValue, Int32.MaxValue),
                    GetTextFormatFlags(Table.RightToLeft == RightToLeft.Yes));                
            }
            Image image = GetImage(row);
            if (image != null)
            {
                size.Width += image.Width + _spacing;
            }
            int expandSize = ShowPlusMinus || LineStyle != GridLineStyle.None ? _expandButtonSize + _expandButtonSpacing : 0;
            int indentOffset = GetIndentOffset(row);
            size.Width += indentOffset + _leftmargin + expandSize;
            return size.Width + _leftmargin;
        }

        /// <summary>
        /// Returns the string value of the cell for the given row. If the 
        /// corresponding value is not contained in the TreeModel, it uses its
        /// string representation.
        /// </summary> 
        protected internal override string GetTextValue(int rowIndex)
        {
            object value = Table.GetValueAt(rowIndex);
            bool isGroup = !TreeModel.Contains(value);
            if (!isGroup)
            {
                return base.GetTextValue(rowIndex);
            }
            return value.ToString();
        }

        /// <summary>
        /// This method returns the offset where to draw the node contents
        /// in the x direction.
        /// </summary>
        /// <param name="rowIndex">The row index of the node.</param> 
        /// <returns>The indent offset for the drawing of the node contents.</returns> 
        internal virtual int GetIndentOffset(int rowIndex)
        {
            object value = Table.GetValueAt(rowIndex);
            if (value == null)
            {
                return 0;
            }
            int depth = TreeModelUtil.GetDepth(TreeModelView, value);
            return depth * _indent;
        }

        /// <summary>
        /// Draws a TreeColumn.
        /// </summary> 
        protected internal override void Paint(
                                Graphics g, 
                                Rectangle bounds, 
                                int rowNum, 
                                Brush background, 
                                Brush foreground,
                                Font font,
                                bool isRightToLeft)
        {
            if (background != null)
            {
                g.FillRectangle(background, bounds);
            }
            if (font == null)
            {
                return;
            }

            object value = Table.GetValueAt(rowNum);
            if (value == null)
            {
                return;
            }
            bool parentRow = ! Table.IsLeaf(value);
            font = GetFont(font, parentRow && UseBoldFontForParent);


            int indentOffset = GetIndentOffset(rowNum);
            string textValue = GetTextValue(rowNum);

            int y;
            int natural = 0;
            if (VerticalTextAlignment != StringAlignment.Near)
            {
                natural = GetPreferredHeight(g, rowNum);
            }
            switch (VerticalTextAlignment)
            {
                case System.Drawing.StringAlignment.Near:
                    y = bounds.Y;
                    break;
                case System.Drawing.StringAlignment.Center:
                    y = (bounds.Y + (bounds.Height - natural) / 2);
                    break;
                case System.Drawing.StringAlignment.Far:
                    y = (bounds.Y + bounds.Height - natural);
                    break;
                default:
                    throw new Exception();
            }
            y += _spacing + GetFontHeight(font) / 2 - _leftmargin;
            int x = isRightToLeft ? bounds.Right - indentOffset - _leftmargin : bounds.X + indentOffset + _leftmargin;
            Region oldClip = g.Clip;
            g.IntersectClip(bounds);
            try
            {
                // Draw the borders
                Pen gridlines = Table.CreateGridPen(LineStyle);
                int expandSize = ShowPlusMinus || gridlines != null ? _expandButtonSize + _expandButtonSpacing : 0;
                int expandOffset = isRightToLeft ? bounds.Right - (x - expandSize) : x - bounds.X + expandSize;
                if (gridlines != null)
                {
                    // DRAW VERTICAL LINE
                    try
                    {
                        object parent = Table.GetParent(value);
                        bool atFirstChild = TreeModelUtil.GetFirstChild(TreeModelView, null) == value;
                        bool atLastChild = TreeModelUtil.GetLastChild(TreeModelView, parent) == value;
                        int dashLength = DrawUtil.GetDashLength(gridlines);

                        int endYBottom = y + 4;
                        int startYTop = bounds.Top;
                        // 1 to a vertical depth level
                        int xVertical = x + (isRightToLeft ? -_leftmargin : _leftmargin);
                        if (dashLength != 0)
                        {
                            // Align dashes with the selection or row border.
                            int verticalOffset = Table.VerticalOffset;
                            startYTop -= (startYTop + verticalOffset) % dashLength;
                            if ((endYBottom + verticalOffset) % 2 != 0)
                            {
                                // Make sure the line finishes in the center of a dot.
                                endYBottom--;
                            }
                        }
                        if (atFirstChild)
                        {
                            g.DrawLine(gridlines, xVertical, endYBottom, xVertical, atLastChild ? endYBottom : bounds.Bottom);
                        }
                        else
                        {
                            if (atLastChild)
                            {
                                g.DrawLine(gridlines, xVertical, startYTop, xVertical, endYBottom);
                            }
                            else
                            {
                                g.DrawLine(gridlines, xVertical, startYTop, xVertical, bounds.Bottom);
                            }
                        }
    
                        // 3 for the parent node add a horizontal line
                        g.DrawLine(gridlines, xVertical, endYBottom, isRightToLeft ? bounds.Right - expandOffset : bounds.X + expandOffset, endYBottom);
    
                        // 2 according to its depth level, add n vertical lines
                        while (parent != null)
                        {
                            xVertical -= isRightToLeft ? -_indent : _indent;
                            object grandParent = Table.GetParent(parent);
                            if (TreeModelUtil.GetLastChild(TreeModelView, grandParent) != parent)
                            {
                                g.DrawLine(gridlines, xVertical, startYTop, xVertical, bounds.Bottom);
                            }
                            parent = grandParent;
                        }
                    }
                    finally
                    {
                        gridlines.Dispose();
                    }
                }

                // Draw the "+" button
                if (parentRow && ShowPlusMinus)
                {
                    int expandX = x;
                    int expandY = y;
                    if (isRightToLeft) 
                    {
                        expandX -= _expandButtonSize;
                    }
                    Pen pen = foreground != null ? new Pen(foreground) : null;
                    try
                    { 
                        PaintButton(g, background, pen, expandX, expandY, _expandButtonSize, _expandButtonSize, Table.IsRowExpanded(value));
                    }
                    finally
                    {
                        if (pen != null) pen.Dispose();
                    }
                }

                // Draw the node image
                Image image = GetImage(rowNum);
                if (image != null)
                {
                    if (!isRightToLeft)
                    {
                        g.DrawImage(image, bounds.X + expandOffset, bounds.Y + _spacing + font.Height / 2 - image.Height / 2);
                    }
                    else
                    {
                        g.DrawImage(image, bounds.Right - expandOffset - image.Width, bounds.Y + _spacing + font.Height / 2 - image.Height / 2);
                    }
                    expandOffset += image.Width + _spacing;
                }

                // Draw the node text value
                Rectangle textBounds = bounds;
                if (foreground != null && textBounds.Width > expandOffset)
                {
                    if (!isRightToLeft)
                    {
                        textBounds.X += expandOffset;
                    }
                    textBounds.Width -= expandOffset;
                    if (VerticalTextAlignment == StringAlignment.Near) 
                    {
                        textBounds.Y += _spacing;
                    }
                    else if (VerticalTextAlignment == StringAlignment.Far) 
                    {
                        textBounds.Y -= _spacing;
                    }
                    if (Table.UseCompatibleTextRendering)
                    {
                        StringFormat sf = (StringFormat) StringFormat.Clone();
                        try
                        {
                            // Don't draw partial lines
                            if (WordWrapping && textBounds.Height >= Table.DefaultRowHeight) {
                                sf.FormatFlags |= StringFormatFlags.LineLimit;
                            }

                            if (isRightToLeft) 
                            {
                                sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                            }
                            g.DrawString(textValue, font, foreground, textBounds, sf);
                        }
                        finally
                        {
                            if (sf != null) sf.Dispose();
                        }
                    }
                    else if (foreground is SolidBrush)
                    {
                        TextRenderer.DrawText(
                            g,
                            textValue,
                            font,
                            textBounds,
                            ((SolidBrush) foreground).Color,
                            GetTextFormatFlags(isRightToLeft));    
                    }                    
                }
            }
            finally
            {
                g.Clip = oldClip;
            }
        }

        /// <summary>
        /// Paints a + button.
        /// </summary> 
        /// <param name="g">The Graphics device.</param> 
        /// <param name="background">The brush used for the background.</param>
        /// <param name="foreground">The pen used for the frame.</param>
        /// <param name="x">The x coord of the button.</param> 
        /// <param name="y">The y coord of the button.</param> 
        /// <param name="w">The width of the button.</param> 
        /// <param name="h">The height of the button.</param> 
        /// <param name="expanded">If true, paint a '-', else paint a '+'.</param> 
        protected virtual void PaintButton(Graphics g, Brush background, Pen foreground, int x, int y, int w, int h, bool expanded)
        {
             if (!Table.IsPrinting() && Application.RenderWithVisualStyles)
             {
                 var element = (expanded) ? VisualStyleElement.TreeView.Glyph.Opened : VisualStyleElement.TreeView.Glyph.Closed;
                 if (VisualStyleRenderer.IsElementDefined(element))
                 {
                     var renderer = new VisualStyleRenderer(element);
                     renderer.DrawBackground(g, new Rectangle(x, y, w, h));
                     return;
                 }
             }
                        
             if (background != null)
            {
                g.FillRectangle(background, x, y, w - 1, h - 1);
            }
            if (foreground != null)
            {
                g.DrawRectangle(foreground, x, y, w - 1, h - 1);
                int x2 = x + w / 2;
                int y2 = y + h / 2;
                g.DrawLine(foreground, x + 2, y2, x + w - 3, y2);
                if (!expanded)
                {
                    g.DrawLine(foreground, x2, y + 2, x2, y + h - 3);
                }
            }
        }
        
        /// <summary>
        /// Returns the image corresponding to the given node.
        /// </summary> 
        /// <param name="row">The row.</param> 
        /// <returns>The corresponding image or null if no image was found.</returns> 
        protected virtual Image GetImage(int row)
        {
            if (ExpandedImage == null &&
                CollapsedImage == null &&
                LeafImage == null) 
            {
                return null;
            }
            TreeTable table = Table;
            var value = table.GetValueAt(row);
            if (TreeModelView.IsLeaf(value)) 
            {
                return LeafImage;
            }
            else if (TreeModelView.GetChildCount(value) == 0 || !table.IsRowExpanded(value)) 
            {
                return CollapsedImage;
            }
            return ExpandedImage;
        }

        /// <summary>
        /// Returns the font to use for the given bold state,
        /// caching the results.
        /// </summary>
        private Font GetFont(bool bold)
        {
            return GetFont(Table.Font, bold);
        }

        /// <summary>
        /// Returns the font to use for the given bold state,
        /// caching the results.
        /// </summary>
        private Font GetFont(Font font, bool bold)
        {
            if (_lastFont == null || _boldFont == null || !_lastFont.Equals(font)) 
            {
                if (_boldFont != null)
                {
                    _boldFont.Dispose();
                }
                _boldFont = new Font(font, font.Style | FontStyle.Bold);
                _boldFontHeight = _boldFont.Height;
                _lastFont = font;
                _lastFontHeight = _lastFont.Height;
            }
            if (!bold) 
            {
                return _lastFont;
            }
            else 
            {
                return _boldFont;
            }
        }

        private int GetFontHeight(Font font)
        {
            if (object.ReferenceEquals(font, _boldFont)) 
            {
                return _boldFontHeight;
            }
            if (object.ReferenceEquals(font, _lastFont)) 
            {
                return _lastFontHeight;
            }
            return font.Height;
        }
    }
}
