namespace ILOG.Views.Gantt.Windows.Forms {
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using System.Collections;
    using ILOG.Views.Windows.Forms;
    using ILOG.Views.Gantt.Data;
    using ILOG.Views.Internal;
    /// <summary>
    ///  Base chart class for displaying activities using a time line.
    /// </summary>
    /// <remarks>
    /// This chart is a container that displays several controls to visualize
    /// activities using timelines. The <see cref="GanttTable">table</see>
    /// is on the left side and the <see cref="GanttSheet">Gantt sheet</see>
    /// is on the right side.
    /// <para>
    /// The 
    /// <see cref="GanttTable">table</see> displays a hierarchical structure 
    /// of the row objects of a <see cref="GanttModel">Gantt model</see>.
    /// Each row displays information about a selected row object.
    /// Cell values are computed using the properties of the row objects 
    /// which are mapped to columns.
    /// </para>
    /// <para>
    /// The Gantt sheet contains columns of vertical grids.
    /// They are drawn using the <see cref="TimeScale">time scale</see>.
    /// The Gantt sheet displays information specific to the displayed row 
    /// objects.
    /// </para>
    /// <para>
    /// The Gantt sheet paints an <see cref="GanttActivity">activity</see> 
    /// for each date interval of row objects.
    /// </para>
    /// </remarks>
    [LicenseProvider(typeof(ILOGGanttLicenseProvider))]
    [DefaultProperty("GanttModel")]
    [DefaultEvent("GanttSheetClick")]
    [Designer("ILOG.Views.Gantt.Windows.Forms.Design.HierarchyChartDesigner, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(System.ComponentModel.Design.IDesigner))]
    public abstract class HierarchyChart : Control, ISupportInitialize, ITimeScrollable, ITimeLine, IGanttRowController, IRowController, IGanttModelProvider {

        private GanttTable _table;
        private ScrollGanttSheet _scrollSheet;
        private Splitter _splitter;
        private int _maxSplitterPos;
        private ITimeLine _timeLine;
        private bool _defaultTimeLine;
        private bool _initializing;

        /// <summary>
        /// Declares a handler for the <see cref="SplitterPositionChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the position of the splitter is changed.")]
        [Category("Property Changed")]
        public event EventHandler SplitterPositionChanged;

        ///<summary>
        /// Constructs the <see cref="HierarchyChart"/> based on
        /// a representation of a row of data and the model
        /// parameters.
        ///</summary>
        protected HierarchyChart() 
            : this(true){
            
        }
        
        // The internal constructor is used by the SingleCharts, which
        // already check for licensing.
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.InheritanceDemand, Unrestricted = true)]
        /// <exclude/>
        internal HierarchyChart(bool checkLicense){

            _table = this.CreateGanttTable();
            _table.SetDesignHost(this);
            _splitter = new Splitter();
            _scrollSheet = CreateScrollGanttSheet();
            _scrollSheet.SetDesignHost(this);
            if (checkLicense) {
                _table.ValidateLicense(typeof(TreeTable), _table);
                _scrollSheet.GanttSheet.ValidateLicense(typeof(GanttSheet), _scrollSheet.GanttSheet);
                _scrollSheet.TimeScale.ValidateLicense(typeof(TimeScale), _scrollSheet.TimeScale);
            }
            TimeScale.SizeChanged += new EventHandler(TimeScaleSizeChanged);
            _scrollSheet.VisibleDurationChanged += new EventHandler(DurationHasChanged);
            _scrollSheet.VisibleWidthChanged += new EventHandler(VisibleWidthHasChanged);
            _table.RowControllerChanged += new RowControllerChangeEventHandler(RowControllerHasChanged);
            _table.GanttModelChanging += new EventHandler(GanttModelIsChanging);
            _table.GanttModelChanged += new EventHandler(GanttModelHasChanged);

            BackColor = SystemColors.Window;
            ForeColor = SystemColors.WindowText;
            HeaderBackColor = SystemColors.Control;
            HeaderForeColor = SystemColors.ControlText;
            FlatStyle = FlatStyle.Standard;

            _table.TabIndex = 1;
            _table.VScrollBar = ScrollBarVisibility.Hidden;
            _table.HScrollBar = ScrollBarVisibility.Visible;
            _splitter.BackColor = SystemColors.Control;
            _splitter.SplitterMoved += new SplitterEventHandler(SplitterHasMoved);
            _splitter.DoubleClick += new EventHandler(SplitterDoubleClick);
            _scrollSheet.RowController = _table;
            TimeScaleSizeChanged(TimeScale, EventArgs.Empty);
            
            if (RightToLeft != RightToLeft.Yes){
                _table.Dock = DockStyle.Left;
                _scrollSheet.Dock = DockStyle.Fill;
                _splitter.Dock = DockStyle.Left;
            }
            else{
                _table.Dock = DockStyle.Right;
                _scrollSheet.Dock = DockStyle.Fill;
                _splitter.Dock = DockStyle.Right;
            }

            SuspendLayout();
            Controls.Add(_scrollSheet);
            Controls.Add(_splitter);
            Controls.Add(_table);
            ResumeLayout(true);
            _maxSplitterPos = GanttTable.Width;
            TimeLine = null;

            GanttSheet.MouseDown += new MouseEventHandler(ScrollGanttSheetMouseDown);
            TimeScale.MouseDown += new MouseEventHandler(ScrollGanttSheetMouseDown);
            SetStyle(ControlStyles.Selectable, true);
            _table.Focus();
        }

        /// <summary>
        /// Free resources.
        /// </summary>
        ///<param name="disposing">true to indicate that resources must be disposed.</param>
        protected override void Dispose(bool disposing){
            if (disposing){
                if (_timeLine is IComponent){
                    ((IComponent)_timeLine).Disposed -= new EventHandler(DetachTimeLine);
                }
                _timeLine.TimeLineChanging -= new TimeLineChangeEventHandler(TimeLineIsChanging);
                _timeLine.TimeLineChanged -= new TimeLineChangeEventHandler(TimeLineHasChanged);
                _timeLine = new LinearTimeLine();
                if (_table != null) _table.Dispose();
                if (_scrollSheet != null) _scrollSheet.Dispose();
                if (_splitter != null) _splitter.Dispose();
            }
            base.Dispose(disposing);
        }

        internal void ValidateLicense(Type type, object instance){
            GanttTable.ValidateLicense(type, instance);
            ScrollGanttSheet.ValidateLicense(type, instance);
        }

        /// <summary>
        ///  Creates the table which will be located on the left side
        ///  of the Gantt sheet.
        /// </summary>
        /// <returns>The table which will be located on the left side of 
        /// the Gantt sheet.</returns>
        protected abstract GanttTable CreateGanttTable();
        
        /// <summary>
        ///  Creates the Gantt sheet with its time scale.
        /// </summary>
        /// <returns>The Gantt sheet with its time scale.</returns>
        protected abstract ScrollGanttSheet CreateScrollGanttSheet();

        /// <exclude/>
        public void BeginInit(){
            _initializing = true;
            this.GanttTable.BeginInit();
            this.ScrollGanttSheet.BeginInit();
        }

        /// <exclude/>
        public void EndInit(){
            this.ScrollGanttSheet.EndInit();
            this.GanttTable.EndInit();
            _initializing = false;
        }

        internal bool IsInitializing
        {
            get{
                return _initializing;
            }
        }

        /// <exclude/>
        internal ScrollGanttSheet ScrollGanttSheet
        {
            get{
                return _scrollSheet;
            }
        }

        /// <summary>
        /// The text associated with the 
        /// <see cref="HierarchyChart"/>.
        /// </summary>
        /// <remarks>
        /// The value of this property has no effect on 
        /// the chart.
        /// </remarks>
        [Browsable(false)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        ///<summary>
        /// A Boolean value indicating whether the grid lines
        /// should be generated to match the highest resolution 
        /// time scale.
        ///</summary>
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("A Boolean value indicating whether the grid should be automatically adjusted with the time scale.")]
        public bool AutoGrid
        {
            get
            {
                return ScrollGanttSheet.AutoGrid;
            }
            set
            {
                ScrollGanttSheet.AutoGrid = value;
            }
        }

        /// <summary>
        /// A Boolean value indicating whether the scrolling is 
        /// instantaneous or after the user releases the mouse.
        /// </summary>
        [Localizable(true)]
        [DefaultValue(true)]
        [Category("Behavior")]
        [Description("Indicates if scrolling is instantaneous or delayed until the user releases the mouse.")]
        public bool InstantTimeScrolling{
            get {
                return ScrollGanttSheet.InstantTimeScrolling;
            }
            set {
                ScrollGanttSheet.InstantTimeScrolling = value;
            }
        }

        /// <exclude/>
        protected override Size DefaultSize {
            get {
                return new Size(400, 200);
            }
        }

        /// <summary>
        ///  Gets the collection of child controls for this control.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The <b>Controls</b> collection gives access to the internal
        /// controls of the chart but any modification to this collection 
        /// is not allowed.
        /// </para>
        /// <para>
        /// The controls being exposed are this.GanttTable,
        /// this.GanttSheet and this.TimeScale.
        /// </para>
        /// </remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Control.ControlCollection Controls{
            get {
                return base.Controls;
            }
        }

        /// <exclude/>
        protected override void OnRightToLeftChanged(EventArgs e){
            base.OnRightToLeftChanged(e);
            SuspendLayout();
            if (RightToLeft == RightToLeft.No){
                _table.Dock = DockStyle.Left;
                _splitter.Dock = DockStyle.Left;
            }
            else{
                _table.Dock = DockStyle.Right;
                _splitter.Dock = DockStyle.Right;
            }
            ResumeLayout();
        }

        /// <exclude/>
        protected override void OnResize(EventArgs e){
            base.OnResize(e);
            if (!_initializing){
                if (Width - SplitterWidth < GanttTable.Width){
                    GanttTable.Width = Width - SplitterWidth;
                    OnSplitterPositionChanged(EventArgs.Empty);
                }
                else{
                    int w = Math.Min(_maxSplitterPos, Width - SplitterWidth);
                    if (w != GanttTable.Width){
                        GanttTable.Width = w;
                        OnSplitterPositionChanged(EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// The back color of chart.
        /// </summary>
        [Category("Colors")]
        [Description("The background color.")]
        [RefreshProperties(RefreshProperties.All)]
        [Localizable(true)]
        [DefaultValue(typeof(Color), "Window")]
        public override Color BackColor {
            get {
                return base.BackColor;
            }
            set {
                base.BackColor = value;
                GanttTable.BackColor = value;
                ScrollGanttSheet.BackColor = value;
            }
        }

        /// <exclude />
        public override void ResetBackColor() {
            BackColor = SystemColors.Window;
        }

        /// <summary>
        /// The alternating background  color of rows.
        /// </summary>
        [Localizable(true)]
        [Category("Colors")]
        [Description("The alternating background color.")]
        [AmbientValue(typeof(Color), "")]
        public Color AlternatingBackColor{
            get{
                return GanttTable.AlternatingBackColor;
            }
            set{
                GanttTable.AlternatingBackColor = value;
                GanttSheet.AlternatingBackColor = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="AlternatingBackColorChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the AlternatingBackColor property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler AlternatingBackColorChanged{
            add { GanttTable.AlternatingBackColorChanged += value; }
            remove { GanttTable.AlternatingBackColorChanged -= value; }
        }

        private bool ShouldSerializeAlternatingBackColor(){
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(GanttTable);
            PropertyDescriptor property = properties["AlternatingBackColor"];
            if (property == null) return false;
            return property.ShouldSerializeValue(GanttTable);
        }

        ///<summary>
        ///Get or set the background color for a group of rows.
        ///</summary>
        [Description("The background color for rows groups.")]
        [AmbientValue(typeof(Color), "")]
        [Category("Colors")]
        [Localizable(true)]
        public Color GroupBackColor
        {
            get{
                return GanttTable.GroupBackColor;
            }
            set{
                GanttTable.GroupBackColor = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GroupBackColorChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the GroupBackColor property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler GroupBackColorChanged{
            add { GanttTable.GroupBackColorChanged += value; }
            remove { GanttTable.GroupBackColorChanged -= value; }
        }

        private bool ShouldSerializeGroupBackColor(){
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(GanttTable);
            PropertyDescriptor property = properties["GroupBackColor"];
            if (property == null) return false;
            return property.ShouldSerializeValue(GanttTable);
        }

        ///<summary>
        ///Get or set the foreground color.
        ///</summary>
        [Description("The foreground color.")]
        [Category("Colors")]
        [Localizable(true)]
        [DefaultValue(typeof(Color), "WindowText")]
        public override Color ForeColor {
            get {
                return base.ForeColor;
            }
            set {
                base.ForeColor = value;
                GanttTable.ForeColor = value;
                ScrollGanttSheet.ForeColor = value;
            }
        }

        /// <exclude/>
        public override void ResetForeColor() {
            ForeColor = SystemColors.WindowText;
        }

        /// <summary>
        /// The color of non-row area of the chart.
        /// </summary>
        [Category("Colors")]
        [Description("The color of the non-row area of the chart.")]
        [DefaultValue(typeof(Color), "AppWorkspace")]
        [Localizable(true)]
        public Color BackgroundColor
        {
            get{
                return GanttTable.BackgroundColor;
            }
            set{
                GanttTable.BackgroundColor = value;
                ScrollGanttSheet.BackgroundColor = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="BackgroundColorChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the BackgroundColor property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler BackgroundColorChanged{
            add { GanttTable.BackgroundColorChanged += value; }
            remove { GanttTable.BackgroundColorChanged -= value; }
        }

        ///<summary>
        /// Get or set the color of the larger vertical grid lines, as defined by 
        ///<see cref='TimeGrid'/> objects.
        ///</summary>
        [DefaultValue(typeof(Color), "Control")]
        [Category("Colors")]
        [Description("The color of grid lines.")]
        [Localizable(true)]
        public Color GridLineColor
        {
            get{
                return GanttTable.GridLineColor;
            }
            set{
                GanttTable.GridLineColor = value;
                GanttSheet.GridLineColor = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GridLineColorChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the GridLineColor property is changed on the control.")]
        [Category("Property Changed")]        
        public event EventHandler GridLineColorChanged{
            add { GanttTable.GridLineColorChanged += value; }
            remove { GanttTable.GridLineColorChanged -= value; }
        }

        ///<summary>
        ///Get or set the background color of Table's column header and time scale.
        ///</summary>
        [Category("Colors")]
        [Localizable(true)]
        [DefaultValue(typeof(Color), "Control")]
        [Description("The background color of row header, column headers and time scale.")]
        public Color HeaderBackColor
        {
            get{
                return _table.HeaderBackColor;
            }
            set{
                _table.HeaderBackColor = value;
                TimeScale.BackColor = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="HeaderBackColorChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the HeaderBackColor property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler HeaderBackColorChanged{
            add { _table.HeaderBackColorChanged += value; }
            remove { _table.HeaderBackColorChanged -= value; }
        }

        ///<summary>
        ///Get or set the foreground color of Table's column header and time scale.
        ///</summary>
        [Category("Colors")]
        [Localizable(true)]
        [DefaultValue(typeof(Color), "ControlText")]
        [Description("The foreground color of row headers, column headers and time scale.")]
        public Color HeaderForeColor
        {
            get{
                return _table.HeaderForeColor;
            }
            set{
                _table.HeaderForeColor = value;
                TimeScale.ForeColor = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="HeaderForeColorChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the HeaderForeColor property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler HeaderForeColorChanged{
            add { _table.HeaderForeColorChanged += value; }
            remove { _table.HeaderForeColorChanged -= value; }
        }

        ///<summary>
        ///Get or set the background color for a selected row.
        ///</summary>
        [Description("The background color of selected rows.")]
        [Localizable(true)]
        [Category("Colors")]
        [DefaultValue(typeof(Color), "Highlight")]
        public Color SelectionBackColor
        {
            get
            {
                return GanttTable.SelectionBackColor;
            }
            set
            {
                GanttTable.SelectionBackColor = value;
                GanttSheet.SelectionBackColor = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="SelectionBackColorChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the SelectionBackColor property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler SelectionBackColorChanged{
            add { GanttTable.SelectionBackColorChanged += value; }
            remove { GanttTable.SelectionBackColorChanged -= value; }
        }

        ///<summary>
        ///Get or set the foreground color for a selected row.
        ///</summary>
        [Description("The foreground color of selected rows.")]
        [Localizable(true)]
        [Category("Colors")]
        [DefaultValue(typeof(Color), "HighlightText")]
        public Color SelectionForeColor
        {
            get{
                return GanttTable.SelectionForeColor;
            }
            set{
                GanttTable.SelectionForeColor = value;
                GanttSheet.SelectionForeColor = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="SelectionForeColorChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the SelectionForeColor property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler SelectionForeColorChanged{
            add { GanttTable.SelectionForeColorChanged += value; }
            remove { GanttTable.SelectionForeColorChanged -= value; }
        }

        ///<summary>
        ///Get or set the background image for the chart.
        ///<remarks>
        ///This background image is displayed for the Gantt table and the Gantt sheet.
        ///</remarks>
        ///</summary>
        [DefaultValue(null)]
        [Category("Appearance")]
        [Description("The background image of the control.")]
        [Localizable(true)]
        public override Image BackgroundImage
        {
            get{
                return GanttSheet.BackgroundImage;
            }
            set{
                GanttSheet.BackgroundImage = value;
                GanttTable.BackgroundImage = value;
            }
        }

        /// <exclude/>
        [Browsable(false)]
        public override ImageLayout BackgroundImageLayout{
            get { return base.BackgroundImageLayout; }
            set { base.BackgroundImageLayout = value; }
        }

        ///<summary>
        ///Get or set the style of borders for all controls contained in the chart.
        ///</summary>
        [Localizable(true)]
        [DefaultValue(BorderStyle.Fixed3D)]
        [Category("Appearance")]
        [Description("The border style of the control.")]
        public BorderStyle BorderStyle
        {
            get{
                return _table.BorderStyle;
            }
            set{
                _table.BorderStyle = value;
                _scrollSheet.BorderStyle = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="BorderStyleChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the BorderStyle property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler BorderStyleChanged{
            add { GanttTable.BorderStyleChanged += value; }
            remove { GanttTable.BorderStyleChanged -= value; }
        }

        ///<summary>
        ///Get or set the style of horizontal grid lines.
        ///</summary>
        [Category("Appearance")]
        [Description("The style of horizontal grid lines.")]
        [Localizable(true)]
        [DefaultValue(GridLineStyle.Solid)]
        public GridLineStyle GridLineStyle{
            get{
                return GanttTable.GridLineStyle;
            }
            set{
                GanttTable.GridLineStyle = value;
                GanttSheet.GridLineStyle = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GridLineStyleChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the GridLineStyle property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler GridLineStyleChanged{
            add { GanttTable.GridLineStyleChanged += value; }
            remove { GanttTable.GridLineStyleChanged -= value; }
        }
        ///<summary>
        ///Get or set the font.
        ///</summary>
        [RefreshProperties(RefreshProperties.All)]
        public override Font Font {
            get {
                return base.Font;
            }
            set {
                base.Font = value;
            }
        }
        
        ///<summary>
        ///Get or set the font used for the table header and the time scale.
        ///</summary>
        [Description("The font used for headers.")]
        [AmbientValue(null)]
        [Category("Appearance")]
        [Localizable(true)]
        public Font HeaderFont
        {
            get{
                return GanttTable.HeaderFont;
            }
            set{
                GanttTable.HeaderFont = value;
                TimeScale.Font = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="HeaderFontChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the HeaderFont property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler HeaderFontChanged{
            add { GanttTable.HeaderFontChanged += value; }
            remove { GanttTable.HeaderFontChanged -= value; }
        }

        private bool ShouldSerializeHeaderFont(){
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(GanttTable);
            PropertyDescriptor property = properties["HeaderFont"];
            if (property == null) return false;
            return property.ShouldSerializeValue(GanttTable);
        }
        /// <exclude/>
        protected override void OnFontChanged(EventArgs e) {
            base.OnFontChanged (e);
            GanttTable.Font = Font;
            GanttSheet.Font = Font;
        }

        ///<summary>
        /// Get or set the drawing mode for headers. Possible values are: <b>System</b> and <b>Standard</b>.
        ///</summary>
        [Category("Appearance")]
        [Localizable(true)]
        [DefaultValue(FlatStyle.Standard)]
        [Description("The drawing mode for headers.")]
        public FlatStyle FlatStyle
        {
            get{
                return GanttTable.FlatStyle;
            }
            set{
                GanttTable.FlatStyle = value;
                TimeScale.FlatStyle = value;
            }
        }

        ///<summary>
        ///Get or set the position of the splitter.
        ///</summary>
        [Category("Layout")]
        [Description("The position of the splitter.")]
        [Localizable(true)]
        public int SplitterPosition {
            get {
                return _table.Width;
            }
            set {
                if (value < 0){
                    throw new ArgumentOutOfRangeException("value", "SplitterPosition cannot be negative");
                }
                value = Math.Min(value, Width);
                if (SplitterPosition != value){
                    _table.Width = value;
                    _maxSplitterPos = value;
                    OnSplitterPositionChanged(EventArgs.Empty);
                }
            }
        }

        ///<summary>
        ///Get or set the width of the splitter.
        ///Default value is 3.
        ///</summary>
        [DefaultValue(3)]
        [Category("Layout")]
        [Description("The width of the splitter.")]
        [Localizable(true)]
        public int SplitterWidth {
            get {
                return _splitter.Width;
            }
            set {
                if (value < 0){
                    throw new ArgumentOutOfRangeException("value", "SplitterWidth cannot be negative");
                }
                if (SplitterWidth != value){
                    _splitter.Width = value;
                }
            }
        }

        private void SplitterHasMoved(object sender, SplitterEventArgs e){
            _maxSplitterPos = GanttTable.Width;
            OnSplitterPositionChanged(EventArgs.Empty);
        }

        private void SplitterDoubleClick(object sender, EventArgs e){
            int w;
            if (GanttTable.RowHeadersVisible) w = GanttTable.RowHeaderWidth;
            else w = 0;
            foreach(TableColumn c in GanttTable.Columns){
                w += c.Width;
            }
            int border = 2;
            switch (GanttTable.BorderStyle){
                case BorderStyle.Fixed3D: border = 2; break;
                case BorderStyle.FixedSingle: border = 1; break;
                default: border = 0; break;
            }
            GanttTable.Width = Math.Min(Width - _splitter.Width, w - GanttTable.HorizontalOffset + 2 * border + 1);
            _maxSplitterPos = GanttTable.Width;
            OnSplitterPositionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="SplitterPositionChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains 
        /// the event data.</param>
        protected virtual void OnSplitterPositionChanged(EventArgs e){
            if (SplitterPositionChanged != null){
                SplitterPositionChanged(this, e);
            }
        }

        /// <summary>
        /// Whether the splitter can be moved.
        /// Default value is true.
        /// </summary>
        [Localizable(true)]
        [Description("Indicates whether the splitter can be moved.")]
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool CanMoveSplitter
        {
            get{
                return _splitter.Enabled;
            }
            set{
                _splitter.Enabled = value;
            }
        }

        ///<summary>
        /// Whether to use the backward compatible text rendering or GDI+ is used to display
        /// all texts.
        ///</summary>
        [Description("Specifies if the text rendering should be compatible with old version of Gantt for .NET")]
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool UseCompatibleTextRendering
        {
	        get 
	        { 
		        return GanttTable.UseCompatibleTextRendering;
	        }
	        set 
	        { 
		        GanttTable.UseCompatibleTextRendering = value;
                _scrollSheet.UseCompatibleTextRendering = value;
	        }
        }

        #region events from GanttTable

        /// <summary>
        /// Declares a handler for the <see cref="GanttTableClick"/>
        /// event.
        /// </summary>
        [Category("Action")]
        [Description("Occurs when the Gantt table is clicked.")]
        public event EventHandler GanttTableClick{
            add { GanttTable.Click += value; }
            remove { GanttTable.Click -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttSheetClick"/>
        /// event.
        /// </summary>
        [Description("Occurs when the Gantt sheet is clicked.")]
        [Category("Action")]
        public event EventHandler GanttSheetClick{
            add { GanttSheet.Click += value; }
            remove { GanttSheet.Click -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="TimeScaleClick"/>
        /// event.
        /// </summary>
        [Description("Occurs when the time scale is clicked.")]
        [Category("Action")]
        public event EventHandler TimeScaleClick{
            add { TimeScale.Click += value; }
            remove { TimeScale.Click -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttTableDoubleClick"/>
        /// event.
        /// </summary>
        [Category("Action")]
        [Description("Occurs when the Gantt table is double-clicked.")]
        public event EventHandler GanttTableDoubleClick{
            add { GanttTable.DoubleClick += value; }
            remove { GanttTable.DoubleClick -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttSheetDoubleClick"/>
        /// event.
        /// </summary>
        [Category("Action")]
        [Description("Occurs when the Gantt sheet is double-clicked.")]
        public event EventHandler GanttSheetDoubleClick{
            add { GanttSheet.DoubleClick += value; }
            remove { GanttSheet.DoubleClick -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="TimeScaleDoubleClick"/>
        /// event.
        /// </summary>
        [Description("Occurs when the time scale is double-clicked.")]
        [Category("Action")]
        public event EventHandler TimeScaleDoubleClick{
            add { TimeScale.DoubleClick += value; }
            remove { TimeScale.DoubleClick -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttTableMouseDown"/>
        /// event.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer is over the Gantt Table and the mouse button is pressed.")]
        public event MouseEventHandler GanttTableMouseDown{
            add { GanttTable.MouseDown += value; }
            remove { GanttTable.MouseDown -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttSheetMouseDown"/>
        /// event.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer is over the Gantt sheet and the mouse button is pressed.")]
        public event MouseEventHandler GanttSheetMouseDown{
            add { GanttSheet.MouseDown += value; }
            remove { GanttSheet.MouseDown -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="TimeScaleMouseDown"/>
        /// event.
        /// </summary>
        [Description("Occurs when the mouse pointer is over the time scale and the mouse button is pressed.")]
        [Category("Mouse")]
        public event MouseEventHandler TimeScaleMouseDown{
            add { TimeScale.MouseDown += value; }
            remove { TimeScale.MouseDown -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttTableMouseEnter"/>
        /// event.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer enters the Gantt table.")]
        public event EventHandler GanttTableMouseEnter{
            add { GanttTable.MouseEnter += value; }
            remove { GanttTable.MouseEnter -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttSheetMouseEnter"/>
        /// event.
        /// </summary>
        [Description("Occurs when the mouse pointer enters the Gantt sheet.")]
        [Category("Mouse")]
        public event EventHandler GanttSheetMouseEnter{
            add { GanttSheet.MouseEnter += value; }
            remove { GanttSheet.MouseEnter -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="TimeScaleMouseEnter"/>
        /// event.
        /// </summary>
        [Description("Occurs when the mouse pointer enters the time scale.")]
        [Category("Mouse")]
        public event EventHandler TimeScaleMouseEnter{
            add { TimeScale.MouseEnter += value; }
            remove { TimeScale.MouseEnter -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttTableMouseHover"/>
        /// event.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer hovers over the Gantt table.")]
        public event EventHandler GanttTableMouseHover{
            add { GanttTable.MouseHover += value; }
            remove { GanttTable.MouseHover -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttSheetMouseHover"/>
        /// event.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer hovers over the Gantt sheet.")]
        public event EventHandler GanttSheetMouseHover{
            add { GanttSheet.MouseHover += value; }
            remove { GanttSheet.MouseHover -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="TimeScaleMouseHover"/>
        /// event.
        /// </summary>
        [Description("Occurs when the mouse pointer hovers over the time scale.")]
        [Category("Mouse")]
        public event EventHandler TimeScaleMouseHover{
            add { TimeScale.MouseHover += value; }
            remove { TimeScale.MouseHover -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttTableMouseLeave"/>
        /// event.
        /// </summary>
        [Description("Occurs when the mouse pointer leaves the Gantt table.")]
        [Category("Mouse")]
        public event EventHandler GanttTableMouseLeave{
            add { GanttTable.MouseLeave += value; }
            remove { GanttTable.MouseLeave -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttSheetMouseLeave"/>
        /// event.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer leaves the Gantt sheet.")]
        public event EventHandler GanttSheetMouseLeave{
            add { GanttSheet.MouseLeave += value; }
            remove { GanttSheet.MouseLeave -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="TimeScaleMouseLeave"/>
        /// event.
        /// </summary>
        [Description("Occurs when the mouse pointer leaves the time scale.")]
        [Category("Mouse")]
        public event EventHandler TimeScaleMouseLeave{
            add { TimeScale.MouseLeave += value; }
            remove { TimeScale.MouseLeave -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttTableMouseMove"/>
        /// event.
        /// </summary>
        [Description("Occurs when the mouse pointer is moved over the Gantt table.")]
        [Category("Mouse")]
        public event MouseEventHandler GanttTableMouseMove{
            add { GanttTable.MouseMove += value; }
            remove { GanttTable.MouseMove -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttSheetMouseMove"/>
        /// event.
        /// </summary>
        [Description("Occurs when the mouse pointer is moved over the Gantt sheet.")]
        [Category("Mouse")]
        public event MouseEventHandler GanttSheetMouseMove{
            add { GanttSheet.MouseMove += value; }
            remove { GanttSheet.MouseMove -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="TimeScaleMouseMove"/>
        /// event.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer is moved over the time scale.")]
        public event MouseEventHandler TimeScaleMouseMove{
            add { TimeScale.MouseMove += value; }
            remove { TimeScale.MouseMove -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttTableMouseUp"/>
        /// event.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer is over the Gantt table and a mouse button is released.")]
        public event MouseEventHandler GanttTableMouseUp{
            add { GanttTable.MouseUp += value; }
            remove { GanttTable.MouseUp -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttSheetMouseUp"/>
        /// event.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer is over the Gantt sheet and a mouse button is released.")]
        public event MouseEventHandler GanttSheetMouseUp{
            add { GanttSheet.MouseUp += value; }
            remove { GanttSheet.MouseUp -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="TimeScaleMouseUp"/>
        /// event.
        /// </summary>
        [Description("Occurs when the mouse pointer is over the time scale and a mouse button is released.")]
        [Category("Mouse")]
        public event MouseEventHandler TimeScaleMouseUp{
            add { TimeScale.MouseUp += value; }
            remove { TimeScale.MouseUp -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="NodeStateChanging"/>
        /// event.
        /// </summary>
        [Category("Behavior")]
        [Description("Occurs when a node is being expanded or collapsed.")]
        public event NodeStateChangeEventHandler NodeStateChanging{
            add { GanttTable.NodeStateChanging += value; }
            remove { GanttTable.NodeStateChanging -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="NodeStateChanged"/>
        /// event.
        /// </summary>
        [Category("Behavior")]
        [Description("Event fired after a node has been expanded or collapsed.")]
        public event NodeStateChangeEventHandler NodeStateChanged{
            add { GanttTable.NodeStateChanged += value; }
            remove { GanttTable.NodeStateChanged -= value; }
        }

        /// <summary>
        /// Whether the tree table paint its cells or if the user will handle the drawing.
        /// </summary>
        /// <remarks>
        /// Only effective if handlers for the
        /// <see cref="DrawGanttTableCell"/> event is added.
        /// </remarks>
        [Description("Indicates if the user will handle the painting of table cells.")]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Localizable(true)]
        public bool GanttTableOwnerDraw
        {
            get {
                return GanttTable.OwnerDraw;
            }
            set {
                GanttTable.OwnerDraw = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttTableOwnerDrawChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the GanttTableOwnerDraw property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler GanttTableOwnerDrawChanged{
            add { GanttTable.OwnerDrawChanged += value; }
            remove { GanttTable.OwnerDrawChanged -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="DrawGanttTableCell"/>
        /// event.
        /// </summary>
        [Description("Occurs when the table draw cells in owner draw mode.")]
        [Category("Behavior")]
        public event DrawTableCellEventHandler DrawGanttTableCell{
            add { GanttTable.DrawTableCell += value; }
            remove { GanttTable.DrawTableCell -= value; }
        }

        #endregion

        /// <summary>
        /// Whether multiple selection is allowed.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [Localizable(true)]
        [Description("Allows multiple rows to be selected.")]
        [Category("Behavior")]
        public bool MultiSelect{
            get {
                return GanttTable.MultiSelect;
            }
            set {
                GanttTable.MultiSelect = value;
                GanttSheet.MultiSelect = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="MultiSelectChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the MultiSelect property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler MultiSelectChanged{
            add { GanttTable.MultiSelectChanged += value; }
            remove { GanttTable.MultiSelectChanged -= value; }
        }

        /// <summary>
        /// The collection of columns of the table.
        /// </summary>
        [MergableProperty(false)]
        [Editor("ILOG.Views.Windows.Forms.Design.TableColumnCollectionEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(UITypeEditor))]
        [Description("The collection of columns of the table.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Appearance")]
        public TableColumnCollection TableColumns
        {
            get{
                return GanttTable.Columns;
            }
        }

        internal bool ShouldSerializeTableColumns(){
            return GanttTable.ShouldSerializeColumns();
        }

        internal void ResetTableColumns(){
            GanttTable.ResetColumns(this, "TableColumns");
        }

        ///<summary>
        ///Get or set the preferred height of rows.
        ///</summary>
        [AmbientValue(-1)]
        [Category("Layout")]
        [Browsable(true)]
        [Localizable(true)]
        [Description("The preferred height of rows.")]
        public int PreferredRowHeight {
            get {
                return this.GanttTable.PreferredRowHeight;
            }
            set {
                this.GanttTable.PreferredRowHeight = value;
            }
        }

        private bool ShouldSerializePreferredRowHeight() {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this.GanttTable);
            return properties["PreferredRowHeight"].ShouldSerializeValue(this.GanttTable);
        }
        
        ///<summary>
        ///Get or set the width of the row headers.
        ///</summary>
        [Category("Layout")]
        [Localizable(true)]
        [Description("The width of the row headers of the table.")]
        [DefaultValue(35)]
        public int RowHeaderWidth {
            get {
                return GanttTable.RowHeaderWidth;
            }
            set {
                GanttTable.RowHeaderWidth = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="RowHeaderWidthChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the RowHeaderWidth property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler RowHeaderWidthChanged{
            add { GanttTable.RowHeaderWidthChanged += value; }
            remove { GanttTable.RowHeaderWidthChanged -= value; }
        }
        ///<summary>
        ///Get or set the visibility of row headers.
        ///</summary>
        [Description("The visibility of row headers.")]
        [Localizable(true)]
        [Category("Layout")]
        [DefaultValue(true)]
        public bool RowHeadersVisible {
            get {
                return GanttTable.RowHeadersVisible;
            }
            set {
                GanttTable.RowHeadersVisible = value;
            }
         }

        /// <summary>
        /// Declares a handler for the <see cref="RowHeadersVisibleChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the RowHeadersVisible property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler RowHeadersVisibleChanged{
            add { GanttTable.RowHeadersVisibleChanged += value; }
            remove { GanttTable.RowHeadersVisibleChanged -= value; }
        }

        ///<summary>
        ///Get or set if the user can resize rows with the mouse.
        ///</summary>
        [Description("Indicates whether the user can resize rows using the mouse pointer.")]
        [Category("Behavior")]
        [Browsable(true)]
        [DefaultValue(true)]
        [Localizable(true)]
        public bool CanResizeRows {
            get {
                return GanttTable.CanResizeRows;
            }
            set {
                GanttTable.CanResizeRows = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="CanResizeRowsChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the CanResizeRows property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler CanResizeRowsChanged{
            add { GanttTable.CanResizeRowsChanged += value; }
            remove { GanttTable.CanResizeRowsChanged -= value; }
        }

        ///<summary>
        ///Get or set if the columns of a table is resizeable.
        ///</summary>
        [Category("Behavior")]
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Indicates if the columns of the table can be resized with the mouse.")]
        [Localizable(true)]
        public bool CanResizeTableColumns {
            get {
                return GanttTable.CanResizeColumns;
            }
            set {
                GanttTable.CanResizeColumns = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="CanResizeTableColumnsChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the CanResizeTableColumns property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler CanResizeTableColumnsChanged{
            add { GanttTable.CanResizeColumnsChanged += value; }
            remove { GanttTable.CanResizeColumnsChanged -= value; }
        }

        ///<summary>
        ///Get or set if the columns of a table can be moved with dragging.
        ///</summary>
        [Browsable(true)]
        [Description("Indicates if the columns of the table can be moved with the mouse.")]
        [Localizable(true)]
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool CanMoveTableColumns {
            get {
                return GanttTable.CanMoveColumns;
            }
            set {
                GanttTable.CanMoveColumns = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="CanMoveTableColumnsChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the CanMoveTableColumns property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler CanMoveTableColumnsChanged{
            add { GanttTable.CanMoveColumnsChanged += value; }
            remove { GanttTable.CanMoveColumnsChanged -= value; }
        }

        /// <summary>
        /// The Gantt table that is on the left side of the chart.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ReadOnly(true)]
        public GanttTable GanttTable{
            get{
                return _table;
            }
        }

        /// <summary>
        /// A filter expression to show subsets of rows.
        /// </summary>
        [Category("Data")]
        [Description("A filter expression to show subsets of rows depending on their column values.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string RowFilter
        {
            get {
                return GanttTable.RowFilter;
            }
            set {
                GanttTable.RowFilter = value;
            }
        }
        
        ///<summary>
        ///Set or remove a row filter.
        ///</summary>
        ///<param name="filter">The new row filter or null to remove it.</param>
        public void SetRowFilter(ILOG.Views.Windows.Forms.IRowFilter filter){
            GanttTable.SetRowFilter(filter);
        }

        /// <summary>
        /// Defines whether a mapping should be recomputed for a row.
        /// </summary>
        [Browsable(false)]
        public bool GanttTableNeedsMapping
        {
            get{
                return GanttTable.NeedsMapping;
            }
        }

        /// <summary>
        /// Refresh the display according to the row object information.
        /// </summary>
        public void ResetGanttTableView(){
            GanttTable.ResetView();
        }

        /// <summary>
        /// Sorts some rows of the controller by comparing the mapped cell values.
        /// </summary>
        /// <remarks>
        /// Removes any previous sorter.
        /// </remarks>
        /// <param name="node">The node for which to sort rows or null to root node</param>
        /// <param name="depth">The depth of descendant rows to sort.</param>
        /// <param name="mappingName">The name of the mapping.</param>
        /// <param name="ascending">Whether the mapping is ascending or descending.</param>
        public void SortRows(Object node, string mappingName, bool ascending, int depth){
            GanttTable.SortRows(node, mappingName, ascending, depth);
        }

        /// <summary>
        /// Sorts all rows of the controller by comparing the mapped cell values.
        /// </summary>
        /// <remarks>
        /// Removes any previous sorter.
        /// </remarks>
        /// <param name="mappingName">The name of the mapping.</param>
        /// <param name="ascending">Whether the mapping is ascending or descending.</param>
        public void SortRows(string mappingName, bool ascending){
            GanttTable.SortRows(null, mappingName, ascending, -1);
        }

        /// <summary>
        /// Sorts some rows of the controller by comparing all the mapped cell values.
        /// </summary>
        /// <param name="node">The node for which to sort rows or null to root node</param>
        /// <param name="depth">The depth of descendant rows to sort.</param>
        /// <param name="comparer">The comparator to use when comparing rows.</param>
        public void SortRows(Object node, IComparer comparer, int depth){
            GanttTable.SortRows(node, comparer, depth);
        }

        /// <summary>
        /// Sorts all rows of the controller by comparing all the mapped cell values.
        /// </summary>
        /// <param name="comparer">The comparator to use when comparing rows.</param>
        public void SortRows(IComparer comparer){
            GanttTable.SortRows(null, comparer, -1);
        }

        ///<summary>
        ///Set or remove a row group.
        ///</summary>
        ///<param name="group">The new row group or null to remove it.</param>
        public void SetRowGroup(ILOG.Views.Windows.Forms.IRowGroup group){
            GanttTable.SetRowGroup(group);
        }

        /// <summary>
        /// The Gantt sheet located on the right side of the 
        /// table.
        /// </summary>
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public GanttSheet GanttSheet
        {
            get{
                return _scrollSheet.GanttSheet;
            }
        }

        /// <summary>
        /// Whether the gantt sheet paints its cells or if the user will handle the painting.
        /// </summary>
        /// <remarks>
        /// Only effective if a handler to the
        /// <see cref="DrawGanttSheetRow"/> event is added.
        /// </remarks>
        [Description("Indicates if the user will handle the painting of Gantt sheet rows.")]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Localizable(true)]
        public bool GanttSheetOwnerDraw
        {
            get {
                return GanttSheet.OwnerDraw;
            }
            set {
                GanttSheet.OwnerDraw = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttSheetOwnerDrawChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the GanttSheetOwnerDraw property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler GanttSheetOwnerDrawChanged{
            add { GanttSheet.OwnerDrawChanged += value; }
            remove { GanttSheet.OwnerDrawChanged -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="DrawGanttSheetRow"/>
        /// event.
        /// </summary>
        [Description("Occurs when the Gantt sheet draws rows in owner draw mode.")]
        [Category("Behavior")]
        public event DrawGanttSheetRowEventHandler DrawGanttSheetRow{
            add { GanttSheet.DrawRow += value; }
            remove { GanttSheet.DrawRow -= value; }
        }

        ///<summary>
        ///Get or set vertical alignment of texts for the GanttTable and the Gantt sheet. Available values are: StringAlignment.Near, StringAlignment.Center and StringAlignment.Far.
        ///</summary>
        [Category("Appearance")]
        [Description("The vertical alignment of the contents of a row.")]
        [DefaultValue(StringAlignment.Near)]
        public StringAlignment VerticalAlignment
        {
            get{
                return GanttSheet.VerticalAlignment;
            }
            set{
                GanttTable.VerticalTextAlignment = value;
                GanttSheet.VerticalAlignment = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="VerticalAlignmentChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the VerticalAlignment property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler VerticalAlignmentChanged{
            add { GanttSheet.VerticalAlignmentChanged += value; }
            remove { GanttSheet.VerticalAlignmentChanged -= value; }
        }

        ///<summary>
        ///Get or set whether rows are automatically resized based on their content.
        ///</summary>
        [Description("Indicates whether rows are automatically resized based on their content.")]
        [Category("Layout")]
        [DefaultValue(false)]
        public bool AutoSizedRows
        {
            get{
                return GanttSheet.AutoSizedRows;
            }
            set{
                if (AutoSizedRows != value){
                    GanttSheet.AutoSizedRows = value;
                    if (value){
                        GanttTable.CanResizeRows = false;
                    }
                    else{
                        GanttTable.ApplyRowHeightIfNeeded();
                    }
                }
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="AutoSizedRowsChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the AutoSizedRows property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler AutoSizedRowsChanged{
            add { GanttSheet.AutoSizedRowsChanged += value; }
            remove { GanttSheet.AutoSizedRowsChanged -= value; }
        }

        ///<summary>
        /// The height of the activity bar, if it is negative consider the preferred height of the row.
        ///</summary>
        [AmbientValue(-1)]
        [Category("Layout")]
        [Description("The height of activity bars.")]
        public int ActivityBarHeight{
            get{
                return GanttSheet.ActivityBarHeight;
            }
            set{
                GanttSheet.ActivityBarHeight = value; 
            }
        }
        private bool ShouldSerializeActivityBarHeight()
        {
            return GanttSheet.ShouldSerializeActivityBarHeight();
        }

        /// <summary>
        /// Declares a handler for the <see cref="ActivityBarHeightChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the ActivityBarHeight property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler ActivityBarHeightChanged{
            add { GanttSheet.ActivityBarHeightChanged += value; }
            remove { GanttSheet.ActivityBarHeightChanged -= value; }
        }

        /// <summary>
        /// The collection of styles for activities.
        /// </summary>
        [MergableProperty(false)]
        [Editor("ILOG.Views.Gantt.Windows.Forms.Design.ActivityBarStyleCollectionEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(UITypeEditor))]
        [Description("The collection of styles for activities.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Appearance")]
        public ActivityBarStyleCollection ActivityBarStyles
        {
            get {
                return GanttSheet.ActivityBarStyles;
            }
        }

        private bool ShouldSerializeActivityBarStyles()
        {
            return GanttSheet.ShouldSerializeActivityBarStyles();
        }
        
        /// <exclude />
        public void ResetActivityBarStyles() {
            GanttSheet.ResetActivityBarStyles(DesignMode);
        }

        /// <summary>
        /// The cursor displayed when the mouse pointer is over an activity 
        /// that is movable.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [Description("The cursor used to indicate that an activity can be moved in the Gantt sheet.")]
        public Cursor MoveCursor
        {
            get{
                return GanttSheet.MoveCursor;
            }
            set{
                GanttSheet.MoveCursor = value;
            }
        }
        private bool ShouldSerializeMoveCursor() {
            return GanttSheet.ShouldSerializeMoveCursor();
        }
        private void ResetMoveCursor() {
            GanttSheet.ResetMoveCursor();
        }
        /// <summary>
        /// Declares a handler for the <see cref="MoveCursorChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the MoveCursor property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler MoveCursorChanged{
            add { GanttSheet.MoveCursorChanged += value; }
            remove { GanttSheet.MoveCursorChanged -= value; }
        }

        /// <summary>
        /// The cursor displayed when an activity is being moved by drag and drop.
        /// </summary>
        [Browsable(true)]
        [Description("The cursor used to move an activity.")]
        [Category("Behavior")]
        public Cursor MoveActivityCursor
        {
            get{
                return GanttSheet.MoveActivityCursor;
            }
            set{
                GanttSheet.MoveActivityCursor = value;
            }
        }
        private bool ShouldSerializeMoveActivityCursor() {
            return GanttSheet.ShouldSerializeMoveActivityCursor();
        }
        private void ResetMoveActivityCursor() {
            GanttSheet.ResetMoveActivityCursor();
        }

        /// <summary>
        /// The cursor displayed when an activity is being resized to the east.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [Description("The cursor used to resize an activity to the east.")]
        public Cursor SizeEastCursor
        {
            get{
                return GanttSheet.SizeEastCursor;
            }
            set{
                GanttSheet.SizeEastCursor = value;
            }
        }
        private bool ShouldSerializeSizeEastCursor() {
            return GanttSheet.ShouldSerializeSizeEastCursor();
        }
        private void ResetSizeEastCursor() {
            GanttSheet.ResetSizeEastCursor();
        }
        /// <summary>
        /// Declares a handler for the <see cref="SizeEastCursorChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the SizeEastCursor property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler SizeEastCursorChanged{
            add { GanttSheet.SizeEastCursorChanged += value; }
            remove { GanttSheet.SizeEastCursorChanged -= value; }
        }

        /// <summary>
        /// The cursor displayed when an activity is being resized to the west.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [Description("The cursor used to resize an activity to the west.")]
        public Cursor SizeWestCursor
        {
            get{
                return GanttSheet.SizeWestCursor;
            }
            set{
                GanttSheet.SizeWestCursor = value;
            }
        }
        private bool ShouldSerializeSizeWestCursor() {
            return GanttSheet.ShouldSerializeSizeWestCursor();
        }
        private void ResetSizeWestCursor() {
            GanttSheet.ResetSizeWestCursor();
        }

        /// <summary>
        /// Declares a handler for the <see cref="SizeWestCursorChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the SizeWestCursor property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler SizeWestCursorChanged{
            add { GanttSheet.SizeWestCursorChanged += value; }
            remove { GanttSheet.SizeWestCursorChanged -= value; }
        }

        ///<summary>
        ///Whether vertical grid should be painted at the bottom of
        /// the Gantt sheet, even if the content of the gantt sheet
        /// does not take up all of the available height.
        ///</summary>
        [Browsable(true)]
        [Description("Indicates whether the vertical grid should be painted on non-row area of the Gantt sheet.")]
        [DefaultValue(false)]
        [Category("Appearance")]
        public bool VerticalGridToBottom
        {
            get{
                return GanttSheet.VerticalGridToBottom;
            }
            set{
                GanttSheet.VerticalGridToBottom = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="VerticalGridToBottomChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the VerticalGridToBottom property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler VerticalGridToBottomChanged{
            add { GanttSheet.VerticalGridToBottomChanged += value; }
            remove { GanttSheet.VerticalGridToBottomChanged -= value; }
        }

        /// <summary>
        /// The collection of vertical grids of the Gantt sheet.
        /// </summary>
        [Category("Appearance")]
        [Description("The collection of vertical grids of the Gantt sheet.")]
        [Editor("ILOG.Views.Gantt.Windows.Forms.Design.TimeGridCollectionEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(UITypeEditor))]
        [MergableProperty(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TimeGridCollection TimeGrids
        {
            get{
                return GanttSheet.TimeGrids;
            }
        }

        private bool ShouldSerializeTimeGrids()
        {
            return GanttSheet.ShouldSerializeTimeGrids();
        }

        internal void ResetTimeGrids()
        {
            GanttSheet.ResetTimeGrids(this, "TimeGrids");
        }

        /// <summary>
        /// Declares a handler for the <see cref="BeforeEditActivity"/>
        /// event.
        /// </summary>
        [Description("Event fired before the time interval of an activity is changed using the mouse pointer.")]
        [Category("Behavior")]
        public event BeforeEditActivityEventHandler BeforeEditActivity{
            add { GanttSheet.BeforeEditActivity += value; }
            remove { GanttSheet.BeforeEditActivity -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="QueryActivityEditable"/>
        /// event.
        /// </summary>
        [Category("Behavior")]
        [Description("Event fired before the time interval of an activity is changed using the mouse pointer to check if the activity can be edited")]
        public event QueryActivityEditableEventHandler QueryActivityEditable{
            add { GanttSheet.QueryActivityEditable += value; }
            remove { GanttSheet.QueryActivityEditable -= value; }
        }

        ///<summary>
        ///Whether to show selected rows in the Gantt sheet.
        ///</summary>
        [Category("Appearance")]
        [Description("Indicates whether selected rows should be painted on the Gantt sheet.")]
        [DefaultValue(true)]
        public bool ShowSelectedRowsOnGanttSheet
        {
            get {
                return GanttSheet.ShowSelectedRows;
            }
            set {
                GanttSheet.ShowSelectedRows = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="ShowSelectedRowsOnGanttSheetChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the ShowSelectedRowsOnGanttSheet property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler ShowSelectedRowsOnGanttSheetChanged{
            add { GanttSheet.ShowSelectedRowsChanged += value; }
            remove { GanttSheet.ShowSelectedRowsChanged -= value; }
        }
        ///<summary>
        ///The collection of date indicators.
        ///</summary>
        [Description("The collection of date indicators.")]
        [Category("Appearance")]
        [Editor("ILOG.Views.Gantt.Windows.Forms.Design.DateIndicatorCollectionEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(UITypeEditor))]
        [MergableProperty(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DateIndicatorCollection DateIndicators
        {
            get{
                return GanttSheet.DateIndicators;
            }
        }
        private bool ShouldSerializeDateIndicators()
        {
            return GanttSheet.ShouldSerializeDateIndicators();
        }
        private void ResetDateIndicators()
        {
            GanttSheet.ResetDateIndicators();
        }

        ///<summary>
        ///Whether to show ToolTips using activity bar styles.
        ///</summary>
        [Description("Indicates whether tooltips should be displayed using activity bar styles.")]
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool EnableStyleToolTips
        {
            get {
                return GanttSheet.EnableStyleToolTips;
            }
            set {
                GanttSheet.EnableStyleToolTips = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="EnableStyleToolTipsChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the EnableStyleToolTips property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler EnableStyleToolTipsChanged{
            add { GanttSheet.EnableStyleToolTipsChanged += value; }
            remove { GanttSheet.EnableStyleToolTipsChanged -= value; }
        }

        ///<summary>
        ///The format to use when showing a ToolTip for activities.
        ///</summary>
        [Description("The format of tooltip for activities.")]
        [Category("Behavior")]
        public string ActivityToolTip
        {
            get {
                return GanttSheet.ActivityToolTip;
            }
            set {
                GanttSheet.ActivityToolTip = value;
            }
        }
        private bool ShouldSerializeActivityToolTip()
        {
            return GanttSheet.ShouldSerializeActivityToolTip();
        }
        private void ResetActivityToolTip()
        {
            GanttSheet.ResetActivityToolTip();
        }

        /// <summary>
        /// Declares a handler for the <see cref="ActivityToolTipChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the ActivityToolTip property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler ActivityToolTipChanged{
            add { GanttSheet.ActivityToolTipChanged += value; }
            remove { GanttSheet.ActivityToolTipChanged -= value; }
        }

        ///<summary>
        ///Whether to show ToolTips.
        ///</summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Indicates whether tooltips should be displayed on activities.")]
        public bool ShowTooltips
        {
            get {
                return GanttSheet.ShowTooltips;
            }
            set {
                GanttSheet.ShowTooltips = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="ShowToolTipsChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the ShowTooltips property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler ShowToolTipsChanged{
            add { GanttSheet.ShowToolTipsChanged += value; }
            remove { GanttSheet.ShowToolTipsChanged -= value; }
        }

        ///<summary>
        ///Whether its possible to edit an activity by dragging its bounds.
        ///</summary>
        [DefaultValue(true)]
        [Description("Indicates whether the user can modify the start time, end time or duration of the displayed activities with the mouse pointer.")]
        [Category("Behavior")]
        public bool CanEditActivities
        {
            get {
                return GanttSheet.CanEditActivities;
            }
            set {
                GanttSheet.CanEditActivities = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="CanEditActivitiesChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the CanEditActivities property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler CanEditActivitiesChanged{
            add { GanttSheet.CanEditActivitiesChanged += value; }
            remove { GanttSheet.CanEditActivitiesChanged -= value; }
        }
        ///<summary>
        ///Whether changing activity bounds when editing it should be instantaneous,
        /// or only when user releases the mouse button.
        ///</summary>
        [Description("Indicates whether the modification of the time interval of an activity with the mouse pointer is instantaneous.")]
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool InstantEditing{
            get {
                return GanttSheet.InstantEditing;
            }
            set {
                GanttSheet.InstantEditing = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="InstantEditingChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the InstantEditing property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler InstantEditingChanged{
            add { GanttSheet.InstantEditingChanged += value; }
            remove { GanttSheet.InstantEditingChanged -= value; }
        }

        /// <summary>
        /// The time unit used for snapping date and time values.
        /// </summary>
        [Description("The time unit used for snapping date and time values.")]
        [Category("Behavior")]
        [DefaultValue(TimeUnit.Hour)]
        public TimeUnit SnapUnit
        {
            get{
                return GanttSheet.SnapUnit;
            }
            set{
                GanttSheet.SnapUnit = value;
            }
        }

        ///<summary>
        ///Get or set the visibility of the vertical scrolling bar.
        ///</summary>
        [Category("Layout")]
        [Description("The visibility of the vertical scrollbar.")]
        [Localizable(true)]
        [DefaultValue(ScrollBarVisibility.AsNeeded)]
        [Browsable(true)]
        public ScrollBarVisibility VScrollBar
        {
            get{
                return GanttSheet.VScrollBar;
            }
            set{
                GanttSheet.VScrollBar = value;
            }
        }

        ///<summary>
        /// Specify how many animation steps are used to animate the zooming effect.
        /// A value of 0 results in no animation.
        /// </summary>
        [Description("The number of animation steps when zooming.")]
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(0)]
        public int ZoomAnimationSteps{
            get {
                return _scrollSheet.ZoomAnimationSteps;
            }
            set {
                _scrollSheet.ZoomAnimationSteps = value;
            }
        }

        /// <summary>
        /// Whether the time scale of the chart is painted by Gantt or if the user will handle the painting.
        /// </summary>
        /// <remarks>
        /// Only effective if a handler to the
        /// <see cref="DrawTimeScaleRow"/> event is added.
        /// </remarks>
        [Localizable(true)]
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Indicates if the user will handle the painting of time scale rows.")]
        public bool TimeScaleOwnerDraw
        {
            get {
                return this.TimeScale.OwnerDraw;
            }
            set {
                this.TimeScale.OwnerDraw = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="DrawTimeScaleRow"/>
        /// event.
        /// </summary>
        [Description("Occurs when the time scale draws rows in owner draw mode.")]
        [Category("Behavior")]
        public event DrawTimeScaleRowEventHandler DrawTimeScaleRow{
            add { TimeScale.DrawRow += value; }
            remove { TimeScale.DrawRow -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="TimeScaleRowsChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the rows of the time scale have changed.")]
        [Category("TimeScale")]
        public event EventHandler TimeScaleRowsChanged{
            add { TimeScale.RowsChanged += value; }
            remove { TimeScale.RowsChanged -= value; }
        }

        /// <summary>
        /// Declares a handler for the <see cref="AdjustTimeScaleRows"/>
        /// event.
        /// </summary>
        [Description("Occurs when the rows of the time scale must be recomputed.")]
        [Category("TimeScale")]
        public event EventHandler AdjustTimeScaleRows{
            add { TimeScale.AdjustRows += value; }
            remove { TimeScale.AdjustRows -= value; }
        }

        /// <summary>
        /// The collection of rows of the time scale.
        /// </summary>
        [Editor("ILOG.Views.Gantt.Windows.Forms.TimeScaleRowCollectionEditor", typeof(UITypeEditor))]
        [Description("The collection of rows of the time scale.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [ReadOnly(true)]
        [MergableProperty(false)]
        [Category("Appearance")]
        public TimeScaleRowCollection TimeScaleRows
        {
            get{
                return TimeScale.Rows;
            }
        }

        private bool ShouldSerializeTimeScaleRows()
        {
            return TimeScale.ShouldSerializeRows();
        }

        /// <summary>
        /// The policy used to handle the time scale rows.
        /// </summary>
        [Description("The policy used to handle the time scale rows.")]
        [DefaultValue(TimeScaleRowPolicy.TwoRows)]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Appearance")]
        public TimeScaleRowPolicy TimeScaleRowPolicy{
            get{
                return TimeScale.RowPolicy;
            }
            set{
                TimeScale.RowPolicy = value;
            }
        }

        ///<summary>
        ///Whether zoom in or out.
        ///</summary>
        [Category("Behavior")]
        [Localizable(true)]
        [Description("Indicates whether the user can modify the zoom level of the time scale with the mouse pointer.")]
        [DefaultValue(true)]
        public bool CanZoomTimeScale{
            get{
                return this.TimeScale.CanZoom;
            }
            set{
                this.TimeScale.CanZoom = value;
            }
        }

        ///<summary>
        ///Whether panning is allowed.
        ///</summary>
        [Localizable(true)]
        [Description("Indicates whether the user can pan the time scale with the mouse pointer.")]
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool CanPanTimeScale
        {
            get
            {
                return this.TimeScale.CanPan;
            }
            set
            {
                this.TimeScale.CanPan = value;
            }
        }
        ///<summary>
        ///Whether separators should be drawn in the time scale.
        ///</summary>
        [Description("Indicates whether or not the separators of the time scale should be drawn.")]
        [DefaultValue(true)]
        [Category("Appearance")]
        [Localizable(true)]
        public bool PaintTimeScaleTicks
        {
            get{
                return TimeScale.PaintTicks;
            }
            set{
                TimeScale.PaintTicks = value;
            }
        }
        #region delegating methods from GanttTable
        ///<summary>
        /// Test is a row is expanded.
        ///</summary>
        ///<param name="row">Index of the row to expand</param>
        ///<returns>False is the row is collapsed or if it has no descendants.</returns>
        ///<seealso cref='CollapseRow'/>
        public bool IsRowExpanded(int row){
            return GanttTable.IsRowExpanded(row);
        }

        ///<summary>
        /// Expands a row to display its child rows.
        ///</summary>
        ///<param name="row">Index of the row to expand</param>
        ///<seealso cref='CollapseRow'/>
        public void ExpandRow(int row){
            this.GanttTable.ExpandRow(row);
        }

        ///<summary>
        ///Collapses a row to hide its child rows.
        ///</summary>
        ///<param name="row">Index of the row to expand</param>
        ///<seealso cref='ExpandRow'/>
        public void CollapseRow(int row){
            this.GanttTable.CollapseRow(row);
        }

        ///<summary>
        ///Recursively expands a row to display its child rows.
        ///</summary>
        ///<param name="row">Index of the row to expand</param>
        ///<seealso cref='CollapseAll(int)'/>
        public void ExpandAll(int row){
            this.GanttTable.ExpandAll(row);
        } 

        ///<summary>
        ///Recursively collapses a row to hide its child rows.
        ///</summary>
        ///<param name="row">Index of the row to collapse</param>
        ///<seealso cref='ExpandAll(int)'/>
        public void CollapseAll(int row){
            this.GanttTable.CollapseAll(row);
        }

        ///<summary>
        ///Recursively expands all rows recursively.
        ///</summary>
        ///<seealso cref='CollapseAll()'/>
        public void ExpandAll(){
            this.GanttTable.ExpandAll();
        } 

        ///<summary>
        ///Recursively collapses all rows recursively.
        ///</summary>
        ///<seealso cref='ExpandAll()'/>
        public void CollapseAll(){
            this.GanttTable.CollapseAll();
        }

        /// <summary>
        /// Expands all rows to the given outline level, and collapses all rows at
        /// the level or deeper.
        /// </summary>
        /// <param name="level">The target level in the hierarchy to show</param>
        public void ShowOutlineLevel(int level){
            this.GanttTable.ShowOutlineLevel(level);
        }
        #endregion
        ///<summary>
        /// Returns the <see cref="TimeScale"/> attached to the
        /// HierarchicalGanttChart.
        ///</summary>
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public TimeScale TimeScale{
            get{
                return this._scrollSheet.TimeScale;
            }
        }

        /// <summary>
        /// The time line controlling the time scale.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Category("Data")]
        [Description("The time controller for the chart.")]
        public ITimeLine TimeLine {
            get {
                return _timeLine;
            }
            set {
                if (DesignMode){
                    TimeControl.CheckForTimeLineCycles(this, value);
                }
                if (_timeLine is IComponent){
                    ((IComponent)_timeLine).Disposed -= new EventHandler(DetachTimeLine);
                }
                if (_timeLine != null){
                    _timeLine.TimeLineChanging -= new TimeLineChangeEventHandler(TimeLineIsChanging);
                    _timeLine.TimeLineChanged -= new TimeLineChangeEventHandler(TimeLineHasChanged);
                }
                if (value == null) {
                    value = new LinearTimeLine();
                    _defaultTimeLine = true;
                }
                else{
                    _defaultTimeLine = false;
                }
                _timeLine = value;
                if (_timeLine is IComponent) {
                    ((IComponent)_timeLine).Disposed += new EventHandler(DetachTimeLine);
                }
                _timeLine.TimeLineChanging += new TimeLineChangeEventHandler(TimeLineIsChanging);
                _timeLine.TimeLineChanged += new TimeLineChangeEventHandler(TimeLineHasChanged);
                _scrollSheet.TimeLine = value;
                this.OnTimeLineChanged(new TimeLineChangeEventArgs());
            }
        }

        private bool ShouldSerializeTimeLine(){
            return !_defaultTimeLine;
        }

        private void ResetTimeLine() {
            TimeLine = null;
        }

        private void DetachTimeLine(object sender, EventArgs e) {
            TimeLine = null;
        }

        private void TimeScaleSizeChanged(object sender, EventArgs e) {
            _table.ColumnHeaderHeight = this.TimeScale.Height;
        }

        /// <summary>
        /// Declares a handler for the <see cref="GanttModelChanging"/>
        /// event.
        /// </summary>
        [Description("Occurs when the GanttModel property is changing on the control.")]
        [Category("Property Changed")]
        public event EventHandler GanttModelChanging;

        /// <summary>
        /// Declares a handler for the <see cref="GanttModelChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the GanttModel property has changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler GanttModelChanged;

        /// <summary>
        /// The Gantt model of the chart.
        /// </summary>
        [Category("Data")]
        [Description("The Gantt data model for the chart.")]
        public IGanttModel GanttModel
        {
            get {
                return _table.GanttModel;
            }
            set {
                _table.GanttModel = value;
            }
        }

        private bool ShouldSerializeGanttModel()
        {
            return _table.ShouldSerializeGanttModel();
        }

        private void ResetGanttModel()
        {
            _table.ResetGanttModel();
        }

        /// <summary>
        /// Raises the <see cref="GanttModelChanging"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains 
        /// the event data.</param>
        protected virtual void OnGanttModelChanging(EventArgs e){
            if (GanttModelChanging != null){
                GanttModelChanging(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="GanttModelChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains 
        /// the event data.</param>
        protected virtual void OnGanttModelChanged(EventArgs e){
            if (GanttModelChanged != null){
                GanttModelChanged(this, e);
            }
        }

        /// <summary>
        /// Suspend model synchronization and recomputation of maps.
        /// </summary>
        /// <remarks>
        /// To resume updating the controller, call the
        /// <see cref="EndUpdate"/>
        /// method.
        /// </remarks>
        public void BeginUpdate() {
            this.GanttTable.BeginUpdate();
            this.ScrollGanttSheet.BeginUpdate();
        }
 
        /// <summary>
        /// Resume model synchronization, adaptation of the rows and computation of maps.
        /// </summary>
        /// <remarks>
        /// To freeze the controller before the update, call the
        /// <see cref="BeginUpdate"/>
        /// method.
        /// </remarks>
        public void EndUpdate()
        {
            this.GanttTable.EndUpdate();
            this.ScrollGanttSheet.EndUpdate();
        }

        ///<summary>
        /// It is a copy of the drawing that is done on the container.
        ///</summary>
        public System.Drawing.Image ToImage(){
            return ToImage(System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }

        ///<summary>
        /// It is a copy of the drawing that is done on the container  using the
        /// specified pixel format.
        ///</summary>
        ///<param name="format"> The <see cref="System.Drawing.Imaging.PixelFormat"/> of
        /// the generated System.Drawing.Image. </param>
        public System.Drawing.Image ToImage(System.Drawing.Imaging.PixelFormat format){
            if (!IsHandleCreated){
                CreateControl();
            }
            if (ClientSize.Width == 0 || ClientSize.Height == 0){
                return null;
            }
            Bitmap bmp = new Bitmap(ClientSize.Width, ClientSize.Height, format);
            using (Graphics g = Graphics.FromImage(bmp))
            using (PaintEventArgs e = new PaintEventArgs(g, ClientRectangle))
            {
                g.Clip = new Region(e.ClipRectangle);
                Image sheetImage = this._scrollSheet.ToImage(format);
                try{
                    Image tableImage = _table.Visible ? _table.ToImage(format) : null;
                    try{
                        if (RightToLeft == RightToLeft.Yes){
                            if (sheetImage != null) g.DrawImage(sheetImage, 0, 0);
                            if (tableImage != null) g.DrawImage(tableImage, _table.Left, 0);
                        }
                        else{
                            if (tableImage != null) g.DrawImage(tableImage, 0, 0);
                            if (sheetImage != null) g.DrawImage(sheetImage, _scrollSheet.Left, 0);
                        }
                        g.FillRectangle(SystemBrushes.Control, _splitter.Bounds);
                    }
                    finally{
                        if (tableImage != null) tableImage.Dispose();
                    }
                }
                finally{
                    if (sheetImage != null) sheetImage.Dispose();
                }
            }
            return bmp;
        }
        #region IRowController
        ///<summary>
        /// Declares a handler for the <see cref="RowControllerChanged"/>
        /// event.
        ///</summary>
        [Description("Occurs when the row controller changes.")]
        [Category("Property Changed")]
        public event RowControllerChangeEventHandler RowControllerChanged;

        bool IRowController.FirstVisibleRowAdjusting
        {
            get { return GanttTable.FirstVisibleRowAdjusting; }
            set { GanttTable.FirstVisibleRowAdjusting = value; }
        }

        /// <exclude />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int FirstVisibleRow
        {
            get{
                return GanttTable.FirstVisibleRow;
            }
            set{
                GanttTable.FirstVisibleRow = value;
            }
        }
        /// <exclude />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int CurrentRow
        {
            get{
                return GanttTable.CurrentRow;
            }
            set{
                GanttTable.CurrentRow = value;
            }
        }
        /// <exclude />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool SelectionAdjusting
        {
            get{
                return GanttTable.SelectionAdjusting;
            }
            set{
                GanttTable.SelectionAdjusting = value;
            }
        }

        /// <summary>
        /// Declares a handler for the <see cref="SelectionChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the selection has changed on the control.")]
        [Category("Behavior")]
        public event TableSelectionChangedEventHandler SelectionChanged{
            add { GanttTable.SelectionChanged += value; }
            remove { GanttTable.SelectionChanged -= value; }
        }

        /// <exclude />
        public int[] GetSelection()
        {
            return _table.GetSelection();
        }

        /// <exclude />
        public void SetSelectionInterval(int index0, int index1)
        {
            _table.SetSelectionInterval(index0, index1);
        }

        /// <exclude />
        public void AddSelectionInterval(int index0, int index1)
        {
            _table.AddSelectionInterval(index0, index1);
        }

        /// <exclude />
        public void RemoveSelectionInterval(int index0, int index1)
        {
            _table.RemoveSelectionInterval(index0, index1);
        }
        /// <exclude />
        public void SetSelected(int row, bool value) {
            _table.SetSelected(row, value);
        }
        /// <exclude />
        public bool IsSelected(int row) {
            return _table.IsSelected(row);
        }

        /// <exclude />
        public void ClearSelection()
        {
            _table.ClearSelection();
        }
        /// <exclude />
        public int GetRowPosition(int row)
        {
            return _table.GetRowPosition(row);
        }
        /// <exclude />
        public int GetRowHeight(int row)
        {
            return _table.GetRowHeight(row);
        }

        /// <summary>
        /// Assigns a height to a row.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="height">The height of the row.</param>
        public void SetRowHeight(int row, int height) {
            _table.SetRowHeight(row, height);
        }

        /// <summary>
        /// Assigns a height to all rows.
        /// </summary>
        /// <param name="height">The height to assign to all rows.</param>
        public void SetRowHeights(int height) {
            _table.SetRowHeights(height);
        }

        ///<summary>
        /// The number of visible rows in the controller.
        ///</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int RowCount{
            get {
                return _table.RowCount;
            }
        }
        /// <exclude />
        public object GetValueAt(int index)
        {
            return _table.GetValueAt(index);
        }

        ///<summary>
        /// Retrieves the index of a row in the range [0, <see cref="RowCount"/>[.
        ///</summary>
        ///<param name="row">The row for which to retrieve the index.</param>
        public int IndexOfRow(Object row) {
            return _table.IndexOfRow(row);
        }

      
        private void ScrollGanttSheetMouseDown(object sender, MouseEventArgs e){
            if (!_table.Focused) _table.Focus();
        }

        private void RowControllerHasChanged(object sender, RowControllerChangeEventArgs e){
            if (RowControllerChanged != null) RowControllerChanged(this, e);
        }

        private void GanttModelIsChanging(object sender, EventArgs e) {
            OnGanttModelChanging(e);
        }

        private void GanttModelHasChanged(object sender, EventArgs e) {
            OnGanttModelChanged(e);
        }

        #endregion

        ///<summary>
        /// Declares a handler for the <see cref="TimeLineChanged"/>
        /// event.
        ///</summary>
        [Description("Occurs when the time line has changed, for example when the first visible time has changed or the sheet has zoomed.")]
        [Category("Time")]
        public event TimeLineChangeEventHandler TimeLineChanged;

        /// <summary>
        /// Declares a handler for the <see cref="TimeLineChanging"/>
        /// event.
        /// </summary>
        [Description("Occurs when the time line is changing, for example when the first visible time is changing or the sheet is zooming.")]
        [Category("Time")]
        public event TimeLineChangeEventHandler TimeLineChanging;

        /// <summary>
        /// Declares a handler for the <see cref="VisibleDurationChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the visible time duration has changed.")]
        [Category("Time")]
        public event EventHandler VisibleDurationChanged;

        /// <summary>
        /// Declares a handler for the <see cref="VisibleWidthChanged"/>
        /// event.
        /// </summary>
        [Description("Occurs when the visible width has changed.")]
        [Category("Time")]
        public event EventHandler VisibleWidthChanged;

        double ITimeLine.GetUnits(DateTime reference, DateTime time) {
            return _timeLine.GetUnits(reference, time);
        }
        DateTime ITimeLine.GetTime(DateTime reference, double units) {
            return _timeLine.GetTime(reference, units);
        }
        
        DateTime ITimeLine.GetNextTime(DateTime time){
            return _timeLine.GetNextTime(time);
        }

        DateTime ITimeLine.GetPreviousTime(DateTime time){
            return _timeLine.GetPreviousTime(time);
        }

        bool ITimeLine.IsLinear 
        {
            get { return _timeLine.IsLinear; }
        }

        double ITimeLine.GetSizeOf(TimeSpan duration) {
            return _timeLine.GetSizeOf(duration);
        }

        void ITimeLine.SetTimeInterval(DateTime startTime, DateTime endTime, float width) {
            _timeLine.SetTimeInterval(startTime, endTime, width);
        }

        bool ITimeLine.Adjusting
        {
            get{
                return _timeLine.Adjusting;
            }
            set{
                _timeLine.Adjusting = value;
            }
        }

        private void TimeLineIsChanging(object sender, TimeLineChangeEventArgs e) {
            if (TimeLineChanging != null){
                TimeLineChanging(this, e);
            }
        }

        private void OnTimeLineChanged(TimeLineChangeEventArgs e) {
            if (TimeLineChanged != null){
                TimeLineChanged(this, e);
            }
        }

        private void TimeLineHasChanged(object sender, TimeLineChangeEventArgs e) {
            OnTimeLineChanged(e);
        }

        private void DurationHasChanged(object sender, EventArgs e) {
            if (VisibleDurationChanged != null) VisibleDurationChanged(this, e);
        }

        private void VisibleWidthHasChanged(object sender, EventArgs e) {
            if (VisibleWidthChanged != null) VisibleWidthChanged(this, e);
        }

        ///<summary>
        /// Get or set the first visible time of the date-time axis on the time scale.
        ///</summary>
        [Localizable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Time")]
        [Description("The first visible time for the chart.")]
        public DateTime FirstVisibleTime {
            get {
                return this._timeLine.FirstVisibleTime;
            }
            set {
                this._timeLine.FirstVisibleTime = value;
            }
        }

        private bool ShouldSerializeFirstVisibleTime() {
            return _defaultTimeLine;
        }

        /// <summary>
        /// The duration between the <see cref="FirstVisibleTime"/> and the
        /// <see cref="LastVisibleTime"/> of the time scale.
        /// </summary>
        [Category("Time")]
        [RefreshProperties(RefreshProperties.All)]
        [Localizable(true)]
        [Description("The visible duration of the chart.")]
        public TimeSpan VisibleDuration {
            get {
                return _scrollSheet.VisibleDuration;
            }
            set {
                _scrollSheet.VisibleDuration = value;
            }
        }

        private bool ShouldSerializeVisibleDuration() {
            return _defaultTimeLine;
        }

        /// <summary>
        /// Get or set the last visible time on the time scale.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Time")]
        [Description("The last visible time of the chart.")]
        public DateTime LastVisibleTime {
            get{
                return this.TimeScale.LastVisibleTime;
            }
            set{
                this.TimeScale.LastVisibleTime = value;
            }
        }

        /// <summary>
        /// The duration of the visible part of the 
        /// <see cref="GanttSheet"/>.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DateTimeInterval VisibleTimeInterval{
            get
            {
                return this.TimeScale.VisibleTimeInterval;
            }
            set
            {
                this.TimeScale.VisibleTimeInterval = value;
            }
        }

        int ITimeScrollable.VisibleWidth {
            get { return this.GanttSheet.TimeRectangle.Width; }
        }
        ///<summary>
        /// Get or set the time bounds for scrolling the Gantt sheet.
        ///</summary>
        [RefreshProperties(RefreshProperties.All)]
        [Category("Data")]
        [Description("The scrolling time bounds of the Gantt sheet.")]
        public ITimeRange TimeBounds
        {
            get
            {
                return this.GanttSheet.TimeBounds;
            }
            set
            {
                this.GanttSheet.TimeBounds = value;
            }
        }

        private bool ShouldSerializeTimeBounds()
        {
            return this.GanttSheet.ShouldSerializeTimeBounds();
        }

        private void ResetTimeBounds()
        {
            this.GanttSheet.ResetTimeBounds();
        }

        /// <summary>
        /// The right and left margin for time scrolling.
        /// </summary>
        [Description("The right and left margin for time scrolling.")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Behavior")]
        [DefaultValue(50)]
        [Localizable(true)]
        public int TimeMargin
        {
            get{
                return this.GanttSheet.TimeMargin;
            }
            set{
                this.GanttSheet.TimeMargin = value;
            }
        }
 
        /// <exclude/>
        protected override void OnMouseWheel(MouseEventArgs e){
            base.OnMouseWheel(e);
            if ((ModifierKeys & Keys.Control) != 0){
                if (e.Delta > 0) {
                    ZoomIn();
                }
                else{
                    ZoomOut();
                }
            }
        }

        /// <exclude />
        internal void OnImageClick(Point pt){
             if (this.GanttTable.Visible){
                 Rectangle r = this.GanttTable.Bounds;
                 if (r.Contains(pt)){
                     pt.Offset(-this.GanttTable.Left, -this.GanttTable.Top);
                     this.GanttTable.OnImageClick(pt);
                     return ;
                 }
             }
            if (this.ScrollGanttSheet.Visible){
                 if (this.ScrollGanttSheet.Bounds.Contains(pt)){
                     pt.Offset( -this.ScrollGanttSheet.Left, -this.ScrollGanttSheet.Top) ;
                     this.ScrollGanttSheet.OnImageClick(pt);
                 }
            }
        }
 
        ///<summary>
        /// Scrolls up the table. This method has no effect if the table can scroll down.
        ///</summary>
        public void ScrollUp(){
            this.GanttTable.ScrollUp();
        }
  
        ///<summary>
        /// Scrolls down the table. This method has no effect if the table can scroll up.
        ///</summary>
        public void ScrollDown(){
            this.GanttTable.ScrollDown();
        }
  
        ///<summary>
        /// Scrolls the up by the height of the visible rows.
        ///</summary>
        public void PageUp()
        {
            this.GanttTable.PageUp();
        }
  
        ///<summary>
        /// Scrolls the down by the height of the visible rows.
        ///</summary>
        public void PageDown()
        {
            this.GanttTable.PageDown();
        }

        ///<summary>
        /// Removes the selected rows.
        ///</summary>
        public void RemoveSelectedRows(){
            this.GanttTable.RemoveSelectedRows();
        }
        ///<summary>
        ///Copies and cut the selected rows of the table into the text clipboard in
        ///CVS format.
        ///</summary>
        public void CutToClipboard()
        {
            this.GanttTable.CutToClipboard();
        }

        ///<summary>
        ///Copies the selected rows of the table into the text clipboard in CVS format.
        ///</summary>
        public void CopyToClipboard()
        {
            this.GanttTable.CopyToClipboard();
        }

        ///<summary>
        ///Paste text located in the text clipboard at the first selected row. Text
        ///must be in plain text and in CVS  format. 
        ///</summary>
        public void PasteFromClipboard()
        {
            this.GanttTable.PasteFromClipboard();
        }

        ///<summary>
        /// Zooms in on the time scale by reducing the visible period of the time scale.
        ///</summary>
        public void ZoomIn()
        {
            this.TimeScale.ZoomIn();
        }

        ///<summary>
        /// Zooms out on the time scale by increasingthe visible period of the time scale.
        ///</summary>
        public void ZoomOut()
        {
            this.TimeScale.ZoomOut();
        }

        ///<summary>
        ///Scrolls the gantt sheet to the left and the time scale.
        ///</summary>
        ///<seealso cref='ScrollRight'/>
        public void ScrollLeft()
        {
            this.ScrollGanttSheet.ScrollLeft();
        }

        ///<summary>
        ///Scrolls the gantt sheet to the right and the time scale.
        ///</summary>
        ///<seealso cref='ScrollLeft'/>
        public void ScrollRight()
        {
            this.ScrollGanttSheet.ScrollRight();
        }

        ///<summary>
        ///Adapts the time scale to display all activities of the Gantt sheet.
        ///</summary>
        ///<param name="animate">True to enable animation and false otherwise.</param>
        public void ZoomToFit(bool animate)
        {
            this.GanttSheet.ZoomToFit(animate);
        }

        /// <summary>
        /// Scrolls the table until the row at the specified index is visible.
        /// </summary>
        /// <param name="rowIndex">The index of the row to make visible.</param>
        public void EnsureRowVisible(int rowIndex) {
            this.GanttTable.EnsureRowVisible(rowIndex);
        }
    }
}
