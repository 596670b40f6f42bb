/*
 * Holds the appearance, layout and scrollbar settings of the TreeTable control and reacts to font,
 * visibility, system-color and handle-creation changes. Most public properties follow one pattern:
 * the setter ignores an unchanged value, stores it in a backing field, requests a repaint through
 * InternalInvalidate and then raises a matching ...Changed event stored in the control's Events
 * list. Sizes that can be automatic are stored as negative numbers and computed when read, from
 * the fonts. A font change therefore flows into row heights and the column header height. Anything
 * that changes the space left for cells ends in UpdateScroll. UpdateScroll decides which
 * scrollbars show, sizes and lays them out, and keeps an active editor in view.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Security.Permissions;
using ILOG.Views.Internal;
using ILOG.Views.Internal.Drawing;
namespace ILOG.Views.Windows.Forms
{
    // ---------------------------------------------------------
    // PUBLIC TreeTable CLASS
    // ---------------------------------------------------------
    public partial class TreeTable : Control, IRowController, ISupportInitialize
    {

        // ---------------------------------------------------------
        // PUBLIC INTERFACE
        // ---------------------------------------------------------

        // -----------------------------------------------
        // Appearance
        // -----------------------------------------------

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="HeaderForeColor"]'/>
        [LocalizableAttribute(true)]
        [CategoryAttribute("Colors")]
        [DescriptionAttribute("The foreground color of row and column headers.")]
        [DefaultValue(typeof(Color), "ControlText")]
        public Color HeaderForeColor
        {
            get
            {
                return _headerForeColor;
            }

            set
            {
                // Assigning the color already held does nothing: no repaint and no
                // HeaderForeColorChanged event.
                if (_headerForeColor != value)
                {
                    _headerForeColor = value;
                    // The field is stored before the event is raised, so handlers that read
                    // HeaderForeColor already get the new color.
                    InternalInvalidate();
                    OnHeaderForeColorChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the HeaderForeColor property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the HeaderForeColor property is changed on the control.")]
        public event System.EventHandler HeaderForeColorChanged
        {
            add
            {
                // Handlers are kept in the control's shared Events list under the
                // EventHeaderForeColorChanged key, not in a delegate field of their own.
                Events.AddHandler(EventHeaderForeColorChanged, value);
            }
            remove
            {
                Events.RemoveHandler(EventHeaderForeColorChanged, value);
            }
        }

        /// <summary>
        /// Sends Event notifications when an event is fired and this instance has at least one event handler.
        /// </summary>
        /// <param name="e">Arguments for event notification.</param>
        protected virtual void OnHeaderForeColorChanged(EventArgs e)
        {
            // An override must call this base method, or HeaderForeColorChanged handlers are never
            // called.
            FireEvent(EventHeaderForeColorChanged, e);
        }

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="SelectionBackColor"]'/>
        [LocalizableAttribute(true)]
        [CategoryAttribute("Colors")]
        [DescriptionAttribute("The background color of selected rows.")]
        [DefaultValue(typeof(Color), "Highlight")]
        public Color SelectionBackColor
        {
            get
            {
                return _selectionBackColor;
            }

            set
            {
                // Same guard as the header color: an equal value changes nothing and raises
                // nothing.
                if (_selectionBackColor != value)
                {
                    _selectionBackColor = value;
                    InternalInvalidate();
                    // Raised only after the repaint request, once the new background color is
                    // stored.
                    OnSelectionBackColorChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the SelectionBackColor property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the SelectionBackColor property is changed on the control.")]
        public event System.EventHandler SelectionBackColorChanged
        {
            add
            {
                // Stored in Events under its own key, like the other change events here.
                Events.AddHandler(EventSelectionBackColorChanged, value);
            }
            remove
            {
                Events.RemoveHandler(EventSelectionBackColorChanged, value);
            }
        }

        /// <summary>
        /// Sends Event notifications when an event is fired and this instance has at least one event handler.
        /// </summary>
        /// <param name="e">Arguments for event notification.</param>
        protected virtual void OnSelectionBackColorChanged(EventArgs e)
        {
            // Overrides must call the base method for SelectionBackColorChanged listeners to be
            // called.
            FireEvent(EventSelectionBackColorChanged, e);
        }

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="SelectionForeColor"]'/>
        [CategoryAttribute("Colors")]
        [DescriptionAttribute("The foreground color of selected rows.")]
        [DefaultValue(typeof(Color), "HighlightText")]
        [LocalizableAttribute(true)]
        public Color SelectionForeColor
        {
            get
            {
                return _selectionForeColor;
            }

            set
            {
                // An equal value is ignored; a new one is stored, repainted and announced, in that
                // order.
                if (_selectionForeColor != value)
                {
                    _selectionForeColor = value;
                    InternalInvalidate();
                    OnSelectionForeColorChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the SelectionForeColor property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the SelectionForeColor property is changed on the control.")]
        public event System.EventHandler SelectionForeColorChanged
        {
            add
            {
                Events.AddHandler(EventSelectionForeColorChanged, value);
            }
            remove
            {
                Events.RemoveHandler(EventSelectionForeColorChanged, value);
            }
        }

        /// <summary>
        /// Sends Event notifications when an event is fired and this instance has at least one event handler.
        /// </summary>
        /// <param name="e">Arguments for event notification.</param>
        protected virtual void OnSelectionForeColorChanged(EventArgs e)
        {
            // Overrides must call the base method for listeners to be called.
            FireEvent(EventSelectionForeColorChanged, e);
        }

        // -----------------------------------------------
        // Owner Draw
        // -----------------------------------------------

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="OwnerDraw"]'/>
        [CategoryAttribute("Behavior")]
        [LocalizableAttribute(true)]
        [DescriptionAttribute("Indicates if the user will handle the painting of cells.")]
        [DefaultValue(false)]
        public bool OwnerDraw
        {
            get
            {
                return _ownerDraw;
            }
            set
            {
                // Switching owner drawing stores the flag and repaints. No layout or scroll update
                // follows.
                if (_ownerDraw != value)
                {
                    _ownerDraw = value;
                    InternalInvalidate();
                    OnOwnerDrawChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the OwnerDraw property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the OwnerDraw property is changed on the control.")]
        public event System.EventHandler OwnerDrawChanged {
            add {
                Events.AddHandler(EventOwnerDrawChanged, value);
            }
            remove {
                Events.RemoveHandler(EventOwnerDrawChanged, value);
            }
        }

        /// <summary>
        /// Sends Event notifications when an event is fired and this instance has at least one event handler.
        /// </summary>
        /// <param name="e">Arguments for event notification.</param>
        protected virtual void OnOwnerDrawChanged(EventArgs e)
        {
            // Overrides must call the base method for OwnerDrawChanged listeners to be called.
            FireEvent(EventOwnerDrawChanged, e);
        }

        // -----------------------------------------------
        // Text
        // -----------------------------------------------
        [
        Browsable(false)
        ]
        public override string Text {
            // Passes straight through to Control.Text. The override only adds Browsable(false),
            // which hides Text from the property grid.
            get {
                return base.Text;
            }
            set {
                base.Text = value;
            }
        }

        // -----------------------------------------------
        // Border
        // -----------------------------------------------

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="BorderStyle"]'/>
        [LocalizableAttribute(true)]
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("The border style of the control.")]
        [DefaultValue(System.Windows.Forms.BorderStyle.Fixed3D)]
        public BorderStyle BorderStyle {
            get {
                return _borderStyle;
            }

            set {
                // Only a real change reaches the style update below, which re-creates border
                // styles and re-runs layout.
                if (_borderStyle!=value) {
                    _borderStyle = value;
                    // UpdateStyles makes the window read CreateParams again, so the border bits
                    // chosen there apply to the existing handle.
                    UpdateStyles();
                    // The border takes space from the client area. Scrollbar need and layout are
                    // therefore recomputed after the style update and before the repaint.
                    UpdateScroll();
                    LayoutScrollBars();
                    InternalInvalidate();
                    OnBorderStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the BorderStyle property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the BorderStyle property is changed on the control.")]
        public event System.EventHandler BorderStyleChanged {
            add {
                Events.AddHandler(EventBorderStyleChanged, value);
            }
            remove {
                Events.RemoveHandler(EventBorderStyleChanged, value);
            }
        }

        /// <summary>
        /// Sends Event notifications when an event is fired and this instance has at least one event handler.
        /// </summary>
        /// <param name="e">Arguments for event notification.</param>
        protected virtual void OnBorderStyleChanged(EventArgs e)
        {
            // Overrides must call the base method for BorderStyleChanged listeners to be called.
            FireEvent(EventBorderStyleChanged, e);
        }

        /// <summary>
        /// Create window handle parameters.
        /// </summary>
        protected override CreateParams CreateParams {
            get {
                CreateParams cp = base.CreateParams;
                // With visual styles on, Fixed3D is drawn with the plain WS_BORDER style rather
                // than the sunken client edge. Without visual styles, Fixed3D uses
                // WS_EX_CLIENTEDGE.
                if (Application.RenderWithVisualStyles &&
                    _borderStyle == BorderStyle.Fixed3D)
                {
                    cp.Style = cp.Style | NativeMethods.WS_BORDER;
                }
                else
                {
                    // BorderStyle.None matches no case, so the base styles are returned without
                    // any border bit added.
                    switch (_borderStyle) {
                        case BorderStyle.Fixed3D:
                            cp.ExStyle = cp.ExStyle | NativeMethods.WS_EX_CLIENTEDGE;
                            break;
                        case BorderStyle.FixedSingle:
                            cp.Style = cp.Style|NativeMethods.WS_BORDER;
                            break;
                    }
                }
                return cp;
            }
        }

        /// <summary>
        /// Invoked when system colors are changed.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnSystemColorsChanged(EventArgs e) {
            base.OnSystemColorsChanged(e);
            // Both bars exist only after CreateScrollBars has run. Until then this step is skipped
            // and only the base handling runs.
            if (_hScrollBar != null && _vScrollBar != null)
            {
                // A size of 0 means the bar's visibility flag is off. Only shown bars take the
                // current system scrollbar metrics; hidden ones keep their size.
                if (HScrollBarHeight != 0)
                {
                    _hScrollBar.Height = HScrollBarHeight;
                }
                if (VScrollBarWidth != 0)
                {
                    _vScrollBar.Width = VScrollBarWidth;
                }
                // New bar sizes change the space left for cells, so need and layout are
                // recomputed.
                UpdateScroll();
                LayoutScrollBars();
            }
        }

        // -----------------------------------------------
        // Display
        // -----------------------------------------------

        /// <summary>
        /// Invoked when Visibility of table store has changed.
        /// It updates the row height of the table based on the table font height.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Row heights are recomputed only when the control becomes visible. Hiding it leaves
            // them as they are.
            if (Visible)
            {
                AdjustRowHeights();
            }
        }
        /// <summary>
        /// Performs processing required when creation of the control handle is complete.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Relies on CreateScrollBars having created both bars. Each size comes from the bar's
            // visibility flag, so a hidden bar gets 0.
            _vScrollBar.Width = VScrollBarWidth;
            _hScrollBar.Height = HScrollBarHeight;
            // Row heights are adjusted first because UpdateScroll then measures them to decide
            // whether a vertical bar is needed.
            AdjustRowHeights();
            UpdateScroll();
            LayoutScrollBars();
        }

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="GridLineStyle"]'/>
        [
        Localizable(true),
        Category("Appearance"),
        Description("The style of grid lines."),
        DefaultValue(GridLineStyle.Solid)
        ]
        public GridLineStyle GridLineStyle {
            get {
                return _gridLineStyle;
            }
            set {
                // Only a different style stores, repaints and raises GridLineStyleChanged.
                if(_gridLineStyle != value) {
                    _gridLineStyle = value;
                    InternalInvalidate();
                    OnGridLineStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the GridLineStyle property is changed on the control.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the GridLineStyle property is changed on the control.")]
        public event System.EventHandler GridLineStyleChanged {
            add {
                Events.AddHandler(EventGridLineStyleChanged, value);
            }
            remove
            {
                Events.RemoveHandler(EventGridLineStyleChanged, value);
            }
        }

        /// <summary>
        /// Sends Event notifications when an event is fired and this instance has at least one event handler.
        /// </summary>
        /// <param name="e">Arguments for event notification.</param>
        protected virtual void OnGridLineStyleChanged(EventArgs e)
        {
            // Overrides must call the base method for GridLineStyleChanged listeners to be called.
            FireEvent(EventGridLineStyleChanged, e);
        }

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="Font"]'/>
        [RefreshProperties(RefreshProperties.All)]
        public override Font Font {
            // Passes through to Control.Font. RefreshProperties.All makes a property grid re-read
            // every property, since HeaderFont, ColumnHeaderHeight and PreferredRowHeight can all
            // derive from Font.
            get {
                return base.Font;
            }
            set {
                base.Font = value;
            }
        }

        /// <summary>
        /// Gets/Sets the vertical alignment of the text in this table.
        /// </summary>
        [
        Browsable(true),
        Localizable(true),
        Category("Appearance"),
        Description("The vertical alignment of text in a cell of this table."),
        DefaultValue(System.Drawing.StringAlignment.Near)
        ]
        public StringAlignment VerticalTextAlignment {
            get {
                return _verticalAlignment;
            }
            set {
                // Only a real change repaints, resets the dependent columns and raises the event.
                if(_verticalAlignment!=value) {
                    _verticalAlignment = value;
                    InternalInvalidate();
                    // Reset column vertical text align value if possible
                    foreach(TableColumn c in Columns) {
                        // Columns for which ShouldSerializeVerticalTextAlign is false are reset,
                        // while a column with a serialized alignment keeps it. The columns are
                        // reset before VerticalTextAlignmentChanged is raised.
                        if(!c.ShouldSerializeVerticalTextAlign())
                            c.ResetVerticalTextAlign();
                    }
                    OnVerticalTextAlignmentChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the VerticalTextAlignment property is changed on the control.
        /// </summary>
        [
        Category("Property Changed"),
        Description("Occurs when the VerticalTextAlignment property is changed on the control.")
        ]
        public event System.EventHandler VerticalTextAlignmentChanged {
            add {
                Events.AddHandler(EventVerticalTextAlignChanged, value);
            }
            remove {
                Events.RemoveHandler(EventVerticalTextAlignChanged, value);
            }
        }

        /// <summary>
        /// Sends Event notifications when an event is fired and this instance has at least one event handler.
        /// </summary>
        /// <param name="e">Arguments for event notification.</param>
        protected virtual void OnVerticalTextAlignmentChanged(EventArgs e)
        {
            // Overrides must call the base method for VerticalTextAlignmentChanged listeners to be
            // called.
            FireEvent(EventVerticalTextAlignChanged, e);
        }

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="HeaderFont"]'/>
        [
        Localizable(true),
        AmbientValue(null),
        Category("Appearance"),
        Description("The font used for column headers.")
        ]
        public Font HeaderFont {
            get {
                // A null field means no header font of its own, so the getter follows the control
                // Font until a header font is assigned.
                return (_headerFont != null)?_headerFont:Font;
            }
            set {
                // Assigning null clears the header font. After that the getter falls back to Font
                // and ShouldSerializeHeaderFont returns false.
                if(_headerFont!=value) {
                    _headerFont=value;
                    InternalInvalidate();
                    OnHeaderFontChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the HeaderFont property is changed on the control.
        /// </summary>
        [
        Category("Property Changed"),
        Description("Occurs when the HeaderFont property is changed on the control.")
        ]
        public event System.EventHandler HeaderFontChanged {
            add {
                Events.AddHandler(EventHeaderFontChanged, value);
            }
            remove {
                Events.RemoveHandler(EventHeaderFontChanged, value);
            }
        }

        /// <summary>
        /// Sends Event notifications when an event is fired and this instance has at least one event handler.
        /// </summary>
        /// <param name="e">Arguments for event notification.</param>
        protected virtual void OnHeaderFontChanged(EventArgs e) {
            FireEvent(EventHeaderFontChanged, e);
            // A negative _columnHeaderHeight means the header height is automatic and computed
            // from HeaderFont.Height, so a header font change also changes it. Scrolling is
            // updated, the control repainted and ColumnHeaderHeightChanged raised. An explicit
            // height is left alone.
            if (_columnHeaderHeight<0) {
                UpdateScroll();
                InternalInvalidate();
                OnColumnHeaderHeightChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The designer writes HeaderFont only when one was assigned, not while it merely mirrors
        /// Font.
        /// </summary>
        private bool ShouldSerializeHeaderFont() {
            return _headerFont != null;
        }

        /// <summary>
        /// Row heights are based on the control Font, not on the header font.
        /// </summary>
        private int ComputePreferredFontHeight() {
            return Font.Height;
        }

        /// <summary>
        /// Called when the control is created, becomes visible, or gets a new Font. It compares
        /// Font.Height with the cached _fontHeight and rescales automatic row heights by their
        /// ratio.
        /// </summary>
        private void AdjustRowHeights() {
            int fontHeightNew;
            fontHeightNew = ComputePreferredFontHeight();
            // While the font height is unchanged nothing happens, not even an event.
            if(_fontHeight!=fontHeightNew) {
                int oldFontHeight=_fontHeight;
                // Adjust row heights proportionaly
                if(_preferredRowHeight<0) {
                    // Rows are scaled only while row heights are automatic (negative
                    // _preferredRowHeight). Example: a font height going from 13 to 16 gives coef
                    // 16/13, about 1.2308.
                    float coef=(float)fontHeightNew/(float)oldFontHeight;
                    ScaleRowHeights(coef);
                }
                // _fontHeight is updated only after scaling. ScaleRowHeights reads
                // PreferredRowHeight, which in automatic mode is DefaultRowHeight built from the
                // old _fontHeight, and it uses that value to find rows still at the old default.
                _fontHeight=fontHeightNew;
                // In automatic mode PreferredRowHeight now returns the new default, so its event
                // is raised. With an explicit preferred height no event is raised.
                if(_preferredRowHeight<0)
                    OnPreferredRowHeightChanged(EventArgs.Empty);
            }
        }

        private void ScaleRowHeights(float coef) {

            int countRow=RowCount;
            // With no rows, or a factor of exactly 1, the method returns early: no position
            // recompute, no notification and no repaint.
            if ((countRow == 0) || (coef==1f))
                return;

            // A row height is treated as text height plus 4 pixels of padding, and only the text
            // part is scaled. Continuing 13 to 16: the old default is 17, and the new default is
            // round(1.2308*13) = 16, stored as 20, which matches the new DefaultRowHeight of 16+4.
            int defaultHeightOld=PreferredRowHeight;
            int defaultHeightNew=(int)Math.Round(coef*(PreferredRowHeight-4));

            int row, height;
            for(row=0;row<countRow;row++) {
                height=GetRowHeight(row);
                // Rows still at the old default move exactly to the new default. Other rows scale
                // their text part with truncation: 24 becomes 4+(int)(20*1.2308) = 4+24 = 28.
                if(height==defaultHeightOld)
                    InternalSetRowHeight(row, defaultHeightNew+4);
                else {
                    height=4+(int)((height-4)*coef);
                    // A height under 4 gives a negative text part, and the clamp keeps the result
                    // from going below 0.
                    height=Math.Max(0, height);
                    InternalSetRowHeight(row, height);
                }
            }
            // Row objects held in _tableRowsCache carry their own height field. They get the same
            // rule so they agree with the heights just set by index.
            foreach (TableRow trow in _tableRowsCache.Values)
            {
                height = trow.height;
                if (height == defaultHeightOld)
                    trow.height = defaultHeightNew + 4;
                else
                {
                    height = 4 + (int)((height - 4) * coef);
                    height = Math.Max(0, height);
                    trow.height = height;
                }
            }
            // Heights changed, so row indexes and positions are recomputed from the first row
            // onward.
            RecomputeRowIndexesAndPositions(0);

            // Row controller listeners are told of the change, then scrolling and painting are
            // refreshed.
            OnRowControllerChanged(new RowControllerChangeEventArgs());
            UpdateScroll();
            InternalInvalidate();
        }

        /// <summary>
        /// Fires OnFontChanged event to notify listeners. By default tree table adjust row heights
        /// if HeaderFont has not been set yet.
        /// </summary>
        /// <param name="e">Arguments for event notification.</param>
        protected override void OnFontChanged(EventArgs e) {
            base.OnFontChanged(e);
            AdjustRowHeights();
            // Without a header font of its own, HeaderFont follows Font and so has changed too.
            // Its event is raised here, along with the automatic header height update it triggers.
            if (_headerFont == null) {
                InternalInvalidate();
                OnHeaderFontChanged(EventArgs.Empty);
            }
        }

        // -----------------------------------------------
        // Layout
        // -----------------------------------------------

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="FlatStyle"]'/>
        [LocalizableAttribute(true)]
        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("The drawing mode for headers.")]
        [DefaultValue(FlatStyle.Standard)]
        public FlatStyle FlatStyle {
            get {
                return _flatStyle;
            }

            set {
                // Only a new style repaints the headers and raises FlatStyleChanged.
                if (_flatStyle!=value) {
                    _flatStyle = value;
                    InternalInvalidate();
                    OnFlatStyleChanged(EventArgs.Empty);
                }
            }
        }

        private bool FlatMode {
            get {
                // True for Flat and Popup; Standard and System both count as not flat.
                return _flatStyle == FlatStyle.Flat
                        || _flatStyle == FlatStyle.Popup;
            }
        }

        /// <summary>
        /// Occurs when the FlatStyle property is changed on the control.
        /// </summary>
        [
        Category("Property Changed"),
        Description("Occurs when the FlatStyle property is changed on the control.")
        ]
        public event System.EventHandler FlatStyleChanged {
            add {
                Events.AddHandler(EventFlatStyleChanged, value);
            }
            remove {
                Events.RemoveHandler(EventFlatStyleChanged, value);
            }
        }

        /// <summary>
        /// Sends Event notifications when an event is fired and this instance has at least one event handler.
        /// </summary>
        /// <param name="e">Arguments for event notification.</param>
        protected virtual void OnFlatStyleChanged(EventArgs e)
        {
            // Overrides must call the base method for FlatStyleChanged listeners to be called.
            FireEvent(EventFlatStyleChanged, e);
        }

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="ColumnHeadersVisible"]'/>
        [
        Localizable(true),
        Category("Layout"),
        Description("The visibility of column headers."),
        DefaultValue(true)
        ]
        public bool ColumnHeadersVisible {
            get {
                return _columnHeaderVisible;
            }
            set {
                if (_columnHeaderVisible != value) {
                    // Showing or hiding headers changes VisibleColumnHeaderHeight, but this setter
                    // only repaints and raises the event. It does not call UpdateScroll.
                    _columnHeaderVisible = value;
                    InternalInvalidate();
                    OnColumnHeadersVisibleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the ColumnHeadersVisible property is changed on the control.
        /// </summary>
        [
        Category("Property Changed"),
        Description("Occurs when the ColumnHeadersVisible property is changed on the control.")
        ]
        public event System.EventHandler ColumnHeadersVisibleChanged {
            add {
                Events.AddHandler(EventColumnHeaderVisibleChanged, value);
            }
            remove {
                Events.RemoveHandler(EventColumnHeaderVisibleChanged, value);
            }
        }

        /// <summary>
        /// Sends Event notifications when an event is fired and this instance has at least one event handler.
        /// </summary>
        /// <param name="e">Arguments for event notification.</param>
        protected virtual void OnColumnHeadersVisibleChanged(EventArgs e) {
            // Overrides must call the base method for listeners to be called.
            FireEvent(EventColumnHeaderVisibleChanged, e);
        }

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="RowHeadersVisible"]'/>
        [
        Localizable(true),
        Category("Layout"),
        Description("The visibility of row headers."),
        DefaultValue(true)
        ]
        public bool RowHeadersVisible {
            get {
                return _rowHeaderVisible;
            }
            set {
                if (_rowHeaderVisible != value) {
                    // Like column headers, this only repaints and raises the event.
                    // VisibleRowHeaderWidth follows the flag on its next read.
                    _rowHeaderVisible = value;
                    InternalInvalidate();
                    OnRowHeadersVisibleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the RowHeadersVisible property is changed on the control.
        /// </summary>
        [
        Category("Property Changed"),
        Description("Occurs when the RowHeadersVisible property is changed on the control.")
        ]
        public event System.EventHandler RowHeadersVisibleChanged {
            add {
                Events.AddHandler(EventRowHeadersVisibleChanged, value);
            }
            remove {
                Events.RemoveHandler(EventRowHeadersVisibleChanged, value);
            }
        }

        /// <summary>
        /// Sends Event notifications when an event is fired and this instance has at least one event handler.
        /// </summary>
        /// <param name="e">Arguments for event notification.</param>
        protected virtual void OnRowHeadersVisibleChanged(EventArgs e) {
            FireEvent(EventRowHeadersVisibleChanged, e);
        }

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="AutoColumnHeaderSize"]'/>
        [
        Browsable(false),
        Obsolete("Please see ColumnHeaderHeight"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public bool AutoColumnHeaderSize {
            get {
                // Automatic sizing is encoded as a negative _columnHeaderHeight.
                return _columnHeaderHeight < 0;
            }
            set {
                // Turning auto off stores ColumnHeaderHeight, which at that moment still returns
                // the computed height, so the header keeps its current size as a fixed value. Only
                // the field changes here: no scroll update, repaint or event.
                if (AutoColumnHeaderSize != value)
                    _columnHeaderHeight = value ? -1 : ColumnHeaderHeight;
            }
        }

        private int DefaultColumnHeaderHeight {
            get {
                // Automatic header height is the header font height plus 4 pixels; a 13-pixel font
                // gives 17.
                return HeaderFont.Height + 4;
            }
        }

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="ColumnHeaderHeight"]'/>
        [
        Localizable(true),
        AmbientValue(-1),
        Category("Layout"),
        Description("The height of column header.")
        ]
        public int ColumnHeaderHeight {
            get {
                // A negative field means automatic. Values of 0 and above are returned as stored,
                // so 0 gives a header with no height.
                if (_columnHeaderHeight >= 0)
                    return _columnHeaderHeight;
                    else
                return DefaultColumnHeaderHeight;
            }
            set {
                // Any value is accepted, and a negative value such as -1 switches back to
                // automatic height. The test is on the raw field, so setting -1 and then -2 counts
                // as two changes.
                if (value != _columnHeaderHeight) {
                    _columnHeaderHeight = value;
                    UpdateScroll();
                    InternalInvalidate();
                    OnColumnHeaderHeightChanged(EventArgs.Empty);
                }
            }
        }

        internal bool ShouldSerializeColumnHeaderHeight() {
            // Explicit heights (0 or more) are serialized; automatic ones are not.
            return (_columnHeaderHeight>=0);
        }

        /// <summary>
        /// Occurs when the ColumnHeaderHeight property is changed on the control.
        /// </summary>
        [
        Category("Property Changed"),
        Description("Occurs when the ColumnHeaderHeight property is changed on the control.")
        ]
        public event System.EventHandler ColumnHeaderHeightChanged {
            add {
                Events.AddHandler(EventColumnHeaderHeightChanged, value);
            }
            remove {
                Events.RemoveHandler(EventColumnHeaderHeightChanged, value);
            }
        }

        /// <summary>
        /// Sends Event notifications when an event is fired and this instance has at least one event handler.
        /// </summary>
        /// <param name="e">Arguments for event notification.</param>
        protected virtual void OnColumnHeaderHeightChanged(EventArgs e) {
            // Also raised from OnHeaderFontChanged while the height is automatic.
            FireEvent(EventColumnHeaderHeightChanged, e);
        }

        private int VisibleColumnHeaderHeight {
            get {
                // Gives the height the header really takes on screen: 0 while column headers are
                // hidden, whatever ColumnHeaderHeight says. GetVisibleHeight subtracts it.
                if (!ColumnHeadersVisible)
                    return 0;
                return ColumnHeaderHeight;
            }
        }

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="RowHeaderWidth"]'/>
        [
        Localizable(true),
        Category("Layout"),
        Description("The width of row headers."),
        DefaultValue(defaultRowHeaderWidth)
        ]
        public int RowHeaderWidth {
            get {
                return _rowHeaderWidth;
            }

            set {
                // A negative width throws ArgumentOutOfRangeException; 0 is accepted.
                if (value<0)
                    throw new ArgumentOutOfRangeException("value", "value must be positive");
                if (_rowHeaderWidth != value) {
                    _rowHeaderWidth = value;
                    // The row header width narrows the cell area, so the horizontal scrollbar need
                    // is recomputed.
                    UpdateScroll();
                    InternalInvalidate();
                    OnRowHeaderWidthChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the RowHeaderWidth property is changed on the control.
        /// </summary>
        [
        Category("Property Changed"),
        Description("Occurs when the RowHeaderWidth property is changed on the control.")
        ]
        public event System.EventHandler RowHeaderWidthChanged {
            add {
                Events.AddHandler(EventRowHeaderWidthChanged, value);
            }
            remove {
                Events.RemoveHandler(EventRowHeaderWidthChanged, value);
            }
        }

        /// <summary>
        /// Sends Event notifications when an event is fired and this instance has at least one event handler.
        /// </summary>
        /// <param name="e">Arguments for event notification.</param>
        protected virtual void OnRowHeaderWidthChanged(EventArgs e) {
            FireEvent(EventRowHeaderWidthChanged, e);
        }

        private int VisibleRowHeaderWidth {
            get {
                // Gives the width the row header really takes: 0 while row headers are hidden.
                // IsHorizontalScrollBarNeeded subtracts it.
                if(!RowHeadersVisible)
                    return 0;
                return RowHeaderWidth;
            }
        }

        internal int DefaultRowHeight {
            get {
                // Automatic row height is the cached font height plus 2+2 pixels of padding; 13
                // gives 17. ScaleRowHeights relies on this 4-pixel padding.
                return _fontHeight+2+2;
            }
        }

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="PreferredRowHeight"]'/>
        [
        Localizable(true),
        Browsable(true),
        AmbientValue(-1),
        Category("Layout"),
        Description("The preferred height of rows.")
        ]
        public int PreferredRowHeight {
            get {
                // A negative field means automatic and returns DefaultRowHeight. Only non-negative
                // values are serialized.
                return (_preferredRowHeight>=0)?_preferredRowHeight:DefaultRowHeight;
            }

            set {
                if (_preferredRowHeight != value) {
                    _preferredRowHeight = value;
                    // The new height is pushed onto rows only in design mode or during
                    // initialization. At run time, existing rows keep their heights and only the
                    // event is raised.
                    ApplyRowHeightIfNeeded();
                    OnPreferredRowHeightChanged(EventArgs.Empty);
                }
            }
        }

        internal void ApplyRowHeightIfNeeded() {
            if (InternalDesignMode || IsInitializing()) {
                // Every row gets the same height, whether PreferredRowHeight is explicit or the
                // automatic default.
                SetRowHeights(PreferredRowHeight);
            }
        }

        private bool ShouldSerializePreferredRowHeight() {
            return (_preferredRowHeight>=0);
        }

        /// <summary>
        /// Occurs when the PreferredRowHeight property is changed on the control.
        /// </summary>
        [
        Category("Property Changed"),
        Description("Occurs when the PreferredRowHeight property is changed on the control.")
        ]
        public event System.EventHandler PreferredRowHeightChanged {
            add {
                Events.AddHandler(EventPreferredRowHeightChanged, value);
            }
            remove {
                Events.RemoveHandler(EventPreferredRowHeightChanged, value);
            }
        }

        /// <summary>
        /// Sends Event notifications when an event is fired and this instance has at least one event handler.
        /// </summary>
        /// <param name="e">Arguments for event notification.</param>
        protected virtual void OnPreferredRowHeightChanged(EventArgs e) {
            FireEvent(EventPreferredRowHeightChanged, e);
        }

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="PreferredColumnWidth"]'/>
        [
        Localizable(true),
        Category("Layout"),
        Description("The preferred column width."),
        DefaultValue(defaultPreferredColumnWidth)
        ]
        public int PreferredColumnWidth {
            get {
                return _preferredColumnWidth;
            }
            set {
                // A negative width throws; 0 is accepted.
                if (value<0)
                    throw new System.ArgumentOutOfRangeException("value", "value must be a positive integer");

                if (value != _preferredColumnWidth) {
                    // Only the field and the event change. There is no repaint or scroll update,
                    // and existing columns are not touched here.
                    _preferredColumnWidth = value;
                    OnPreferredColumnWidthChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the PreferredColumnWidth property is changed on the control.
        /// </summary>
        [
        Category("Property Changed"),
        Description("Occurs when the PreferredColumnWidth property is changed on the control.")
        ]
        public event System.EventHandler PreferredColumnWidthChanged {
            add {
                Events.AddHandler(EventPreferredColumnWidthChanged, value);
            }
            remove {
                Events.RemoveHandler(EventPreferredColumnWidthChanged, value);
            }
        }

        /// <summary>
        /// Sends Event notifications when an event is fired and this instance has at least one event handler.
        /// </summary>
        /// <param name="e">Arguments for event notification.</param>
        protected virtual void OnPreferredColumnWidthChanged(EventArgs e) {
            FireEvent(EventPreferredColumnWidthChanged, e);
        }

        // -----------------------------------------------
        // Scrolling and scrollbars
        // -----------------------------------------------

        private int VScrollBarWidth {
            get {
                // The width counts only while the visible flag is set. A hidden bar reports 0,
                // which both sizes the bar and keeps it out of space calculations such as
                // IsHorizontalScrollBarNeeded.
                return (!GetFlag(FlagVScrollBarVisible))?0:SystemInformation.VerticalScrollBarWidth;
            }
        }

        private int HScrollBarHeight {
            get {
                // Same rule for the horizontal bar: 0 while its flag is off, so GetVisibleHeight
                // ignores it.
                return (!GetFlag(FlagHScrollBarVisible))?0:SystemInformation.HorizontalScrollBarHeight;
            }
        }

        private void CreateScrollBars() {
            // Both bars start hidden with the AsNeeded policy. UpdateScrollBarVisibility decides
            // later whether they show.
            SetFlag(FlagVScrollBarVisible, false);
            _vScrollBarVisibility = ScrollBarVisibility.AsNeeded;
            _vScrollBar = new InternalVScrollBar();
            _vScrollBar.Cursor = Cursors.Default;
            _vScrollBar.ValueChanged += new System.EventHandler(HandleVerticalScroll);
            // The vertical bar also listens to Scroll, while the horizontal bar listens only to
            // ValueChanged.
            _vScrollBar.Scroll += new ScrollEventHandler(HandleVerticalScrollBarScroll);
            SetFlag(FlagHScrollBarVisible, false);
            _hScrollBarVisibility = ScrollBarVisibility.AsNeeded;
            _hScrollBar = new InternalHScrollBar();
            _hScrollBar.Cursor = Cursors.Default;
            _hScrollBar.ValueChanged += new System.EventHandler(HandleHorizontalScroll);
            // Both bars become child controls of the table, so they are laid out inside its client
            // area.
            Controls.AddRange(new System.Windows.Forms.Control[] {_vScrollBar,_hScrollBar});
        }

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="VScrollBar"]'/>
        [
        Localizable(true),
        Browsable(true),
        Category("Layout"),
        Description("The visibility of the vertical scrollbar."),
        DefaultValue(ScrollBarVisibility.AsNeeded)
        ]
        public ScrollBarVisibility VScrollBar {
            get {
                return _vScrollBarVisibility;
            }
            set {
                // There is no equality check and no event: every assignment reruns UpdateScroll,
                // which applies the policy through UpdateScrollBarVisibility.
                _vScrollBarVisibility = value;
                UpdateScroll();
            }
        }

        /// <summary>
        /// Gets the vertical scrollbar.
        /// </summary>
        internal System.Windows.Forms.VScrollBar VScrollBarControl {
            get {
                return _vScrollBar;
            }
        }

        /// <include file='../../include/TreeTable.include' path='doc/member[@name="HScrollBar"]'/>
        [
        Localizable(true),
        Category("Layout"),
        Description("The visibility of the horizontal scrollbar."),
        Browsable(true),
        DefaultValue(ScrollBarVisibility.AsNeeded)
        ]
        public ScrollBarVisibility HScrollBar {
            get {
                return _hScrollBarVisibility;
            }
            set {
                // Same as VScrollBar: each assignment reruns UpdateScroll.
                _hScrollBarVisibility = value;
                UpdateScroll();
            }
        }

        /// <summary>
        /// Gets the Horizontal scrollbar.
        /// </summary>
        internal System.Windows.Forms.HScrollBar HScrollBarControl {
            get {
                return _hScrollBar;
            }
        }

        private bool IsHScrollBarVisible {
            get { return GetFlag(FlagHScrollBarVisible); }
        }

        private bool IsVScrollBarVisible {
            get { return GetFlag(FlagVScrollBarVisible); }
        }

        private void UpdateScrollBarForcedVisibility(ScrollBarVisibility visibility, ulong flag) {
            // Only Visible and Hidden set the flag. AsNeeded leaves it unchanged, for the need
            // tests in UpdateScrollBarVisibility to decide.
            switch (visibility) {
                case ScrollBarVisibility.Visible: SetFlag(flag, true); break;
                case ScrollBarVisibility.Hidden: SetFlag(flag, false); break;
            }
        }

        private int GetVisibleHeight() {
            // Gives the client height left for rows after the visible column header and a shown
            // horizontal bar, clamped at 0. For example, 200 - 20 - 17 = 163.
            return Math.Max(0,
                            ClientSize.Height-
                            VisibleColumnHeaderHeight-
                            HScrollBarHeight);
        }

        private bool IsVerticalScrollBarNeeded() {
            // No rows, or no room at all, never needs a vertical bar. Otherwise the bar is needed
            // once the total row height exceeds the room, so an exact fit needs none.
            if (RowCount==0) return false;
            int visibleHeight = GetVisibleHeight();
            if (visibleHeight <= 0)
                return false;
            return GetRowHeightSum() > visibleHeight;
        }

        private bool IsHorizontalScrollBarNeeded() {
            int columnsWidth = GetColumnsWidth();
            // The room for columns excludes a visible row header and the vertical bar when its
            // flag is set.
            int visibleWidth = ClientSize.Width-
                               VisibleRowHeaderWidth-
                               VScrollBarWidth;
             // Uses <=, so columns that exactly fill the room already need a bar. Client width
             // 300, row header 40 and no vertical bar leave 260, and 260 pixels of columns count
             // as needing one.
             return visibleWidth <= columnsWidth;
        }

        private void UpdateScrollBarVisibility() {
            // The old flags are kept so a change can be detected at the end.
            bool vOld = GetFlag(FlagVScrollBarVisible);
            bool hOld = GetFlag(FlagHScrollBarVisible);

            // When both policies are AsNeeded, both flags are cleared first so that the two need
            // tests measure the space with no bars at all.
            if ((_hScrollBarVisibility == ScrollBarVisibility.AsNeeded)
                && (_vScrollBarVisibility == ScrollBarVisibility.AsNeeded)) {
                //clear both showScrollbars
                SetFlag(FlagVScrollBarVisible, false);
                SetFlag(FlagHScrollBarVisible, false);
                bool hNeeded = IsHorizontalScrollBarNeeded();
                bool vNeeded = IsVerticalScrollBarNeeded();
                if (hNeeded || vNeeded) {
                    // Both bars are needed even with no bars shown, so both are shown without
                    // further tests.
                    if (hNeeded && (vNeeded == true)) {
                        SetFlag(FlagVScrollBarVisible, true);
                        SetFlag(FlagHScrollBarVisible, true);
                    } else if (hNeeded) {
                        SetFlag(FlagHScrollBarVisible, true);
                        // Showing the horizontal bar shrinks the room for rows, so vertical need
                        // is tested again with its flag set. Example: client height 200, header
                        // 20, rows 175. Without the bar 180 pixels fit the rows, but with a
                        // 17-pixel bar only 163 do, so the vertical bar appears too.
                        SetFlag(FlagVScrollBarVisible, IsVerticalScrollBarNeeded());
                    } else if (vNeeded) {
                        SetFlag(FlagVScrollBarVisible, true);
                        // Mirror case: the vertical bar takes width, so horizontal need is tested
                        // again with it shown.
                        SetFlag(FlagHScrollBarVisible, IsHorizontalScrollBarNeeded());
                    }
                }

           } else {
                if (_hScrollBarVisibility == ScrollBarVisibility.AsNeeded) {
                    // The forced vertical policy is applied first because
                    // IsHorizontalScrollBarNeeded subtracts VScrollBarWidth, which depends on that
                    // flag.
                    UpdateScrollBarForcedVisibility(_vScrollBarVisibility, FlagVScrollBarVisible);
                    SetFlag(FlagHScrollBarVisible, IsHorizontalScrollBarNeeded());
                } else if (_vScrollBarVisibility == ScrollBarVisibility.AsNeeded) {
                    // Mirror order: the horizontal flag must be set before
                    // IsVerticalScrollBarNeeded runs, because GetVisibleHeight subtracts
                    // HScrollBarHeight.
                    UpdateScrollBarForcedVisibility(_hScrollBarVisibility, FlagHScrollBarVisible);
                    SetFlag(FlagVScrollBarVisible, IsVerticalScrollBarNeeded());
                } else {
                    // Neither policy is AsNeeded here, so both flags simply follow their forced
                    // values.
                    UpdateScrollBarForcedVisibility(_vScrollBarVisibility, FlagVScrollBarVisible);
                    UpdateScrollBarForcedVisibility(_hScrollBarVisibility, FlagHScrollBarVisible);
                }
            }

            if ((vOld != GetFlag(FlagVScrollBarVisible))
                || (hOld != GetFlag(FlagHScrollBarVisible))) {
                // Only an actual change resizes the bars (0 when hidden), lays them out and raises
                // ScrollBarVisibilityChanged.
                _vScrollBar.Width = VScrollBarWidth;
                _hScrollBar.Height = HScrollBarHeight;
                LayoutScrollBars();
                OnScrollBarVisibilityChanged();
            }
        }

        /// <summary>
        /// Occurs when the visibility of scrollbars is changed on the control.
        /// </summary>
        [
        Category("Property Changed"),
        Description("Occurs when the visibility of scrollbars is changed on the control.")
        ]
        public event System.EventHandler ScrollBarVisibilityChanged {
            add {
                Events.AddHandler(EventScrollbarVisibilityChanged, value);
            }
            remove {
                Events.RemoveHandler(EventScrollbarVisibilityChanged, value);
            }
        }

        /// <summary>
      /// Sends Event notifications when an event is fired and this instance has at least one event handler.
        /// </summary>
        protected virtual void OnScrollBarVisibilityChanged() {
            // Overrides must call the base method for ScrollBarVisibilityChanged listeners to be
            // called.
            FireEvent(EventScrollbarVisibilityChanged, EventArgs.Empty);
        }

        internal void UpdateScroll() {
            // Does nothing until both bars exist and the window handle is created. Calls made
            // earlier, such as from property setters before the handle exists, have no effect.
            if (_vScrollBar == null || _hScrollBar == null || !IsHandleCreated)
                return;

            // A nested call made while an update runs returns at once, so work done inside cannot
            // restart the update.
            if (GetFlag(FlagUpdatingScroll))
                return;

            SetFlag(FlagUpdatingScroll, true);
            try {
                // An active edit cell is scrolled into view before the bars are recomputed, and
                // the edit control is placed again afterwards for the new scroll positions.
                if (IsEditing())
                    EnsureVisible(EditingRow, EditingColumn);

                // Visibility is settled before UpdateHorizontalScroll and UpdateVerticalScroll
                // run, so both see the final bar flags.
                UpdateScrollBarVisibility();
                UpdateHorizontalScroll();
                UpdateVerticalScroll();
                if (IsEditing())
                    PlaceEditControl();
            } finally  {
                // The flag is cleared in finally so that an exception does not leave every later
                // UpdateScroll call returning early.
                SetFlag(FlagUpdatingScroll, false);
            }
        }
   }

}
