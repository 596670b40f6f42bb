/*
 * Combines a time scale docked along the top with a Gantt sheet that fills the rest into one
 * panel. Most settings and mouse events are exposed as the panel's own members and simply forward
 * to the matching child. The panel and both children share one time line object: the TimeLine
 * setter stores it in _timeLine and hands it to each child, so scrolling or zooming through either
 * child moves both. Handlers on the children keep the time scale's right margin aligned with the
 * sheet's time area, resynchronise the sheet's vertical grids with the time scale rows, and
 * recompute the small scroll step. A visible duration set before the window handle exists, or
 * between BeginInit and EndInit, is held in _duration and applied later.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using ILOG.Views.Gantt.Data;
using ILOG.Views.Internal;
using ILOG.Views.Internal.Drawing;
using ILOG.Views.Windows.Forms;

namespace ILOG.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// The scroll gantt sheet.
    /// </summary>
    [LicenseProvider(typeof(ILOGGanttLicenseProvider))]
    [Designer("ILOG.Views.Gantt.Windows.Forms.Design.ScrollGanttSheetDesigner, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof (IDesigner))]
    [DefaultEvent("GanttSheetClick")]
    [DefaultProperty("RowController")]
    public abstract class ScrollGanttSheet
        : System.Windows.Forms.Panel,
        ITimeScrollable, ITimeLine, ISupportInitialize, ILOG.Views.Gantt.Data.IGanttModelProvider
    {
        /// <summary>
        /// The chart area, created through CreateGanttSheet in the constructor. Nearly every
        /// forwarding member below targets it, and Dispose disposes it explicitly.
        /// </summary>
        private GanttSheet _sheet;
        /// <summary>
        /// The header control docked above the sheet. It holds the same time line as the sheet, and
        /// its rows drive grid synchronisation and the small scroll step.
        /// </summary>
        private TimeScale _timeScale;
        /// <summary>
        /// True between BeginInit and EndInit. While it is set, grid synchronisation, margin
        /// updates and scroll-step updates on time line changes are skipped, and VisibleDuration is
        /// buffered in _duration instead of reaching the time scale.
        /// </summary>
        private bool _initializing;
        /// <summary>
        /// The shared time line. The TimeLine setter replaces null with a new LinearTimeLine, and
        /// Dispose also leaves a LinearTimeLine here, so the explicit ITimeLine members dereference
        /// it without a null check.
        /// </summary>
        private ITimeLine _timeLine;
        /// <summary>
        /// True when _timeLine is the built-in LinearTimeLine rather than one the caller supplied.
        /// It decides whether TimeLine or the pair FirstVisibleTime and VisibleDuration is
        /// serialised.
        /// </summary>
        private bool _defaultTimeLine;
        /// <summary>
        /// When true, the sheet's time grids are resynchronised with the time scale rows whenever
        /// those rows change, when AutoGrid is switched on, and at the end of initialization.
        /// </summary>
        private bool _autoGrid = true;
        /// <summary>
        /// A pending visible duration, kept while no window handle exists or during initialization;
        /// zero means nothing is pending. EndInit or OnCreateControl applies it to the time scale
        /// and then resets it to zero, so it is applied only once.
        /// </summary>
        private TimeSpan _duration = TimeSpan.Zero;

        //CONSTRUCTION
        protected ScrollGanttSheet() : this(true)
        {
        }

        /// <summary>
        /// The protected constructor passes true; passing false skips license validation on both
        /// children. Order matters here: the time scale and the sheet must exist before BackColor,
        /// BackgroundColor and TimeLine are assigned, because those setters write straight to the
        /// children.
        /// </summary>
        internal ScrollGanttSheet(bool checkLicense)
        {
            // The panel itself never takes focus; keyboard focus goes to its child controls.
            SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);

            _timeScale = new TimeScale(checkLicense);
            _timeScale.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // These handlers re-raise the time scale's duration and width events with this panel
            // as the sender.
            _timeScale.VisibleDurationChanged += new EventHandler(DurationHasChanged);
            _timeScale.VisibleWidthChanged += new EventHandler(VisibleWidthHasChanged);

            // A change of rows triggers grid resynchronisation and a new small scroll step; see
            // TimeScaleRowsHasChanged.
            _timeScale.RowsChanged += new EventHandler(TimeScaleRowsHasChanged);

            //Color of the time scale rows
            _timeScale.BackColor = System.Drawing.SystemColors.Control;
            // These colours belong to the time scale alone; the panel's BackColor and ForeColor
            // setters never touch the time scale.
            _timeScale.ForeColor = System.Drawing.SystemColors.ControlText;

            //Color of the non row area of time scale
            _timeScale.BackgroundColor = System.Drawing.SystemColors.Control;

            // CreateGanttSheet is a virtual call made from this base constructor, so a derived
            // override runs before the derived constructor body and cannot rely on fields that
            // body sets. The result is dereferenced on the next line, so it must not be null.
            _sheet = CreateGanttSheet();
            _sheet.SetDesignHost(this);
            if (checkLicense)
            {
                // Validation uses the same flag as the time scale created above, so a caller that
                // skips checks skips them for both children.
                _sheet.ValidateLicense(typeof(GanttSheet), _sheet);
            }
            _sheet.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // The sheet's horizontal scroll bar starts out visible; the HScrollBar property lets
            // callers change it afterwards.
            _sheet.HScrollBar = ScrollBarVisibility.Visible;

            // Whenever the sheet's time rectangle moves or resizes, for example when its vertical
            // scroll bar appears, the time scale's right margin is recomputed so both time axes
            // end at the same x position.
            _sheet.TimeRectangleChanged += new EventHandler(SheetHasChanged);


            // Windows Forms docks children starting from the last one in the collection. The time
            // scale, added after the sheet, therefore takes the top strip first, and the filling
            // sheet receives the area left below it.
            _timeScale.Dock = System.Windows.Forms.DockStyle.Top;
            _sheet.Dock     = System.Windows.Forms.DockStyle.Fill;

            // Suspending layout lets both children be added and docked in a single layout pass at
            // ResumeLayout.
            SuspendLayout();
            Controls.Add(_sheet);
            Controls.Add(_timeScale);
            ResumeLayout();

            //Color of the rows
            BackColor = System.Drawing.SystemColors.Window;
            // The BackColor and ForeColor setters write to the sheet as well, so they can only run
            // once the sheet exists.
            ForeColor = System.Drawing.SystemColors.WindowText;

            //Color of the non row area of the gantt sheet
            BackgroundColor = System.Drawing.SystemColors.AppWorkspace;


            // With visual styles enabled, this value makes CreateParams and WndProc replace the
            // sunken client edge with a flat themed border.
            BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            // Assigning null installs a default LinearTimeLine and gives it to both children. No
            // site is assigned during construction, so DesignMode is false and the setter skips
            // its cycle check.
            TimeLine    = null;
        }


        //DISPOSE
        protected override void Dispose(bool disposing)
        {
            // Only managed cleanup happens on the disposing path; a call from a finaliser goes
            // straight to the base class.
            if (disposing)
            {
                // The Disposed subscription made by the TimeLine setter is removed, so a shared
                // time line component disposed later does not call back into this panel. Removing
                // with a fresh delegate works because delegates compare equal by target and
                // method.
                if (_timeLine is IComponent)
                    ((System.ComponentModel.IComponent) _timeLine).Disposed -= new EventHandler(DetachTimeLine);

                // Detaching the change handlers stops a time line that outlives this panel from
                // raising events into a disposed control.
                _timeLine.TimeLineChanging -= new TimeLineChangeEventHandler(TimeLineIsChanging);
                _timeLine.TimeLineChanged  -= new TimeLineChangeEventHandler(TimeLineHasChanged);

                // A fresh, unsubscribed LinearTimeLine keeps _timeLine non-null, so the forwarding
                // ITimeLine members still have a target after disposal.
                _timeLine = new LinearTimeLine();

                // Both children are also in Controls; they are disposed here, before base.Dispose
                // walks the child collection.
                if (_sheet != null)
                {
                    _sheet.Dispose();
                }
                if (_timeScale != null)
                {
                    _timeScale.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        internal void SetDesignHost(IComponent host)
        {
            // Only the sheet is given the design host; the time scale is not.
            GanttSheet.SetDesignHost(host);
        }

        internal void ValidateLicense(Type type, object instance)
        {
            // The same type and instance are checked against both children, the time scale first.
            TimeScale.ValidateLicense(type, instance);
            GanttSheet.ValidateLicense(type, instance);
        }



        //PUBLIED PROPERTIES
        #region TimeBounds
        /// <summary>
        /// The time scrolling bounds
        /// </summary>
        [Category("Data")]
        [Description("The scrolling time bounds of the Gantt sheet.")]
        [RefreshProperties(RefreshProperties.All)]
        public ITimeRange TimeBounds
        {
            get
            {
                // The bounds live entirely on the sheet; this panel keeps no copy.
                return GanttSheet.TimeBounds;
            }
            set
            {
                GanttSheet.TimeBounds = value;
            }
        }
        /// <summary>
        /// The designer finds ShouldSerializeX and ResetX methods by name through reflection,
        /// private ones included. Delegating them makes serialisation and the Reset command follow
        /// the sheet's own rules for TimeBounds.
        /// </summary>
        private bool ShouldSerializeTimeBounds()
        {
            return GanttSheet.ShouldSerializeTimeBounds();
        }
        private void ResetTimeBounds()
        {
            GanttSheet.ResetTimeBounds();
        }
        #endregion TimeBounds
        #region TimeMargin
        /// <summary>
        /// The margin for scrolling the time axis
        /// </summary>
        [Category("Behavior")]
        [Description("The right and left margin for time scrolling.")]
        [DefaultValue(50)]
        [Localizable(true)]
        [RefreshProperties(RefreshProperties.All)]
        public int TimeMargin
        {
            get
            {
                return GanttSheet.TimeMargin;
            }
            set
            {
                // The value is passed to the sheet unchanged; any range checking is the sheet's.
                GanttSheet.TimeMargin = value;
            }
        }
        #endregion TimeMargin

        #region ISupportInitialize
        public void BeginInit()
        {
            // The flag is set before the children begin, so any event they raise during
            // initialization already sees IsInitializing as true. Every call must be paired with
            // EndInit.
            _initializing = true;
            TimeScale.BeginInit();
            GanttSheet.BeginInit();
        }
        internal bool IsInitializing
        {
            // Read by VisibleDuration and OnCreateControl to decide whether a duration is buffered
            // or applied.
            get { return _initializing;}
        }
        public void EndInit()
        {
            // The flag is cleared first because SyncGridWithTimeScale and OnTimeLineChanged test
            // it. The margin is then computed from the sheet's current time rectangle, since
            // SheetHasChanged ignored every change made while initializing.
            _initializing = false;

            UpdateTimeScaleMargin();

            // The time scale finishes before the sheet, matching the order in which BeginInit
            // started them.
            TimeScale.EndInit();
            GanttSheet.EndInit();

            // Grids are synchronised only after the time scale has ended initialization, so its
            // final rows are copied.
            if (AutoGrid)
            {
                SyncGridWithTimeScale();
            }
            // The scroll step depends on the last time scale row and on the current time line,
            // both of which are settled by now.
            UpdateSmallScrollBarIncrement();
            // A buffered duration is applied only when a handle exists; otherwise OnCreateControl
            // applies it later. Example: a designer sets VisibleDuration to 7 days inside
            // BeginInit; here, with a handle, the time scale receives 7 days and _duration returns
            // to zero.
            if (IsHandleCreated && _duration.Ticks > 0L)
            {
                VisibleDuration = _duration;
                _duration       = TimeSpan.Zero;
            }
        }
        #endregion ISupportInitialize

        #region BorderStyle
        /// <summary>
        /// The border style
        /// </summary>
        /// <remarks>WARNING : The BorderStyle property of the ScrollGanttSheet hides the BorderStyle property of the base class</remarks>
        [Category("Appearance")]
        [Description("Inidicates whether or not the panel should have a border.")]
        [DefaultValue(System.Windows.Forms.BorderStyle.Fixed3D)]
        public new System.Windows.Forms.BorderStyle BorderStyle
        {
            get
            {
                // This uses the same storage as the base property and is redeclared only to attach
                // the Fixed3D default. CreateParams and WndProc read it to choose how the border
                // is drawn.
                return base.BorderStyle;
            }
            set
            {
                base.BorderStyle = value;
            }
        }
        #endregion BorderStyle

        #region BackgroundImage
        /// <summary>
        /// The image used for the background.
        /// </summary>
        [Category("Appearance")]
        [Description("The background image of the control.")]
        [Localizable(true)]
        [DefaultValue(null)]
        public override Image BackgroundImage
        {
            get
            {
                // The image is stored on the sheet; this member never assigns the panel's own base
                // BackgroundImage.
                return GanttSheet.BackgroundImage;
            }
            set
            {
                GanttSheet.BackgroundImage = value;
            }
        }
        /// <summary>
        /// The layout of the background image.
        /// </summary>
        [Browsable(false)]
        public override System.Windows.Forms.ImageLayout BackgroundImageLayout
        {
            get
            {
                // The layout stays on the panel's base class and is hidden from the property grid,
                // while the image itself goes to the sheet.
                return base.BackgroundImageLayout;
            }
            set
            {
                base.BackgroundImageLayout = value;
            }
        }
        #endregion BackgroundImage

        #region BackColor
        /// <summary>
        /// The background color of a row
        /// </summary>
        [Category("Colors")]
        [Description("The background color.")]
        [DefaultValue(typeof(Color),"Window")]
        [Localizable(true)]
        [RefreshProperties(RefreshProperties.All)]
        public override Color BackColor
        {
            get
            {
                // Reads come from the sheet, so a colour set directly on GanttSheet is what this
                // property reports.
                return GanttSheet.BackColor;
            }
            set
            {
                // Both the panel and the sheet receive the colour; the base value is what Control
                // paints for the panel's own background.
                base.BackColor     = value;
                GanttSheet.BackColor = value;
            }
        }
        #region AlternatingBackColor
        /// <summary>
        /// Alternate background color for the rows of the Gantt sheet.
        /// </summary>
        [Category("Colors")]
        [AmbientValue(typeof(Color),"")]
        [Localizable(true)]
        [Description("The alternating background color.")]
        public Color AlternatingBackColor
        {
            get
            {
                return GanttSheet.AlternatingBackColor;
            }
            set
            {
                GanttSheet.AlternatingBackColor = value;
            }
        }
        /// <summary>
        /// Subscribers are attached directly to the sheet's event, so the sender they receive is
        /// the sheet, not this panel. The same holds for every forwarded event in this class.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the AlternatingBackColor property is changed on the control.")]
        public event EventHandler AlternatingBackColorChanged
        {
            add    { GanttSheet.AlternatingBackColorChanged += value; }
            remove { GanttSheet.AlternatingBackColorChanged -= value; }
        }
        /// <summary>
        /// The sheet's own property descriptor decides, so its default value and ShouldSerialize
        /// logic apply. If the sheet has no AlternatingBackColor property, false is returned and
        /// nothing is written.
        /// </summary>
        internal bool ShouldSerializeAlternatingBackColor()
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(GanttSheet);
            PropertyDescriptor prop = properties["AlternatingBackColor"];
            if (prop == null)
                return false;
            return prop.ShouldSerializeValue(GanttSheet);
        }
        #endregion AlternatingBackColor
        #endregion BackColor

        #region ForeColor
        /// <summary>
        /// The text color
        /// </summary>
        [Category("Colors")]
        [Description("The foreground color.")]
        [DefaultValue(typeof(Color), "WindowText")]
        [Localizable(true)]
        public override Color ForeColor
        {
            get
            {
                // Reads return the panel's own value, while writes go to both the panel and the
                // sheet. The time scale keeps its own foreground colour, set through
                // TimeScaleForeColor.
                return base.ForeColor;
            }
            set
            {
                base.ForeColor       = value;
                GanttSheet.ForeColor = value;
            }
        }
        #endregion ForeColor

        #region BackgroundColor
        /// <summary>
        /// The color of the non-row area of the chart.
        /// </summary>
        [Category("Colors")]
        [Description("The color of the non-row area of the chart.")]
        [DefaultValue(typeof(Color), "AppWorkspace")]
        [Localizable(true)]
        public Color BackgroundColor
        {
            get
            {
                // Only the sheet holds this colour; the time scale's non-row area colour was set
                // separately in the constructor.
                return GanttSheet.BackgroundColor;
            }
            set
            {
                GanttSheet.BackgroundColor = value;
            }
        }
        [Category("Property Changed")]
        [Description("Occurs when the BackgroundColor property is changed on the control.")]
        public event EventHandler BackgroundColorChanged
        {
            add    { GanttSheet.BackgroundColorChanged += value; }
            remove { GanttSheet.BackgroundColorChanged -= value; }
        }
        #endregion BackgroundColor

        #region GridLineColor
        /// <summary>
        /// Color of grid lines between rows
        /// </summary>
        [Category("Colors")]
        [Description("The color of grid lines.")]
        [DefaultValue(typeof(Color), "Control")]
        [Localizable(true)]
        public Color GridLineColor
        {
            // The grid line colour, like the other row colours here, is stored on the sheet.
            get
            {
                return GanttSheet.GridLineColor;
            }
            set
            {
                GanttSheet.GridLineColor = value;
            }
        }
        [Category("Property Changed")]
        [Description("Occurs when the GridLineColor property is changed on the control.")]
        public event EventHandler GridLineColorChanged
        {
            add    { GanttSheet.GridLineColorChanged += value; }
            remove { GanttSheet.GridLineColorChanged -= value; }
        }
        #endregion GridLineColor

        #region GridLineStyle
        /// <summary>
        /// Line Style for horizontal grid lines between rows
        /// </summary>
        [Category("Appearance")]
        [Description("The style of horizontal grid lines.")]
        [DefaultValue(GridLineStyle.Solid)]
        [Localizable(true)]
        public GridLineStyle GridLineStyle
        {
            get
            {
                return GanttSheet.GridLineStyle;
            }
            set
            {
                GanttSheet.GridLineStyle = value;
            }
        }
        /// <summary>
        /// Occurs when the GridLineStyle property is changed on the control.
        /// </summary>
        [Description("Occurs when the GridLineStyle property is changed on the control.")]
        [Category("Property Changed")]
        public event EventHandler GridLineStyleChanged
        {
            add    { GanttSheet.GridLineStyleChanged += value; }
            remove { GanttSheet.GridLineStyleChanged -= value; }
        }
        #endregion GridLineStyle

        #region TimeScaleBackColor
        /// <summary>
        /// The background color of a time scale
        /// </summary>
        [Category("Colors")]
        [Description("The background color of the time scale.")]
        [DefaultValue(typeof(Color), "Control")]
        [Localizable(true)]
        public Color TimeScaleBackColor
        {
            get
            {
                // This setting and TimeScaleForeColor are the only members here that colour the
                // time scale; BackColor and ForeColor do not reach it.
                return TimeScale.BackColor;
            }
            set
            {
                TimeScale.BackColor = value;
            }
        }
        [Category("Property Changed")]
        [Description("Occurs when the TimeScaleBackColor property is changed on the control.")]
        public event EventHandler TimeScaleBackColorChanged
        {
            // This is the time scale's standard BackColorChanged event, so handlers receive the
            // time scale as sender.
            add    { TimeScale.BackColorChanged += value; }
            remove { TimeScale.BackColorChanged -= value; }
        }
        #endregion TimeScaleBackColor

        #region TimeScaleForeColor
        /// <summary>
        /// The text color of a time scale
        /// </summary>
        [Category("Colors")]
        [Description("The foreground color of the time scale.")]
        [DefaultValue(typeof(Color), "ControlText")]
        [Localizable(true)]
        public Color TimeScaleForeColor
        {
            get
            {
                return TimeScale.ForeColor;
            }
            set
            {
                TimeScale.ForeColor = value;
            }
        }
        ///<summary>
        /// Occurs when the value of the TimeScaleForeColor property changes.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the TimeScaleForeColor property is changed on the control.")]
        public event EventHandler TimeScaleColorChanged
        {
            // Handlers are attached to the time scale's ForeColorChanged event.
            add    { TimeScale.ForeColorChanged += value; }
            remove { TimeScale.ForeColorChanged -= value; }
        }
        #endregion TimeScaleForeColor

        #region SelectionBackColor
        /// <summary>
        /// The background color of selected rows
        /// </summary>
        [Category("Colors")]
        [Description("The background color of selected rows.")]
        [DefaultValue(typeof(Color), "Highlight")]
        [Localizable(true)]
        public Color SelectionBackColor
        {
            get
            {
                return GanttSheet.SelectionBackColor;
            }
            set
            {
                GanttSheet.SelectionBackColor = value;
            }
        }
        [Category("Property Changed")]
        [Description("Occurs when the SelectionBackColor property is changed on the control.")]
        public event EventHandler SelectionBackColorChanged
        {
            add    { GanttSheet.SelectionBackColorChanged += value; }
            remove { GanttSheet.SelectionBackColorChanged -= value; }
        }
        #endregion SelectionBackColor

        #region SelectionForeColor
        /// <summary>
        /// The text color of selected rows
        /// </summary>
        [Category("Colors")]
        [Description("The foreground color of selected rows.")]
        [DefaultValue(typeof(Color), "HighlightText")]
        [Localizable(true)]
        public Color SelectionForeColor
        {
            get
            {
                return GanttSheet.SelectionForeColor;
            }
            set
            {
                GanttSheet.SelectionForeColor = value;
            }
        }
        [Category("Property Changed")]
        [Description("Occurs when the SelectionForeColor property is changed on the control.")]
        public event EventHandler SelectionForeColorChanged
        {
            add    { GanttSheet.SelectionForeColorChanged += value; }
            remove { GanttSheet.SelectionForeColorChanged -= value; }
        }
        #endregion SelectionForeColor
        
        #region GanttSheetClick
        /// <summary>
        /// The event handler triggered when the Gantt sheet is clicked.
        /// </summary>
        [Category("Action")]
        [Description("Occurs when the Gantt sheet is clicked.")]
        public event EventHandler GanttSheetClick
        {
            // Handlers see the sheet as sender. Clicks on the time scale strip raise
            // TimeScaleClick instead, not this event.
            add    { GanttSheet.Click += value; }
            remove { GanttSheet.Click -= value; }
        }
        #endregion GanttSheetClick
        #region TimeScaleClick
        /// <summary>
        /// Occurs when the time scale is clicked.
        /// </summary>
        [Category("Action")]
        [Description("Occurs when the time scale is clicked.")]
        public event EventHandler TimeScaleClick
        {
            add    { TimeScale.Click += value; }
            remove { TimeScale.Click -= value; }
        }
        #endregion TimeScaleClick

        #region GanttSheetDoubleClick
        /// <summary>
        /// The event handler triggered when the Gantt sheet is double-clicked.
        /// </summary>
        [Category("Action")]
        [Description("Occurs when the Gantt sheet is double-clicked.")]
        public event EventHandler GanttSheetDoubleClick
        {
            // Handlers are attached to the sheet's own DoubleClick event.
            add    { GanttSheet.DoubleClick += value; }
            remove { GanttSheet.DoubleClick -= value; }
        }
        #endregion GanttSheetDoubleClick
        #region TimeScaleDoubleClick
        /// <summary>
        /// Occurs when the time scale is double-clicked.
        /// </summary>
        [Category("Action")]
        [Description("Occurs when the time scale is double-clicked.")]
        public event EventHandler TimeScaleDoubleClick
        {
            add    { TimeScale.DoubleClick += value; }
            remove { TimeScale.DoubleClick -= value; }
        }
        #endregion TimeScaleDoubleClick

        #region GanttSheetMouseDown
        /// <summary>
        /// The event handler triggered when a mouse button is pressed.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer is over the Gantt sheet and the mouse button is pressed.")]
        public event System.Windows.Forms.MouseEventHandler GanttSheetMouseDown
        {
            // The sheet raises this event, so the mouse coordinates in its arguments are relative
            // to the sheet's client area, not to this panel.
            add    { GanttSheet.MouseDown += value; }
            remove { GanttSheet.MouseDown -= value; }
        }
        #endregion GanttSheetMouseDown
        #region TimeScaleMouseDown
        /// <summary>
        /// Occurs when the mouse pointer is over the time scale and the mouse button is pressed.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer is over the time scale and the mouse button is pressed.")]
        public event System.Windows.Forms.MouseEventHandler TimeScaleMouseDown
        {
            // The coordinates are in the time scale's client area; they differ from panel
            // coordinates by the time scale's position.
            add    { TimeScale.MouseDown += value; }
            remove { TimeScale.MouseDown -= value; }
        }
        #endregion TimeScaleMouseDown

        #region GanttSheetMouseEnter
        /// <summary>
        /// The event handler triggered when the mouse pointer enters the Gantt sheet.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer enters the Gantt sheet.")]
        public event EventHandler GanttSheetMouseEnter
        {
            // Because the sheet raises this event, it also fires when the pointer moves from the
            // time scale onto the sheet, even though the pointer never left the panel.
            add    { GanttSheet.MouseEnter += value; }
            remove { GanttSheet.MouseEnter -= value; }
        }
        #endregion GanttSheetMouseEnter
        #region TimeScaleMouseEnter
        /// <summary>
        /// Occurs when the mouse pointer enters the time scale.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer enters the time scale.")]
        public event EventHandler TimeScaleMouseEnter
        {
            add    { TimeScale.MouseEnter += value; }
            remove { TimeScale.MouseEnter -= value; }
        }
        #endregion TimeScaleMouseEnter

        #region GanttSheetMouseHover
        /// <summary>
        /// The event handler triggered when the mouse pointer is hovering over the sheet.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer hovers over the Gantt sheet.")]
        public event EventHandler GanttSheetMouseHover
        {
            // Handlers are attached to the sheet's MouseHover event.
            add    { GanttSheet.MouseHover += value; }
            remove { GanttSheet.MouseHover -= value; }
        }
        #endregion GanttSheetMouseHover
        #region TimeScaleMouseHover
        /// <summary>
        /// Occurs when the mouse pointer hovers over the time scale.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer hovers over the time scale.")]
        public event EventHandler TimeScaleMouseHover
        {
            add    { TimeScale.MouseHover += value; }
            remove { TimeScale.MouseHover -= value; }
        }
        #endregion TimeScaleMouseHover

        #region GanttSheetMouseLeave
        /// <summary>
        /// The event handler triggered when the mouse pointer leaves the Gantt sheet.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer leaves the Gantt sheet.")]
        public event EventHandler GanttSheetMouseLeave
        {
            // Moving from the sheet onto the time scale raises this event even though the pointer
            // is still inside the panel.
            add    { GanttSheet.MouseLeave += value; }
            remove { GanttSheet.MouseLeave -= value; }
        }
        #endregion GanttSheetMouseLeave
        #region TimeScaleMouseLeave
        /// <summary>
        /// Occurs when the mouse pointer leaves the time scale.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer leaves the time scale.")]
        public event EventHandler TimeScaleMouseLeave
        {
            add    { TimeScale.MouseLeave += value; }
            remove { TimeScale.MouseLeave -= value; }
        }
        #endregion TimeScaleMouseLeave

        #region GanttSheetMouseMove
        /// <summary>
        /// The event handler triggered when the mouse pointer is moved over the Gantt sheet.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer is moved over the Gantt sheet.")]
        public event System.Windows.Forms.MouseEventHandler GanttSheetMouseMove
        {
            // The sheet raises this for each pointer move over it, with coordinates relative to
            // the sheet.
            add    { GanttSheet.MouseMove += value;}
            remove { GanttSheet.MouseMove -= value;}
        }
        #endregion GanttSheetMouseMove
        #region TimeScaleMouseMove
        /// <summary>
        /// Occurs when the mouse pointer is moved over the time scale.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer is moved over the time scale.")]
        public event System.Windows.Forms.MouseEventHandler TimeScaleMouseMove
        {
            add    { TimeScale.MouseMove += value;}
            remove { TimeScale.MouseMove -= value;}
        }
        #endregion TimeScaleMouseMove

        #region GanttSheetMouseUp
        /// <summary>
        /// The event handler triggered when a mouse button is released.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer is over the Gantt sheet and a mouse button is released.")]
        public event System.Windows.Forms.MouseEventHandler GanttSheetMouseUp
        {
            // The release is reported in sheet coordinates, like the other sheet mouse events.
            add    { GanttSheet.MouseUp += value; }
            remove { GanttSheet.MouseUp -= value; }
        }
        #endregion GanttSheetMouseUp
        #region TimeScaleMouseUp
        /// <summary>
        /// Occurs when the mouse pointer is over the time scale and a mouse button is released.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when the mouse pointer is over the time scale and a mouse button is released.")]
        public event System.Windows.Forms.MouseEventHandler TimeScaleMouseUp
        {
            // The release is reported in time scale coordinates.
            add    { TimeScale.MouseUp += value; }
            remove { TimeScale.MouseUp -= value; }
        }
        #endregion TimeScaleMouseUp

        #region GanttSheet
        /// <summary>
        /// Gives access to the underlying <code>GanttSheet</code>
        /// which draws the chart
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ReadOnly(true)]
        public GanttSheet GanttSheet
        {
            get
            {
                // Gives direct access to the chart. Changes made on it bypass this panel's
                // wrappers: BackColor set here also writes the panel's base colour, while setting
                // it on GanttSheet does not.
                return _sheet;
            }
        }
        #endregion GanttSheet

        #region GanttSheetOwnerDraw
        /// <summary>
        /// Indicates that the user has programmed the drawing operations
        /// on the <code>GanttSheet</code>
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates if the user will handle the painting of Gantt sheet rows.")]
        [Localizable(true)]
        [DefaultValue(false)]
        public bool GanttSheetOwnerDraw
        {
            // When true, rows are expected to be painted by handlers of DrawGanttSheetRow.
            get { return GanttSheet.OwnerDraw; }
            set
            {
                GanttSheet.OwnerDraw = value;
            }
        }

        [Category("Property Changed")]
        [Description("Occurs when the GanttSheetOwnerDraw property is changed on the control.")]
        public event EventHandler GanttSheetOwnerDrawChanged
        {
            add
            {
                GanttSheet.OwnerDrawChanged += value;
            }
            remove
            {
                GanttSheet.OwnerDrawChanged -= value;
            }
        }
        #endregion GanttSheetOwnerDraw

        #region DrawGanttSheetRow
        /// <summary>
        /// Called by the <code>GanttSheet</code>
        /// when drawing in owner draw mode
        /// a row of the Gantt sheet.
        /// </summary>
        [Category("Behavior")]
        [Description("Occurs when the Gantt sheet draws rows in owner draw mode.")]
        public event DrawGanttSheetRowEventHandler DrawGanttSheetRow
        {
            add
            {
                // Handlers join the sheet's DrawRow event and receive the sheet as sender.
                GanttSheet.DrawRow += value;
            }
            remove
            {
                GanttSheet.DrawRow -= value;
            }
        }
        #endregion DrawGanttSheetRow

        #region MultiSelect
        /// <summary>
        /// Indicates whether selecting multiple rows of the Gantt sheet is allowed
        /// </summary>
        [Category("Behavior")]
        [Description("Allows multiple rows to be selected.")]
        [Browsable(true)]
        [Localizable(true)]
        [DefaultValue(true)]
        public bool MultiSelect
        {
            // Row selection is handled entirely by the sheet.
            get { return GanttSheet.MultiSelect; }
            set
            {
                GanttSheet.MultiSelect = value;
            }
        }
        [Category("Property Changed")]
        [Description("Occurs when the MultiSelect property is changed on the control.")]
        public event EventHandler MultiSelectChanged {
            add    { GanttSheet.MultiSelectChanged += value; }
            remove { GanttSheet.MultiSelectChanged -= value; }
        }
        #endregion MultiSelect
        #region VerticalAlignment
        /// <summary>
        /// The vertical alignment of the activities' text
        /// </summary>
        /// <remarks><p>StringAlignment.Near is alignment towards the top</p>
        /// <p>StringAlignment.Center is alignment towards the middle</p>
        /// <p>StringAlignment.Far is alignment towards the bottom</p>
        /// </remarks>

        [Category("Appearance")]
        [Description("The vertical alignment of the contents of a row.")]
        [DefaultValue(StringAlignment.Near)]
        public StringAlignment VerticalAlignment
        {
            get
            {
                return GanttSheet.VerticalAlignment;
            }
            set
            {
                GanttSheet.VerticalAlignment = value;
            }
        }
        [Category("Property Changed")]
        [Description("Occurs when the VerticalAlignment property is changed on the control.")]
        public event EventHandler VerticalAlignmentChanged
        {
            add    { GanttSheet.VerticalAlignmentChanged += value; }
            remove { GanttSheet.VerticalAlignmentChanged -= value; }
        }
        #endregion VerticalAlignment

        #region AutoSizedRows
        /// <summary>
        /// If True, make the row height dependent to the content of the activities.
        /// </summary>
        [Description("Indicates whether rows are automatically resized based on their content.")]
        [DefaultValue(false)]
        [Category("Layout")]
        public bool AutoSizedRows
        {
            // Row sizing is stored and applied by the sheet.
            get { return GanttSheet.AutoSizedRows; }
            set { GanttSheet.AutoSizedRows = value; }
        }
        [Category("Property Changed")]
        [Description("Occurs when the AutoSizedRows property is changed on the control.")]
        public event EventHandler AutoSizedRowsChanged {
            add    {GanttSheet.AutoSizedRowsChanged += value;}
            remove {GanttSheet.AutoSizedRowsChanged -= value;}
        }
        #endregion AutoSizedRows
        #region ActivityBarHeight
        /// <summary>
        /// The global height of the activity (a bar or a background style).
        /// </summary>
        [Category("Layout")]
        [Description("The height of activity bars.")]
        [AmbientValue(-1)]
        public int ActivityBarHeight
        {
            get { return GanttSheet.ActivityBarHeight; }
            set { GanttSheet.ActivityBarHeight = value; }
        }
        private bool ShouldSerializeActivityBarHeight()
        {
            // The sheet decides whether a bar height was set.
            return GanttSheet.ShouldSerializeActivityBarHeight();
        }
        [Category("Property Changed")]
        [Description("Occurs when the ActivityBarHeight property is changed on the control.")]
        public event EventHandler ActivityBarHeightChanged {
            add    { GanttSheet.ActivityBarHeightChanged += value; }
            remove { GanttSheet.ActivityBarHeightChanged -= value; }
        }
        #endregion ActivityBarHeight

        #region ActivityBarStyles
        [Category("Appearance")]
        [Description("The collection of styles for activities.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [MergableProperty(false)]
        [Editor("ILOG.Views.Gantt.Windows.Forms.Design.ActivityBarStyleCollectionEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof (UITypeEditor))]
        public ActivityBarStyleCollection ActivityBarStyles
        {
            get
            {
                // This is the sheet's live collection; Content serialisation writes its items
                // rather than replacing the collection.
                return GanttSheet.ActivityBarStyles;
            }
        }

        private bool ShouldSerializeActivityBarStyles()
        {
            return GanttSheet.ShouldSerializeActivityBarStyles();
        }
        public void ResetActivityBarStyles()
        {
            // This reset is public and passes the panel's DesignMode to the sheet along with the
            // request.
            GanttSheet.ResetActivityBarStyles(DesignMode);
        }
        #endregion ActivityBarStyles

        #region MoveCursor
        /// <summary>
        /// The shape of the Cursor that indicates that an activity can be moved.
        /// </summary>
        [Category("Behavior")]
        [Description("The cursor used to indicate that an activity can be moved in the Gantt sheet.")]
        [Browsable(true)]
        public System.Windows.Forms.Cursor MoveCursor
        {
            // The cursor itself is held by the sheet; the ShouldSerialize and Reset pair below let
            // the designer follow the sheet's rules.
            get { return GanttSheet.MoveCursor; }
            set
            {
                GanttSheet.MoveCursor = value;
            }
        }
        private bool ShouldSerializeMoveCursor()
        {
            return GanttSheet.ShouldSerializeMoveCursor();
        }
        private void ResetMoveCursor()
        {
            GanttSheet.ResetMoveCursor();
        }
        [Category("Property Changed")]
        [Description("Occurs when the MoveCursor property is changed on the control.")]
        public event EventHandler MoveCursorChanged {
            add    { GanttSheet.MoveCursorChanged += value; }
            remove { GanttSheet.MoveCursorChanged -= value; }
        }
        #endregion MoveCursor
        #region MoveActivityCursor
        /// <summary>
        /// The shape of the Cursor that appears when you are moving an activity.
        /// </summary>
        [Browsable(true)]
        [Description("The cursor used to move an activity.")]
        [Category("Behavior")]
        public System.Windows.Forms.Cursor MoveActivityCursor
        {
            get { return GanttSheet.MoveActivityCursor; }
            set
            {
                GanttSheet.MoveActivityCursor = value;
            }
        }
        private bool ShouldSerializeMoveActivityCursor()
        {
            return GanttSheet.ShouldSerializeMoveActivityCursor();
        }
        private void ResetMoveActivityCursor()
        {
            GanttSheet.ResetMoveActivityCursor();
        }
        #endregion MoveActivityCursor
        #region BeforeEditActivity
        [Category("Behavior")]
        [Description("Event fired before the time interval of an activity is changed using the mouse pointer.")]
        public event BeforeEditActivityEventHandler BeforeEditActivity
        {
            add
            {
                // Handlers join the sheet's event directly, so the sheet is the sender.
                GanttSheet.BeforeEditActivity += value;
            }
            remove
            {
                GanttSheet.BeforeEditActivity -= value;
            }
        }
        #endregion BeforeEditActivity
        #region ActivityEditable
        [Category("Behavior")]
        [Description("Event fired before the time interval of an activity is changed using the mouse pointer to check if the activity can be edited.")]
        public event QueryActivityEditableEventHandler QueryActivityEditable
        {
            add
            {
                // As with BeforeEditActivity, the sheet raises this event with itself as sender.
                GanttSheet.QueryActivityEditable += value;
            }
            remove
            {
                GanttSheet.QueryActivityEditable -= value;
            }
        }
        #endregion ActivityEditable
        #region SizeEastCursor
        /// <summary>
        /// The shape of cursor used for resizing an activity from the east.
        /// </summary>
        [Browsable(true)]
        [Description("The cursor used to resize an activity to the east.")]
        [Category("Behavior")]
        public System.Windows.Forms.Cursor SizeEastCursor
        {
            // East and west resize cursors are stored on the sheet, like the move cursors.
            get { return GanttSheet.SizeEastCursor; }
            set
            {
                GanttSheet.SizeEastCursor = value;
            }
        }
        private bool ShouldSerializeSizeEastCursor()
        {
            return GanttSheet.ShouldSerializeSizeEastCursor();
        }
        private void ResetSizeEastCursor()
        {
            GanttSheet.ResetSizeEastCursor();
        }
        [Category("Property Changed")]
        [Description("Occurs when the SizeEastCursor property is changed on the control.")]
        public event EventHandler SizeEastCursorChanged {
            add    { GanttSheet.SizeEastCursorChanged += value; }
            remove { GanttSheet.SizeEastCursorChanged -= value; }
        }
        #endregion SizeEastCursor
        #region SizeWestCursor
        /// <summary>
        /// The shape of cursor used for resizing an activity from the west.
        /// </summary>
        [Browsable(true)]
        [Description("The cursor used to resize an activity to the west.")]
        [Category("Behavior")]
        public System.Windows.Forms.Cursor SizeWestCursor
        {
            get { return GanttSheet.SizeWestCursor; }
            set
            {
                GanttSheet.SizeWestCursor = value;
            }
        }
        private bool ShouldSerializeSizeWestCursor()
        {
            return GanttSheet.ShouldSerializeSizeWestCursor();
        }
        private void ResetSizeWestCursor()
        {
            GanttSheet.ResetSizeWestCursor();
        }
        [Category("Property Changed")]
        [Description("Occurs when the SizeWestCursor property is changed on the control.")]
        public event EventHandler SizeWestCursorChanged {
            add    { GanttSheet.SizeWestCursorChanged += value; }
            remove { GanttSheet.SizeWestCursorChanged -= value; }
        }
        #endregion SizeWestCursor

        #region VerticalGridToBottom
        /// <summary>
        /// Indicates whether the vertical grid should be painted on the non-row area of the Gantt sheet.
        /// </summary>
        [Category("Appearance")]
        [Description("Indicates whether the vertical grid should be painted on the non-row area of the Gantt sheet.")]
        [DefaultValue(false)]
        [Browsable(true)]
        public bool VerticalGridToBottom
        {
            // The vertical grid painting is done by the sheet.
            get { return GanttSheet.VerticalGridToBottom; }
            set
            {
                GanttSheet.VerticalGridToBottom = value;
            }
        }
        [Category("Property Changed")]
        [Description("Occurs when the VerticalGridToBottom property is changed on the control.")]
        public event EventHandler VerticalGridToBottomChanged
        {
            add    { GanttSheet.VerticalGridToBottomChanged += value; }
            remove { GanttSheet.VerticalGridToBottomChanged -= value; }
        }
        #endregion VerticalGridToBottom

        #region TimeGrids
        /// <summary>
        /// The collection of time grids, which are the vertical lines
        /// of the Gantt sheet.
        /// </summary>
        [Category("Appearance")]
        [Description("The collection of vertical grids of the Gantt sheet.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [MergableProperty(false)]
        [Editor("ILOG.Views.Gantt.Windows.Forms.Design.TimeGridCollectionEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof (UITypeEditor))]
        public TimeGridCollection TimeGrids
        {
            get
            {
                // This is the sheet's live grid collection. While AutoGrid is on,
                // SyncGridWithTimeScale rewrites it whenever the time scale rows change.
                return GanttSheet.TimeGrids;
            }
        }
        private bool ShouldSerializeTimeGrids()
        {
            return GanttSheet.ShouldSerializeTimeGrids();
        }
        internal void ResetTimeGrids()
        {
            // The sheet's reset receives this panel and the property name.
            GanttSheet.ResetTimeGrids(this,"TimeGrids");
        }
        #endregion TimeGrids
        #region ShowSelectedRows
        /// <summary>
        /// Indicates whether selected rows should be painted in the Gantt sheet.
        /// </summary>
        [Description("Indicates whether selected rows should be painted on the Gantt sheet.")]
        [DefaultValue(true)]
        [Category("Appearance")]
        public bool ShowSelectedRowsOnGanttSheet
        {
            get
            {
                // The public name differs from the sheet's ShowSelectedRows; the change event
                // below likewise maps to ShowSelectedRowsChanged.
                return GanttSheet.ShowSelectedRows;
            }
            set
            {
                GanttSheet.ShowSelectedRows = value;
            }
        }
        [Category("Property Changed")]
        [Description("Occurs when the ShowSelectedRowsOnGanttSheet property is changed on the control.")]
        public event EventHandler ShowSelectedRowsOnGanttSheetChanged {
            add    { GanttSheet.ShowSelectedRowsChanged += value; }
            remove { GanttSheet.ShowSelectedRowsChanged -= value; }
        }
        #endregion ShowSelectedRows
        
        #region DateIndicators
        /// <summary>
        /// The collection of visual indicators that hightlight date ranges
        /// </summary>
        [Category("Appearance")]
        [Description("The collection of date indicators.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [MergableProperty(false)]
        [Editor("ILOG.Views.Gantt.Windows.Forms.Design.DateIndicatorCollectionEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof (UITypeEditor))]
        public DateIndicatorCollection DateIndicators
        {
            get
            {
                // This is the sheet's live collection, serialised by content.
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
        #endregion DateIndicators

        #region EnableStyleToolTips
        [DefaultValue(true)]
        [Category("Behavior")]
        [Description("Indicates whether tooltips should be displayed using activity bar styles.")]
        public bool EnableStyleToolTips
        {
            get { return GanttSheet.EnableStyleToolTips; }
            set
            {
                GanttSheet.EnableStyleToolTips = value;
            }
        }
        [Category("Property Changed")]
        [Description("Occurs when the EnableStyleToolTips property is changed on the control.")]
        public event EventHandler EnableStyleToolTipsChanged {
            add    { GanttSheet.EnableStyleToolTipsChanged += value; }
            remove { GanttSheet.EnableStyleToolTipsChanged -= value; }
        }
        #endregion EnableStyleToolTips
        #region ActivityToolTip
        /// <summary>
        /// The pattern used for generating activity tooltips.
        /// </summary>
        [Category("Behavior")]
        [Description("The format of tooltip for activities.")]
        public string ActivityToolTip
        {
            get
            {
                // The tooltip pattern is stored and interpreted by the sheet.
                return GanttSheet.ActivityToolTip;
            }
            set
            {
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
        [Category("Property Changed")]
        [Description("Occurs when the ActivityToolTip property is changed on the control.")]
        public event EventHandler ActivityToolTipChanged {
            add    { GanttSheet.ActivityToolTipChanged += value; }
            remove { GanttSheet.ActivityToolTipChanged -= value; }
        }
        #endregion ActivityToolTip
        #region ShowTooltips
        /// <summary>
        /// Indicates whether tooltips should be displayed on activities.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether tooltips should be displayed on activities.")]
        [DefaultValue(true)]
        public bool ShowTooltips
        {
            get
            {
                // Whether tooltips show is decided by the sheet.
                return GanttSheet.ShowTooltips;
            }
            set
            {
                GanttSheet.ShowTooltips = value;
            }
        }
        [Category("Property Changed")]
        [Description("Occurs when the ShowTooltips property is changed on the control.")]
        public event EventHandler ShowToolTipsChanged {
            add    { GanttSheet.ShowToolTipsChanged += value; }
            remove { GanttSheet.ShowToolTipsChanged -= value; }
        }
        #endregion ShowTooltips

        #region CanEditActivities
        /// <summary>
        /// Indicates whether an activity can be moved or resized using the mouse pointer.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether the user can modify the start time, end time or duration of the displayed activities with the mouse pointer.")]
        [DefaultValue(true)]
        public bool CanEditActivities
        {
            get
            {
                // Mouse editing of activities is controlled by the sheet.
                return GanttSheet.CanEditActivities;
            }
            set
            {
                GanttSheet.CanEditActivities = value;
            }
        }
        [Category("Property Changed")]
        [Description("Occurs when the CanEditActivities property is changed on the control.")]
        public event EventHandler CanEditActivitiesChanged {
            add    { GanttSheet.CanEditActivitiesChanged += value;}
            remove { GanttSheet.CanEditActivitiesChanged -= value;}
        }
        #endregion CanEditActivities
        #region InstantEditing
        /// <summary>
        /// Indicates whether editing an activity using the mouse pointer is instantaneous.
        /// </summary>
        /// <remarks>
        /// When the value of this property is true, the resizing and moving operations on an activity are reflected to the activity's time interval as soon as the mouse moves. When the value of the property is false, the resizing and moving operations are first drawn and take effect only when the user releases the mouse button.
        /// </remarks>
        [Description("Indicates whether the modification of the time interval of an activity with the mouse pointer is instantaneous.")]
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool InstantEditing
        {
            get
            {
                // Instant or deferred editing is implemented by the sheet.
                return GanttSheet.InstantEditing;
            }
            set
            {
                GanttSheet.InstantEditing = value;
            }
        }
        [Category("Property Changed")]
        [Description("Occurs when the InstantEditing property is changed on the control.")]
        public event EventHandler InstantEditingChanged
        {
            add    { GanttSheet.InstantEditingChanged += value; }
            remove { GanttSheet.InstantEditingChanged -= value; }
        }
        #endregion InstantEditing

        #region SnapUnit
        /// <summary>
        /// The time unit used to snap the first visible date and time when scrolling.
        /// </summary>
        [Description("The time unit used for snapping date and time values.")]
        [DefaultValue(TimeUnit.Hour)]
        [Category("Behavior")]
        public TimeUnit SnapUnit
        {
            get { return GanttSheet.SnapUnit; }
            set
            {
                // Snapping is applied by the sheet.
                GanttSheet.SnapUnit = value;
            }
        }
        #endregion SnapUnit

        #region GridScrollBars
        /// <summary>
        /// The policy used to handle the grid scroll bars
        /// </summary>
        [Localizable(true)]
        [Description("The visibility of the vertical scrollbar.")]
        [Browsable(true)]
        [Category("Layout")]
        [DefaultValue(ScrollBarVisibility.AsNeeded)]
        public ScrollBarVisibility VScrollBar
        {
            get
            {
                // The vertical scroll bar belongs to the sheet; the time scale has none.
                return GanttSheet.VScrollBar;
            }
            set
            {
                GanttSheet.VScrollBar = value;
            }
        }
        /// <summary>
        /// The policy used to handle the scroll bars horizontally
        /// </summary>
        [DefaultValue(ScrollBarVisibility.AsNeeded)]
        [Description("The visibility of the horizontal scrollbar.")]
        [Browsable(true)]
        [Localizable(true)]
        [Category("Layout")]
        public ScrollBarVisibility HScrollBar
        {
            get
            {
                return GanttSheet.HScrollBar;
            }
            set
            {
                // The constructor sets the sheet's horizontal scroll bar to Visible before any
                // caller can change it.
                GanttSheet.HScrollBar = value;
            }
        }
        #endregion GridScrollBars

        #region TimeScale
        /// <summary>
        /// Provides access to the time scale.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TimeScale TimeScale
        {
            // The time scale is hidden from the designer and not serialised as a whole; its
            // settings are written through wrapper properties such as TimeScaleRows and
            // TimeScaleFont.
            get { return _timeScale; }
        }
        #endregion TimeScale
        #region TimeScaleRowsChanged
        /// <summary>
        /// Occurs when the time scale rows have changed.
        /// </summary>
        [Category("TimeScale")]
        [Description("Occurs when the rows of the time scale have changed.")]
        public event System.EventHandler TimeScaleRowsChanged
        {
            // The panel also handles this event itself (see the constructor); user handlers run
            // alongside that internal handler.
            add    { TimeScale.RowsChanged += value; }
            remove { TimeScale.RowsChanged -= value; }
        }
        #endregion TimeScaleRowsChanged
        #region AdjustRows
        /// <summary>
        /// The event handler triggered when the time rows should be recomputed.
        /// </summary>
        [Category("TimeScale")]
        [Description("Occurs when the rows of the time scale must be recomputed.")]
        public event System.EventHandler AdjustTimeScaleRows
        {
            // Handlers join the time scale's AdjustRows event and receive the time scale as
            // sender.
            add    { TimeScale.AdjustRows += value; }
            remove { TimeScale.AdjustRows -= value; }
        }
        #endregion AdjustRows

        #region OwnerDrawn
        /// <summary>
        /// Indicates that the user has programmed the
        /// drawing operations on the <code>TimeScale</code>.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates if the user will handle the painting of time scale rows.")]
        [Localizable(true)]
        [DefaultValue(false)]
        public bool TimeScaleOwnerDraw
        {
            get { return TimeScale.OwnerDraw; }
            set
            {
                // When true, time scale rows are expected to be painted by handlers of
                // DrawTimeScaleRow.
                TimeScale.OwnerDraw= value;
            }
        }
        #endregion OwnerDrawn

        #region DrawTimeScaleRow
        /// <summary>
        /// Called by the TimeScaleRow
        /// when drawing in owner draw mode
        /// a cell of the Time Scale.
        /// </summary>
        [Category("Behavior")]
        [Description("Occurs when the time scale draws rows in owner draw mode.")]
        public event DrawTimeScaleRowEventHandler DrawTimeScaleRow
        {
            add
            {
                TimeScale.DrawRow += value;
            }
            remove
            {
                TimeScale.DrawRow -= value;
            }
        }
        #endregion

        #region FlatStyle
        /// <summary>
        /// The drawing mode for the <code>TimeScale</code>.
        /// </summary>
        [Category("Appearance")]
        [Description("The drawing mode for the time scale.")]
        [DefaultValue(System.Windows.Forms.FlatStyle.Standard)]
        [Localizable(true)]
        public System.Windows.Forms.FlatStyle FlatStyle
        {
            get { return TimeScale.FlatStyle; }
            set
            {
                // This applies to the time scale only.
                TimeScale.FlatStyle= value;
            }
        }
        #endregion FlatStyle

        #region AnimationSteps

        /// <summary>
        /// The number of steps made before the time scale changes to a new zoom level.
        /// </summary>
        [DefaultValue(0)]
        [Description("The number of animation steps when zooming.")]
        [Browsable(true)]
        [Category("Behavior")]
        public int ZoomAnimationSteps
        {
            get
            {
                // The getter reads the time scale, while the setter writes both children so their
                // zoom animations use the same number of steps.
                return TimeScale.ZoomAnimationSteps;
            }
            set
            {
                TimeScale.ZoomAnimationSteps= value;
                GanttSheet.ZoomAnimationSteps= value;
            }
        }
        #endregion AnimationSteps
        #region TimeScaleRows
        /// <summary>
        /// The rows of the time scale.
        /// </summary>
        [Category("Appearance")]
        [Description("The collection of rows of the time scale.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [ReadOnly(true)]
        [MergableProperty(false)]
        [Editor("ILOG.Views.Gantt.Windows.Forms.TimeScaleRowCollectionEditor", typeof (UITypeEditor))]
        public TimeScaleRowCollection TimeScaleRows
        {
            get
            {
                // This is the time scale's live row collection, serialised by content; the time
                // scale decides when it is worth writing.
                return TimeScale.Rows;
            }
        }
        private bool ShouldSerializeTimeScaleRows()
        {
            return TimeScale.ShouldSerializeRows();
        }	
        #endregion TimeScaleRows
        #region TimeScaleRowPolicy
        /// <summary>
        /// The policy used to handle the time scale rows.
        /// </summary>
        /// <remarks>
        /// <p><code>TimeScaleRowPolicy.Automatic</code> is used
        /// when the <b><code>TimeScale</code></b> rows are modified 
        /// automatically according to the zoom level.
        /// <br></br>
        /// <br></br>
        /// <code>TimeScaleRowPolicy.OneRow</code> is used 
        /// when the <b><code>TimeScale</code></b> contains only one row.
        /// <br></br>
        /// <br></br>
        /// <code>TimeScaleRowPolicy.TwoRows</code> is used 
        /// when the  <b><code>TimeScale</code></b> contains only 
        /// two rows.
        /// <br></br>
        /// <br></br>
        /// <code>TimeScaleRowPolicy.UserDefined</code> is used
        /// when the  <b><code>TimeScale</code></b> rows are 
        /// user-defined .
        /// </p>
        /// </remarks>
        [DefaultValue(TimeScaleRowPolicy.TwoRows)]
        [Category("Appearance")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("The policy used to handle the time scale rows.")]
        public TimeScaleRowPolicy TimeScaleRowPolicy
        {
            get
            {
                // The policy is stored on the time scale; RefreshProperties.All makes the property
                // grid re-read every property after a change, since the rows may differ.
                return TimeScale.RowPolicy;
            }
            set
            {
                TimeScale.RowPolicy = value;
            }
        }
        #endregion TimeScaleRowPolicy
        #region CanZoomTimeScale
        /// <summary>
        /// Indicates whether the time scale can be zoomed using the mouse pointer.
        /// </summary>
        [Localizable(true)]
        [Description("Indicates whether the user can modify the zoom level of the time scale with the mouse pointer.")]
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool CanZoomTimeScale
        {
            get
            {
                // Mouse zooming is enabled or disabled on the time scale.
                return TimeScale.CanZoom;
            }
            set
            {
                TimeScale.CanZoom = value;
            }
        }
        #endregion CanZoomTimeScale
        #region CanPanTimeScale
        /// <summary>
        /// Indicates whether the time scale can be scrolled using the mouse pointer.
        /// </summary>
        [Localizable(true)]
        [Description("Indicates whether the user can pan the time scale with the mouse pointer.")]
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool CanPanTimeScale
        {
            get
            {
                // Mouse panning is enabled or disabled on the time scale.
                return TimeScale.CanPan;
            }
            set
            {
                TimeScale.CanPan = value;
            }
        }
        #endregion CanPanTimeScale

        #region PaintTimeScaleTicks
        /// <summary>
        /// Indicates whether the separators should be drawn or not.
        /// </summary>
        [Category("Appearance")]
        [Description("Indicates whether the separators of the time scale should be drawn.")]
        [Localizable(true)]
        [DefaultValue(true)]
        public bool PaintTimeScaleTicks
        {
            // Tick painting is a time scale setting.
            get { return TimeScale.PaintTicks; }
            set
            {
                TimeScale.PaintTicks = value;
            }
        }
        #endregion PaintTimeScaleTicks

        #region TimeLine
        /// <summary>
        /// The object provided to handle time.
        /// </summary>
        /// <remarks>
        /// <p>If <code>null</code> is passed, a default time line is created. 
        /// It is an instance of <code>LinearTimeLine</code>.</p>
        /// </remarks>
        [Category("Data")]
        [Description("The time controller for the chart.")]
        [RefreshProperties(RefreshProperties.All)]
        public ITimeLine TimeLine
        {
            // Never null after construction, because an assignment of null is replaced by a
            // default time line.
            get { return _timeLine;}
            set
            {
                // The cycle check runs only in the designer. This panel implements ITimeLine by
                // forwarding to _timeLine, so a chain of time lines leading back here would make
                // those forwarding calls recurse without end.
                if (DesignMode)
                {
                    TimeControl.CheckForTimeLineCycles(this, value);
                }
                // The old time line's Disposed and change subscriptions are removed before the new
                // one is attached, so the panel listens to at most one time line. On the first
                // call, from the constructor, the old value is null and both removals are skipped.
                if (_timeLine is IComponent)
                    ((System.ComponentModel.IComponent) _timeLine).Disposed -= new EventHandler(DetachTimeLine);
                if (_timeLine != null)
                {
                    _timeLine.TimeLineChanging -= new TimeLineChangeEventHandler(TimeLineIsChanging);
                    _timeLine.TimeLineChanged  -= new TimeLineChangeEventHandler(TimeLineHasChanged);
                }
                // Example: ResetTimeLine, or the disposal of an external time line component,
                // assigns null. That installs a new LinearTimeLine and sets _defaultTimeLine, so
                // FirstVisibleTime and VisibleDuration are serialised instead of TimeLine.
                if (value == null)
                {
                    value           = new LinearTimeLine();
                    _defaultTimeLine = true;
                }
                else
                {
                    _defaultTimeLine = false;
                }
                _timeLine = value;
                // If the new time line is a component and is disposed later, DetachTimeLine falls
                // back to a default time line.
                if (_timeLine is IComponent)
                    ((System.ComponentModel.IComponent) _timeLine).Disposed += new EventHandler(DetachTimeLine);

                // The panel re-raises the new time line's change events as its own, so listeners
                // of this panel see every zoom or scroll.
                _timeLine.TimeLineChanging += new TimeLineChangeEventHandler(TimeLineIsChanging);
                _timeLine.TimeLineChanged  += new TimeLineChangeEventHandler(TimeLineHasChanged);
                // Both children receive the same instance, which keeps the time scale and the
                // sheet scrolling and zooming together.
                _timeScale.TimeLine         = value;
                _sheet.TimeLine             = value;

                // This is raised directly rather than through the time line, so listeners learn of
                // the replacement even when no time value changed.
                OnTimeLineChanged(new TimeLineChangeEventArgs());
            }
        }
        private bool ShouldSerializeTimeLine()
        {
            // Only a time line supplied by the caller is serialised; the default one is recreated
            // by the constructor.
            return !_defaultTimeLine;
        }
        private void ResetTimeLine()
        {
            TimeLine = null;
        }
        /// <summary>
        /// Handles the Disposed event of a component time line by reverting to a default time line.
        /// </summary>
        private void DetachTimeLine(Object sender, EventArgs e)
        {
            TimeLine = null;
        }
        #endregion Time line

        #region IGanttModelProvider
        /// <summary>
        /// Accessor on model provider
        /// </summary>
        [Browsable(false)]
        public IGanttModel GanttModel
        {
            get
            {
                // With no row controller there is no model to report, so null is returned instead
                // of throwing.
                if (RowController == null)
                {
                    return null;
                }
                return RowController.GanttModel;
            }
        }
        #endregion IGanttModelProvider

        #region RowController
        /// <summary>
        /// The row controller for the Gantt sheet.
        /// </summary>
        [Category("Data")]
        [Description("The row controller for the sheet.")]
        [DefaultValue(null)]
        public IGanttRowController RowController
        {
            // The row controller is stored on the sheet; this panel keeps no copy of it.
            get { return _sheet.RowController; }
            set { _sheet.RowController = value; }
        }
        #endregion RowController

        #region AutoGrid
        /// <summary>
        /// Indicates whether grid lines should be automatically adjusted
        /// depending on the time scale.
        /// </summary>
        [Category("Appearance")]
        [Description("Indicates whether the grid should be automatically adjusted with the time scale.")]
        [DefaultValue(true)]
        public bool AutoGrid
        {
            get
            {
                return _autoGrid;
            }
            set 
            {
                // Switching AutoGrid on synchronises immediately. Switching it off stops future
                // synchronisation and leaves the current grids as they are.
                _autoGrid = value;
                if (_autoGrid)
                {
                    SyncGridWithTimeScale();
                }
            }
        }
        #endregion AutoGrid
        #region Font
        /// <summary>
        /// The font used to display text
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public override Font Font
        {
            get
            {
                // Overridden only to add RefreshProperties. Font is an ambient property in Windows
                // Forms, so a child without a font of its own, such as a time scale whose
                // TimeScaleFont was never set, uses this one.
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }
        #endregion Font
        #region TimeScaleFont
        /// <summary>
        /// The font used to display text on the time scales.
        /// </summary>
        [Description("The font used for the time scale.")]
        [AmbientValue(null)]
        [Category("Appearance")]
        [Localizable(true)]
        public Font TimeScaleFont
        {
            get
            {
                // This is the time scale's font, which is the panel's ambient font unless one was
                // set on the time scale.
                return _timeScale.Font;
            }
            set
            {
                _timeScale.Font = value;
            }
        }
        private bool ShouldSerializeTimeScaleFont()
        {
            // The time scale's Font descriptor decides, so the font is written only when it was
            // set on the time scale itself rather than inherited from this panel. If there is no
            // Font descriptor, false is returned.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(TimeScale);
            PropertyDescriptor prop = properties["Font"];
            if (prop == null)
                return false;
            return prop.ShouldSerializeValue(TimeScale);
        }
        #endregion TimeScaleFont

        #region InstantTimeScrolling
        /// <summary>
        /// Whether scrolling by time should be instantaneous or delayed until
        /// the user stops the interaction
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether the scrolling with the time scale is instantaneous or delayed until the user stops the interaction.")]
        [DefaultValue(true)]
        public bool InstantTimeScrolling
        {
            get
            {
                // The getter reads the time scale, while the setter writes both children so they
                // scroll in the same mode.
                return _timeScale.InstantTimeScrolling;
            }
            set
            {
                _timeScale.InstantTimeScrolling = value;
                _sheet.InstantTimeScrolling     = value;
            }
        }
        #endregion InstantTimeScrolling

        #region UseCompatibleTextRendering
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Specifies if the text rendering should be compatible with old version of Gantt for .NET")]
        public bool UseCompatibleTextRendering
        {
            // The getter reads the time scale, while the setter keeps both children on the same
            // rendering mode.
            get { return TimeScale.UseCompatibleTextRendering; }
            set
            {
                TimeScale.UseCompatibleTextRendering = value;
                GanttSheet.UseCompatibleTextRendering = value;
            }
        }
        #endregion UseCompatibleTextRendering


        //PRIVATE METHODS
        private void TimeScaleRowsHasChanged(object sender, EventArgs e)
        {
            // Handles the time scale's RowsChanged event. New rows can change both the grid lines
            // and the finest time step, so both are recomputed.
            if (AutoGrid)
            {
                SyncGridWithTimeScale();
            }
            UpdateSmallScrollBarIncrement();
        }

        private void SyncGridWithTimeScale()
        {
            // Copies the time scale rows into the sheet's time grids. The copy is skipped during
            // initialization, where EndInit does it once, and when the time scale has no rows, so
            // an empty scale never wipes the grids.
            if ((!_initializing) && (_timeScale.Rows.Count > 0))
            {
                // The grids' current modification state is read first. If the sheet does not
                // report them as modified, the copy is bracketed by ForgetGridModification(true)
                // and (false), so an automatic resync does not count as a change of its own. If
                // they are already modified, both calls are skipped. The finally block resets the
                // flag even when Synchronize throws.
                bool restoreGridModification = GanttSheet.IsGridsModified();
                if (!restoreGridModification)
                {
                    GanttSheet.ForgetGridModification(true);
                }
                try
                {
                    _sheet.TimeGrids.Synchronize(_timeScale.Rows);
                }
                finally
                {
                    if (!restoreGridModification)
                    {
                        GanttSheet.ForgetGridModification(false);
                    }
                }
            }
        }

        protected override Size DefaultSize
        {
            // This is the size used when the control is created without an explicit size, for
            // example when it is dropped on a form in the designer.
            get { return new Size(260, 200); }
        }

        /// <summary>
        /// Sets the time scale's right margin to the gap between the sheet's time rectangle and the
        /// panel's client edge, so the scale's time axis ends where the sheet's does. The sheet
        /// fills the full width, so its horizontal coordinates match the panel's.
        /// </summary>
        private void UpdateTimeScaleMargin()
        {
            int margin;
            
            // In a right-to-left layout the gap is on the left. Example: a client X of 0 and a
            // time rectangle X of 17 give a margin of 17. In both directions the result is stored
            // in the Right margin.
            if (RightToLeft != System.Windows.Forms.RightToLeft.No)
            {
                Rectangle rect = this.ClientRectangle;
                margin = -rect.X + _sheet.TimeRectangle.X;
            }
            else
            {
                // Example: a client right edge of 300 and a time rectangle ending at 283, leaving
                // room for a 17-pixel vertical scroll bar, give a margin of 17.
                margin = this.ClientRectangle.Right - _sheet.TimeRectangle.Right;
            }
            _timeScale.TimeMargins.Right = margin;
        }

        /// <summary>
        /// Returns the length of one step of the finest time scale row, which is the last row in
        /// the collection, measured around today's date. With no rows the result is zero.
        /// </summary>
        private TimeSpan GetSmallScrollBarIncrement()
        {
            TimeSpan d = TimeSpan.Zero;
            if (TimeScale.Rows.Count != 0)
            {
                TimeScaleRow row = TimeScale.Rows[TimeScale.Rows.Count - 1];
                ITimeSampler sampler = row.GetTimeSampler();
                // Example: if the last row steps in days, time1 is the sampler's boundary
                // preceding today and time2 is the next boundary after it, giving a difference of
                // one day.
                DateTime time1 = sampler.GetPreviousTime(DateTime.Today);
                DateTime time2 = sampler.GetNextTime(time1);
                // The sampler is disposed once both times have been read.
                if (sampler is IDisposable)
                {
                    sampler.Dispose();
                }
                d = time2 - time1;
            }
            return d;
        }

        /// <summary>
        /// Converts the time step into pixels on the sheet's current time line. Example: one day on
        /// a time line showing 2 pixels per hour gives 48, which becomes the scroll bar's small
        /// increment; the cast drops any fractional pixel.
        /// </summary>
        private void UpdateSmallScrollBarIncrement()
        {
#pragma warning disable 612
            int inc = (int) _sheet.TimeLine.GetSizeOf(GetSmallScrollBarIncrement());
#pragma warning restore 612
            // A step of zero or less, as when the time scale has no rows, leaves the previous
            // increment unchanged.
            if (inc > 0)
            {
                _sheet.TimeScrollBar.SmallIncrement = inc;
            }
        }

        /// <summary>
        /// Handles the sheet's TimeRectangleChanged event. During initialization EndInit performs
        /// the update once instead.
        /// </summary>
        private void SheetHasChanged(object sender, EventArgs e)
        {
            if (!_initializing)
            {
                UpdateTimeScaleMargin();
            }
        }

        /// <summary>
        /// The handle now exists, so a duration buffered before creation can be applied. If
        /// initialization is still running, EndInit applies it instead.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            if ((!IsInitializing) && (_duration.Ticks > 0L))
            {
                VisibleDuration = _duration;
                _duration       = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Redeclared only to hide the child collection from designer serialisation, so the two
        /// built-in children are not written out as separate controls.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new System.Windows.Forms.Control.ControlCollection Controls
        {
            // Hide base class property
            get { return base.Controls; }
        }

        /// <summary>
        /// Routes a point given in panel coordinates to the visible child that contains it,
        /// translated into that child's coordinates. Example: with the sheet's top at 40, the point
        /// (100, 60) reaches the sheet as (100, 20). The sheet is tested first, and a point that
        /// lies in neither child is dropped.
        /// </summary>
        internal void OnImageClick(Point pt)
        {
            if (_sheet.Visible)
            {
                Rectangle sheetBounds = _sheet.Bounds;
                if (sheetBounds.Contains(pt))
                {
                    pt.Offset(-_sheet.Left, -_sheet.Top);
                    _sheet.OnImageClick(pt);
                    return;
                }
            }


            // Reached only when the sheet is hidden or does not contain the point.
            if (TimeScale.Visible)
            {
                if (TimeScale.Bounds.Contains(pt))
                {
                    pt.Offset(-_timeScale.Left, -_timeScale.Top);
                    _timeScale.OnImageClick(pt);
                }
            }
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                // With visual styles and a Fixed3D border, the sunken client edge is swapped for a
                // plain window border, which WndProc then paints in the themed style.
                System.Windows.Forms.CreateParams result = base.CreateParams;
                if (System.Windows.Forms.Application.RenderWithVisualStyles 
                    && BorderStyle == System.Windows.Forms.BorderStyle.Fixed3D)
                {
                    result.Style |= NativeMethods.WS_BORDER;
                    result.ExStyle &= (~NativeMethods.WS_EX_CLIENTEDGE); //To conform with VS.NET borders
                }
                return result;
            }
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand,
                                                        Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // This is the non-client paint message. Under the same condition as in CreateParams,
            // the border is drawn here and the base handler is skipped, so the default border is
            // not painted over it. The two conditions must stay identical.
            const int WM_NCPAINT = 0x0085;
            if (m.Msg == WM_NCPAINT
                && System.Windows.Forms.Application.RenderWithVisualStyles
                && BorderStyle == System.Windows.Forms.BorderStyle.Fixed3D)
            {
                DrawUtil.DrawFlatVisualStyleBorder(ref m);
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        public void BeginUpdate()
        {
            // Begins a batch of changes on both children; every call should be matched by
            // EndUpdate.
            _timeScale.BeginUpdate();
            _sheet.BeginUpdate();
        }
        public void EndUpdate()
        {
            // Ends the update on the time scale and then the sheet, in the same order BeginUpdate
            // used.
            _timeScale.EndUpdate();
            _sheet.EndUpdate();
        }
        // Prepares an image of the chart.
        public Image ToImage()
        {
            // Uses 32-bit ARGB; see the overload below.
            return ToImage(PixelFormat.Format32bppArgb);
        }
        /// <summary>
        /// Builds a bitmap of the whole client area by drawing the time scale's image at the top
        /// and the sheet's image at the sheet's vertical offset. The handle is created first so the
        /// panel has a real client size. The caller owns the returned bitmap and must dispose it.
        /// </summary>
        public Image ToImage(PixelFormat format)
        {
            if (!IsHandleCreated)
            {
                CreateControl();
            }
            // A zero-width or zero-height client area cannot back a Bitmap, so null is returned
            // instead.
            if ((ClientSize.Width == 0) || (ClientSize.Height == 0))
            {
                return null;
            }
            Bitmap bitmap = new Bitmap(ClientSize.Width, ClientSize.Height, format);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                using (System.Windows.Forms.PaintEventArgs e = new System.Windows.Forms.PaintEventArgs(graphics,
                                                                      this.ClientRectangle))
                {
                    graphics.Clip = new Region(e.ClipRectangle);
                    // Each child image is disposed as soon as it has been drawn. A hidden time
                    // scale contributes nothing, and a null sheet image is simply skipped.
                    using (Image sheetImage = _sheet.ToImage(format))
                    {
                        using (Image tsImage = _timeScale.Visible ? _timeScale.ToImage(format) : null)
                        {
                            if (tsImage != null)
                            {
                                // The time scale is docked at the top, so its image starts at the
                                // origin.
                                graphics.DrawImage(tsImage, 0, 0);
                            }
                            if (sheetImage != null)
                            {
                                // Drawing at _sheet.Top places the sheet's image below the time
                                // scale strip.
                                graphics.DrawImage(sheetImage, 0, _sheet.Top);
                            }
                        }
                    }
                }

            }
            return bitmap;
        }



        //IMPLEMENTATION OF ITIMELINE
        #region TimeLineChanging event
        /// <summary>
        /// Occurs when the time line is changing, 
        /// for example when the first visible time is changing
        /// or the sheet is zooming.
        /// </summary>
        [Category("Time")]
        [Description("Occurs when the time line is changing, for example when the first visible time is changing or the sheet is zooming.")]
        public event TimeLineChangeEventHandler TimeLineChanging;
        #endregion TimeLineChanging event

        #region TimeLineChanged event
        /// <summary>
        /// Occurs when the time line has changed, 
        /// for example when the first visible time
        /// has changed or the sheet has zoomed.
        /// </summary>
        [Category("Time")]
        [Description("Occurs when the time line has changed, for example when the first visible time has changed or the sheet has zoomed.")]
        public event TimeLineChangeEventHandler TimeLineChanged;
        #endregion TimeLineChanged event

        #region VisibleDurationChanged event
        /// <summary>
        /// Raised when the time scale reports a new visible duration, with this panel as the
        /// sender.
        /// </summary>
        [Description("Occurs when the visible duration has changed.")]
        [Category("Time")]
        public event EventHandler VisibleDurationChanged;
        #endregion VisibleDurationChanged event

        #region VisibleWidthChanged event
        /// <summary>
        /// Raised when the time scale reports a new visible width, with this panel as the sender.
        /// </summary>
        [Category("Time")]
        [Description("Occurs when the visible width has changed.")]
        public event EventHandler VisibleWidthChanged;
        #endregion VisibleWidthChanged event

        /// <summary>
        /// Every explicit ITimeLine member forwards to _timeLine, so this panel can itself serve as
        /// another control's time line and reflects the time line its children share.
        /// </summary>
        double ILOG.Views.Gantt.ITimeLine.GetUnits(System.DateTime reference, System.DateTime time)
        {
            return _timeLine.GetUnits(reference, time);
        }

        System.DateTime ILOG.Views.Gantt.ITimeLine.GetTime(System.DateTime reference, double units)
        {
            return _timeLine.GetTime(reference, units);
        }

        System.DateTime ILOG.Views.Gantt.ITimeLine.GetNextTime(System.DateTime time)
        {
            return _timeLine.GetNextTime(time);
        }

        System.DateTime ILOG.Views.Gantt.ITimeLine.GetPreviousTime(System.DateTime time)
        {
            return _timeLine.GetPreviousTime(time);
        }

        /// <summary>
        /// Reports the shared time line's linearity.
        /// </summary>
        bool ILOG.Views.Gantt.ITimeLine.IsLinear
        {
            get
            {
                return _timeLine.IsLinear;
            }
        }

        double ILOG.Views.Gantt.ITimeLine.GetSizeOf(System.TimeSpan duration)
        {
            // Pixel sizes come from the shared time line, the same conversion
            // UpdateSmallScrollBarIncrement uses.
            return _timeLine.GetSizeOf(duration);
        }

        void ILOG.Views.Gantt.ITimeLine.SetTimeInterval(System.DateTime startTime,
                                                        System.DateTime endTime,
                                                        float width)
        {
            // Setting the interval on the shared time line affects both children at once.
            _timeLine.SetTimeInterval(startTime, endTime, width);
        }

        /// <summary>
        /// Re-raises the shared time line's TimeLineChanging event with this panel as the sender
        /// and the original arguments.
        /// </summary>
        private void TimeLineIsChanging(Object sender, TimeLineChangeEventArgs e)
        {
            // forward the event 
            if (TimeLineChanging != null)
                TimeLineChanging(this, e);
        }

        /// <summary>
        /// Handles every TimeLineChanged, both for changes raised by the time line and for a
        /// TimeLine replacement. A ConversionChanged change alters how time maps to pixels, so the
        /// scroll step is recomputed, except during initialization, where EndInit does it.
        /// </summary>
        private void OnTimeLineChanged(TimeLineChangeEventArgs e)
        {
            if ((!_initializing) && (e.EventType == TimeLineEventType.ConversionChanged))
            {
                UpdateSmallScrollBarIncrement();
            }
            if (TimeLineChanged != null)
                TimeLineChanged(this, e);
        }

        /// <summary>
        /// Forwards through OnTimeLineChanged so the scroll-step update runs before listeners are
        /// notified.
        /// </summary>
        private void TimeLineHasChanged(Object sender, TimeLineChangeEventArgs e)
        {
            // forward the event 
            OnTimeLineChanged(e);
        }

        private void DurationHasChanged(object sender, EventArgs e)
        {
            if (VisibleDurationChanged != null)                // forward the event 
            {
                VisibleDurationChanged(this, e);
            }
        }

        private void VisibleWidthHasChanged(object sender, EventArgs e)
        {
            if (VisibleWidthChanged != null)
                // forward the event 
                VisibleWidthChanged(this, e);
        }

        #region FirstVisibleTime
        /// <summary>
        /// The first visible time on the sheet.
        /// </summary>
        [Category("Time")]
        [Description("The first visible time for the chart.")]
        [RefreshProperties(RefreshProperties.All)]
        [Localizable(true)]
        public DateTime FirstVisibleTime
        {
            // Reads and writes the shared time line directly, so both children follow the new
            // value.
            get { return _timeLine.FirstVisibleTime; }
            set
            {
                _timeLine.FirstVisibleTime = value;
            }
        }
        /// <summary>
        /// Serialised only with the default time line; an external time line keeps its own first
        /// visible time.
        /// </summary>
        private bool ShouldSerializeFirstVisibleTime()
        {
            return _defaultTimeLine;
        }
        #endregion
        /// <summary>
        /// Forwarded to the shared time line without any handling of its own.
        /// </summary>
        bool ITimeLine.Adjusting
        {
        	get
        	{
        		return _timeLine.Adjusting;
        	}
        	set
        	{
        		_timeLine.Adjusting = value;
        	}
        }

        #region VisibleDuration
        /// <summary>
        /// The time duration to show on the time scale.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Localizable(true)]
        [Category("Time")]
        [Description("The visible duration for the time scale.")]
        public TimeSpan VisibleDuration
        {
            get
            {
                // Before a handle exists, or during initialization, the buffered value is
                // returned; it is zero when none was set.
                if ((!IsHandleCreated) || IsInitializing)
                {
                    return _duration;
                }
                return _timeScale.VisibleDuration;
            }
            set
            {
                // A zero or negative value is accepted only during initialization, where it is
                // merely buffered; otherwise it throws. Example: setting 7 days before the handle
                // exists stores it in _duration, while the same assignment after creation goes
                // straight to the time scale.
                if ((value.Ticks > 0L) || IsInitializing)
                {
                    if ((!IsHandleCreated) || IsInitializing)
                    {
                        _duration = value;
                    }
                    else
                    {
                        _timeScale.VisibleDuration = value;
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException("value", "Visible Duration must be positive");
                }
            }
        }
        /// <summary>
        /// Follows the same rule as FirstVisibleTime: written only when the built-in time line is
        /// in use.
        /// </summary>
        private bool ShouldSerializeVisibleDuration()
        {
            return _defaultTimeLine;
        }
        #endregion

        #region LastVisibleTime
        /// <summary>
        /// End time point displayed on the time scale.
        /// </summary>
        [Category("Time")]
        [Description("The last visible time of the chart.")]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime LastVisibleTime
        {
            // The value is read from and written to the time scale. It is hidden from
            // serialisation, and FirstVisibleTime and VisibleDuration are serialised instead.
            get { return _timeScale.LastVisibleTime; }
            set
            {
                _timeScale.LastVisibleTime = value;
            }
        }
        #endregion

        #region TimeInterval
        /// <summary>
        /// Initial time point and End time point displayed on the time scale.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTimeInterval VisibleTimeInterval
        {
            get
            {
                // The start and the end are read and set together on the time scale.
                return _timeScale.VisibleTimeInterval;
            }
            set
            {
                _timeScale.VisibleTimeInterval = value;
            }
        }
        #endregion

        int ILOG.Views.Gantt.ITimeScrollable.VisibleWidth
        {
            get
            {
                // The width comes from the sheet's time rectangle, the same rectangle
                // UpdateTimeScaleMargin aligns the time scale with.
                return GanttSheet.TimeRectangle.Width;
            }
        }

        //PUBLIC METHODS
        #region FirstVisibleTime ...
        public void ZoomIn()
        {
            // Zooming is started through the time scale, which shares its time line with the
            // sheet.
            TimeScale.ZoomIn();
        }

        public void ZoomOut()
        {
            TimeScale.ZoomOut();
        }

        /// <summary>
        /// Moves the first visible time back by one step of the finest time scale row, the same
        /// step as the scroll bar's small increment. With no rows the step is zero and nothing
        /// moves.
        /// </summary>
        public void ScrollLeft()
        {
            try
            {
                TimeSpan increment = GetSmallScrollBarIncrement();
                FirstVisibleTime -= increment;
            }
            catch (System.Exception)
            {
                // Any exception from the subtraction or the setter, such as going below
                // DateTime.MinValue, clamps the first visible time to MinValue.
                FirstVisibleTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Moves the first visible time forward by one step of the finest time scale row. With no
        /// rows the step is zero and the view stays put.
        /// </summary>
        public void ScrollRight()
        {
            try
            {
                TimeSpan increment = GetSmallScrollBarIncrement();
                FirstVisibleTime += increment;
            }
            catch (System.Exception)
            {
                // On failure, the view is placed so that the end of the visible range is exactly
                // DateTime.MaxValue. Example: with a one-week visible duration, the first visible
                // time becomes one week before MaxValue.
                FirstVisibleTime = DateTime.MaxValue - VisibleDuration;
            }
        }
        #endregion FirstVisibleTime ...

        #region Centering
        /// <summary>
        /// Zoom so that all activities are visible
        /// </summary>
        /// <param name="animate">Whether zooming should be animated.</param>
        public void ZoomToFit(bool animate)
        {
            // Fitting is done by the sheet; the animate flag is passed along unchanged.
            _sheet.ZoomToFit(animate);
        }

        /// <summary>
        /// Scroll the chart until the row with a given index is
        /// completely visible.
        /// </summary>
        /// <param name="rowIndex">The index of the row to show.</param>
        public void EnsureRowVisible(int rowIndex)
        {
            // Vertical scrolling is done by the sheet alone; the time scale has no rows to scroll.
            _sheet.EnsureRowVisible(rowIndex);
        }
        #endregion Centering

        /// <summary>
        /// Called once from the base constructor, before any derived constructor body runs. The
        /// sheet it returns is used at once and is owned and disposed by this panel.
        /// </summary>
        protected abstract GanttSheet CreateGanttSheet();
    }
}
