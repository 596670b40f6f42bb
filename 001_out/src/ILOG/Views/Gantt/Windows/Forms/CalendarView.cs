namespace ILOG.Views.Gantt.Windows.Forms
{
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Design;   
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.Reflection;
    using ILOG.Views.Gantt.Data;
    using ILOG.Views.Internal;
    using ILOG.Views.Internal.Drawing;
    using ILOG.Views.Internal.Expressions;
    using ILOG.Views.Windows.Forms;
    using ILOG.Views.Gantt.Windows;


    /// <summary>
    /// <para>
    /// Represents the standard .NET <c>Windows Forms</c> interactive component
    /// that displays activities in a calendar.
    /// </para>
    ///
    /// <para>
    /// <b>DESCRIPTION</b>
    /// </para>
    ///
    /// <para>
    /// The <see cref="CalendarView"/> class is one of the <c>Windows Forms</c>
    /// <c>Ganttt</c> components of <c>ILOG JViews Gantt .NET</c>.
    /// It is a child class of the standard .NET <c>Windows Forms</c>
    /// <strong>System.Windows.Forms.Control</strong> class.
    /// </para>
    ///
    /// <para>
    /// The <see cref="CalendarView"/> class allows you to display in a calendar
    /// the list of activities contained in a model.
    /// Only the activities contained in the model being referred to by the
    /// <see cref="GanttModel"/> property are displayed. 
    /// </para>
    ///
    /// <para>
    /// The  <see cref="CalendarView"/> displays a set of consecutive weeks
    /// (1 or more, depending on the size of the calendar control), each week
    /// is represented by 7 columns (one for each day).
    /// Vertical scroll bar are displayed to allow the user to browse the
    /// calendar for a different date (unless <see cref="FirstVisibleDate"/>
    /// is set programmatically, the calendar is initially positioned on the
    /// current date).
    /// Horizontal scroll bars might be displayed if some columns are out of
    /// view - which can happen only if the calendar widget is not wide enough -
    /// unless the <see cref="AutoFit"/> property is true.
    /// </para>
    /// 
    /// <para>
    /// Each day cell displays a list of activities which have been assigned to
    /// it, the height of a cell depends on the number of activities and the
    /// formatting properties.
    /// In each cell, activities are displayed using a <see cref="CalendarViewBarStyle"/>
    /// object which specifies the activity text (using the <strong>DisplayText</strong>
    /// property) for each activity :
    /// </para>
    /// 
    /// <code>
    /// calendarView1.BarStyles.Add(new CalendarViewBarStyle("DisplayText = Name"));
    /// </code>
    /// 
    /// <para>
    /// You can customize the way the activities are displayed (background color,
    /// border style) by changing the <strong>BarStyles</strong> collection.
    /// For instance, to display all the activities in red :
    /// </para>
    /// 
    /// <code lang="cs">
    /// calendarView1.BarStyles[0].Color = Color.Red;
    /// </code> 
    /// 
    /// <para>
    /// As each cell can holds multiple activities, they are sorted so as to
    /// make best use of the space available :
    /// when two activities don't overlap, they're assumed to be sequential
    /// and therefore placed on the same line, if possible.
    /// </para>
    /// 
    /// <para>
    /// Each activity can be clicked with the mouse pointer in which case the
    /// <see cref="HitTest"/> method applied with the point corresponding to the
    /// mouse pointer position would indicate the activity where the click occurred.
    /// You can also refer to the <see cref="ActivityToolTip"/> property to find
    /// the text of the displayed tooltips.
    /// </para>
    /// 
    /// <para>
    /// Day cells can been clicked too, in which case the <see cref="HitTest"/>
    /// method would indicate the date corresponding to the mouse pointer
    /// position.
    /// </para>
    /// 
    /// <para>
    /// If the <see cref="Resource"/> property is non-null, then the
    /// calendar will only display the activities to which the resource is
    /// assigned. By default, <see cref="Resource"/> is null.
    /// </para>
    /// 
    /// <para>
    /// It is also possible to change the activity start time and/or end time
    /// using the mouse pointer :
    /// when positioning the mouse pointer over an activity, the mouse pointer
    /// shape changes to indicate that time of the activity may be changed,
    /// the mouse pointer becomes an horizontal | arrow if the activity can be
    /// moved to another time.
    /// The  <see cref="MoveCursor"/> can be used to customize the different
    /// mouse pointer shapes.
    /// </para>
    ///
    /// <para>
    /// <b>PROGRAMMING WITH</b> <see cref="CalendarView"/>
    /// </para>
    ///
    /// <para>
    /// <strong>To display an <see cref="CalendarView"/>:</strong>
    /// </para>
    ///
    /// <para>
    /// <c>1.</c>
    /// Create a Microsoft .NET component library.
    /// </para>
    ///
    /// <para>
    /// <c>2.</c>
    /// Add to your project a reference to the <strong>ILOG JViews Core</strong>
    /// assembly (<strong>ilog.views.net.dll</strong>).
    /// Add to your project a reference to the <strong>ILOG JViews Gantt</strong>
    /// assembly (<c>ilog.gantt.net.dll</c>). These DLL are located in the <c>bin</c>
    /// folder of your GANTT installation folder.
    /// </para>
    ///
    /// <para>
    /// <c>3.</c>
    /// Drag and Drop a <see cref="CalendarView"/> component from the Visual
    /// Studio .NET <c>ILOG Gantt</c> tab onto the component inspector .
    /// </para>
    /// 
    /// <para>
    /// <c>4.</c>
    /// In order to display some data in the control you will need to specify the
    /// <strong>GanttModel</strong> property programmatically.
    /// </para>
    /// <code lang="cs">
    /// calendarView1.GanttModel = ganttSheet.GanttModel;
    /// </code>
    /// 
    /// <para>
    /// <c>5.</c>
    /// In order to display the activities which were assigned to a specific
    /// resource, you need to specify the <strong>Resource</strong> property.
    /// This is not a mandatory step as the default value for the resource is
    /// null.
    /// </para>
    /// <code lang="cs">
    /// calendarView1.Resource = ganttSheet.GanttModel.Resources["Technician#3"];
    /// </code>
    /// 
    /// <para>
    /// <c>6.</c>
    /// Build and run the project.
    /// </para>
    /// <para>
    /// <strong>To change the displayed activities :</strong>
    /// </para>
    /// 
    /// <para>
    /// You can modify the activities hierarchy being displayed, using either
    /// the <see cref="CalendarView"/> API or directly the <c>GanttModel</c>
    /// API.
    /// Modification to activity attributes impact both the <c>GanttChart</c>
    /// and the <c>CalendarView</c> .
    /// </para>
    /// 
    /// <para>
    /// <strong>To resize an activity (change its end time) :</strong>
    /// </para>
    /// <para>
    /// Click on the activity with the mouse and keep the button down, then move
    /// the mouse pointer horizontally (to the left or to the right) and then
    /// release the mouse button. You should see that the activity end time has
    /// changed.
    /// </para>
    /// 
    /// <para>
    /// <strong>To move an activity (change its start time) :</strong>
    /// </para>
    /// <para>
    /// Click on the middle of the activity with the mouse and keep the button
    /// down, then move the mouse pointer vertically or horizontally and then
    /// release the mouse button. You should see that the activity start time
    /// has changed.
    /// </para>
    /// 
    /// <para>
    /// <b>SEE ALSO</b>
    /// </para>
    ///
    /// <para>
    /// <see cref="GanttSheet.ShowCalendarView(IActivity)"/>
    /// </para>
    /// </summary>
    ///
    /// <event cref="System.Windows.Forms.Control.DragDrop" />
    /// <event cref="System.Windows.Forms.Control.DragEnter" />
    /// <event cref="System.Windows.Forms.Control.DragLeave" />
    /// <event cref="System.Windows.Forms.Control.DragOver" />
    /// <event cref="System.Windows.Forms.Control.PaddingChanged" />
    /// <event cref="System.Windows.Forms.Control.RightToLeftChanged" />
    ///
    /// <event cref="CalendarView.ActivityToolTipChanged" />
    /// <event cref="CalendarView.ShowToolTipsChanged" />
    /// <event cref="CalendarView.ShowEditingToolTipsChanged" />
    /// <event cref="CalendarView.BeforeEditActivity" />
    /// <event cref="CalendarView.CanEditActivitiesChanged" />
    /// <event cref="CalendarView.CanCreateActivitiesChanged" />
    /// <event cref="CalendarView.CreateActivity" />
    /// <event cref="CalendarView.MoveCursorChanged" />
    /// <event cref="CalendarView.CreateActivityCursorChanged" />
    /// <event cref="CalendarView.ResizeCursorChanged" />
    /// <event cref="CalendarView.LayoutStarted" />
    /// <event cref="CalendarView.LayoutDone" />
    /// <event cref="CalendarView.BorderStyleChanged" />
    /// <event cref="CalendarView.AlternatingBackColorChanged" />
    /// <event cref="CalendarView.HeaderBackColorChanged" />
    /// <event cref="CalendarView.HeaderForeColorChanged" />
    /// <event cref="CalendarView.HeaderFontChanged" />
    /// <event cref="CalendarView.FlatStyleChanged" />
    /// <event cref="CalendarView.DayGridLineColorChanged" />
    /// <event cref="CalendarView.WeekGridLineColorChanged" />
    /// <event cref="CalendarView.DayGridLineStyleChanged" />
    /// <event cref="CalendarView.WeekGridLineStyleChanged" />
    /// <event cref="CalendarView.BackgroundColorChanged" />
    /// <event cref="CalendarView.CellHeaderDateFormatChanged" />
    /// <event cref="CalendarView.CellHeaderColorChanged" />
    /// <event cref="CalendarView.AutoFitChanged" />
    /// <event cref="CalendarView.SortByChanged" />
    /// <event cref="CalendarView.AscendingSortChanged" />
    /// <event cref="CalendarView.CompactWeekEndChanged" />
    /// <event cref="CalendarView.FirstVisibleDateChanged" />
    /// <event cref="CalendarView.ColumnWidthChanged" />
    /// <event cref="CalendarView.CompactLayoutChanged" />
    /// <event cref="CalendarView.GanttModelChanged" />
    /// <event cref="CalendarView.ResourceChanged" />
    /// <event cref="CalendarView.RowHeightChanged" />
    /// <event cref="CalendarView.NonWorkingBackColorChanged" />

    [Designer( "ILOG.Views.Gantt.Windows.Forms.Design.CalendarViewDesigner, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340",
        typeof( System.ComponentModel.Design.IDesigner ) )]
    [LicenseProvider( typeof( ILOGGanttLicenseProvider ) )]
    [DefaultProperty( "GanttModel" )]
    [Description( "Displays the activities in a calendar control." )]
    public class CalendarView : System.Windows.Forms.Control, ISupportInitialize
    {
        #region -Constructor/Finalizer-
        private readonly int verticalTaskMargin = 3;

        private readonly int horizontalTaskMargin = 2;

        /// <summary>
        /// Constructs the calendar view.
        /// </summary>
        public CalendarView()
            : this( true, true )
        {
        }

        /// <summary>
        /// Constructs the calendar view.
        /// This constructor is internal so that the license verification can
        /// be skipped.
        /// </summary>
        /// <param name="checkLicense">If true, the license will be verified</param>
        /// <param name="syncLayout">If true, the activity layout is done in a
        /// background thread, else the layout is done synchronously with
        /// the paint.</param>
        internal CalendarView( bool checkLicense, bool syncLayout )
        {
            if ( checkLicense )
            {
                ValidateLicense( typeof( CalendarView ), this );
            }
            SetStyle( ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.Selectable |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer, true );
            _moveCursor = GanttSheet.SizeAllCursor;
            _createCursor = GanttSheet.CrossCursor;
            _resizeCursor = GanttSheet.SizeECursor;
            CanEditActivities = true;
            CanCreateActivities = true;
            SnapUnit = TimeUnit.Hour;

            _firstScrollTime = ToFirstDayOfWeek( System.DateTime.Now );
            _endScrollTime = System.DateTime.Now.AddDays( 140 );
            _timeRange = new ActivitiesTimeRange();
            _timeRange.TimeRangeChanged += new TimeRangeChangeEventHandler( OnTimeRangeChanged );
            _tooltip = new ToolTip();
            _activityTooltip = _defaultActivityToolTipFormat;
            _activityTooltipExpression = new Expression( _activityTooltip );

            SetFlag( FlagRoundActivities, true );
            SetFlag( FlagLayoutValid, true );
            SetFlag( FlagActivitySortValid, true );
            SetFlag( FlagListOfActivitiesValid, true );
            SetFlag( FlagAscendingSort, true );

            _rowHeight = DefaultRowHeight;
            _columnWidth = 100;

            if ( syncLayout )
            {
                _layoutThread = new System.Threading.Thread( new System.Threading.ThreadStart( LayoutCallback ) );
                _layoutThread.IsBackground = true;
                _layoutThread.Name = "Layout Calendar";
            }

            _barStyles.ListenToStylesModifications = true;
            InitDefaultStyles();
            _barStyles.CollectionChanged += new EventHandler( BarStylesCollectionChanged );
            _barStyles.LayoutChanged += new EventHandler( BarStylesCollectionChanged );
            _barStyles.StyleChanged += new EventHandler( BarStylesChanged );

            _firstVisibleTime = System.DateTime.Now;

            SetFlag( FlagInitializing, false );
            CreateScrollBars();

            _dayGridLineStyle = GridLineStyle.Solid;
            _weekGridLineStyle = GridLineStyle.Solid;
            _cellHeaderDateFormat = "%d";

            ShowEditingToolTips = true;
            ShowTooltips = true;
            InitColors();
            UpdateScroll();

            if ( _layoutThread != null )
            {
                _layoutThread.Start();
            }
        }

        internal void ValidateLicense( System.Type type, object instance )
        {
            _license = System.ComponentModel.LicenseManager.Validate( type, instance );
        }
        #endregion Constructor/Finalisateur

        #region -Accessor/Mutators-

        /// <summary>
        /// Gets the rectangle occupied by the cells.
        /// </summary>
        ///
        /// <remarks>
        /// <para>
        /// The cells rectangle is the calendar control client rectangle minus
        /// the 2 scroll bars.
        /// The client rectangle dimensions can be modified using
        /// <c>Dock</c>
        /// </para>
        ///
        /// <para>
        /// <b>PROPERTY INFO</b>
        /// </para>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read only
        /// </item>
        /// <item>
        /// <c>Category</c> : Layout
        /// </item>
        /// </list>
        /// </remarks>
        ///
        /// <value>The rectangle occupied by the cells.
        /// </value>
        [Browsable( false )]
        public System.Drawing.Rectangle CellsRectangle
        {
            get
            {
                Rectangle r = ClientRectangle;
                r.Width = System.Math.Max( r.Width - this._vScrollBar.Width, 0 );
                if ( this.IsRightToLeft() )
                {
                    r.X += this._vScrollBar.Width;
                }
                int h = ColumnHeaderHeight;
                r.Y += h;
                r.Height = System.Math.Max( r.Height - h - HScrollBarHeight, 0 );
                return r;
            }
        }

        /// <summary>
        /// Gets the default size of the control.
        /// </summary>
        /// <returns>The default size of the control.</returns>
        protected override Size DefaultSize
        {
            get
            {
                return new Size( 260, 160 );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether control's elements are aligned to
        /// support locales using right-to-left fonts.
        /// </summary>
        /// <value><c>RightToLeft.Yes</c> if the elements of the control are
        /// aligned to support locales using right-to-left fonts; otherwise,
        /// <c>RightToLeft.No</c>. The default is <c>RightToLeft.No</c>.
        /// </value>
        public override RightToLeft RightToLeft
        {
            set
            {
                base.RightToLeft = value;
                LayoutScrollBars();
            }
        }

        private bool IsRightToLeft()
        {
            return RightToLeft == RightToLeft.Yes;
        }

        private void LayoutScrollBars()
        {
            if ( this._vScrollBar == null ||
                this._hScrollBar == null ||
                !this.IsHandleCreated )
            {
                return;
            }
            Size size = this.ClientSize;
            this._vScrollBar.SuspendLayout();
            this._hScrollBar.SuspendLayout();
            if ( !this.IsRightToLeft() )
            {
                this._hScrollBar.Location =
                    new Point(
                    0,
                    size.Height - this.HScrollBarHeight );
                this._vScrollBar.Location =
                    new Point(
                    size.Width -
                    System.Windows.Forms.SystemInformation.VerticalScrollBarWidth,
                    0 );
            }
            else
            {
                this._hScrollBar.Location =
                    new Point(
                    this.VScrollBarWidth,
                    size.Height - this.HScrollBarHeight );
                this._vScrollBar.Location = new Point( 0, 0 );
            }
            this._hScrollBar.Width = System.Math.Max( 0, size.Width - this.VScrollBarWidth );
            this._vScrollBar.Height = System.Math.Max( 0, size.Height - this.HScrollBarHeight );
            this._vScrollBar.ResumeLayout();
            this._hScrollBar.ResumeLayout();
        }

        /// <summary>
        /// Performs the work of setting the specified bounds of this control.
        /// </summary>
        /// <param name="x">The new <b>Left</b> property value of the control.</param>
        /// <param name="y">The new <b>Top</b> property value of the control.</param>
        /// <param name="width">The new <b>Width</b> property value of the control.</param>
        /// <param name="height">The new <b>Height</b> property value of the control.</param>
        /// <param name="specified">
        /// A bitwise combination of the <see cref="T:System.Windows.Forms.BoundsSpecified"/>
        /// values.
        /// </param>
        /// <remarks>
        /// <p>
        /// Views must invoke this method within their
        /// <see cref="T:System.Windows.Forms.Control.SetBoundsCore"/> method.
        /// </p>
        /// </remarks>
        protected override void SetBoundsCore( int x,
            int y,
            int width,
            int height,
            BoundsSpecified specified )
        {
            base.SetBoundsCore( x, y, width, height, specified );
            UpdateScroll();
            UpdateVerticalScroll();
            LayoutScrollBars();
            InvalidateCellCache();
        }

        private void SetFlag( uint flag, bool value )
        {
            if ( value )
            {
                this._flags |= flag;
                return;
            }
            this._flags &= ~flag;
        }

        private bool GetFlag( uint flag )
        {
            return ( this._flags & flag ) != 0;
        }
        #endregion Acesseurs/Modificateurs

        #region -Methods-
        /// <summary>
        /// Required method for the ISupportInitialize interface.
        /// </summary>
        public void BeginInit()
        {
            if ( IsInitializing() )
            {
                return;
            }
            this.SetFlag( FlagInitializing, true );
        }

        /// <summary>
        /// Required method for the ISupportInitialize interface.
        /// </summary>
        public void EndInit()
        {
            if ( !IsInitializing() )
            {
                return;
            }
            this.SetFlag( FlagInitializing, false );
        }

        /// <summary>
        /// This method can be used to know whether the <c>ISupportInitialize</c>
        /// interface is used to initialize the control.
        /// </summary>
        public bool IsInitializing()
        {
            return this.GetFlag( FlagInitializing );
        }
        #endregion Methods
        #region -Properties-
        [Description( "The format of tooltip for activities." )]
        [Category( "Behavior" )]
        public string ActivityToolTip
        {
            get
            {
                return this._activityTooltip;
            }
            set
            {
                if ( value != _activityTooltip )
                {
                    _activityTooltip = value;
                    _activityTooltipExpression.Value = value == null ? "" : value;
                    _activityTooltipExpression.Parse();
                    OnActivityToolTipChanged( EventArgs.Empty );
                }
            }
        }

        internal bool ShouldSerializeActivityToolTip()
        {
            return ActivityToolTip != _defaultActivityToolTipFormat;
        }

        internal void ResetActivityToolTip()
        {
            ActivityToolTip = _defaultActivityToolTipFormat;
        }


        /// <summary>
        /// Occurs when the <see cref="ActivityToolTip"/> property is changed
        /// on the control.
        /// </summary>
        [Category( "Property Changed" )]
        [Description( "Occurs when the ActivityToolTip property is changed on the control." )]
        public event EventHandler ActivityToolTipChanged
        {
            add
            {
                Events.AddHandler( EventActivityToolTipChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventActivityToolTipChanged, value );
            }
        }

        /// <summary>
        /// Raises the <see cref="ActivityToolTipChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnActivityToolTipChanged( EventArgs e )
        {
            FireEvent( EventActivityToolTipChanged, e );
        }

        /// <summary>
        /// Indicates whether tooltips should be displayed on activities.
        /// </summary>
        [Description( "Indicates whether tooltips should be displayed on activities." )]
        [Category( "Behavior" )]
        [DefaultValue( true )]
        public bool ShowTooltips
        {
            get
            {
                return GetFlag( FlagShowTooltips );
            }
            set
            {
                if ( value != ShowTooltips )
                {
                    SetFlag( FlagShowTooltips, value );
                    OnShowToolTipsChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="ShowTooltips"/> property is changed
        /// on the control.
        /// </summary>
        [Category( "Property Changed" )]
        [Description( "Occurs when the ShowTooltips property is changed on the control." )]
        public event EventHandler ShowToolTipsChanged
        {
            add
            {
                Events.AddHandler( EventShowToolTipsChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventShowToolTipsChanged, value );
            }
        }

        /// <summary>
        /// Raises the <see cref="ShowToolTipsChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnShowToolTipsChanged( EventArgs e )
        {
            FireEvent( EventShowToolTipsChanged, e );
        }

        /// <summary>
        /// Gets the string to be displayed as a tooltip for the specified
        /// activity.
        /// An expression is evaluated (@see ActivityToolTip), the activity
        /// being evaluated is <c>this</c>, so that you can specify the JViews
        /// Gantt derived expression that should be used to produce this documentation as :
        /// <c>Name + " (" + (Percent*100) + "%)"</c>
        /// </summary>
        public virtual string GetActivityToolTip( IActivity activity )
        {
            if ( _activityTooltipContext == null )
            {
                _activityTooltipContext = new ActivityEvaluationContext( activity );
            }
            else
            {
                _activityTooltipContext.Object = activity;
            }
            try
            {
                return _activityTooltipExpression.EvalString( _activityTooltipContext );
            }
            catch ( System.FormatException ) // exceptions can happen if format is invalid
            {
                // we don't care
                return "Bad Format";
            }
            catch ( System.ArgumentException ) // exceptions can happen if format is invalid
            {
                // we don't care
                return "Bad Format";
            }
            catch ( System.InvalidCastException ) // exceptions can happen if format is invalid
            {
                // we don't care
                return "Bad Format";
            }
            catch
            {
                throw;
            }
            finally
            {
                _activityTooltipContext.Object = null;
            }
        }


        /// <summary>
        /// Indicates whether tooltips should be displayed on activities.
        /// </summary>
        [Description( "Indicates whether tooltips should be displayed on activities." )]
        [Category( "Behavior" )]
        [DefaultValue( true )]
        public bool ShowEditingToolTips
        {
            get
            {
                return GetFlag( FlagShowEditingTooltips );
            }
            set
            {
                if ( value != ShowEditingToolTips )
                {
                    SetFlag( FlagShowEditingTooltips, value );
                    OnShowEditingToolTipsChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="ShowEditingToolTips"/> property is changed
        /// on the control.
        /// </summary>
        [Category( "Property Changed" )]
        [Description( "Occurs when the ShowEditingToolTips property is changed on the control." )]
        public event EventHandler ShowEditingToolTipsChanged
        {
            add
            {
                Events.AddHandler( EventShowEditingToolTipsChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventShowEditingToolTipsChanged, value );
            }
        }

        /// <summary>
        /// Raises the <see cref="ShowEditingToolTipsChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnShowEditingToolTipsChanged( EventArgs e )
        {
            FireEvent( EventShowEditingToolTipsChanged, e );
        }

        /// <summary>
        /// Gets ou sets the background image of this widget.
        /// </summary>
        [Browsable( false )]
        public override Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                base.BackgroundImage = value;
            }
        }

        /// <summary>
        /// Gets ou sets the background image layout as defined in the ImageLayout
        /// enumeration.
        /// </summary>
        [Browsable( false )]
        public override ImageLayout BackgroundImageLayout
        {
            get
            {
                return base.BackgroundImageLayout;
            }
            set
            {
                base.BackgroundImageLayout = value;
            }
        }

        /// <summary>
        /// Gets or sets the text associated with this widget.
        /// </summary>
        [Browsable( false )]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        #region -Colors-

        //JFC compatibility mode : one single setter for all the colors
        private void InitColors()
        {
            this._backgroundColor = SystemColors.AppWorkspace;
            this.BackColor = SystemColors.Window;
            this._dayGridLineColor = SystemColors.Control;
            this._weekGridLineColor = SystemColors.Control;
            this._nonWorkingBackColor = SystemColors.ControlLight;
            this._alternatingBackColor = Color.Empty;
            this.ForeColor = SystemColors.WindowText;
            this._headerBackColor = SystemColors.Control;
            this._headerForeColor = SystemColors.ControlText;
            this._cellHeaderColor = SystemColors.Control;
        }

        /// <summary>
        /// Indicates the background color of the <see cref="CalendarView"/>
        /// component. It can be any .NET Color.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Change event</c> : BackColorChanged
        /// </item>
        /// </list>
        /// </remarks>
        ///
        /// <value>The background color.</value>
        [Category( "Colors" )]
        [Description( "The background color." )]
        [Localizable( true )]
        [RefreshProperties( RefreshProperties.All )]
        [DefaultValue( typeof( Color ), "Window" )]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Reset the BackColor property.
        /// </summary>
        public override void ResetBackColor()
        {
            BackColor = SystemColors.Window;
        }

        /// <summary>
        /// Handles the tasks that need to be done when BackColor changes
        /// </summary>
        /// <param name="e">Event data</param>
        protected override void OnBackColorChanged( EventArgs e )
        {
            base.OnBackColorChanged( e );
        }

        //Raises the an event, only if listeners are registered
        private void FireEvent( object key, EventArgs e )
        {
            EventHandler handler = (EventHandler)this.Events[ key ];
            if ( handler != null )
            {
                handler( this, e );
            }
        }
        /// <summary>
        /// Indicates the alternating background color of a day cell.
        /// </summary>
        ///
        /// <remarks>
        /// The alternating background color is used to distinguish between
        /// days belonging to different months. It is used in combination with
        /// the <see cref="BackColor"/>.
        /// 
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Colors
        /// </item>
        /// <item>
        /// <c>Change event</c> : AlternatingBackColorChanged
        /// </item>
        /// </list>
        /// </remarks>
        [Description( "The alternating background color." )]
        [Category( "Colors" )]
        [Localizable( true )]
        public Color AlternatingBackColor
        {
            get
            {
                return _alternatingBackColor == Color.Empty ? BackColor : _alternatingBackColor;
            }
            set
            {
                if ( _alternatingBackColor != value )
                {
                    _alternatingBackColor = value;
                    Invalidate();
                    OnAlternatingBackColorChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="AlternatingBackColor"/> property is changed
        /// on the control.
        /// </summary>
        [Category( "Property Changed" )]
        [Description( "Occurs when the AlternatingBackColor property is changed on the control." )]
        public event EventHandler AlternatingBackColorChanged
        {
            add
            {
                Events.AddHandler( EventAlternatingBackColorChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventAlternatingBackColorChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="AlternatingBackColorChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnAlternatingBackColorChanged( EventArgs e )
        {
            FireEvent( EventAlternatingBackColorChanged, e );
        }

        private bool ShouldSerializeAlternatingBackColor()
        {
            return this._alternatingBackColor != Color.Empty;
        }

        private void ResetAlternatingBackColor()
        {
            this.AlternatingBackColor = Color.Empty;
        }

        /// <summary>
        /// Gets or sets the color of the area after the last row.
        /// </summary>
        ///
        /// <remarks>
        /// The backgroundColor is used to color the area visible immediately
        /// after the last row in the control.
        /// 
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Colors
        /// </item>
        /// <item>
        /// <c>Change event</c> : BackgroundColorChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Description( "The color of the non-row area of the calendar." )]
        [Category( "Colors" )]
        [Localizable( true )]
        [DefaultValue( typeof( Color ), "AppWorkspace" )]
        public Color BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            set
            {
                if ( _backgroundColor != value )
                {
                    this._backgroundColor = value;
                    Invalidate();
                    OnBackgroundColorChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="BackgroundColor"/> property is changed
        /// on the control.
        /// </summary>
        [Description( "Occurs when the BackgroundColor property is changed on the control." )]
        [Category( "Property Changed" )]
        public event EventHandler BackgroundColorChanged
        {
            add
            {
                Events.AddHandler( EventBackgroundColorChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventBackgroundColorChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="BackgroundColorChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnBackgroundColorChanged( EventArgs e )
        {
            FireEvent( EventBackgroundColorChanged, e );
        }

        /// <summary>
        /// Indicates the color of the foreground of the
        /// <see cref="CalendarView"/> component.
        /// </summary>
        ///
        /// <remarks>
        /// This color is used to print the text for each activity.
        /// 
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Change event</c> : ForeColorChanged
        /// </item>
        /// </list>
        /// </remarks>
        ///
        /// <value>The foreground color.</value>
        [Description( "The foreground color." )]
        [Category( "Colors" )]
        [Localizable( true )]
        [DefaultValue( typeof( Color ), "WindowText" )]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }

        /// <summary>
        /// Reset the ForeColor property.
        /// </summary>
        public override void ResetForeColor()
        {
            ForeColor = SystemColors.WindowText;
        }


        /// <summary>
        /// Gets or sets the background color for column header cells.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Colors
        /// </item>
        /// <item>
        /// <c>Change event</c> : HeaderBackColorChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Category( "Colors" )]
        [Description( "The background color of column headers." )]
        [Localizable( true )]
        [DefaultValue( typeof( Color ), "Control" )]
        public Color HeaderBackColor
        {
            get
            {
                return _headerBackColor;
            }
            set
            {
                if ( _headerBackColor != value )
                {
                    _headerBackColor = value;
                    Invalidate();
                    OnHeaderBackColorChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="HeaderBackColor"/> property is changed
        /// on the control.
        /// </summary>
        [Category( "Property Changed" )]
        [Description( "Occurs when the HeaderBackColor property is changed on the control." )]
        public event EventHandler HeaderBackColorChanged
        {
            add
            {
                Events.AddHandler( EventHeaderBackColorChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventHeaderBackColorChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="HeaderBackColorChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnHeaderBackColorChanged( EventArgs e )
        {
            FireEvent( EventHeaderBackColorChanged, e );
        }

        /// <summary>
        /// Gets or sets the foreground color of row and column header cells.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Colors
        /// </item>
        /// <item>
        /// <c>Change event</c> : HeaderForeColorChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Description( "The foreground color of row and column headers." )]
        [Category( "Colors" )]
        [Localizable( true )]
        [DefaultValue( typeof( Color ), "ControlText" )]
        public Color HeaderForeColor
        {
            get
            {
                return _headerForeColor;
            }
            set
            {
                if ( _headerForeColor != value )
                {
                    _headerForeColor = value;
                    Invalidate();
                    OnHeaderForeColorChanged( EventArgs.Empty );
                }
            }
        }
        /// <summary>
        /// Occurs when the <see cref="HeaderForeColor"/> property is changed
        /// on the control.
        /// </summary>
        [Category( "Property Changed" )]
        [Description( "Occurs when the HeaderForeColor property is changed on the control." )]
        public event EventHandler HeaderForeColorChanged
        {
            add
            {
                Events.AddHandler( EventHeaderForeColorChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventHeaderForeColorChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="HeaderForeColorChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnHeaderForeColorChanged( EventArgs e )
        {
            FireEvent( EventHeaderForeColorChanged, e );
        }

        /// <summary>
        /// Gets or sets the color of grid lines.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Colors
        /// </item>
        /// <item>
        /// <c>Change event</c> : DayGridLineColorChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Description( "The color of grid lines." )]
        [Category( "Colors" )]
        [Localizable( true )]
        [DefaultValue( typeof( Color ), "Control" )]
        public Color DayGridLineColor
        {
            get
            {
                return _dayGridLineColor;
            }
            set
            {
                if ( _dayGridLineColor != value )
                {
                    _dayGridLineColor = value;
                    Invalidate();
                    OnDayGridLineColorChanged( EventArgs.Empty );
                }
            }
        }
        /// <summary>
        /// Occurs when the <see cref="DayGridLineColor"/> property is changed
        /// on the control.
        /// </summary>
        [Description( "Occurs when the DayGridLineColor property is changed on the control." )]
        [Category( "Property Changed" )]
        public event EventHandler DayGridLineColorChanged
        {
            add
            {
                Events.AddHandler( EventDayGridLineColorChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventDayGridLineColorChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="DayGridLineColorChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnDayGridLineColorChanged( EventArgs e )
        {
            FireEvent( EventDayGridLineColorChanged, e );
        }

        /// <summary>
        /// Gets or sets the color of grid lines.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Colors
        /// </item>
        /// <item>
        /// <c>Change event</c> : WeekGridLineColorChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Description( "The color of grid lines." )]
        [Category( "Colors" )]
        [Localizable( true )]
        [DefaultValue( typeof( Color ), "Control" )]
        public Color WeekGridLineColor
        {
            get
            {
                return _weekGridLineColor;
            }
            set
            {
                if ( _weekGridLineColor != value )
                {
                    _weekGridLineColor = value;
                    Invalidate();
                    OnWeekGridLineColorChanged( EventArgs.Empty );
                }
            }
        }
        /// <summary>
        /// Occurs when the <see cref="WeekGridLineColor"/> property is changed
        /// on the control.
        /// </summary>
        [Description( "Occurs when the WeekGridLineColor property is changed on the control." )]
        [Category( "Property Changed" )]
        public event EventHandler WeekGridLineColorChanged
        {
            add
            {
                Events.AddHandler( EventWeekGridLineColorChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventWeekGridLineColorChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="WeekGridLineColorChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnWeekGridLineColorChanged( EventArgs e )
        {
            FireEvent( EventWeekGridLineColorChanged, e );
        }

        /// <summary>
        /// Gets or sets the background color of nonworking days
        /// </summary>
        ///
        /// <remarks>
        /// A nonworking day is a day not defined or not recognized as a working
        /// day in the working calendar assigned to the resource or model calendar.
        /// 
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Colors
        /// </item>
        /// <item>
        /// <c>Change event</c> : NonworkingBackColorChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Description( "The color of nonworking days" )]
        [Localizable( true )]
        [Category( "Colors" )]
        [DefaultValue( typeof( Color ), "ControlLight" )]
        public Color NonWorkingBackColor
        {
            get
            {
                return _nonWorkingBackColor;
            }
            set
            {
                if ( _nonWorkingBackColor != value )
                {
                    _nonWorkingBackColor = value;
                    Invalidate();
                    OnNonWorkingBackColorChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="NonWorkingBackColor"/> property is changed
        /// on the control.
        /// </summary>
        [Description( "Occurs when the NonWorkingBackColor property is changed on the control." )]
        [Category( "Property Changed" )]
        public event EventHandler NonWorkingBackColorChanged
        {
            add
            {
                Events.AddHandler( EventNonWorkingBackColorChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventNonWorkingBackColorChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="NonWorkingBackColorChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnNonWorkingBackColorChanged( EventArgs e )
        {
            FireEvent( EventNonWorkingBackColorChanged, e );
        }
        #endregion -Colors-

        /// <summary>
        /// Gets the collection of styles that are used to format activities.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read-only
        /// </item>
        /// <item>
        /// <c>Category</c> : Appearance
        /// </item>
        /// </list>
        /// </remarks>
        ///
        /// <value>The bar styles collection.
        /// </value>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        [Description( "The collection of styles for activities." )]
        [Category( "Appearance" )]
        public CalendarViewBarStyleCollection BarStyles
        {
            get
            {
                return this._barStyles;
            }
        }

        private bool ShouldSerializeBarStyles()
        {
            return this.GetFlag( FlagStyleModified );
        }

        private void ResetBarStyles()
        {
            InitDefaultStyles();
        }


        private CalendarViewBarStyle GetStyle( IActivity activity )
        {
            foreach ( CalendarViewBarStyle style in this.BarStyles )
            {
                if ( style.Accept( activity ) )
                {
                    return style;
                }
            }
            return null;
        }

        private void InitDefaultStyles()
        {
            _barStyles.Clear();
            CalendarViewBarStyle withTimeNoReservation = new CalendarViewBarStyle();
            withTimeNoReservation.FillStyle = CalendarBarFillStyle.Solid;
            withTimeNoReservation.BorderColor = SystemColors.WindowText;
            withTimeNoReservation.Color = SystemColors.Window;
            withTimeNoReservation.StyleFor = "Normal";
            withTimeNoReservation.ForeColor = SystemColors.WindowText;
            withTimeNoReservation.DisplayedText = "(Name==\"\"?ID:Name)+\",\"+Duration";
            _barStyles.Add( withTimeNoReservation );
            CalendarViewBarStyle milestone = new CalendarViewBarStyle();
            milestone.FillStyle = CalendarBarFillStyle.Solid;
            milestone.BorderColor = SystemColors.WindowText;
            milestone.Color = SystemColors.WindowText;
            milestone.StyleFor = "Milestone";
            milestone.ForeColor = SystemColors.Window;
            milestone.DisplayedText = "Name==\"\"?ID:Name";
            _barStyles.Add( milestone );
            SetFlag( FlagStyleModified, false );
        }

        private void BarStylesCollectionChanged( object sender, EventArgs e )
        {
            SetFlag( FlagStyleModified, true );
            if ( this.InvokeRequired )
            {
                this.BeginInvoke( new System.Windows.Forms.MethodInvoker( InvalidateActivityList ) );
                return;
            }
            InvalidateActivityList();
        }

        private void BarStylesChanged( object sender, EventArgs e )
        {
            SetFlag( FlagStyleModified, true );
            Invalidate();
        }

        #region -Heading-
        /// <summary>
        /// Gets or sets the format for date text in cells.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Appearance
        /// </item>
        /// <item>
        /// <c>Change event</c> : CellHeaderDateFormatChanged
        /// </item>
        /// </list>
        /// </remarks>
        ///
        /// <value>The format to use for days in day cells.</value>
        [Category( "Appearance" )]
        [DefaultValue( "%d" )]
        [Localizable( true )]
        [Description( "The format of date in cell headers." )]
        public string CellHeaderDateFormat
        {
            get
            {
                return this._cellHeaderDateFormat;
            }
            set
            {
                if ( value == null )
                {
                    value = string.Empty;
                }
                if ( value != this._cellHeaderDateFormat )
                {
                    this._cellHeaderDateFormat = value;
                    OnCellHeaderDateFormatChanged( EventArgs.Empty );
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="CellHeaderDateFormat"/> property is changed
        /// on the control.
        /// </summary>
        [Description( "Occurs when the CellHeaderDateFormat property is changed on the control." )]
        [Category( "Property Changed" )]
        public event EventHandler CellHeaderDateFormatChanged
        {
            add
            {
                Events.AddHandler( EventCellHeaderDateFormatChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventCellHeaderDateFormatChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="CellHeaderDateFormatChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnCellHeaderDateFormatChanged( EventArgs e )
        {
            FireEvent( EventCellHeaderDateFormatChanged, e );
        }

        /// <summary>
        /// Gets or sets the style of day grid lines.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Appearance
        /// </item>
        /// <item>
        /// <c>Change event</c> : DayGridLineStyleChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Category( "Appearance" )]
        [Description( "The style of grid lines." )]
        [Localizable( true )]
        [DefaultValue( GridLineStyle.Solid )]
        public GridLineStyle DayGridLineStyle
        {
            get
            {
                return _dayGridLineStyle;
            }
            set
            {
                if ( _dayGridLineStyle != value )
                {
                    _dayGridLineStyle = value;
                    Invalidate();
                    OnDayGridLineStyleChanged( EventArgs.Empty );
                }
            }
        }
        /// <summary>
        /// Occurs when the <see cref="DayGridLineStyle"/> property is changed
        /// on the control.
        /// </summary>
        [Description( "Occurs when the DayGridLineStyle property is changed on the control." )]
        [Category( "Property Changed" )]
        public event EventHandler DayGridLineStyleChanged
        {
            add
            {
                Events.AddHandler( EventDayGridLineStyleChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventDayGridLineStyleChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="DayGridLineStyleChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnDayGridLineStyleChanged( EventArgs e )
        {
            FireEvent( EventDayGridLineStyleChanged, e );
        }

        /// <summary>
        /// Gets or sets the style of the horizontal grid lines that separates
        /// two weeks.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Appearance
        /// </item>
        /// <item>
        /// <c>Change event</c> : WeekGridLineStyleChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Description( "The style of horizontal grid lines that separates two weeks." )]
        [Localizable( true )]
        [Category( "Appearance" )]
        [DefaultValue( GridLineStyle.Solid )]
        public GridLineStyle WeekGridLineStyle
        {
            get
            {
                return _weekGridLineStyle;
            }
            set
            {
                if ( _weekGridLineStyle != value )
                {
                    _weekGridLineStyle = value;
                    Invalidate();
                    OnWeekGridLineStyleChanged( EventArgs.Empty );
                }
            }
        }
        /// <summary>
        /// Occurs when the <see cref="WeekGridLineStyle"/> property is changed
        /// on the control.
        /// </summary>
        [Description( "Occurs when the WeekGridLineStyle property is changed on the control." )]
        [Category( "Property Changed" )]
        public event EventHandler WeekGridLineStyleChanged
        {
            add
            {
                Events.AddHandler( EventWeekGridLineStyleChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventWeekGridLineStyleChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="WeekGridLineStyleChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnWeekGridLineStyleChanged( EventArgs e )
        {
            FireEvent( EventWeekGridLineStyleChanged, e );
        }
        #endregion -Heading-

        /// <summary>
        /// Gets or sets the border style of the control.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Appearance
        /// </item>
        /// <item>
        /// <c>Change event</c> : BorderStyleChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Category( "Appearance" )]
        [Localizable( true )]
        [Description( "The border style of the control." )]
        [DefaultValue( typeof( BorderStyle ), "Fixed3D" )]
        public BorderStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                if ( _borderStyle != value )
                {
                    this._borderStyle = value;
                    UpdateStyles();
                    UpdateScroll();
                    LayoutScrollBars();
                    Invalidate();
                    OnBorderStyleChanged( EventArgs.Empty );
                }
            }
        }


        /// <summary>
        /// Occurs when the <see cref="BorderStyle"/> property is changed
        /// on the control.
        /// </summary>
        [Category( "Property Changed" )]
        [Description( "Occurs when the BorderStyle property is changed on the control." )]
        public event EventHandler BorderStyleChanged
        {
            add
            {
                Events.AddHandler( EventBorderStyleChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventBorderStyleChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="BorderStyleChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnBorderStyleChanged( EventArgs e )
        {
            FireEvent( EventBorderStyleChanged, e );
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                System.Windows.Forms.CreateParams cp = base.CreateParams;
                if ( System.Windows.Forms.Application.RenderWithVisualStyles &&
                    this._borderStyle == System.Windows.Forms.BorderStyle.Fixed3D )
                {
                    //at native side FrameChanged message will be sent to change non client area
                    cp.Style |= WS_BORDER; //plus border style
                }
                else
                {
                    switch ( this._borderStyle )
                    {
                        case System.Windows.Forms.BorderStyle.Fixed3D:
                            cp.ExStyle |= WS_EX_CLIENTEDGE;
                            break;
                        case System.Windows.Forms.BorderStyle.FixedSingle:
                            cp.Style |= WS_BORDER;
                            break;
                    }
                }
                return cp;
            }
        }

        /// <summary>
        /// Gets or sets the font of the text displayed by the control.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Appearance
        /// </item>
        /// <item>
        /// <c>Change event</c> : FontChanged
        /// </item>
        /// </list>
        /// </remarks>
        ///
        /// <value>The font.</value>
        [RefreshProperties( RefreshProperties.All )]
        public override System.Drawing.Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        /// <summary>
        /// Gets or sets the font used for text in column header cells.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Appearance
        /// </item>
        /// <item>
        /// <c>Change event</c> : HeaderFontChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [AmbientValue( (string)null )]
        [Description( "The font used for column headers." )]
        [Localizable( true )]
        [Category( "Appearance" )]
        public System.Drawing.Font HeaderFont
        {
            get
            {
                if ( this._headerFont != null )
                {
                    return this._headerFont;
                }
                return this.Font;
            }
            set
            {
                if ( !object.ReferenceEquals( this._headerFont, value ) )
                {
                    this._headerFont = value;
                    InvalidateCellCache();
                    OnHeaderFontChanged( EventArgs.Empty );
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="HeaderFont"/> property is changed
        /// on the control.
        /// </summary>
        [Description( "Occurs when the HeaderFont property is changed on the control." )]
        [Category( "Property Changed" )]
        public event EventHandler HeaderFontChanged
        {
            add
            {
                Events.AddHandler( EventHeaderFontChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventHeaderFontChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="HeaderFontChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnHeaderFontChanged( EventArgs e )
        {
            FireEvent( EventHeaderFontChanged, e );
        }

        private bool ShouldSerializeHeaderFont()
        {
            return !( this._headerFont == null );
        }

        /// <summary>
        /// Handles the changes that must occur when the font is changed
        /// </summary>
        /// <param name="e">Event data, ignored.</param>
        protected override void OnFontChanged( EventArgs e )
        {
            base.OnFontChanged( e );
            if ( !GetFlag( FlagLayoutValid ) || GetFlag( FlagNonLayoutedRows ) )
            {
                InvalidateLayout();
            }
            if ( this._headerFont == null )
            {
                OnHeaderFontChanged( EventArgs.Empty );
            }
            Invalidate();
        }

        /// <summary>
        /// Specifies how to display headers (using the normal Windows 3D
        /// drawing method or the flat style drawing mode).
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Appearance
        /// </item>
        /// <item>
        /// <c>Change event</c> : FlatStyleChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [DefaultValue( FlatStyle.Standard )]
        [Localizable( true )]
        [Description( "The drawing mode for headers." )]
        [Category( "Appearance" )]
        public FlatStyle FlatStyle
        {
            get
            {
                return _flatStyle;
            }
            set
            {
                if ( _flatStyle != value )
                {
                    _flatStyle = value;
                    Invalidate();
                    OnFlatStyleChanged( EventArgs.Empty );
                }
            }
        }

        private bool FlatMode
        {
            get
            {
                return ( _flatStyle == System.Windows.Forms.FlatStyle.Flat ||
                    _flatStyle == System.Windows.Forms.FlatStyle.Popup );
            }
        }

        /// <summary>
        /// Occurs when the <see cref="FlatStyle"/> property is changed
        /// on the control.
        /// </summary>
        [Category( "Property Changed" )]
        [Description( "Occurs when the FlatStyle property is changed on the control." )]
        public event EventHandler FlatStyleChanged
        {
            add
            {
                Events.AddHandler( EventFlatStyleChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventFlatStyleChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="FlatStyleChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnFlatStyleChanged( EventArgs e )
        {
            FireEvent( EventFlatStyleChanged, e );
        }

        private int ColumnHeaderHeight
        {
            get
            {
                return HeaderFont.Height + 4;
            }
        }

        /// <summary>
        /// Gets or sets the background color for day header cells.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Colors
        /// </item>
        /// <item>
        /// <c>Change event</c> : CellHeaderColorChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Localizable( true )]
        [Category( "Colors" )]
        [Description( "The back color of cell headers." )]
        [DefaultValue( typeof( Color ), "Control" )]
        public Color CellHeaderColor
        {
            get
            {
                return this._cellHeaderColor;
            }
            set
            {
                if ( value != this._cellHeaderColor )
                {
                    this._cellHeaderColor = value;
                    OnCellHeaderColorChanged( EventArgs.Empty );
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Occurs when the <see cref="CellHeaderColor"/> property is changed
        /// on the control.
        /// </summary>
        [Category( "Property Changed" )]
        [Description( "Occurs when the CellHeaderColor property is changed on the control." )]
        public event EventHandler CellHeaderColorChanged
        {
            add
            {
                Events.AddHandler( EventCellHeaderColorChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventCellHeaderColorChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="CellHeaderColorChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnCellHeaderColorChanged( EventArgs e )
        {
            FireEvent( EventCellHeaderColorChanged, e );
        }

        /// <summary>
        /// Indicates the ToolTip component associated with the
        /// <see cref="CalendarView"/> component.
        /// </summary>
        ///
        /// <remarks>
        /// You can use this ToolTip object to change the tool tip attributes,
        /// such as the ToolTip initial delay, the ToolTip position, etc.
        /// This component needs to be visible so that you can set properties on it.
        /// 
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read-only
        /// </item>
        /// </list>
        /// </remarks>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public ToolTip ToolTip
        {
            get
            {
                return this._tooltip;
            }
        }


        /// <summary>
        /// <para>
        /// Indicates the cursor displayed to indicate that an activity can be resized
        /// when dragged horizontally with the mouse pointer.
        /// </para>
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Appearance
        /// </item>
        /// <item>
        /// <c>Change event</c> : ResizeCursorChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Description( "The cursor used to change activity end time." )]
        [Browsable( true )]
        [Category( "Appearance" )]
        public System.Windows.Forms.Cursor ResizeCursor
        {
            get
            {
                return this._resizeCursor;
            }
            set
            {
                if ( !value.Equals( _resizeCursor ) )
                {
                    this._resizeCursor = value;
                    OnResizeCursorChanged( EventArgs.Empty );
                }
            }
        }

        internal bool ShouldSerializeResizeCursor()
        {
            return this._resizeCursor != GanttSheet.SizeECursor;
        }

        internal void ResetResizeCursor()
        {
            this._resizeCursor = GanttSheet.SizeECursor;
        }

        /// <summary>
        /// Occurs when the <see cref="ResizeCursor"/> property is changed
        /// on the control.
        /// </summary>
        [Category( "Property Changed" )]
        [Description( "Occurs when the ResizeCursor property is changed on the control." )]
        public event EventHandler ResizeCursorChanged
        {
            add
            {
                Events.AddHandler( EventResizeCursorChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventResizeCursorChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="ResizeCursorChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnResizeCursorChanged( EventArgs e )
        {
            this.FireEvent( EventResizeCursorChanged, e );
        }

        /// <summary>
        /// <para>Indicates the cursor displayed to indicate that an
        /// activity can be moved with the mouse pointer in a View.
        /// </para>
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Appearance
        /// </item>
        /// <item>
        /// <c>Change event</c> : MoveCursorChanged
        /// </item>
        /// </list>
        /// </remarks>
        ///
        [Browsable( true )]
        [Description( "The cursor displayed to indicate that an activity can be moved." )]
        [Category( "Appearance" )]
        public System.Windows.Forms.Cursor MoveCursor
        {
            get
            {
                return this._moveCursor;
            }
            set
            {
                if ( !value.Equals( _moveCursor ) )
                {
                    this._moveCursor = value;
                    OnMoveCursorChanged( EventArgs.Empty );
                }
            }
        }

        internal bool ShouldSerializeMoveCursor()
        {
            return this._moveCursor != GanttSheet.SizeAllCursor;
        }

        internal void ResetMoveCursor()
        {
            this._moveCursor = GanttSheet.SizeAllCursor;
        }

        /// <summary>
        /// Occurs when the <see cref="MoveCursor"/> property is changed
        /// on the control.
        /// </summary>
        [Description( "Occurs when the MoveCursor property is changed on the control." )]
        [Category( "Property Changed" )]
        public event EventHandler MoveCursorChanged
        {
            add
            {
                Events.AddHandler( EventMoveCursorChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventMoveCursorChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="MoveCursorChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnMoveCursorChanged( EventArgs e )
        {
            this.FireEvent( EventMoveCursorChanged, e );
        }

        /// <summary>
        /// <para>Indicates the cursor displayed to indicate that an
        /// activity can be created with the mouse pointer in a View.
        /// </para>
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Appearance
        /// </item>
        /// <item>
        /// <c>Change event</c> : CreateActivityCursorChanged
        /// </item>
        /// </list>
        /// </remarks>
        [Category( "Appearance" )]
        [Description( "The cursor displayed to indicate that an activity can be moved." )]
        [Browsable( true )]
        public System.Windows.Forms.Cursor CreateActivityCursor
        {
            get
            {
                return this._createCursor;
            }
            set
            {
                if ( !value.Equals( _createCursor ) )
                {
                    this._createCursor = value;
                    OnCreateActivityCursorChanged( EventArgs.Empty );
                }
            }
        }

        internal bool ShouldSerializeCreateActivityCursor()
        {
            return this._createCursor != GanttSheet.CrossCursor;
        }

        internal void ResetCreateActivityCursor()
        {
            this._createCursor = GanttSheet.CrossCursor;
        }

        /// <summary>
        /// Occurs when the <see cref="CreateActivityCursor"/> property is changed
        /// on the control.
        /// </summary>
        [Category( "Property Changed" )]
        [Description( "Occurs when the CreateActivityCursor property is changed on the control." )]
        public event EventHandler CreateActivityCursorChanged
        {
            add
            {
                Events.AddHandler( EventCreateActivityCursorChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventCreateActivityCursorChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="CreateActivityCursorChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnCreateActivityCursorChanged( EventArgs e )
        {
            this.FireEvent( EventCreateActivityCursorChanged, e );
        }

        #region -Horizontal Scrolling-
        /// <summary>
        /// Gets or sets the horizontal offset (in pixels) for the x-axis and
        /// modifies the display correspondingly.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [ReadOnly( true )]
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public int HorizontalOffset
        {
            get
            {
                return _horizontalOffset;
            }
            set
            {
                _horizontalOffset = value;
                UpdateHorizontalScroll();
            }
        }

        /// <summary>
        /// Handles the tasks that need to be done when system's color change.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnSystemColorsChanged( EventArgs e )
        {
            base.OnSystemColorsChanged( e );
            if ( this._hScrollBar == null || this._vScrollBar == null )
            {
                return;
            }
            if ( this.HScrollBarHeight != 0 )
            {
                this._hScrollBar.Height = this.HScrollBarHeight;
            }
            if ( this.VScrollBarWidth != 0 )
            {
                this._vScrollBar.Width = this.VScrollBarWidth;
            }
            this.UpdateScroll();
            this.LayoutScrollBars();
        }

        private int VScrollBarWidth
        {
            get
            {
                return System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
            }
        }

        private bool IsHScrollBarVisible
        {
            get
            {
                return this.GetFlag( FlagHScrollBarVisible );
            }
        }

        /// <summary>
        /// Gets or sets whether the column width is automatically adjusted so
        /// that all columns are visible.
        /// </summary>
        ///
        /// <remarks>
        /// When the <strong>AutoFit</strong> property is false (by default), the
        /// <see cref="CalendarView"/> might display horizontal scroll bars if
        /// some columns are not visible (when the ColumnWidth times the
        /// number of columns is higher than the width of the widget).
        /// Setting the <strong>AutoFit</strong> property to true or false allows
        /// to specify whether or not you wish such a behavior when the
        /// <strong>ColumnWidth</strong> property is changed.
        /// 
        /// <example>
        /// The following code snippet makes sure that all the 7 columns are
        /// visible (by automatically changing the <strong>ColumnWidth</strong>
        /// property) :
        /// 
        /// <code lang="cs">
        /// calendarView1.ColumnWidth = 200;  // no effect
        /// calendarView1.AutoFit = true;
        /// // => Now the column width is automatically adjusted :
        /// bool nowValue = calendarView1.ColumnWidth == ((this.Width - 17)/ 7);
        /// calendarView1.ColumnWidth = 200;  // no visible effect
        /// calendarView1.AutoFit = false;
        /// calendarView1.ColumnWidth = 200;  // horizontal scroll bar appears
        /// </code>
        /// </example>
        /// 
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Layout
        /// </item>
        /// <item>
        /// <c>Change event</c> : AutoFitChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [DefaultValue( false )]
        [Localizable( true )]
        [Category( "Layout" )]
        [Description( "Indicates if the column width is automatically adjusted so that all columns are visible." )]
        public bool AutoFit
        {
            get
            {
                return this.GetFlag( FlagAutoFit );
            }
            set
            {
                if ( this.AutoFit != value )
                {
                    if ( !value )
                    {
                        _columnWidth = this.ColumnWidth;
                    }
                    SetFlag( FlagAutoFit, value );
                    this.UpdateScroll();
                    OnAutoFitChanged( EventArgs.Empty );
                }
            }
        }
        /// <summary>
        /// Occurs when the <see cref="AutoFit"/> property is changed
        /// on the control.
        /// </summary>
        [Category( "Property Changed" )]
        [Description( "Occurs when the AutoFit property is changed on the control." )]
        public event EventHandler AutoFitChanged
        {
            add
            {
                Events.AddHandler( EventAutoFitChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventAutoFitChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="AutoFitChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnAutoFitChanged( EventArgs e )
        {
            FireEvent( EventAutoFitChanged, e );
        }

        private bool IsHorizontalScrollBarNeeded()
        {
            if ( AutoFit )
            {
                return false;
            }
            int total = this.ColumnWidth * ColumnCount;
            int avaliable = this.ClientSize.Width - this.VScrollBarWidth;
            return avaliable <= total;
        }

        private void UpdateScrollBarVisibility()
        {
            bool previous = this.GetFlag( FlagHScrollBarVisible );
            this.SetFlag( FlagHScrollBarVisible, this.IsHorizontalScrollBarNeeded() );
            if ( previous != this.GetFlag( FlagHScrollBarVisible ) )
            {
                this._vScrollBar.Width = this.VScrollBarWidth;
                this._hScrollBar.Height = this.HScrollBarHeight;
                this.LayoutScrollBars();
            }
        }

        private int HScrollBarHeight
        {
            get
            {
                if ( !this.GetFlag( FlagHScrollBarVisible ) )
                {
                    return 0;
                }
                return System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight;
            }
        }

        internal void UpdateScroll()
        {
            if ( this._vScrollBar == null || this._hScrollBar == null || !this.IsHandleCreated )
            {
                return;
            }
            this.UpdateScrollBarVisibility();
            this.UpdateHorizontalScroll();
        }

        private void UpdateHorizontalScroll()
        {
            int minOffset = 0;
            int maxOffset = ColumnCount * ColumnWidth;
            int viewWidth = System.Math.Max( 0, ClientSize.Width - VScrollBarWidth );
            if ( viewWidth > maxOffset + 1 )
            {
                viewWidth = maxOffset + 1;
            }
            if ( _horizontalOffset < minOffset )
            {
                _horizontalOffset = minOffset;
            }
            if ( _horizontalOffset > maxOffset - viewWidth + 1 )
            {
                _horizontalOffset = maxOffset - viewWidth + 1;
            }

            // Update scroll bar
            SetFlag( FlagScrollingHorizontally, true );
            _hScrollBar.Minimum = minOffset;
            _hScrollBar.Maximum = maxOffset;
            _hScrollBar.LargeChange = viewWidth;
            _hScrollBar.Value = _horizontalOffset;
            _hScrollBar.SmallChange = 10;
            _hScrollBar.Enabled = viewWidth != maxOffset + 1;
            SetFlag( FlagScrollingHorizontally, false );
            Invalidate();
        }

        private void HandleHorizontalScroll( object sender, EventArgs e )
        {
            if ( !GetFlag( FlagScrollingHorizontally ) )
            {
                _horizontalOffset = _hScrollBar.Value;
                Invalidate();
            }
        }

        private void CreateScrollBars()
        {
            this._hScrollBar = new Internal.Drawing.InternalHScrollBar();
            this._hScrollBar.Cursor = Cursors.Default;
            this._hScrollBar.ValueChanged += new EventHandler( HandleHorizontalScroll );

            _vScrollBar = new Internal.Drawing.InternalVScrollBar();
            _vScrollBar.Cursor = Cursors.Default;
            _vScrollBar.LargeChange = 0;
            this.UpdateVerticalScroll();
            this.SetFlag( FlagHScrollBarVisible, false ); // assume that no scrollbar is needed.
            _vScrollBar.Scroll += new ScrollEventHandler( HandleVerticalScrollBarScroll );

            Controls.AddRange( new Control[] { _vScrollBar, _hScrollBar } );
        }

        /// <summary>
        /// Raises the CreateControl event.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            this._vScrollBar.Width = this.VScrollBarWidth;
            this._hScrollBar.Height = this.HScrollBarHeight;
            UpdateScroll();
            LayoutScrollBars();
        }

        /// <summary>
        /// This method supports .NET infrastructure, it should never be called directly.
        /// </summary>
        /// <param name="disposing">true, if managed.</param>
        protected override void Dispose( bool disposing )
        {
            if ( _layoutThread != null )
            {
                _layoutThread.Abort();
                _layoutThread.Join();
                _layoutThread = null;
            }
            base.Dispose( disposing );
        }

        private void DoVerticalScroll( ScrollEventType type )
        {
            switch ( type )
            {
                case ScrollEventType.SmallIncrement:
                    FirstVisibleDate += TimeSpan.FromDays( 7 );
                    break;
                case ScrollEventType.SmallDecrement:
                    FirstVisibleDate -= TimeSpan.FromDays( 7 );
                    break;
                case ScrollEventType.LargeIncrement:
                    FirstVisibleDate += TimeSpan.FromDays( System.Math.Max( 0, CellCount - 7 ) );
                    break;
                case ScrollEventType.LargeDecrement:
                    FirstVisibleDate -= TimeSpan.FromDays( System.Math.Max( 0, CellCount - 7 ) );
                    break;
                case ScrollEventType.ThumbPosition: // handled in the callback
                    break;
            }
        }

        //This method is a little bit confusing so let's clear it out
        // - e.NewValue is the new value of the Scroll thumb, computed by the scrollbar.
        // - _firstVisibleTime is the old first visible time.
        // - FirstVisibleDate is the new first visible time.
        private void HandleVerticalScrollBarScroll( object sender, ScrollEventArgs e )
        {
            if ( e.Type == ScrollEventType.ThumbPosition )
            {
                FirstVisibleDate = _firstScrollTime.Date.AddDays( e.NewValue * 7 );
                return;
            }
            this.DoVerticalScroll( e.Type );
            e.NewValue = _vScrollBar.Value;
        }

        private void UpdateVerticalScroll()
        {
            _vScrollBar.Minimum = 0;
            int max = System.Math.Max( 20, ( _endScrollTime - _firstScrollTime ).Days / 7 - ( RowCount - 1 ) );
            int current = ( FirstVisibleDate - _firstScrollTime ).Days / 7;
            current = System.Math.Max( 0, current );
            current = System.Math.Min( current, max );

            _vScrollBar.Maximum = max;
            _vScrollBar.Value = current;
        }

        private void OnTimeRangeChanged( object sender, TimeRangeChangeEventArgs e )
        {
            UpdateVerticalScrollBounds();
        }

        //The minimal scroll range is 20 weeks from the first week of the time range.
        private void UpdateVerticalScrollBounds()
        {
            _firstScrollTime = ToFirstDayOfWeek( _timeRange.StartTime );
            System.DateTime end = _timeRange.EndTime;
            if ( end.Date > _firstScrollTime.AddDays( 7 * 20 ) )
            {
                _endScrollTime = ToFirstDayOfWeek( _timeRange.EndTime ).AddDays( 7 );
            }
            else
            {
                _endScrollTime = _firstScrollTime.AddDays( 7 * 20 );
            }
            UpdateVerticalScroll();
        }

        private void ProcessMouseWheel( System.Windows.Forms.MouseEventArgs e )
        {
            if ( Control.ModifierKeys != Keys.None )
            {
                return;
            }
            int numberOfLines = System.Windows.Forms.SystemInformation.MouseWheelScrollLines *
                ( e.Delta / 120 ); // hard coded in MS sample.
            FirstVisibleDate -= new TimeSpan( numberOfLines * 7, 0, 0, 0 );
        }


        /// <summary>
        /// Raises the OnMouseWheel event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected override void OnMouseWheel( System.Windows.Forms.MouseEventArgs e )
        {
            base.OnMouseWheel( e );
            if ( !this.Focused || InInteraction() )
            {
                return;
            }
            ProcessMouseWheel( e );
        }

        #endregion -Horizontal Scrolling-

        /// <summary>
        /// Gets or sets the <see cref="IGanttModel"/> object to display in the
        /// calendar.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read-write
        /// </item>
        /// <item>
        /// <c>Category</c> : Data
        /// </item>
        /// <item>
        /// <c>Change event</c> : GanttModelChanged
        /// </item>
        /// </list>
        /// </remarks>
        ///
        /// <value>The model to display. Can be null.
        /// </value>
        [DefaultValue( null )]
        [Description( "The Gantt data model that contains the data to display in the calendar." )]
        [Category( "Data" )]
        public IGanttModel GanttModel
        {
            get
            {
                return _ganttModel;
            }
            set
            {
                if ( !object.ReferenceEquals( _ganttModel, value ) )
                {
                    if ( _ganttModel != null )
                    {
                        _ganttModel.ActivitiesChanged -= new ActivitiesChangeEventHandler( ActivitiesChanged );
                        _ganttModel.ReservationsChanged -= new ReservationsChangeEventHandler( ReservationsChanged );
                        if ( _ganttModel is System.ComponentModel.IComponent )
                        {
                            ( (System.ComponentModel.IComponent)_ganttModel ).Disposed -=
                                new EventHandler( DetachGanttModel );
                        }
                    }
                    _ganttModel = value;
                    _timeRange.GanttModel = value;
                    if ( _ganttModel != null )
                    {
                        _ganttModel.ActivitiesChanged += new ActivitiesChangeEventHandler( ActivitiesChanged );
                        _ganttModel.ReservationsChanged += new ReservationsChangeEventHandler( ReservationsChanged );
                        if ( _ganttModel is System.ComponentModel.IComponent )
                        {
                            ( (System.ComponentModel.IComponent)_ganttModel ).Disposed +=
                                new EventHandler( DetachGanttModel );
                        }
                    }
                    _tooltipObject = null;
                    UpdateVerticalScrollBounds();
                    InvalidateActivityList();
                    OnGanttModelChanged( EventArgs.Empty );
                }
            }
        }

        private void DetachGanttModel( object source, EventArgs e )
        {
            this.GanttModel = null;
        }

        /// <summary>
        /// Occurs when the <see cref="GanttModel"/> property is changed
        /// on the control.
        /// </summary>
        [Description( "Occurs when the GanttModel property is changed on the control." )]
        [Category( "Property Changed" )]
        public event EventHandler GanttModelChanged
        {
            add
            {
                Events.AddHandler( EventGanttModelChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventGanttModelChanged, value );
            }
        }

        /// <summary>
        /// Raises the <see cref="GanttModelChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnGanttModelChanged( EventArgs e )
        {
            FireEvent( EventGanttModelChanged, e );
        }

        private void ActivitiesChanged( object source, ActivitiesChangeEventArgs e )
        {
            _tooltipObject = null;
            switch ( e.Action )
            {
                case ActivitiesAction.Add:
                case ActivitiesAction.Delete:
                case ActivitiesAction.Reset:
                    if ( InvokeRequired )
                    {
                        BeginInvoke( (System.Windows.Forms.MethodInvoker)InvalidateActivityList );
                        return;
                    }
                    this.InvalidateActivityList();
                    break;
                case ActivitiesAction.Move:
                    if ( InvokeRequired )
                    {
                        BeginInvoke( (System.Windows.Forms.MethodInvoker)InvalidateActivityList );
                        return;
                    }
                    this.InvalidateActivityList();
                    break;
                case ActivitiesAction.PropertyChange:
                    if ( InvokeRequired )
                    {
                        BeginInvoke( new ActivitiesChangeEventHandler( OnActivityPropertyChanged ), new object[]{             this, e} );
                        return;
                    }
                    this.OnActivityPropertyChanged( this, e );
                    break;
            }
        }

        private void OnActivityPropertyChanged( object source, ActivitiesChangeEventArgs e )
        {
            if ( e.Property == "Adjusting" )
            {
                return;
            }
            if ( e.TimeEvent && e.Activity.Adjusting )
            {
                return;
            }
            if ( !GetFlag( FlagListOfActivitiesValid ) )
            {
                this.InvalidateActivityList();
                return;
            }
            IActivity activity = e.Activity;
            CalendarView.ActivityData ad = (CalendarView.ActivityData)_tasksHash[ activity ];
            CalendarViewBarStyle oldStyle = ad == null ? null : ad.style;
            CalendarViewBarStyle newStyle = ShouldDisplay( activity ) ? this.GetStyle( activity ) : null;

            if ( oldStyle == null && newStyle == null )
            {
                return;
            }
            else if ( oldStyle == null || newStyle == null )
            {
                this.InvalidateActivityList();
                return;
            }

            if ( !e.TimeEvent )
            {
                if ( ! object.ReferenceEquals( oldStyle, newStyle ) )
                {
                    ad.style = newStyle;
                    InvalidateLayout();
                    return;
                }

                if ( e.Property == this.SortBy )
                {
                    InvalidateLayout();
                    return;
                }
                if ( ( activity.EndTime.Date < FirstVisibleDate ) ||
                    ( activity.StartTime.Date > LastVisibleDate ) )
                {
                    return;
                }
                else
                {
                    this.Invalidate();
                    return;
                }
            }
            else
            { // e.TimeEvent
                InvalidateActivityOrder();
            }
        }

        private void ReservationsChanged( object sender, ReservationsChangeEventArgs e )
        {
            if ( Resource != null )
            {
                switch ( e.Action )
                {
                    case ReservationsAction.Add:
                    case ReservationsAction.Delete:
                        foreach ( IReservation reservation in e.Reservations )
                        {
                            if ( object.ReferenceEquals( reservation.Resource, Resource ) )
                            {
                                this.InvalidateActivityList();
                                return;
                            }
                        }
                        break;
                    case ReservationsAction.Reset:
                        this.InvalidateActivityList();
                        break;
                }
            }
        }

        /// <summary>
        /// Create a <c>Image</c> that replicates the drawing of the calendar view.
        /// </summary>
        /// <remarks>
        /// The resulting image might have a different size than the widget, depending
        /// on the scrolling state.
        /// </remarks>
        public System.Drawing.Image ToImage()
        {
            return ToImage(System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }

        /// <summary>
        /// Create a <c>Image</c> that replicates the drawing of the calendar view.
        /// </summary>
        /// <param name="format">Pixel format of your choice.</param>
        /// <remarks>
        /// The resulting image might have a different size than the widget, depending
        /// on the scrolling state.
        /// </remarks>
        public virtual System.Drawing.Image ToImage( System.Drawing.Imaging.PixelFormat format )
        {
            if ( !IsHandleCreated )
            {
                CreateControl();
            }

            if ( ClientSize.Width == 0 || ClientSize.Height == 0 )
            {
                return null;
            }
            System.Drawing.Bitmap image = new System.Drawing.Bitmap( ClientSize.Width, ClientSize.Height, format );
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage( image );
            try
            {
                using ( System.Windows.Forms.PaintEventArgs pea = new PaintEventArgs(
                    graphics, this.ClientRectangle ) )
                {
                    graphics.Clip = new System.Drawing.Region( pea.ClipRectangle );
                    this.OnPaintBackground( pea );
                    this.OnPaint( pea );

                    if ( _hScrollBar != null && GetFlag( FlagHScrollBarVisible ) )
                    {
                        using ( ILOG.Views.Internal.Drawing.ScrollBarWrapper scrollBar
                            = new ILOG.Views.Internal.Drawing.ScrollBarWrapper( _hScrollBar ) )
                        {
                            scrollBar.Paint( graphics, _hScrollBar.Location );
                        }
                    }

                    if ( _vScrollBar != null )
                    {
                        using ( ILOG.Views.Internal.Drawing.ScrollBarWrapper scrollBar
                            = new ILOG.Views.Internal.Drawing.ScrollBarWrapper( _vScrollBar ) )
                        {
                            scrollBar.Paint( graphics, _vScrollBar.Location );
                        }
                    }
                }
            }
            finally
            {
                graphics.Dispose();
            }
            return image;
        }

        /// <summary>
        /// Handles the painting of the background of the control.
        /// </summary>
        /// <param name="pe">The paint event data.</param>
        protected override void OnPaintBackground( System.Windows.Forms.PaintEventArgs pe )
        {
            Color back = this.BackgroundColor;
            System.Drawing.Brush brush = (back.IsSystemColor) ?
                    System.Drawing.SystemBrushes.FromSystemColor( back ) :
                    new System.Drawing.SolidBrush( back );

            try
            {
                pe.Graphics.FillRectangle( brush, pe.ClipRectangle );
            }
            finally
            {
                if ( !back.IsSystemColor )
                {
                    brush.Dispose();
                }
            }
        }

        /// <summary>
        /// Handles the painting of the <see cref="CalendarView"/>.
        /// </summary>
        /// <param name="pe">The paint event data.</param>
        protected override void OnPaint( System.Windows.Forms.PaintEventArgs pe )
        {
            System.Drawing.Graphics g = pe.Graphics;
            PaintColumnHeaders( g );
            PaintContent( g );
            PaintInteraction( g );
            PaintRectangleBetweenScrollBars( g );
            base.OnPaint( pe );
        }

        //Draw an outline of the activity while user is editing
        private void PaintInteraction( System.Drawing.Graphics g )
        {
            if ( GetFlag( FlagEditingActivity ) ||
                ( GetFlag( FlagCreatingActivity ) && GetFlag( FlagActivityCreationStarted ) ) )
            {
                int currentRow = _interactionRow;
                int colHeadHeight = CellHeaderHeight;
                int barHeight = ActivityBarHeight;
                DateTimeInterval bounds = _interactionInterval;
                System.DateTime startTime = bounds.Start;
                System.DateTime endTime = bounds.End;

                if ( startTime.Date > LastVisibleDate || endTime.Date < FirstVisibleDate )
                {
                    return;
                }
                int y = colHeadHeight + currentRow * ( barHeight + verticalTaskMargin );
                bool startedBefore = startTime < FirstVisibleDate;
                bool endAfter = endTime.Date > LastVisibleDate;

                int firstCell = GetCellIndex( startTime );

                bool rightToLeft = this.IsRightToLeft();
                int cellInd = firstCell;
                System.Drawing.Rectangle start;
                System.Drawing.Rectangle end;

                int lastCell = GetCellIndex( endTime );

                using ( Pen pen = new Pen( new HatchBrush( HatchStyle.Percent50, SystemColors.WindowText, Color.Transparent ), 2 ) )
                {
                    do
                    {
                        int max;
                        if ( cellInd % 7 == 6 )
                        {
                            max = cellInd;
                        }
                        else if ( cellInd % 7 == 5 && CompactWeekEnd )
                        {
                            max = cellInd;
                        }
                        else if ( CompactWeekEnd )
                        {
                            max = ( cellInd / 7 ) * 7 + 5;
                        }
                        else
                        {
                            max = ( cellInd / 7 ) * 7 + 6;
                        }

                        int stopInd = System.Math.Min( max, lastCell );

                        Region rgn = g.Clip;
                        start = GetCellRectangle( cellInd );
                        end = GetCellRectangle( stopInd );
                        bool doIt = true;
                        if ( CompactWeekEnd )
                        {
                            if ( stopInd % 7 == 5 )
                            {
                                if ( y + barHeight >= end.Height )
                                {
                                    if ( stopInd - 1 >= cellInd )
                                    {
                                        --stopInd;
                                        end = GetCellRectangle( stopInd );
                                    }
                                    else
                                    {
                                        doIt = false;
                                    }
                                }
                            }
                            if ( cellInd % 7 == 5 && y + barHeight >= end.Height )
                            {
                                doIt = false;
                            }
                        }

                        if ( doIt )
                        {
                            bool drawingStart = cellInd == firstCell && !startedBefore;
                            bool drawingEnd = lastCell == stopInd && !endAfter;
                            if ( rightToLeft )
                            {
                                System.Drawing.Rectangle tmp = start;
                                start = end;
                                end = tmp;
                                bool b = drawingStart;
                                drawingStart = drawingEnd;
                                drawingEnd = b;
                            }
                            System.Drawing.Rectangle outline = new System.Drawing.Rectangle( start.X,
                                start.Y, end.Right - start.Left, start.Height );
                            g.SetClip( outline );
                            System.Drawing.Rectangle barRect = new System.Drawing.Rectangle( outline.X,
                                outline.Y + y,
                                outline.Width,
                                barHeight );
                            int delta;
                            if ( drawingStart )
                            {
                                System.DateTime t = rightToLeft ? endTime : startTime;
                                delta = (int)( start.Width * ( t.Subtract( t.Date ) ).Ticks / OneDay );
                                if ( rightToLeft )
                                {
                                    delta = start.Width - delta;
                                }
                                barRect.X += horizontalTaskMargin + delta;
                                barRect.Width -= ( horizontalTaskMargin + delta );
                            }
                            if ( drawingEnd )
                            {
                                System.DateTime t = rightToLeft ? startTime : endTime;
                                delta = (int)( end.Width * ( t.Date.AddDays( 1 ).Subtract( t ) ).Ticks / OneDay );
                                if ( rightToLeft )
                                {
                                    delta = end.Width - delta;
                                }
                                barRect.Width -= delta + horizontalTaskMargin;
                            }
                            barRect.Inflate( -1, -1 );
                            barRect.Height += 1;
                            barRect.Width = System.Math.Max( 1, barRect.Width );
                            if ( drawingStart && drawingEnd )
                            {
                                g.DrawRectangle( pen, barRect );
                            }
                            else
                            {
                                g.DrawLine( pen, barRect.X, barRect.Y, barRect.Right, barRect.Y );
                                g.DrawLine( pen, barRect.X, barRect.Bottom, barRect.Right, barRect.Bottom );
                                if ( drawingStart )
                                {
                                    g.DrawLine( pen, barRect.X, barRect.Y, barRect.X, barRect.Bottom );
                                }
                                if ( drawingEnd )
                                {
                                    g.DrawLine( pen, barRect.Right, barRect.Y, barRect.Right, barRect.Bottom );
                                }
                            }
                            g.Clip = rgn;
                        }
                        if ( stopInd == lastCell )
                        {
                            break;
                        }
                        cellInd = stopInd + 1;
                    } while ( true );
                }
            }
        }



        private void PaintRectangleBetweenScrollBars( System.Drawing.Graphics g )
        {
            System.Drawing.Rectangle r = GetRectangleBetweenScrollBars();
            if ( !r.IsEmpty )
            {
                g.FillRectangle( SystemBrushes.Control, r );
            }
        }

        private System.Drawing.Rectangle GetRectangleBetweenScrollBars()
        {
            int vw = VScrollBarWidth;
            int hw = HScrollBarHeight;
            if ( vw != 0 && hw != 0 )
            {
                System.Drawing.Size size = ClientSize;
                if ( !IsRightToLeft() )
                {
                    return new System.Drawing.Rectangle( size.Width - vw, size.Height - hw, vw, hw );
                }
                else
                {
                    return new System.Drawing.Rectangle( 0, size.Height - hw, vw, hw );
                }
            }
            return System.Drawing.Rectangle.Empty;
        }

        #region Cells
        private void Paint3DRect( System.Drawing.Graphics g, System.Drawing.Rectangle r, System.Drawing.Brush back )
        {
            System.Windows.Forms.VisualStyles.VisualStyleElement element = System.Windows.Forms.VisualStyles.VisualStyleElement.Header.Item.Normal;
            if ( _flatStyle == FlatStyle.System && System.Windows.Forms.Application.RenderWithVisualStyles &&
                System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsElementDefined( element ) )
            {
                System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer( element );
                renderer.DrawBackground( g, r );
            }
            else
            {
                g.FillRectangle( back, r );
                if ( !FlatMode )
                {
                    System.Windows.Forms.ControlPaint.DrawBorder3D( g, r, Border3DStyle.RaisedInner,
                        Border3DSide.Bottom );
                    System.Windows.Forms.ControlPaint.DrawBorder3D( g, r, Border3DStyle.RaisedInner,
                        Border3DSide.Left );
                    System.Windows.Forms.ControlPaint.DrawBorder3D( g, r, Border3DStyle.RaisedInner,
                        Border3DSide.Right );
                    System.Windows.Forms.ControlPaint.DrawBorder3D( g, r, Border3DStyle.RaisedInner,
                        Border3DSide.Top );
                }
            }
        }

        private DayOfWeek FirstDisplayedDay
        {
            get
            {
                if ( CompactWeekEnd )
                {
                    return DayOfWeek.Monday;
                }
                return System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            }
        }

        private int ColumnCount
        {
            get
            {
                if ( CompactWeekEnd )
                {
                    return 6;
                }
                return 7;
            }
        }

        private int RowCount
        {
            get
            {
                return System.Math.Max( 0, ClientRectangle.Height - ColumnHeaderHeight ) / RowHeight + 1;
            }
        }

        /// <summary>
        /// Gets or sets whether we should mimic the text rendering
        /// of Gantt for .NET 3.4
        /// </summary>
        [Description( "Specifies if the text rendering should be compatible with old version of Gantt for .NET" )]
        [Category( "Behavior" )]
        [DefaultValue( false )]
        public bool UseCompatibleTextRendering
        {
            get
            {
                if ( this._useCompatibleTextRendering == -1 )
                {
                    return Internal.Drawing.DrawUtil.UseCompatibleTextRenderingDefault;
                }
                return this._useCompatibleTextRendering == 1;
            }
            set
            {
                if ( UseCompatibleTextRendering != value )
                {
                    _useCompatibleTextRendering = value ? 1 : 0;
                    Invalidate();
                }
            }
        }

        private void PaintColumnHeaders( System.Drawing.Graphics g )
        {
            System.Drawing.Rectangle r = ClientRectangle;
            r.Width = System.Math.Max( r.Width - VScrollBarWidth, 0 );
            if ( this.IsRightToLeft() )
            {
                r.X += this._vScrollBar.Width;
            }
            r.Height = this.ColumnHeaderHeight;

            int colWidth = this.ColumnWidth;
            System.Globalization.DateTimeFormatInfo info =
                System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
            string[] headers = info.DayNames;
            int weekDays = CompactWeekEnd ? 5 : 6;
            for ( int cal = 0; cal < weekDays; cal++ )
            {
                if ( UseCompatibleTextRendering )
                {
                    if ( g.MeasureString( headers[ ( cal + 1 ) % 7 ], HeaderFont ).Width >= colWidth )
                    {
                        headers = info.AbbreviatedDayNames;
                        break;
                    }
                }
                else
                {
                    if ( TextRenderer.MeasureText( headers[ ( cal + 1 ) % 7 ], HeaderFont ).Width >= colWidth )
                    {
                        headers = info.AbbreviatedDayNames;
                        break;
                    }
                }
            }

            System.Drawing.Brush background = new System.Drawing.SolidBrush( HeaderBackColor );
            System.Drawing.Brush foreground = new System.Drawing.SolidBrush( HeaderForeColor );
            System.Drawing.Pen headerPen = new Pen( HeaderForeColor );
            System.Drawing.StringFormat format = null;
            if ( UseCompatibleTextRendering )
            {
                format = new System.Drawing.StringFormat();
                format.LineAlignment = System.Drawing.StringAlignment.Center;
                format.Alignment = System.Drawing.StringAlignment.Center;
                format.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
            }
            int day = (int)this.FirstDisplayedDay;
            try
            {
                int col, c = this.ColumnCount;
                for ( col = 0; col < c; col++ )
                {
                    int width = col == c - 1 ? LastColumnWidth : colWidth;
                    System.Drawing.Rectangle headerRect;
                    if ( this.IsRightToLeft() )
                    {
                        headerRect = new System.Drawing.Rectangle( r.Right + _horizontalOffset - colWidth * col - width,
                            r.Y, width, r.Height );
                    }
                    else
                    {
                        headerRect = new System.Drawing.Rectangle( r.X - _horizontalOffset + ( colWidth * col ), r.Y,
                            width, r.Height );
                    }
                    Paint3DRect( g, headerRect, background );
                    if ( FlatMode )
                    {
                        g.DrawLine( headerPen, headerRect.X, headerRect.Bottom - 1, headerRect.Right, headerRect.Bottom - 1 );
                        if ( col != 0 )
                        {
                            g.DrawLine( headerPen, headerRect.X, headerRect.Y, headerRect.X, headerRect.Bottom - 1 );
                        }
                    }
                    string headerText;
                    if ( col == c - 1 && CompactWeekEnd )
                    {
                        headerText = info.AbbreviatedDayNames[ 6 ] + "/" + info.AbbreviatedDayNames[ 0 ];
                    }
                    else
                    {
                        headerText = headers[ ( col + day ) % 7 ];
                    }
                    if ( UseCompatibleTextRendering )
                    {
                        g.DrawString( headerText, HeaderFont, foreground, headerRect, format );
                    }
                    else
                    {
                        TextFormatFlags flags = TextFormatFlags.HorizontalCenter |
                            TextFormatFlags.NoPrefix |
                            TextFormatFlags.SingleLine |
                            TextFormatFlags.VerticalCenter |
                            TextFormatFlags.PreserveGraphicsClipping |
                            TextFormatFlags.PreserveGraphicsTranslateTransform;
                        TextRenderer.DrawText( g,
                            headerText,
                            HeaderFont,
                            headerRect,
                            HeaderForeColor,
                            flags );
                    }
                }
            }
            finally
            {
                headerPen.Dispose();
                background.Dispose();
                foreground.Dispose();
                if ( format != null )
                {
                    format.Dispose();
                }
            }
        }

        private DateTime ToFirstDayOfWeek( DateTime d )
        {
            if ( d.DayOfWeek != FirstDisplayedDay ) // back to Sunday or Monday
            {
                int delta = (-(int)FirstDisplayedDay) + (int)( d.DayOfWeek );
                if ( delta < 0 )
                {
                    delta = 7 + delta;
                }
                d = d.AddDays( -delta );
            }
            return d.Date;
        }

        /// <summary>
        /// Gets or sets the date that is the first visible date in the display
        /// area.
        /// </summary>
        ///
        /// <remarks>
        /// The first visible date must be set as a <c>DateTime</c> object.
        /// This object contains both the year, month and day plus the hour,
        /// minute, second and millisecond information.
        /// The time information is initialized to 0 (that's 0:00 am).
        /// 
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Appearance
        /// </item>
        /// <item>
        /// <c>Change event</c> : FirstVisibleDateChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Localizable( true )]
        [Description( "The first visible date." )]
        [Category( "Appearance" )]
        public System.DateTime FirstVisibleDate
        {
            get
            {
                return ToFirstDayOfWeek( _firstVisibleTime );
            }
            set
            {
                System.DateTime oldFirstVisibleDate = FirstVisibleDate;
                _firstVisibleTime = value;
                if ( FirstVisibleDate != oldFirstVisibleDate )
                {
                    UpdateVerticalScroll();
                    InvalidateCellCache();
                    Invalidate();
                    OnFirstVisibleDateChanged( EventArgs.Empty );
                }
            }
        }
        /// <summary>
        /// Occurs when the <see cref="FirstVisibleDate"/> property is changed
        /// on the control.
        /// </summary>
        [Description( "Occurs when the FirstVisibleDate property is changed on the control." )]
        [Category( "Property Changed" )]
        public event EventHandler FirstVisibleDateChanged
        {
            add
            {
                Events.AddHandler( EventFirstVisibleDateChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventFirstVisibleDateChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="FirstVisibleDateChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnFirstVisibleDateChanged( EventArgs e )
        {
            FireEvent( EventFirstVisibleDateChanged, e );
        }

        private System.Drawing.Drawing2D.DashStyle GridLineStyleToDash( GridLineStyle style )
        {
            switch ( style )
            {
                case GridLineStyle.Solid:
                    return System.Drawing.Drawing2D.DashStyle.Solid;
                case GridLineStyle.Dash:
                    return System.Drawing.Drawing2D.DashStyle.Dash;
                case GridLineStyle.Dot:
                    return System.Drawing.Drawing2D.DashStyle.Dot;
                case GridLineStyle.DashDot:
                    return System.Drawing.Drawing2D.DashStyle.DashDot;
                case GridLineStyle.DashDotDot:
                    return System.Drawing.Drawing2D.DashStyle.DashDotDot;
                default:
                    return System.Drawing.Drawing2D.DashStyle.Custom;
            }
        }

        private bool IsSynchroneLayout()
        {
            return _layoutThread == null;
        }

        private void PaintContent( System.Drawing.Graphics g )
        {
            if ( IsSynchroneLayout() )
            {
                SynchroneLayout();
            }

            if ( GetFlag( FlagLayoutValid ) )
            {
                ValidateCellCache();
            }

            System.Drawing.Rectangle drawingRect = GetDrawingRect();

            bool rightToLeft = this.IsRightToLeft();
            int columnCount = this.ColumnCount;
            int rowCount = this.RowCount;
            int colWidth = this.ColumnWidth;
            int lastColWidth = this.LastColumnWidth;
            int rowHeight = this.RowHeight;
            if ( rowHeight > 2 && colWidth > 2 ) // avoid rendering tiny cells, it's slow.
            {
                System.DateTime day = FirstVisibleDate;
                using ( System.Drawing.Brush foreground = new System.Drawing.SolidBrush( ForeColor ) )
                {
                    for ( int row = 0; row < rowCount; row++ )
                    {
                        for ( int dayOfWeek = 0; dayOfWeek < 7; dayOfWeek++ )
                        {
                            System.Drawing.Rectangle cellRect = GetCellRectangle( row * 7 + dayOfWeek );
                            if ( g.IsVisible( cellRect ) )
                            {
                                System.Drawing.Region g_clip = g.Clip;
                                try
                                {
                                    g.SetClip( cellRect );
                                    DrawCalendarCell( g, cellRect, day, row == 0 && dayOfWeek == 0, foreground );
                                }
                                finally
                                {
                                    g.Clip = g_clip;
                                }
                            }
                            day = day.Add( new TimeSpan( 1, 0, 0, 0, 0 ) );
                        }
                    }
                }
                if ( DayGridLineStyle != GridLineStyle.None )
                {
                    // Draw vertical grid lines
                    using ( Pen pen = new Pen( _dayGridLineColor ) )
                    {
                        pen.DashStyle = GridLineStyleToDash( DayGridLineStyle );
                        int col;
                        for ( col = 0; col < columnCount; col++ )
                        {
                            int colW = col == columnCount - 1 ? lastColWidth : colWidth;
                            int offsetX;
                            if ( rightToLeft )
                            {
                                offsetX = drawingRect.Right - ( col + 1 ) * colW + _horizontalOffset;
                            }
                            else
                            {
                                offsetX = drawingRect.X + ( col + 1 ) * colW - _horizontalOffset;
                            }
                            g.DrawLine( pen, offsetX, drawingRect.Y, offsetX, drawingRect.Bottom );
                        }
                        // weekend...
                        if ( CompactWeekEnd )
                        {
                            for ( int r = 0; r < rowCount; r++ )
                            {
                                int offsetY = drawingRect.Y + ( r + 1 ) * rowHeight - rowHeight / 2;
                                int offsetX, xmax;
                                if ( rightToLeft )
                                {
                                    offsetX = drawingRect.Right - 5 * colWidth + _horizontalOffset;
                                    xmax = offsetX - lastColWidth;
                                }
                                else
                                {
                                    offsetX = drawingRect.X + 5 * colWidth - _horizontalOffset;
                                    xmax = offsetX + lastColWidth;
                                }
                                g.DrawLine( pen, offsetX, offsetY, xmax, offsetY );
                            }
                        }
                    } // using
                }
                if ( WeekGridLineStyle != GridLineStyle.None )
                {
                    // Draw horizontal grid lines
                    using ( Pen pen = new Pen( _weekGridLineColor ) )
                    {
                        pen.DashStyle = GridLineStyleToDash( WeekGridLineStyle );
                        for ( int row = 0; row < rowCount - 1; row++ )
                        {
                            int y = drawingRect.Y + ( row + 1 ) * rowHeight;
                            if ( rightToLeft )
                            {
                                g.DrawLine( pen,
                                    drawingRect.Right + _horizontalOffset,
                                    y,
                                    drawingRect.Right + _horizontalOffset - colWidth * ( columnCount - 1 )
                                    - lastColWidth,
                                    y );
                            }
                            else
                            {
                                g.DrawLine( pen,
                                    drawingRect.X - _horizontalOffset,
                                    y,
                                    drawingRect.X - _horizontalOffset + colWidth * ( columnCount - 1 )
                                    + lastColWidth,
                                    y );
                            }
                        }
                    } // using
                }
            }
            if ( GetFlag( FlagLayoutValid ) )
            {
                // The validation can reset the flag
                ValidateCellCache();
                PaintActivities( g );
            }
        }
        #endregion Cells

        #region LastVisisbleDate
        private DateTime LastVisibleDate
        {
            get
            {
                return FirstVisibleDate.AddDays( CellCount - 1 );
            }
        }
        #endregion LastVisisbleDate

        #region Cell cache
        private void InvalidateCellCache()
        {
            SetFlag( FlagCellCacheValid, false );
        }

        private void ValidateCellCache()
        {
            if ( !GetFlag( FlagCellCacheValid ) )
            {
                RecomputeCellCache();
            }
        }

        private void ClearCellCache()
        {
            if ( _cells != null )
            {
                int l = _cells.Length;
                for ( int i = 0; i < l; i++ )
                {
                    _cells[ i ].tasks.Clear();
                }
                _cells = null;
            }
        }

        private void InitDayData()
        {
            _cells = new CalendarView.Cell[ CellCount ];
            for ( int cnt = 0; cnt < _cells.Length; cnt++ )
            {
                _cells[ cnt ] = new CalendarView.Cell();
            }
        }

        private void RecomputeCellCache()
        {
            ClearCellCache();
            InitDayData();
            System.DateTime intervalStart = FirstVisibleDate,
                intervalEnd = LastVisibleDate;

            int activitiesCount = _displayedActivities.Length;
            for ( int i = 0; i < activitiesCount; i++ )
            {
                CalendarView.ActivityData ad = _displayedActivities[ i ];
                IActivity activity = ad.activity;
                DateTimeInterval bounds = RoundInterval( activity.TimeInterval, ad.style.BarRounding );
                System.DateTime endDate = bounds.End;
                if ( endDate.Date < intervalStart )
                {
                    continue;
                }
                System.DateTime startDate = bounds.Start;
                if ( startDate.Date > intervalEnd )
                {
                    break;
                }
                int stopIdx = GetCellIndex( endDate );
                for ( int startIdx = GetCellIndex( startDate ); startIdx <= stopIdx; startIdx++ )
                {
                    _cells[ startIdx ].tasks.Add( ad );
                }
            }

            System.Collections.Generic.IComparer<CalendarView.ActivityData>
                cmp = new CalendarView.PositionComparer();
            for ( int count = _cells.Length, i = 0; i < count; i++ )
            {
                ILOG.Views.Internal.MergeSort<CalendarView.ActivityData>.Sort( _cells[ i ].tasks, cmp );
            }

            SetFlag( FlagCellCacheValid, true );
        }

        private CalendarView.Cell GetCell( System.DateTime date )
        {
            return _cells[ ( date - FirstVisibleDate ).Days ];
        }

        private int CellCount
        {
            get
            {
                return 7 * RowCount;
            }
        }
        private int GetCellIndex( DateTime date )
        {
            int day = ( date.Date - FirstVisibleDate ).Days;
            if ( day < 0 )
            {
                return 0;
            }
            if ( day > ( CellCount - 1 ) )
            {
                return CellCount - 1;
            }
            return day;
        }

        private System.Drawing.Rectangle GetDrawingRect()
        {
            return CellsRectangle;
        }

        private System.Drawing.Rectangle GetCellRectangle( int index )
        {
            int i = index;
            bool rightToLeft = this.IsRightToLeft();
            System.Drawing.Rectangle drawingRect = GetDrawingRect();
            System.Drawing.Rectangle r = new System.Drawing.Rectangle();
            int cellSize = this.ColumnWidth;
            int rowHeight = this.RowHeight;
            int lastRowHeight = rowHeight;
            int row = i / 7;
            int column = i % 7;
            if ( CompactWeekEnd && column == 6 )
            {
                if ( rightToLeft )
                {
                    r.X = drawingRect.Right - ( column - 1 ) * cellSize - LastColumnWidth;
                }
                else
                {
                    r.X = drawingRect.X + ( column - 1 ) * cellSize;
                }
                r.Y = drawingRect.Y + row * rowHeight + rowHeight / 2;
                r.Width = LastColumnWidth;
                r.Height = rowHeight / 2 + rowHeight % 2;
            }
            else if ( CompactWeekEnd && column == 5 )
            {
                if ( rightToLeft )
                {
                    r.X = drawingRect.Right - ( column ) * cellSize - LastColumnWidth;
                }
                else
                {
                    r.X = drawingRect.X + ( column ) * cellSize;
                }
                r.Y = drawingRect.Y + row * rowHeight;
                r.Width = LastColumnWidth;
                r.Height = rowHeight / 2;
            }
            else
            {
                r.Width = ( column == ColumnCount - 1 ) ? LastColumnWidth : cellSize;
                if ( rightToLeft )
                {
                    r.X = drawingRect.Right - ( column * cellSize ) - r.Width;
                }
                else
                {
                    r.X = drawingRect.X + column * cellSize;
                }
                r.Y = drawingRect.Y + row * rowHeight;
                r.Height = row == RowCount - 1 ? lastRowHeight : rowHeight;
            }
            if ( rightToLeft )
            {
                r.Offset( _horizontalOffset, 0 );
            }
            else
            {
                r.Offset( -_horizontalOffset, 0 );
            }
            return r;
        }
        #endregion Cache

        #region PaintActivities
        private void PaintActivities( System.Drawing.Graphics g )
        {
            using ( CalendarView.PaintActivitiesHandler pah =
                new CalendarView.PaintActivitiesHandler( g, this ) )
            {
                IterateActivities( new CalendarView.IterateActivityCallback( pah.IterateActivity ) );
            }
        }

        internal IActivity IterateActivities( CalendarView.IterateActivityCallback callback )
        {
            int cellCount = _cells.Length;
            int colHeadHeight = this.CellHeaderHeight;
            int barHeight = ActivityBarHeight;
            bool rightToLeft = this.IsRightToLeft();
            for ( int index = 0; index < cellCount; index++ )
            {
                System.Collections.Generic.List<CalendarView.ActivityData> tasks = _cells[ index ].tasks;
                int taskSize = tasks.Count;
                if ( taskSize == 0 )
                {
                    continue;
                }
                System.Drawing.Rectangle cellRect = this.GetCellRectangle( index );
                for ( int taskIndex = 0; taskIndex < taskSize; taskIndex++ )
                {
                    CalendarView.ActivityData ad = tasks[ taskIndex ];
                    IActivity activity = ad.activity;
                    DateTimeInterval bounds = RoundInterval( activity.TimeInterval, ad.style.BarRounding );
                    System.DateTime startTime = bounds.Start;
                    System.DateTime endTime = bounds.End;
                    bool startedBefore = startTime < FirstVisibleDate;
                    bool endAfter = endTime.Date > LastVisibleDate;
                    int y = colHeadHeight + ad.position * ( barHeight + verticalTaskMargin );
                    if ( y > cellRect.Height )
                    {
                        break;
                    }
                    int firstCell = GetCellIndex( startTime );
                    if ( firstCell != index )
                    {
                        continue;
                    }
                    int lastCell = GetCellIndex( endTime );
                    for ( int cellInd = index; true; )
                    {
                        int max;
                        if ( cellInd % 7 == 6 )
                        {
                            max = cellInd;
                        }
                        else if ( cellInd % 7 == 5 && CompactWeekEnd )
                        {
                            max = cellInd;
                        }
                        else if ( CompactWeekEnd )
                        {
                            max = ( cellInd / 7 ) * 7 + 5;
                        }
                        else
                        {
                            max = ( cellInd / 7 ) * 7 + 6;
                        }

                        int stopInd = System.Math.Min( max, lastCell );
                        System.Drawing.Rectangle start = GetCellRectangle( cellInd );
                        System.Drawing.Rectangle end = GetCellRectangle( stopInd );
                        bool doIt = true;
                        if ( CompactWeekEnd )
                        {
                            if ( stopInd % 7 == 5 )
                            {
                                if ( y + barHeight >= end.Height )
                                {
                                    if ( stopInd - 1 >= cellInd )
                                    {
                                        --stopInd;
                                        end = GetCellRectangle( stopInd );
                                    }
                                    else
                                    {
                                        doIt = false;
                                    }
                                }
                            }
                            if ( cellInd % 7 == 5 && y + barHeight >= end.Height )
                            {
                                doIt = false;
                            }
                        }

                        if ( doIt )
                        {
                            bool drawingStart = cellInd == firstCell && !startedBefore;
                            bool drawingEnd = lastCell == stopInd && !endAfter;
                            if ( rightToLeft )
                            {
                                System.Drawing.Rectangle tmp = start;
                                start = end;
                                end = tmp;
                                bool b = drawingStart;
                                drawingStart = drawingEnd;
                                drawingEnd = b;
                            }
                            System.Drawing.Rectangle outline = new System.Drawing.Rectangle( start.X,
                                start.Y, end.Right - start.Left,
                                start.Height );
                            System.Drawing.Rectangle barRect = new System.Drawing.Rectangle( outline.X,
                                outline.Y + y,
                                outline.Width,
                                barHeight );
                            int delta;
                            if ( drawingStart )
                            {
                                System.DateTime t = rightToLeft ? endTime : startTime;
                                delta = (int)( start.Width * ( t.Subtract( t.Date ) ).Ticks / OneDay );
                                if ( rightToLeft )
                                {
                                    delta = start.Width - delta;
                                }
                                barRect.X += horizontalTaskMargin + delta;
                                barRect.Width -= ( horizontalTaskMargin + delta );
                            }
                            if ( drawingEnd )
                            {
                                System.DateTime t = rightToLeft ? startTime : endTime;
                                delta = (int)( end.Width * ( t.Date.AddDays( 1 ).Subtract( t ) ).Ticks / OneDay );
                                if ( rightToLeft )
                                {
                                    delta = end.Width - delta;
                                }
                                barRect.Width -= delta + horizontalTaskMargin;
                            }
                            //IMPORTANT : DrawString() behave differently
                            //if the width is equal 0 (it actually draws if,
                            //and is very slow).
                            barRect.Width = System.Math.Max( 1, barRect.Width );
                            if ( !callback( ad, outline, barRect, drawingStart, drawingEnd ) )
                            {
                                return activity;
                            }
                        }
                        if ( stopInd == lastCell )
                        {
                            break;
                        }
                        cellInd = stopInd + 1;
                    }
                } // for each activity in a cell
            } // for each cell
            return null;
        }
        #endregion PaintActivities

        #region CompactWeekEnd

        /// <summary>
        /// Gets or sets whether to display weekends compactly or not.
        /// </summary>
        ///
        /// <remarks>
        /// The <strong>CompactWeekEnd</strong> property allows to specify whether
        /// to use a compact representation of the weekend so as to display both
        /// week days and Saturdays and Sundays (which are usually often free from
        /// work for most attendees).
        /// When the compact mode is enabled, Saturday and Sunday are reduced to
        /// a half cell and are displayed side by side on the right in the
        /// <see cref="CalendarView"/> widget representation - with only one
        /// we-ek-end set of headers.
        /// Here is an example of the same day displayed with and without this
        /// compact-mode : 
        ///
        /// <code lang="cs">
        /// calendarView1.CompactWeekEnd = false;
        /// calendarView1.Refresh();
        /// calendarView1.CompactWeekEnd = true;
        /// calendarView1.Refresh();
        /// </code>
        /// 
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Layout
        /// </item>
        /// <item>
        /// <c>Change event</c> : CompactWeekendChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [DefaultValue( false )]
        [Category( "Layout" )]
        [Localizable( true )]
        [Description( "Indicates whether the weekend is displayed in one single column." )]
        public bool CompactWeekEnd
        {
            get
            {
                return this.GetFlag( FlagCompactWeekEnd );
            }
            set
            {
                if ( value != this.CompactWeekEnd )
                {
                    this.SetFlag( FlagCompactWeekEnd, value );
                    this.FirstVisibleDate = this.FirstVisibleDate;
                    this.UpdateScroll();
                    this.InvalidateCellCache();
                    this.Invalidate();
                    OnCompactWeekEndChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="CompactWeekEnd"/> property is changed
        /// on the control.
        /// </summary>
        [Description( "Occurs when the CompactWeekEnd property is changed on the control." )]
        [Category( "Property Changed" )]
        public event EventHandler CompactWeekEndChanged
        {
            add
            {
                Events.AddHandler( EventCompactWeekEndChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventCompactWeekEndChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="CompactWeekEndChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnCompactWeekEndChanged( EventArgs e )
        {
            FireEvent( EventCompactWeekEndChanged, e );
        }
        #endregion Reservation

        #region PaintCalendarCell
        private void DrawCalendarCell( System.Drawing.Graphics g, System.Drawing.Rectangle rect, System.DateTime date,
            bool first, System.Drawing.Brush fore )
        {
            bool rightToLeft = this.IsRightToLeft();

            string text;
            if ( first || date.Day == 1 )
            {
                if ( CellHeaderDateFormat == "%d" )
                {
                    text = date.ToString( "MMMM d" );
                    if ( UseCompatibleTextRendering )
                    {
                        if ( g.MeasureString( text, Font ).Width > rect.Width )
                        {
                            text = date.ToString( "MMM d" );
                        }
                    }
                    else
                    {
                        if ( TextRenderer.MeasureText( g, text, Font ).Width > rect.Width )
                        {
                            text = date.ToString( "MMM d" );
                        }
                    }
                }
                else
                {
                    text = date.ToString( CellHeaderDateFormat );
                }
            }
            else
            {
                text = date.ToString( CellHeaderDateFormat );
            }

            Color themeColor;
            if ( Calendar != null && !Calendar.IsWorkingDay( date ) )
            {
                themeColor = NonWorkingBackColor;
            }
            else
            {
                themeColor = date.Month % 2 == 0 ? AlternatingBackColor : BackColor;
            }

            System.Drawing.Rectangle cellLocation = rect;
            cellLocation.Height += 1;
            cellLocation.Width += 1;
            System.Drawing.Brush brush = themeColor.IsSystemColor ?
                    SystemBrushes.FromSystemColor( themeColor ) : new System.Drawing.SolidBrush( themeColor );
            try
            {
                g.FillRectangle( brush,
                    cellLocation );
            }
            finally
            {
                if ( !themeColor.IsSystemColor )
                {
                    brush.Dispose();
                }
            }

            System.Drawing.Brush cellHeaderBrush = new System.Drawing.SolidBrush( this.CellHeaderColor );
            try
            {
                g.FillRectangle( cellHeaderBrush, rect.X, rect.Y, rect.Width, FontHeight );
            }
            finally
            {
                if ( cellHeaderBrush != null )
                {
                    cellHeaderBrush.Dispose();
                }
            }
            if ( UseCompatibleTextRendering )
            {
                System.Drawing.StringFormat format = new System.Drawing.StringFormat();
                format.Alignment = System.Drawing.StringAlignment.Far;
                format.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;

                if ( rightToLeft )
                {
                    format.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
                }

                g.DrawString(
                    text,
                    Font,
                    fore,
                    new System.Drawing.RectangleF( rect.X, rect.Y, rect.Width, rect.Height ),
                    format );
            }
            else
            {
                TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
                if ( rightToLeft )
                {
                    flags |= TextFormatFlags.RightToLeft;
                }
                else
                {
                    flags |= TextFormatFlags.Right;
                }
                TextRenderer.DrawText( g, text, Font, rect, ForeColor, flags );
            }
            CalendarView.Cell cell;
            if ( GetFlag( FlagLayoutValid ) && GetFlag( FlagCellCacheValid ) )
            {
                cell = GetCell( date );
                if ( cell.tasks.Count != 0 )
                {
                    int lastPosition = ( cell.tasks[ cell.tasks.Count - 1 ] ).position;
                    int availableHeight = rect.Height - CellHeaderHeight;
                    int requiredHeight = ( lastPosition + 1 ) * ActivityBarHeight + lastPosition * verticalTaskMargin;
                    if ( availableHeight <= requiredHeight )
                    {
                        int x = rect.X;
                        if ( rightToLeft )
                        {
                            x = rect.Right - OverflowImage.Width;
                        }
                        System.Drawing.Imaging.ColorMap map = new System.Drawing.Imaging.ColorMap();
                        map.OldColor = Color.Black;
                        map.NewColor = ForeColor;
                        System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
                        attributes.SetRemapTable( new System.Drawing.Imaging.ColorMap[] { map } );
                        g.DrawImage( OverflowImage,
                            new Rectangle( x,
                                rect.Y + ( FontHeight - OverflowImage.Height ) / 2,
                                OverflowImage.Width,
                                OverflowImage.Height ),
                            0,
                            0,
                            OverflowImage.Width,
                            OverflowImage.Height,
                            GraphicsUnit.Pixel,
                            attributes );
                    }
                }
            }
        }

        private int CellHeaderHeight
        {
            get
            {
                return this.FontHeight + 4;
            }
        }

        private int ActivityBarHeight
        {
            get
            {
                return this.FontHeight + 2;
            }
        }
        #endregion PaintCalendarCell

        #region Size of things
        /// <summary>
        /// Gets or sets the height of the rows (or activity bar).
        /// </summary>
        ///
        /// <remarks>
        /// The row height must be set a number of logical units.
        /// The <strong>RowHeight</strong> property defines the height of the rows displaying the activities.
        /// Changing the <strong>RowHeight</strong> has the effect of increasing or decreasing the number of activities displayed per day in each cell.
        /// The <strong>RowHeight</strong> thus needs to be chosen carefully so
        /// that not too many activities are displayed per day but also not too
        /// few (this would end up in several cells with a lot of empty space in
        /// the control). The text size is set separately with the
        /// <strong>Font</strong> property.
        /// 
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Layout
        /// </item>
        /// <item>
        /// <c>Change event</c> : RowHeightChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Category( "Layout" )]
        [Description( "The height of the rows." )]
        [Localizable( true )]
        public int RowHeight
        {
            get
            {
                return _rowHeight;
            }
            set
            {
                if ( value <= 0 )
                {
                    throw new ArgumentException( "value must be positive" );
                }
                if ( _rowHeight != value )
                {
                    bool grow = value > _rowHeight;
                    _rowHeight = value;
                    if ( grow )
                    {
                        if ( !GetFlag( FlagLayoutValid ) || GetFlag( FlagNonLayoutedRows ) )
                        {
                            InvalidateLayout();
                        }
                    }
                    else
                    {
                        this.InvalidateCellCache();
                    }
                    UpdateVerticalScroll();
                    Invalidate();
                    OnRowHeightChanged( EventArgs.Empty );
                }
            }
        }
        /// <summary>
        /// Occurs when the <see cref="RowHeight"/> property is changed
        /// on the control.
        /// </summary>
        [Category( "Property Changed" )]
        [Description( "Occurs when the RowHeight property is changed on the control." )]
        public event EventHandler RowHeightChanged
        {
            add
            {
                Events.AddHandler( EventRowHeightChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventRowHeightChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="RowHeightChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnRowHeightChanged( EventArgs e )
        {
            FireEvent( EventRowHeightChanged, e );
        }

        private int DefaultRowHeight
        {
            get
            {
                int fontHeight = System.Windows.Forms.Control.DefaultFont.Height;
                return fontHeight + 4 + 5 * ( fontHeight + 2 + verticalTaskMargin );
            }
        }

        //This method is used by the designer
        private void ResetRowHeight()
        {
            RowHeight = DefaultRowHeight;
        }

        //This method is used by the designer
        private bool ShouldSerializeRowHeight()
        {
            return !( RowHeight == DefaultRowHeight );
        }

        private int LastColumnWidth
        {
            get
            {
                if ( !AutoFit )
                {
                    return ColumnWidth;
                }
                return ColumnWidth + ( ClientSize.Width - VScrollBarWidth ) % ( ColumnCount );
            }
        }

        /// <summary>
        /// Gets or sets the width of columns.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Layout
        /// </item>
        /// <item>
        /// <c>Change event</c> : ColumnWidthChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Localizable( true )]
        [Category( "Layout" )]
        [Description( "The width of columns." )]
        [DefaultValue( 100 )]
        public int ColumnWidth
        {
            get
            {
                if ( AutoFit )
                {
                    return System.Math.Max( ( ClientSize.Width - VScrollBarWidth ) / ColumnCount, 0 );
                }
                else
                {
                    return _columnWidth;
                }
            }
            set
            {
                if ( value <= 0 )
                {
                    throw new ArgumentException( "column width must be positive" );
                }
                if ( value != _columnWidth )
                {
                    _columnWidth = value;
                    UpdateScroll();
                    Invalidate();
                    OnColumnWidthChanged( EventArgs.Empty );
                }
            }
        }
        /// <summary>
        /// Occurs when the <see cref="ColumnWidth"/> property is changed
        /// on the control.
        /// </summary>
        [Category( "Property Changed" )]
        [Description( "Occurs when the ColumnWidth property is changed on the control." )]
        public event EventHandler ColumnWidthChanged
        {
            add
            {
                Events.AddHandler( EventColumnWidthChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventColumnWidthChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="ColumnWidthChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnColumnWidthChanged( EventArgs e )
        {
            FireEvent( EventColumnWidthChanged, e );
        }
        #endregion Size of things

        #region Calendar
        /// <summary>
        /// Gets or sets the calendar witch define the working and non-working times that are
        /// given to the CalendarView
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read-write
        /// </item>
        /// </list>
        /// </remarks>
        ///
        /// <value>The calendar. Can be null.
        /// </value>
        [TypeConverter( "ILOG.Views.Gantt.Windows.Forms.Design.CalendarReferenceConverter, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340" )]
        [DefaultValue( null )]
        [Description( "The calendar defining the working and non-working times to display" )]
        [Category( "Data" )]
        public WorkCalendar Calendar
        {
            get
            {
                return _workCalendar;
            }
            set
            {
                if ( !object.ReferenceEquals( value, _workCalendar ) )
                {
                    if ( _workCalendar != null && !_workCalendar.IsPredefinedCalendar )
                    {
                        _workCalendar.Changed -= new EventHandler( OnWorkCalendarChanged );
                        _workCalendar.Disposed -= new EventHandler( OnWorkCalendarDisposed );
                    }
                    _workCalendar = value;
                    if ( _workCalendar != null && !_workCalendar.IsPredefinedCalendar )
                    {
                        _workCalendar.Changed += new EventHandler( OnWorkCalendarChanged );
                        _workCalendar.Disposed += new EventHandler( OnWorkCalendarDisposed );
                    }
                    Invalidate();
                }
            }
        }

        private void OnWorkCalendarDisposed( object sender, EventArgs e )
        {
            this.Calendar = null;
        }

        private void OnWorkCalendarChanged( object sender, EventArgs e )
        {
            this.Invalidate();
        }
        #endregion Calendar

        #region Sorting
        /// <summary>
        /// Gets or sets whether the activity list should be sorted in ascending
        /// or descending order.
        /// </summary>
        ///
        /// <remarks>
        /// The <strong>AscendingSort</strong> property allows to tell in which
        /// order the activities are to be sorted in a day cell :
        /// when <strong>AscendingSort</strong> is true (by default), activities
        /// and then sorted in ascending order - from min to max depending on
        /// the rows they belong to.
        /// 
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Appearance
        /// </item>
        /// <item>
        /// <c>Change event</c> : AscendingSortChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Localizable( true )]
        [Category( "Appearance" )]
        [Description( "Indicates whether the sorting of activities in a day is done in ascending or descending order." )]
        [DefaultValue( true )]
        public bool AscendingSort
        {
            get
            {
                return this.GetFlag( FlagAscendingSort );
            }
            set
            {
                if ( value != AscendingSort )
                {
                    this.SetFlag( FlagAscendingSort, value );
                    this.InvalidateLayout();
                    OnAscendingSortChanged( EventArgs.Empty );
                }
            }
        }
        /// <summary>
        /// Occurs when the <see cref="AscendingSort"/> property is changed
        /// on the control.
        /// </summary>
        [Description( "Occurs when the AscendingSort property is changed on the control." )]
        [Category( "Property Changed" )]
        public event EventHandler AscendingSortChanged
        {
            add
            {
                Events.AddHandler( EventAscendingSortChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventAscendingSortChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="AscendingSortChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnAscendingSortChanged( EventArgs e )
        {
            FireEvent( EventAscendingSortChanged, e );
        }

        /// <summary>
        /// Gets or sets an activity property that is used to sort the activity
        /// list.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Appearance
        /// </item>
        /// <item>
        /// <c>Change event</c> : SortByChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Description( "The name of an activity property used to sort the activities displayed in a day." )]
        [DefaultValue( "" )]
        [Localizable( true )]
        [Category( "Appearance" )]
        public string SortBy
        {
            get
            {
                return this._sortBy;
            }
            set
            {
                if ( value == null )
                {
                    value = string.Empty;
                }
                if ( value != this._sortBy )
                {
                    this._sortBy = value;
                    InvalidateLayout();
                    OnSortByChanged( EventArgs.Empty );
                }
            }
        }
        /// <summary>
        /// Occurs when the <see cref="SortBy"/> property is changed
        /// on the control.
        /// </summary>
        [Category( "Property Changed" )]
        [Description( "Occurs when the SortBy property is changed on the control." )]
        public event EventHandler SortByChanged
        {
            add
            {
                Events.AddHandler( EventSortByChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventSortByChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="SortByChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnSortByChanged( EventArgs e )
        {
            FireEvent( EventSortByChanged, e );
        }
        #endregion Sorting


        #region Layout
        private void InvalidateActivityList()
        {
            SetFlag( FlagListOfActivitiesValid, false );
            this.InvalidateLayout();
        }

        private void InvalidateActivityOrder()
        {
            SetFlag( FlagActivitySortValid, false );
            this.InvalidateLayout();
        }

        private void InvalidateLayout()
        {
            SetFlag( FlagLayoutValid, false );
            this.InvalidateCellCache();
            if ( _layoutThread != null )
            {
                _layoutThread.Interrupt();
            }
        }

        private void StartLayout()
        {
            OnLayoutStarted( EventArgs.Empty );
        }

        private void EndLayout()
        {
            OnLayoutDone( EventArgs.Empty );
        }

        [Category( "Appearance" )]
        [Description( "Occurs when the CalendarView starts the layout of activities." )]
        public event EventHandler LayoutStarted
        {
            add
            {
                Events.AddHandler( EventLayoutStarted, value );
            }
            remove
            {
                Events.RemoveHandler( EventLayoutStarted, value );
            }
        }

        [Description( "Occurs when the CalendarView has finished the layout of activities." )]
        [Category( "Appearance" )]
        public event EventHandler LayoutDone
        {
            add
            {
                Events.AddHandler( EventLayoutDone, value );
            }
            remove
            {
                Events.RemoveHandler( EventLayoutDone, value );
            }
        }

        /// <summary>
        /// Raises the <see cref="LayoutStarted"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnLayoutStarted( EventArgs e )
        {
            FireEvent( EventLayoutStarted, e );
        }
        /// <summary>
        /// Raises the <see cref="LayoutDone"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnLayoutDone( EventArgs e )
        {
            FireEvent( EventLayoutDone, e );
        }

        private void SynchroneLayout()
        {
            StartLayout();
            if ( !GetFlag( FlagListOfActivitiesValid ) )
            {
                ComputeActivitiesList();
            }
            else if ( !GetFlag( FlagActivitySortValid ) )
            {
                SortActivities();
            }
            if ( !GetFlag( FlagLayoutValid ) )
            {
                LayoutActivities();
            }
            EndLayout();
        }

        private void LayoutCallback()
        {
            while ( true )
            {
                try
                {
                    if ( IsHandleCreated )
                    {
                        BeginInvoke( (System.Windows.Forms.MethodInvoker)StartLayout );
                    }
                    if ( !GetFlag( FlagListOfActivitiesValid ) )
                    {
                        ComputeActivitiesList();
                    }
                    else if ( !GetFlag( FlagActivitySortValid ) )
                    {
                        SortActivities();
                    }
                    if ( GetFlag( FlagListOfActivitiesValid ) )
                    {
                        if ( !GetFlag( FlagLayoutValid ) )
                        {
                            LayoutActivities();
                        }
                        if ( IsHandleCreated )
                        {
                            BeginInvoke( (System.Windows.Forms.MethodInvoker)Invalidate );
                        }
                        if ( IsHandleCreated )
                        {
                            BeginInvoke( (System.Windows.Forms.MethodInvoker)EndLayout );
                        }
                        System.Threading.Thread.Sleep( System.Threading.Timeout.Infinite );
                    }
                }
                catch ( System.Threading.ThreadInterruptedException ) { }
                catch ( System.Threading.ThreadAbortException ) { break; }
            }
        }
        #endregion Layout
        #region Resource

        /// <summary>
        /// Gets or sets the resource for which activities will be displayed.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Data
        /// </item>
        /// <item>
        /// <c>Change event</c> : ResourceChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [DefaultValue( null )]
        [Description( "A resource for which activities will be displayed." )]
        [Category( "Data" )]
        public IResource Resource
        {
            get
            {
                return _resource;
            }
            set
            {
                if ( !ReferenceEquals( value, _resource ) )
                {
                    _resource = value;
                    InvalidateActivityList();
                    OnResourceChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="Resource"/> property is changed
        /// on the control.
        /// </summary>
        [Description( "Occurs when the Resource property is changed on the control." )]
        [Category( "Property Changed" )]
        public event EventHandler ResourceChanged
        {
            add
            {
                Events.AddHandler( EventResourceChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventResourceChanged, value );
            }
        }

        /// <summary>
        /// Raises the <see cref="ResourceChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnResourceChanged( EventArgs e )
        {
            FireEvent( EventResourceChanged, e );
        }
        #endregion Resource

        /// <summary>
        /// Compute the list of activities that are to be displayed in the control
        /// It includes all the children of the root element which have a time
        /// interval defined, and have been assigned to the current resource.
        /// </summary>
        private void ComputeActivitiesList()
        {
            _displayedActivities = null;
            _tasksHash.Clear();
            try
            {
                System.Collections.ArrayList tasks = new System.Collections.ArrayList();
                if ( GanttModel != null )
                {
                    int id = 0;
                    foreach ( IActivity activity in GanttModel.Activities )
                    {
                        System.Threading.Thread.Sleep( 0 );
                        id = ComputeActivitiesList( activity, id, tasks );
                    }
                }
                _displayedActivities = (CalendarView.ActivityData[])
                    tasks.ToArray(typeof(CalendarView.ActivityData));
                SortActivities();
                SetFlag( FlagListOfActivitiesValid, true );
            }
            catch ( System.InvalidOperationException ) // can happen if activity hierarchy is modified iwhile reading it.
            {
                _displayedActivities = null;
                _tasksHash.Clear();
                SetFlag( FlagListOfActivitiesValid, false );
            }
        }

        private int ComputeActivitiesList( IActivity activity, int id, System.Collections.ArrayList tasks )
        {
            if ( ShouldDisplay( activity ) )
            {
                CalendarViewBarStyle style = this.GetStyle( activity );
                if ( style != null )
                {
                    CalendarView.ActivityData a = new CalendarView.ActivityData( activity, style, id++ );
                    tasks.Add( a );
                    _tasksHash[ activity ] = a;
                }
            }
            foreach ( IActivity child in activity.ChildActivities )
            {
                System.Threading.Thread.Sleep( 0 ); // windows forms threads do not have timeslices.
                id = ComputeActivitiesList( child, id, tasks );
            }
            return id;
        }

        internal sealed class Cell
        {
            public System.Collections.Generic.List<CalendarView.ActivityData> tasks;

            public Cell()
            {
                this.tasks = new System.Collections.Generic.List<CalendarView.ActivityData>();
            }
        }


        private class PositionComparer : System.Collections.Generic.IComparer<CalendarView.ActivityData>
        {
            int System.Collections.Generic.IComparer<CalendarView.ActivityData>.Compare( CalendarView.ActivityData x, CalendarView.ActivityData y )
            {
                int xv = x.position;
                int yv = y.position;
                if ( xv != yv )
                {
                    if ( xv < yv )
                    {
                        return -1;
                    }
                    return 1;
                }
                return 0;
            }
        };

        private class StartTimeComparer : System.Collections.Generic.IComparer<CalendarView.ActivityData>
        {
            int System.Collections.Generic.IComparer<CalendarView.ActivityData>.Compare( CalendarView.ActivityData x, CalendarView.ActivityData y )
            {
                return x.activity.StartTime.CompareTo( y.activity.StartTime );
            }
        };
        private void SortActivities()
        {
            ILOG.Views.Internal.MergeSort<CalendarView.ActivityData>.Sort( _displayedActivities,
                new CalendarView.StartTimeComparer() );
            SetFlag( FlagActivitySortValid, true );
        }

        #region Model
        private bool ShouldDisplay( IActivity activity )
        {
            IResource resource = Resource;
            if ( resource == null )
            {
                return true;
            }
            foreach ( IReservation reservation in activity.Reservations )
            {
                if ( object.ReferenceEquals( reservation.Resource, resource ) )
                {
                    return true;
                }
            }
            return false;
        }
        #endregion Model

        #region Robustness
        private int ComputeMaxLines()
        {
            int cap = RowHeight / ( ActivityBarHeight + verticalTaskMargin );
            cap += 2;
            return System.Math.Max( cap, 10 );
        }
        #endregion Robustness
        #region CompactLayout

        /// <summary>
        /// Gets or sets whether activities should be compactly positioned in a
        /// cell.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Appearance
        /// </item>
        /// <item>
        /// <c>Change event</c> : CompactLayoutChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Description( "Indicates if the layout of activities attempt to compact the activities so that more activities are visible." )]
        [DefaultValue( false )]
        [Category( "Appearance" )]
        [Localizable( true )]
        public bool CompactLayout
        {
            get
            {
                return this.GetFlag( FlagCompactLayout );
            }
            set
            {
                if ( this.CompactLayout != value )
                {
                    this.SetFlag( FlagCompactLayout, value );
                    this.InvalidateLayout();
                    OnCompactLayoutChanged( EventArgs.Empty );
                }
            }
        }
        /// <summary>
        /// Occurs when the <see cref="CompactLayout"/> property is changed
        /// on the control.
        /// </summary>
        [Description( "Occurs when the CompactLayout property is changed on the control." )]
        [Category( "Property Changed" )]
        public event EventHandler CompactLayoutChanged
        {
            add
            {
                Events.AddHandler( EventCompactLayoutChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventCompactLayoutChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="CompactLayoutChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnCompactLayoutChanged( EventArgs e )
        {
            FireEvent( EventCompactLayoutChanged, e );
        }
        #endregion CompactLayout

        #region Layouter

        private static DateTimeInterval RoundInterval( DateTimeInterval i, bool rounding )
        {
            System.DateTime s = i.Start, e = i.End;
            if ( s == e )
            {
                s = s.Date;
                e = s.AddTicks( OneDay - 1 );
                return new DateTimeInterval( s, e );
            }
            if ( rounding )
            {
                if ( e.Date == e )
                {
                    e = new System.DateTime( e.Ticks - 1 );
                }
                return new DateTimeInterval( s.Date, e.Date.AddTicks( OneDay - 1 ) );
            }
            if ( e.Date == e )
            {
                e = new System.DateTime( e.Ticks - 1 );
                return new DateTimeInterval( s, e );
            }
            return i;
        }

        private void LayoutActivities()
        {
            SetFlag( FlagNonLayoutedRows, false );
            if ( _displayedActivities != null &&
                _displayedActivities.Length > 0 )
            {
                int maxLines = ComputeMaxLines();
                CalendarView.ActivityData[] sorted = new CalendarView.ActivityData[ _displayedActivities.Length ];
                _displayedActivities.CopyTo( sorted, 0 );
                ILOG.Views.Internal.MergeSort<CalendarView.ActivityData>.Sort( sorted,
                    new CalendarView.LayoutSorter( this ) );

                int count = sorted.Length;
                CalendarView.Row[] rows = new CalendarView.Row[ maxLines ];
                int rowCount = 0;
                for ( int taskId = 0; taskId < count; taskId++ )
                {
                    System.Threading.Thread.Sleep( 0 ); // thread control
                    CalendarView.ActivityData ad = sorted[ taskId ];
                    IActivity activity = ad.activity;
                    DateTimeInterval interval = activity.TimeInterval;
                    interval = RoundInterval( interval, ad.style.BarRounding );
                    int row;
                    int insertIndex = -1;
                    if ( CompactLayout )
                    {
                        row = rowCount;
                        for ( int currRow = 0; currRow < rowCount; currRow++ )
                        {
                            System.Threading.Thread.Sleep( 0 );
                            CalendarView.Row r = rows[ currRow ];
                            if ( r.CanInsert( interval, out insertIndex ) )
                            {
                                row = currRow;
                                break;
                            }
                        }
                    }
                    else
                    {
                        row = 0;
                        int lastInsert = -1;
                        for ( int lrow = rowCount - 1; lrow >= 0; lrow-- )
                        {
                            System.Threading.Thread.Sleep( 0 );
                            CalendarView.Row r = rows[ lrow ];
                            if ( !r.CanInsert( interval, out insertIndex ) )
                            {
                                row = lrow + 1;
                                insertIndex = lastInsert;
                                break;
                            }
                            lastInsert = insertIndex;
                        }
                    }
                    bool merge = false;
                    CalendarView.Row targetRow;
                    if ( row == rowCount )
                    {
                        if ( rowCount == maxLines )
                        {
                            merge = true;
                            SetFlag( FlagNonLayoutedRows, true );
                            targetRow = rows[ rowCount - 1 ];
                        }
                        else
                        {
                            insertIndex = 0;
                            targetRow = new CalendarView.Row( this );
                            rows[ rowCount ] = targetRow;
                            rowCount++;
                        }
                    }
                    else
                    {
                        targetRow = rows[ row ];
                    }
                    targetRow.Add( interval, insertIndex, merge );
                    ad.position = row;
                } // for each task
            } // if there are activities in the view
            SetFlag( FlagLayoutValid, true );
        }

        private sealed class Row : System.Collections.IComparer
        {
            private CalendarView cal = null;
            public System.Collections.ArrayList tasks = new System.Collections.ArrayList();

            public Row( CalendarView cal )
            {
                this.cal = cal;
            }

            public void Add( DateTimeInterval act, int insertIndex, bool merge )
            {
                if ( tasks.Count == 0 )
                {
                    tasks.Add( act );
                }
                else if ( !merge )
                {
                    tasks.Insert( insertIndex, act );
                }
                else
                {
                    int found = tasks.BinarySearch( act, this );
                    int startIndex;
                    int lastIndex;
                    DateTimeInterval union;
                    if ( found < 0 )
                    { // No exact match
                        found = ~found;
                        if ( found != 0 )
                        {
                            // Contained ?
                            DateTimeInterval previous = ( (DateTimeInterval)tasks[ found - 1 ] );
                            if ( previous.Contains( act ) )
                            {
                                return;
                            }
                            else if ( previous.Overlaps( act ) )
                            {
                                union = new DateTimeInterval( previous.Start, act.End );
                                startIndex = found - 1;
                            }
                            else
                            {
                                union = act;
                                startIndex = found;
                            }
                        }
                        else
                        {
                            union = act;
                            startIndex = 0;
                        }
                    }
                    else
                    {
                        // Contained ?
                        DateTimeInterval next = ( (DateTimeInterval)tasks[ found ] );
                        if ( next.Contains( act ) )
                        {
                            return;
                        }
                        else if ( next.Overlaps( act ) )
                        {
                            union = new DateTimeInterval( next.Start, act.End );
                            startIndex = found;
                        }
                        else
                        {
                            union = act;
                            startIndex = found + 1;
                        }
                        found++;
                    }

                    int tot = found;
                    for ( ; tot < tasks.Count; tot++ )
                    {
                        DateTimeInterval current = ( (DateTimeInterval)tasks[ tot ] );
                        if ( !current.Overlaps( union ) )
                        {
                            break;
                        }
                        union.Union( current );
                    }
                    lastIndex = tot;

                    tasks.RemoveRange( startIndex, lastIndex - startIndex );
                    tasks.Insert( startIndex, union );
                }
            }

            public bool CanInsert( DateTimeInterval interval, out int insertIndex )
            {
                insertIndex = 0;
                if ( tasks.Count == 0 )
                {
                    return true;
                }
                int found = tasks.BinarySearch( interval, this );
                if ( found < 0 )
                {
                    found = ~found;
                    if ( ( found == tasks.Count || interval.End <= ( (DateTimeInterval)tasks[ found ] ).Start ) &&
                        ( found == 0 || interval.Start >= ( ( (DateTimeInterval)tasks[ found - 1 ] ).End ) ) )
                    {
                        insertIndex = found;
                        return true;
                    }
                }
                return false;

            }

            public int Compare( object x, object y )
            {
                DateTimeInterval a = (DateTimeInterval)x;
                System.DateTime b = a.Start;
                return b.CompareTo( ( (DateTimeInterval)y ).Start );
            }
        };

        private class LayoutSorter : System.Collections.Generic.IComparer<CalendarView.ActivityData>
        {
            private System.ComponentModel.PropertyDescriptor sortProp = null;
            private CalendarView calendar = null;
            private bool sortPropset = false;
            private bool ascending;

            public LayoutSorter( CalendarView cal )
            {
                calendar = cal;
                ascending = cal.AscendingSort;
            }

            int System.Collections.Generic.IComparer<CalendarView.ActivityData>.Compare( CalendarView.ActivityData a,
                CalendarView.ActivityData b )
            {
                if ( !sortPropset )
                {
                    if ( calendar.SortBy.Length != 0 )
                    {
                        sortProp = System.ComponentModel.TypeDescriptor.GetProperties( a.activity )[ calendar.SortBy ];
                    }
                    sortPropset = true;
                }
                if ( sortProp != null )
                {
                    object s1 = sortProp.GetValue( a.activity );
                    object s2 = sortProp.GetValue( b.activity );
                    if ( s1 == null || s2 == null )
                    {
                        int n = ( s1 == null ? 0 : 1 ) - ( s2 == null ? 0 : 1 );
                        if ( n == 0 )
                        {
                            return a.id.CompareTo( b.id );
                        }
                        return ascending ? n : -n;
                    }
                    if ( s1 is System.IComparable && s2.GetType() == s1.GetType() )
                    {
                        int v = ( (System.IComparable)s1 ).CompareTo( s2 );
                        if ( v == 0 )
                        {
                            return a.id.CompareTo( b.id );
                        }
                        if ( ascending )
                        {
                            return v;
                        }
                        return -v;
                    }
                    else
                    {
                        throw new System.InvalidCastException( "Cannot compare objects of different types !" );
                    }
                }
                else
                {
                    int v1 = a.id.CompareTo( b.id );

                    if ( ascending )
                    {
                        return v1;
                    }
                    return -v1;
                }
            }// compare
        }

        internal class ActivityData
        {
            public int position;
            public IActivity activity;
            public CalendarViewBarStyle style;
            public int id;
            public ActivityData( IActivity a, CalendarViewBarStyle s, int i )
            {
                activity = a;
                style = s;
                id = i;
            }
        }

        #endregion Layouter

        /// <summary>
        /// Forwards a click at the given point of the control image to the
        /// scroll bar located under that point.
        /// </summary>
        internal void OnImageClick( System.Drawing.Point pt )
        {
            if ( this._hScrollBar != null && GetFlag( FlagHScrollBarVisible ) )
            {
                System.Drawing.Rectangle rect = _hScrollBar.Bounds;
                if ( rect.Contains( pt ) )
                {
                    using ( ILOG.Views.Internal.Drawing.ScrollBarWrapper hscroll
                        = new ILOG.Views.Internal.Drawing.ScrollBarWrapper( _hScrollBar ) )
                    {
                        pt.Offset( -_hScrollBar.Left, -_hScrollBar.Top );
                        hscroll.OnClick( pt );
                    }
                    return;
                }
            }

            if ( _vScrollBar != null )
            {
                Rectangle rect = _vScrollBar.Bounds;
                if ( rect.Contains( pt ) )
                {
                    using ( ILOG.Views.Internal.Drawing.ScrollBarWrapper vscroll
                        = new ILOG.Views.Internal.Drawing.ScrollBarWrapper( _vScrollBar ) )
                    {
                        pt.Offset( -_vScrollBar.Left, -_vScrollBar.Top );
                        ScrollEventType type = vscroll.HitTest( pt );
                        DoVerticalScroll( type );
                    }
                }
            }
        }

        #region HitTest
        private System.DateTime GetDate( System.Drawing.Point p )
        {
            bool valid;
            int row;

            return GetDate( p, out valid, out row );
        }

        private System.DateTime GetDate( System.Drawing.Point p, out bool valid, out int row )
        {
            row = -1;
            System.DateTime res;
            valid = true;
            System.DateTime startDate = FirstVisibleDate;
            for ( int i = 0; i < 7 * RowCount; i++ )
            {
                System.Drawing.Rectangle cr = GetCellRectangle( i );
                if ( cr.Contains( p ) )
                {
                    long delta;
                    if ( IsRightToLeft() )
                    {
                        delta = (long)( ( -(double)p.X + cr.Right ) / cr.Width * OneDay );
                    }
                    else
                    {
                        delta = (long)( ( (double)p.X - cr.X ) / cr.Width * OneDay );
                    }
                    res = startDate.AddDays( i ).AddTicks( delta );
                    int ry = p.Y - cr.Y - CellHeaderHeight;
                    if ( ry >= 0 )
                    {
                        row = ry / ( ActivityBarHeight + verticalTaskMargin );
                    }
                    return res;
                }
            }
            valid = false;
            return startDate;
        }

        /// <summary>
        /// Identify what the area at that point is about.
        /// </summary>
        /// <returns>
        /// hit test result .
        /// </returns>
        public HitTestInfo HitTest( System.Drawing.Point point )
        {
            if ( IsSynchroneLayout() )
            {
                SynchroneLayout();
            }

            HitTestInfo info;
            info = new HitTestInfo();
            info.type = HitTestType.None;

            if ( !ClientRectangle.Contains( point ) )
            {
                return info;
            }
            if ( point.Y < this.ColumnHeaderHeight )
            {
                info.type = HitTestType.ColumnHeader;
                point.X += _horizontalOffset;
                info.column = ( point.X < ( ColumnCount - 1 ) * ColumnWidth )
                    ? point.X / ColumnWidth : ColumnCount - 1;
                int csx = 0;
                for ( int i = 0; i <= ColumnCount; i++ )
                {
                    if ( System.Math.Abs( point.X - csx ) <= 2 )
                    {
                        info.type = HitTestType.ColumnResize;
                        return info;
                    }
                    csx += ( ( i == ColumnCount - 1 ) ? LastColumnWidth : ColumnWidth );
                }
                return info;
            }
            System.Drawing.Rectangle drawingRect = GetDrawingRect();
            if ( !drawingRect.Contains( point ) )
            {
                return info;
            }
            if ( GetFlag( FlagLayoutValid ) )
            {
                ValidateCellCache();
                HitTestActivitiesHandler hit = new HitTestActivitiesHandler( point, this );
                IActivity activity = IterateActivities( new CalendarView.IterateActivityCallback( hit.HitTestActivity ) );
                if ( activity != null )
                {
                    info.type = HitTestType.Activity;
                    info.activity = activity;
                    info.date = GetDate( point );
                    info.clickAtEnd = hit.ClickAtEnd;
                    return info;
                }
            }
            for ( int ry = 0; ry < 7 * RowCount; ry++ )
            {
                System.Drawing.Rectangle cr = GetCellRectangle( ry );
                if ( cr.Contains( point ) )
                {
                    info.type = HitTestType.Day;
                    info.date = FirstVisibleDate.AddDays( ry );
                    info.column = ry % 7;
                    info.column = CompactWeekEnd && info.column == 6 ? 5 : info.column;
                    int r = ry / 7;
                    // we are near to the cell limit!!! 
                    if ( ( r != 0 && ( !CompactWeekEnd || ry % 7 != 6 ) && point.Y - cr.Y <= 2 )
                        || ( ( !CompactWeekEnd || ry % 7 != 5 ) && cr.Bottom - point.Y <= 2 ) )
                    {
                        info.type = HitTestType.RowResize;
                    }
                    else if ( ( info.column != 0 && point.X - cr.X <= 2 ) || cr.Right - point.X <= 2 )
                    {
                        info.type = HitTestType.ColumnResize;
                    }
                    else if ( point.Y < cr.Y + CellHeaderHeight )
                    {
                        info.type = HitTestType.DayHeader;
                    }

                    return info;
                }
            }
            return info;
        }

        /// <summary>
        /// Identify what the area at a given point is about.
        /// </summary>
        /// <since>JViews 4.4</since>
        public struct HitTestInfo
        {
            internal int column;
            internal HitTestType type;
            internal IActivity activity;
            internal System.DateTime date;
            internal bool clickAtEnd;

            /// <summary>
            /// The date corresponding to the point being hit tested.
            /// </summary>
            /// <remarks>
            /// This property has a valid value only in the following cases :
            /// 
            /// - Day : this property is the day under the point being hit tested.
            /// - Activity : this property is the day under the point being hit tested.
            /// </remarks>
            public System.DateTime Date
            {
                get
                {
                    return this.date;
                }
            }

            /// <summary>
            /// The type of the hit test result.
            /// </summary>
            public HitTestType Type
            {
                get
                {
                    return type;
                }
            }

            /// <summary>
            /// The activity under the point being hit tested.
            /// </summary>
            /// <remarks>
            /// This property has a valid value only when <see cref="Type"/> is <i>Activity</i>.
            /// </remarks>
            public IActivity Activity
            {
                get
                {
                    return this.activity;
                }
            }

            /// <summary>
            /// Returns a string representation of this hit-test info object.
            /// </summary>
            /// <returns>A string containing the hit test type, date and column.</returns>
            public override string ToString()
            {
                if ( type == HitTestType.None )
                {
                    return this.type.ToString();
                }
                return "type: " + this.type + " date:" + this.date + " column:" + this.column;
            }
        }

        /// <summary>
        /// Several areas can be identified in a CalendarView.
        /// </summary>
        /// <since>JViews 4.4</since>
        public enum HitTestType
        {
            /// <summary>
            /// The result when the point is inside a column header.
            /// </summary>
            ColumnHeader,
            /// <summary>
            /// The resulting possibility if the point is inside a day
            /// cell but close to the line representing the border with
            /// another day cell.
            /// </summary>
            ColumnResize,
            /// <summary>
            /// The resulting possibility if the moving mouse point If
            /// the point is inside a day cell but close to the line
            /// representing the border with another day cell, the mouse
            /// cursor might be modified to show the user that he could extend
            /// or narrow this column width. It is also the case when the
            /// point is close to the horizontal line with another row.
            /// </summary>
            RowResize,
            /// <summary>
            /// The result when the point is inside a day cell.
            /// </summary>
            Day,
            /// <summary>
            /// The result when the point is inside an activity displayed
            /// in a day cell.
            /// </summary>
            Activity,
            /// <summary>
            /// The result when the point is inside a day header.
            /// </summary>
            DayHeader,
            /// <summary>
            /// The result when the point is outside a <see cref="CalendarView"/>.
            /// </summary>
            None
        }

        internal class HitTestActivitiesHandler
        {
            private System.Drawing.Point _point;
            private bool _rightToLeft;
            private bool _clickAtEnd = false;

            public HitTestActivitiesHandler( System.Drawing.Point point, CalendarView calendar )
            {
                _point = point;
                _rightToLeft = calendar.IsRightToLeft();
            }

            public bool ClickAtEnd
            {
                get
                {
                    return this._clickAtEnd;
                }
            }

            public bool HitTestActivity( CalendarView.ActivityData ad, System.Drawing.Rectangle cellRect,
                System.Drawing.Rectangle activityRect, bool drawingStart, bool drawingEnd )
            {
                if ( cellRect.Contains( _point ) && activityRect.Contains( _point ) )
                {
                    if ( _rightToLeft )
                    {
                        _clickAtEnd = drawingEnd && !( System.Math.Abs( activityRect.X - _point.X ) > 3 );
                    }
                    else
                    {
                        _clickAtEnd = drawingEnd && !( System.Math.Abs( activityRect.Right - _point.X ) > 3 );
                    }
                    return false;
                }
                return true;
            }
        }
        #endregion HitTest


        internal class PaintActivitiesHandler : System.IDisposable
        {
            private System.Drawing.Graphics _graphics;
            private Font _font;
            private StringFormat _format;
            private CalendarViewBarStyle _oldStyle;
            private Brush _barback;
            private Brush _textBrush;
            private Pen _barBorderPen;
            private bool _useCompatibleTextRendering;

            public PaintActivitiesHandler( System.Drawing.Graphics graphics, CalendarView calendar )
            {
                _useCompatibleTextRendering = calendar.UseCompatibleTextRendering;
                _graphics = graphics;
                _font = calendar.Font;
                if ( _useCompatibleTextRendering )
                {
                    _format = new System.Drawing.StringFormat();
                    _format.Alignment = System.Drawing.StringAlignment.Center;
                    _format.LineAlignment = System.Drawing.StringAlignment.Center;
                }
            }

            public bool IterateActivity( CalendarView.ActivityData ad, System.Drawing.Rectangle cellRect,
                System.Drawing.Rectangle activityRect, bool drawingStart, bool drawingEnd )
            {
                CalendarViewBarStyle style = ad.style;
                if ( _oldStyle != style )
                {
                    _oldStyle = style;
                    if ( _barback != null )
                    {
                        _barback.Dispose();
                    }
                    if ( _barBorderPen != null )
                    {
                        _barBorderPen.Dispose();
                    }
                    if ( _textBrush != null )
                    {
                        _textBrush.Dispose();
                    }
                    _barback = style.FillStyle != CalendarBarFillStyle.Solid
                        ? new HatchBrush( style.HatchStyle, style.Color, style.HatchBackColor )
                        : (Brush)new SolidBrush( style.Color );
                    _barBorderPen = new Pen( style.BorderColor );
                    _textBrush = new SolidBrush( style.ForeColor );
                }
                Region g_clip = null;
                g_clip = _graphics.Clip;
                _graphics.SetClip( cellRect );
                try
                {
                    activityRect.Width += 1;
                    _graphics.FillRectangle( _barback, activityRect );
                    activityRect.Width -= 1;
                    if ( drawingStart && drawingEnd )
                    {
                        _graphics.DrawRectangle( _barBorderPen, activityRect );
                    }
                    else
                    {
                        _graphics.DrawLine( _barBorderPen, activityRect.X, activityRect.Y, activityRect.Right,
                            activityRect.Y );
                        _graphics.DrawLine( _barBorderPen, activityRect.X, activityRect.Bottom, activityRect.Right,
                            activityRect.Bottom );
                        if ( drawingStart )
                        {
                            _graphics.DrawLine( _barBorderPen, activityRect.X, activityRect.Y, activityRect.X,
                                activityRect.Bottom );
                        }
                        if ( drawingEnd )
                        {
                            _graphics.DrawLine( _barBorderPen, activityRect.Right, activityRect.Y,
                                activityRect.Right, activityRect.Bottom );
                        }
                    }
                    if ( _useCompatibleTextRendering )
                    {
                        _graphics.DrawString( style.GetText( ad.activity ),
                            _font,
                            _textBrush,
                            activityRect,
                            _format );
                    }
                    else
                    {
                        TextRenderer.DrawText( _graphics,
                            style.GetText( ad.activity ),
                            _font,
                            activityRect,
                            style.ForeColor,
                            TextFormatFlags.HorizontalCenter
                            | TextFormatFlags.NoPrefix
                            | TextFormatFlags.VerticalCenter
                            | TextFormatFlags.PreserveGraphicsClipping
                            | TextFormatFlags.PreserveGraphicsTranslateTransform );
                    }
                }
                finally
                {
                    _graphics.Clip = g_clip;
                }

                return true;
            }

            public void Dispose()
            {
                Dispose( true );
                GC.SuppressFinalize( this );
            }

            protected virtual void Dispose( bool disposing )
            {
                if ( disposing )
                {
                    if ( _format != null )
                    {
                        _format.Dispose();
                    }
                    if ( _barback != null )
                    {
                        _barback.Dispose();
                    }
                    if ( _textBrush != null )
                    {
                        _textBrush.Dispose();
                    }
                    if ( _barBorderPen != null )
                    {
                        _barBorderPen.Dispose();
                    }
                }
            }
        }
        #region Resizing columns/rows
        /// <summary>
        /// Gets or sets the snapping unit for time.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Behavior
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Description( "The time unit used for snapping date and time values." )]
        [DefaultValue( TimeUnit.Hour )]
        [Category( "Behavior" )]
        public TimeUnit SnapUnit
        {
            get
            {
                return this._snapUnit;
            }
            set
            {
                this._snapUnit = value;
                this._snapController = new DefaultTimeIterator( this._snapUnit, 1 );
            }
        }

        /// <summary>
        /// Gets or sets the time iterator that is used for snapping date and
        /// time values.
        /// </summary>
        ///
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public ITimeIterator SnapController
        {
            get
            {
                return this._snapController;
            }
            set
            {
                this._snapController = value;
            }
        }

        // Method to snap any time to the nearest time unit.
        protected virtual System.DateTime SnapTime( System.DateTime time )
        {
            if ( this._snapController != null )
            {
                System.DateTime prev = this._snapController.GetPreviousTime( time );
                System.DateTime next = this._snapController.GetNextTime( time );
                TimeSpan diffPrev = time - prev;
                TimeSpan diffNext = next - time;
                time = ( diffPrev < diffNext ) ? prev : next;
            }
            return time;
        }

        private void ColumnResizeDrawLine()
        {
            // Draw a reversible line to resize the column
            this.Update();
            ControlPaint.DrawReversibleLine( this.PointToScreen(
                new Point( this._resizeColumnPos, 0 ) ),
                this.PointToScreen( new Point(
                this._resizeColumnPos, this.ClientSize.Height - this.HScrollBarHeight ) ),
                Color.Black );
        }

        private void RowResizeDrawLine()
        {
            // Draw a reversible line to resize the row
            this.Update();
            ControlPaint.DrawReversibleLine( PointToScreen(
                new Point( 0, this._resizeRowPos ) ),
                this.PointToScreen( new Point(
                this.ClientSize.Width - this.VScrollBarWidth,
                this._resizeRowPos ) ),
                Color.Black );
        }

        private void ResizingColumnMouseDown( System.Windows.Forms.MouseEventArgs e )
        {
            if ( !this.AutoFit && e.Button == System.Windows.Forms.MouseButtons.Left )
            {
                SetFlag( FlagResizingColumn, true );
                _resizeColumnPos = e.X;
                ColumnResizeDrawLine();
            }
        }

        private void ResizingColumnMouseMove( System.Windows.Forms.MouseEventArgs e )
        {
            ColumnResizeDrawLine();
            _resizeColumnPos = e.X;
            int cw = this.ColumnWidth;
            if ( this.IsRightToLeft() )
            {
                _resizeColumnPos = System.Math.Min( _resizeColumnPos, this.ClientSize.Width + 2 );
                if ( cw - _resizeColumnPos + _lastMouseDown.X < 10 )
                {
                    _resizeColumnPos = _lastMouseDown.X + cw - 10;
                }
            }
            else
            {
                _resizeColumnPos = System.Math.Max( _resizeColumnPos, 2 );
                if ( cw - _lastMouseDown.X + _resizeColumnPos < 10 )
                {
                    _resizeColumnPos = 10 + _lastMouseDown.X - cw;
                }
            }
            ColumnResizeDrawLine();
        }

        private void ResizingColumnMouseUp( System.Windows.Forms.MouseEventArgs e )
        {
            if ( GetFlag( FlagResizingColumn ) )
            {
                ColumnResizeDrawLine();
                SetFlag( FlagResizingColumn, false );
                int w;
                if ( this.IsRightToLeft() )
                {
                    w = System.Math.Max( 4, this.ColumnWidth - _resizeColumnPos + _lastMouseDown.X );
                }
                else
                {
                    w = System.Math.Max( 4, this.ColumnWidth + _resizeColumnPos - _lastMouseDown.X );
                }
                this.ColumnWidth = w;
            }
        }

        private void ResizingRowMouseDown( System.Windows.Forms.MouseEventArgs e )
        {
            if ( e.Button == System.Windows.Forms.MouseButtons.Left )
            {
                SetFlag( FlagResizingRow, true );
                _resizeRowPos = e.Y;
                RowResizeDrawLine();
            }
        }

        private void ResizingRowMouseMove( System.Windows.Forms.MouseEventArgs e )
        {
            RowResizeDrawLine();
            _resizeRowPos = System.Math.Min( e.Y, this.ClientSize.Height - this.HScrollBarHeight - 3 );
            if ( this.RowHeight + _resizeRowPos - _lastMouseDown.Y < this.FontHeight + 10 )
            {
                _resizeRowPos = this.FontHeight + 10 + _lastMouseDown.Y - this.RowHeight;
            }
            if ( this.RowHeight + _resizeRowPos - _lastMouseDown.Y >
                this.ClientSize.Height - this.ColumnHeaderHeight - this.HScrollBarHeight - 3 )
            {
                _resizeRowPos = this.ClientSize.Height - this.ColumnHeaderHeight -
                    this.HScrollBarHeight - 3 + _lastMouseDown.Y - this.RowHeight;
            }
            RowResizeDrawLine();
        }

        private void ResizingRowMouseUp( System.Windows.Forms.MouseEventArgs e )
        {
            if ( GetFlag( FlagResizingRow ) )
            {
                RowResizeDrawLine();
                SetFlag( FlagResizingRow, false );
                int r = System.Math.Max( 4, this.RowHeight + _resizeRowPos - _lastMouseDown.Y );
                r = System.Math.Min( r, this.ClientSize.Height - this.HScrollBarHeight - this.ColumnHeaderHeight );
                this.RowHeight = r;
            }
        }

        #endregion Resizing columns/rows

        #region editing items
        /// <summary>
        /// Gets or sets whether user can modify activity start time and duration.
        /// </summary>
        ///
        /// <remarks>
        /// The <strong>CanEditActivities</strong> indicates whether activity
        /// start time and end time can be changed with the mouse or not.
        /// This property works in combination with the
        /// <see cref="BeforeEditActivity"/> method which is called before each
        /// change on the activity start time (or end time).
        /// By default, <strong>CanEditActivities</strong> is true.
        /// 
        /// <code lang="cs">
        /// calendarView1.CanEditActivities = false;   // mouse no effect.
        /// </code>
        /// 
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Behavior
        /// </item>
        /// <item>
        /// <c>Change event</c> : CanEditActivitiesChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Description( "Indicates whether the user can modify the start time, end time of the displayed activities with the mouse pointer." )]
        [Category( "Behavior" )]
        [DefaultValue( true )]
        public bool CanEditActivities
        {
            get
            {
                return GetFlag( FlagCanEditActivities );
            }
            set
            {
                if ( value != CanEditActivities )
                {
                    SetFlag( FlagCanEditActivities, value );
                    OnCanEditActivitiesChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="CanEditActivities"/> property is changed
        /// on the control.
        /// </summary>
        [Category( "Property Changed" )]
        [Description( "Occurs when the CanEditActivities property is changed on the control." )]
        public event EventHandler CanEditActivitiesChanged
        {
            add
            {
                Events.AddHandler( EventCanEditActivitiesChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventCanEditActivitiesChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="CanEditActivitiesChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnCanEditActivitiesChanged( EventArgs e )
        {
            FireEvent( EventCanEditActivitiesChanged, e );
        }

        #region BeforeEditActivity
        /// <summary>
        /// This event is being triggered before a change occurs on the activity
        /// start time or end time.
        /// </summary>
        ///
        /// <remarks>
        /// The <strong>BeforeEditActivity</strong> event enables the user to check
        /// and possibly modify the new activity start time  or end time.
        /// The method being called is an instance of the
        /// <see cref="BeforeEditActivityEventHandler"/> class that must be
        /// created by the user.
        /// 
        /// <example>
        /// The example below restricts the start and end times of activities to be
        /// 524 ticks min and 719 ticks max.
        /// 
        /// Event handling code :
        /// 
        /// <code lang="cs">
        /// void EditActivity(object sender, BeforeEditActivityEventArgs e) {
        ///   if (e.NewTimeInterval.Start.Ticks &lt; 524)
        ///       e.NewTimeInterval = new DateTimeInterval(new DateTime(524), e.NewTimeInterval.End);
        ///   if (e.NewTimeInterval.End.Ticks &gt; 719)
        ///       e.NewTimeInterval = new DateTimeInterval(e.NewTimeInterval.Start, new DateTime(719));
        /// }
        /// </code>
        /// </example>
        /// 
        /// Event registration code :
        /// 
        /// <code lang="cs">
        /// calendarView.BeforeEditActivity += new BeforeEditActivityEventHandler(EditActivity);
        /// </code>
        /// 
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Behavior
        /// </item>
        /// </list>
        /// </remarks>
        ///
        /// <param name="sender">a reference to the object that sent the event</param>
        /// <param name="e">an object which contains the event data</param>
        [Category( "Behavior" )]
        [Description( "Event fired before the time interval of an activity is changed using the mouse pointer." )]
        public event BeforeEditActivityEventHandler BeforeEditActivity;

        /// <summary>
        /// Raises the <see cref="BeforeEditActivity"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnBeforeEditActivity( BeforeEditActivityEventArgs e )
        {
            BeforeEditActivityEventHandler handler = BeforeEditActivity;
            if ( handler != null )
            {
                handler( this, e );
                return;
            }
        }
        #endregion BeforeEditActivity


        private DateTimeInterval GetEditionInterval( ActivityBarStyle.EditAction action )
        {
            if ( action == ActivityBarStyle.EditAction.FromProperty )
            {
                System.DateTime time = _interactionInterval.Start;
                if ( _interactionActivityRounded )
                {
                    // change date accuracy
                    System.DateTime activityTime = _interactionActivity.StartTime,
                        day = time.Date;
                    time = day.AddTicks( activityTime.Ticks - activityTime.Date.Ticks );
                }
                time = SnapTime( time );
                return new DateTimeInterval( time, _interactionActivity.Duration );
            }
            else if ( _interactionInterval.Start < _pivotDate )
            {
                return new DateTimeInterval( _pivotDate, System.TimeSpan.Zero );
            }
            else
            {
                System.DateTime time = _interactionInterval.End;
                if ( _interactionActivityRounded )
                {
                    // change date accuracy
                    System.DateTime activityTime = _interactionActivity.EndTime,
                        day = time.Date;
                    time = day.AddTicks( activityTime.Ticks - activityTime.Date.Ticks );
                }
                time = SnapTime( time );
                return new DateTimeInterval( _interactionActivity.StartTime, time );
            }
        }

        #region Editing Timer
        // Timer used for vertical and horizontal autoscroll
        private ScrollUpDownTimer _autoVScrollTimer = null;
        private ScrollRightLeftTimer _autoHScrollTimer = null;

        private void StartVerticalAutoScroll( bool up )
        {
            if ( _autoVScrollTimer == null )
            {
                _autoVScrollTimer = new ScrollUpDownTimer( this );
                _autoVScrollTimer.up = up;
                _autoVScrollTimer.Interval = 250;
                _autoVScrollTimer.Start();
            }
            else
            {
                _autoVScrollTimer.up = up;
            }
        }

        private void StopVerticalAutoScroll()
        {
            if ( _autoVScrollTimer != null )
            {
                _autoVScrollTimer.Stop();
                _autoVScrollTimer.Dispose();
                _autoVScrollTimer = null;
            }
        }

        private void StartHorizontalAutoScroll( bool right )
        {
            if ( _autoHScrollTimer == null )
            {
                _autoHScrollTimer = new ScrollRightLeftTimer( this );
                _autoHScrollTimer.right = right;
                _autoHScrollTimer.Interval = 250;
                _autoHScrollTimer.Start();
            }
            else
            {
                _autoHScrollTimer.right = right;
            }
        }

        private void StopHorizontalAutoScroll()
        {
            if ( _autoHScrollTimer != null )
            {
                _autoHScrollTimer.Stop();
                _autoHScrollTimer.Dispose();
                _autoHScrollTimer = null;
            }
        }
        #endregion Editing Timer

        private DateTime _pivotDate;

        // Activity moving
        private void OnActivityMouseDown( System.Windows.Forms.MouseEventArgs e, HitTestInfo hti )
        {
            if ( ( e.Button != System.Windows.Forms.MouseButtons.Left ) || ( e.Clicks != 1 ) )
            {
                return;
            }
            if ( !CanEditActivities )
            {
                return;
            }
            _mouseDownPos = new System.Drawing.Point( e.X, e.Y );
            if ( hti.clickAtEnd )
            {
                SetFlag( FlagChangingEndTime, true );
                SetTemporaryCursor( this.ResizeCursor );
            }
            else
            {
                SetTemporaryCursor( this.MoveCursor );
            }

            _interactionActivity = hti.Activity;
            CalendarViewBarStyle style = ( _tasksHash[ _interactionActivity ] as CalendarView.ActivityData ).style;
            _interactionRow = _interactionInitialRow =
                ( _tasksHash[ _interactionActivity ] as CalendarView.ActivityData ).position;
            _interactionActivityRounded = style.BarRounding;
            _interactionInterval = RoundInterval( _interactionActivity.TimeInterval, style.BarRounding );
            _pivotDate = this._interactionInterval.Start;
            _lastMoveDate = hti.Date;
            SetFlag( FlagEditingActivity, true );
            Invalidate();
            if ( ShowEditingToolTips )
            {
                System.Drawing.Point p = this._mouseDownPos;
                System.Drawing.Rectangle col = GetCellRectangle( GetCellIndex( hti.Date ) );
                p.Y = col.Y + CellHeaderHeight + ( _interactionRow ) *
                    ( ActivityBarHeight + verticalTaskMargin ) - verticalTaskMargin;
                p.X -= 5;
                EditingToolTip.ShowToolTip( this, _interactionActivity, p,
                    GetFlag( FlagChangingEndTime ) ? ActivityBarStyle.EditAction.ToProperty :
                    ActivityBarStyle.EditAction.FromProperty, _interactionActivity.TimeInterval );
            }
        }

        private void MovingActivityMouseMove( System.Windows.Forms.MouseEventArgs e )
        {
            System.Drawing.Point point = new System.Drawing.Point( e.X, e.Y );
            if ( ( point.Y < this.ColumnHeaderHeight ) || ( point.Y > this.ClientRectangle.Height ) )
            {
                StartVerticalAutoScroll( point.Y < this.ColumnHeaderHeight );
            }
            else
            {
                StopVerticalAutoScroll();
            }
            if ( ( point.X < 0 ) || ( point.X > ( this.ClientRectangle.Width - this.VScrollBarWidth ) ) )
            {
                StartHorizontalAutoScroll( IsRightToLeft() ? point.X < 0 :
                    point.X > ( this.ClientRectangle.Width - this.VScrollBarWidth ) );
            }
            else
            {
                StopHorizontalAutoScroll();
            }

            bool valid;
            int row;
            System.DateTime cdate = GetDate( point, out valid, out row );
            ActivityBarStyle.EditAction action = GetFlag( FlagChangingEndTime ) ?
                ActivityBarStyle.EditAction.ToProperty : ActivityBarStyle.EditAction.FromProperty;

            if ( valid )
            {
                SetTemporaryCursor( action == ActivityBarStyle.EditAction.FromProperty ?
                    this.MoveCursor : this.ResizeCursor );
                if ( ( row != -1 ) && !( GetFlag( FlagChangingEndTime ) ) )
                {
                    _interactionRow = row;
                }
                else
                {
                    _interactionRow = _interactionInitialRow;
                }
                if ( action == ActivityBarStyle.EditAction.ToProperty )
                {
                    System.DateTime newDt = this._interactionInterval.End.AddTicks( cdate.Ticks - _lastMoveDate.Ticks );
                    if ( newDt <= _pivotDate )
                    {
                        this._interactionInterval.SetInterval( newDt, _pivotDate );
                        _lastMoveDate = _pivotDate;
                    }
                    else
                    {
                        this._interactionInterval.SetInterval( _pivotDate, newDt );
                        _lastMoveDate = cdate;
                    }
                }
                else
                { // From
                    this._interactionInterval.Start =
                        this._interactionInterval.Start.AddTicks( cdate.Ticks - _lastMoveDate.Ticks );
                    _lastMoveDate = cdate;
                }
                EditingToolTip.Update( this, action, GetEditionInterval( action ) );
                Invalidate();
            }
            else
            {
                SetTemporaryCursor( Cursors.No ); // invalid zone
            }
        }

        private void MovingActivityMouseUp( System.Windows.Forms.MouseEventArgs e )
        {
            if ( GetFlag( FlagEditingActivity ) )
            {
                StopVerticalAutoScroll();
                StopHorizontalAutoScroll();
                EditingToolTip.HideToolTip( this );
                RestoreCursor();

                SetFlag( FlagEditingActivity, false );
                Invalidate();
                Update(); // To see the bar after resize
                if ( _interactionActivity.IsInModel )
                {
                    ActivityBarStyle.EditAction action = GetFlag( FlagChangingEndTime ) ?
                        ActivityBarStyle.EditAction.ToProperty : ActivityBarStyle.EditAction.FromProperty;
                    BeforeEditActivityEventArgs args =
                        new BeforeEditActivityEventArgs( _interactionActivity,
                        this.GetEditionInterval( action ),
                        this.GetEditionInterval( action ),
                        null, action );
                    OnBeforeEditActivity( args );
                    if ( ( !args.Cancel ) && ( args.NewTimeInterval != _interactionActivity.TimeInterval ) )
                    {
                        if ( _interactionActivity is SchedulingActivity )
                        { // Construction invalide: Assignment ne travaille pas sur les propriété start 
                            //et end
                            SchedulingActivity schedulingActivity =
                                ( _interactionActivity as SchedulingActivity );
                            if ( args.Action == ActivityBarStyle.EditAction.FromProperty )
                            {
                                schedulingActivity.StartTime = args.NewTimeInterval.Start;
                            }
                            else if ( args.Action == ActivityBarStyle.EditAction.ToProperty )
                            {
                                WorkCalendar calendar = schedulingActivity.Calendar;
                                if ( calendar == null )
                                {
                                    calendar = schedulingActivity.GanttModel.Calendar;
                                }
                                System.TimeSpan d = calendar.WorkBetween( args.NewTimeInterval.Start,
                                    args.NewTimeInterval.End );
                                schedulingActivity.Duration = d;
                            }
                        }
                        else
                        {
                            _interactionActivity.TimeInterval = args.NewTimeInterval;
                        }
                    }
                }
                SetFlag( FlagChangingEndTime, false );
                _interactionActivity = null;
            }
        }
        #endregion editing items

        #region CreatingActivity
        /// <summary>
        /// Gets or sets whether user can create an activity with the mouse.
        /// </summary>
        ///
        /// <remarks>
        /// <strong>CanCreateActivity</strong> indicates whether an activity may
        /// be created with the mouse.
        /// By default, <strong>CanCreateActivity</strong> is true.
        /// 
        /// <code lang="cs">
        /// calendarView1.CanCreateActivities = false;   // mouse no effect.
        /// </code>
        /// 
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Behavior
        /// </item>
        /// <item>
        /// <c>Change event</c> : CanCreateActivityChanged
        /// </item>
        /// </list>
        /// </remarks>
        /// 
        [Description( "Indicates whether the user can create activities with the mouse pointer." )]
        [Category( "Behavior" )]
        [DefaultValue( true )]
        public bool CanCreateActivities
        {
            get
            {
                return GetFlag( FlagCanCreateActivity );
            }
            set
            {
                if ( value != CanCreateActivities )
                {
                    SetFlag( FlagCanCreateActivity, value );
                    OnCanCreateActivitiesChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="CanCreateActivities"/> property is changed
        /// on the control.
        /// </summary>
        [Description( "Occurs when the CanCreateActivities property is changed on the control." )]
        [Category( "Property Changed" )]
        public event EventHandler CanCreateActivitiesChanged
        {
            add
            {
                Events.AddHandler( EventCanCreateActivityChanged, value );
            }
            remove
            {
                Events.RemoveHandler( EventCanCreateActivityChanged, value );
            }
        }
        /// <summary>
        /// Raises the <see cref="CanCreateActivitiesChanged"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnCanCreateActivitiesChanged( EventArgs e )
        {
            FireEvent( EventCanCreateActivityChanged, e );
        }

        private void CreatingActivityMouseDown( System.Windows.Forms.MouseEventArgs e, HitTestInfo hti )
        {
            // Starting to create an activity
            if ( ( e.Button != System.Windows.Forms.MouseButtons.Left ) || ( e.Clicks != 1 ) )
            {
                return;
            }

            if ( !CanCreateActivities || GanttModel == null )
            {
                return;
            }
            _mouseDownPos = new System.Drawing.Point( e.X, e.Y );
            _pivotDate = hti.Date;
            SetTemporaryCursor( CreateActivityCursor );
            _interactionActivity = null;
            bool valid;
            _lastMoveDate = GetDate( _mouseDownPos, out valid, out _interactionRow );
            _lastMoveDate = SnapTime( _lastMoveDate );
            _interactionInterval = new DateTimeInterval( _lastMoveDate, _lastMoveDate );
            SetFlag( FlagCreatingActivity, true );
            SetFlag( FlagActivityCreationStarted, false );
        }

        private void CreatingActivityMouseMove( System.Windows.Forms.MouseEventArgs e )
        {
            bool started = false;

            System.Drawing.Point point = new System.Drawing.Point( e.X, e.Y );

            System.Drawing.Size dragSize = System.Windows.Forms.SystemInformation.DragSize;

            if ( !GetFlag( FlagActivityCreationStarted ) )
            {
                if ( ( System.Math.Abs( point.X - _mouseDownPos.X ) >= ( dragSize.Width / 2 ) ) ||
                    ( System.Math.Abs( point.Y - _mouseDownPos.Y ) >= ( dragSize.Height / 2 ) ) )
                {
                    SetFlag( FlagActivityCreationStarted, true );
                    started = true;
                }
            }

            if ( ( point.Y < this.ColumnHeaderHeight ) || ( point.Y > this.ClientRectangle.Height ) )
            {
                StartVerticalAutoScroll( point.Y < this.ColumnHeaderHeight );
            }
            else
            {
                StopVerticalAutoScroll();
            }
            if ( ( point.X < 0 ) || ( point.X > ( this.ClientRectangle.Width - this.VScrollBarWidth ) ) )
            {
                StartHorizontalAutoScroll( IsRightToLeft() ? point.X < 0 :
                    point.X > ( this.ClientRectangle.Width - this.VScrollBarWidth ) );
            }
            else
            {
                StopHorizontalAutoScroll();
            }

            if ( GetFlag( FlagActivityCreationStarted ) )
            {
                bool valid;
                int row;
                System.DateTime cdate = GetDate( point, out valid, out row );
                if ( valid )
                {
                    SetTemporaryCursor( CreateActivityCursor );
                    cdate = SnapTime( cdate );
                    if ( cdate > _lastMoveDate )
                    {
                        _interactionInterval = new DateTimeInterval( _lastMoveDate, cdate );
                    }
                    else
                    {
                        _interactionInterval = new DateTimeInterval( cdate, _lastMoveDate );
                    }
                }
                else
                {
                    SetTemporaryCursor( Cursors.No ); // invalid zone
                }
                if ( started && ShowEditingToolTips )
                {
                    System.Drawing.Point p = this._mouseDownPos;
                    System.Drawing.Rectangle col = GetCellRectangle( GetCellIndex( this._pivotDate ) );
                    p.Y = col.Y + CellHeaderHeight + ( _interactionRow ) *
                        ( ActivityBarHeight + verticalTaskMargin ) - verticalTaskMargin;
                    p.X -= 5;
                    EditingToolTip.ShowToolTip( this, _interactionActivity, p,
                        ActivityBarStyle.EditAction.FromAndToProperties, _interactionInterval,
                        CanCreateActivity( this._interactionInterval ) );
                }
                else if ( valid )
                {
                    EditingToolTip.Update( this, ActivityBarStyle.EditAction.FromAndToProperties,
                        _interactionInterval, CanCreateActivity( this._interactionInterval ) );
                }
                Invalidate();
            }
        }

        private bool CanCreateActivity( DateTimeInterval interval )
        {
            return interval.Duration >= System.TimeSpan.FromHours( 3 );
        }

        private void CreatingActivityMouseUp( System.Windows.Forms.MouseEventArgs e )
        {
            if ( GetFlag( FlagCreatingActivity ) )
            {
                StopVerticalAutoScroll();
                StopHorizontalAutoScroll();
                RestoreCursor();
                EditingToolTip.HideToolTip( this );

                SetFlag( FlagCreatingActivity, false );
                if ( GetFlag( FlagActivityCreationStarted ) )
                {
                    Invalidate();
                    Update(); // To see the bar after resize
                    if ( CanCreateActivity( _interactionInterval ) )
                    {
                        OnCreateActivity( new CreateActivityEventArgs( this.GanttModel,
                            this._interactionInterval, this.Resource ) );
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when an activity is created with the mouse pointer.
        /// </summary>
        ///
        /// <remarks>
        /// The <i>CreateActivity</i> event enables the user to create a new
        /// activity with the mouse pointer.
        /// The method being called is an instance of the
        /// <see cref="CreateActivityEventHandler"/> class that must be
        /// created by the user.
        /// 
        /// <code lang="cs">
        /// // Event handling code :
        /// void CreateActivity(object sender, CreateActivityEventArgs e) {
        ///   IActivity newActivity = model.NewActivity();
        ///   newActivity.TimeInterval = e.Interval;
        ///   if (e.Resource != null) {
        ///     newActivity.AddResource(e.Resource);
        ///   }
        /// }
        /// 
        /// // Event registration code :
        /// calendarView.CreateActivity += new CreateActivityEventHandler(CreateActivity);
        /// </code>
        /// 
        /// <list type="bullet">
        /// <item>
        /// <c>Access</c> : read/write
        /// </item>
        /// <item>
        /// <c>Category</c> : Behavior
        /// </item>
        /// </list>
        /// </remarks>
        ///
        /// <param name="sender">a reference to the object that sent the event</param>
        /// <param name="e">an object which contains the event data</param>
        [Description( "Occurs when an activity is created using the mouse pointer." )]
        [Category( "Behavior" )]
        public event CreateActivityEventHandler CreateActivity;

        /// <summary>
        /// Raises the <see cref="CreateActivity"/> event.
        /// </summary>
        /// <param name="e">The event data</param>
        protected virtual void OnCreateActivity( CreateActivityEventArgs e )
        {
            CreateActivityEventHandler handler = this.CreateActivity;
            if ( handler == null )
            {
                e.DefaultCreateActivity();
                return;
            }
            handler( this, e );
        }

        #endregion creating an activity

        #region Window data

        private bool InInteraction()
        {
            return GetFlag( FlagEditingActivity ) ||
                GetFlag( FlagCreatingActivity ) ||
                GetFlag( FlagResizingColumn ) || GetFlag( FlagResizingRow );
        }

        internal void SetTemporaryCursor( System.Windows.Forms.Cursor c )
        {
            if ( !GetFlag( FlagCursorNeedRestore ) )
            {
                SetFlag( FlagCursorNeedRestore, true );
                _restoreCursor = this.Cursor;
            }
            this.Cursor = c;
        }

        internal void RestoreCursor()
        {
            if ( GetFlag( FlagCursorNeedRestore ) )
            {
                SetFlag( FlagCursorNeedRestore, false );
                this.Cursor = this._restoreCursor;
            }
        }
        #endregion Window data
        #region Processing Window Messages
        [System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode )]
        protected override void WndProc( ref Message m )
        {
            if ( m.Msg == WM_NCPAINT
                && Application.RenderWithVisualStyles
                && _borderStyle == BorderStyle.Fixed3D )
            {
                // we paint at the end of the message so that we paint over that "EdgePaint".
                DrawUtil.DrawFlatVisualStyleBorder( ref m );
                return;
            }
            else if ( m.Msg == WM_CANCELMODE )
            {
                if ( InInteraction() )
                {
                    StopVerticalAutoScroll();
                    StopHorizontalAutoScroll();
                    RestoreCursor();
                    EditingToolTip.HideToolTip( this );
                    SetFlag( FlagEditingActivity, false );
                    SetFlag( FlagCreatingActivity, false );
                    SetFlag( FlagResizingColumn, false );
                    SetFlag( FlagResizingRow, false );
                    Invalidate();
                }
                _cancelInteraction = true;
            }
            else if ( m.Msg == WM_CONTEXTMENU && InInteraction() )
            {
                // no context menu while an interaction is in progress.
                return;
            }
            base.WndProc( ref m );
        }
        #endregion Processing Window Messages
        #region Processing Inputs
        private System.Drawing.Point _lastMouseDown = new System.Drawing.Point();

        /// <summary>
        /// Raises the <see cref="Control.MouseDown"/> event.
        /// </summary>
        /// <param name="e">Mouse event data.</param>
        protected override void OnMouseDown( System.Windows.Forms.MouseEventArgs e )
        {
            if ( TopLevelControl != null )
            {
                _cancelInteraction = false;
                Focus();
                if ( !this.Focused || _cancelInteraction )
                {
                    return;
                }
            }
            _lastMouseDown = new Point( e.X, e.Y );
            CalendarView.HitTestInfo hti = HitTest( _lastMouseDown );
            switch ( hti.Type )
            {
                case CalendarView.HitTestType.Activity:
                    OnActivityMouseDown( e, hti );
                    break;
                case CalendarView.HitTestType.ColumnResize:
                    ResizingColumnMouseDown( e );
                    break;
                case CalendarView.HitTestType.RowResize:
                    ResizingRowMouseDown( e );
                    break;
                case CalendarView.HitTestType.Day:
                    CreatingActivityMouseDown( e, hti );
                    break;
            }
            base.OnMouseDown( e );
        }

        /// <summary>
        /// Raises the <see cref="Control.MouseMove"/> event.
        /// </summary>
        /// <param name="e">Mouse event data.</param>
        protected override void OnMouseMove( System.Windows.Forms.MouseEventArgs e )
        {
            if ( GetFlag( FlagCreatingActivity ) )
            {
                CreatingActivityMouseMove( e );
            }
            else if ( GetFlag( FlagEditingActivity ) )
            {
                MovingActivityMouseMove( e );
            }
            else if ( GetFlag( FlagResizingColumn ) )
            {
                ResizingColumnMouseMove( e );
            }
            else if ( GetFlag( FlagResizingRow ) )
            {
                ResizingRowMouseMove( e );
            }
            else
            {
                CalendarView.HitTestInfo hti = HitTest( new Point( e.X, e.Y ) );
                if ( !this.AutoFit && hti.Type == CalendarView.HitTestType.ColumnResize )
                {
                    SetTemporaryCursor( Cursors.SizeWE );
                }
                else if ( hti.Type == CalendarView.HitTestType.RowResize )
                {
                    SetTemporaryCursor( Cursors.SizeNS );
                }
                else if ( hti.Type == CalendarView.HitTestType.Activity )
                {
                    if ( CanEditActivities )
                    {
                        if ( hti.clickAtEnd )
                        {
                            SetTemporaryCursor( this.ResizeCursor );
                        }
                        else
                        {
                            SetTemporaryCursor( this.MoveCursor );
                        }
                    }
                    else
                    {
                        RestoreCursor();
                    }
                    IActivity a = hti.Activity;
                    if ( ShowTooltips && _tooltipObject != a )
                    {
                        _tooltip.Active = false;
                        _tooltip.SetToolTip( this, GetActivityToolTip( a ) );
                        _tooltip.Active = true;
                        _tooltipObject = a;
                    }
                }
                else
                {
                    RestoreCursor();
                    _tooltip.SetToolTip( this, null );
                    _tooltipObject = null;
                }
            }
            base.OnMouseMove( e );
        }

        /// <summary>
        /// Raises the <see cref="Control.MouseUp"/> event.
        /// </summary>
        /// <param name="e">Mouse event data.</param>
        protected override void OnMouseUp( System.Windows.Forms.MouseEventArgs e )
        {
            if ( GetFlag( FlagCreatingActivity ) )
            {
                CreatingActivityMouseUp( e );
            }
            else if ( GetFlag( FlagEditingActivity ) )
            {
                MovingActivityMouseUp( e );
            }
            else if ( GetFlag( FlagResizingColumn ) )
            {
                ResizingColumnMouseUp( e );
            }
            else if ( GetFlag( FlagResizingRow ) )
            {
                ResizingRowMouseUp( e );
            }
            base.OnMouseUp( e );
        }
        #endregion Processing Mouse Inputs
        #endregion -Properties-

        #region -Members-

        private ILOG.Views.Gantt.Data.IActivity _interactionActivity = null;
        private DateTimeInterval _interactionInterval;
        private int _resizeColumnPos;
        private int _resizeRowPos;
        private bool _interactionActivityRounded;
        private int _interactionRow;
        private int _interactionInitialRow;
        private System.DateTime _lastMoveDate;
        private bool _cancelInteraction = false;
        private System.Drawing.Point _mouseDownPos = System.Drawing.Point.Empty;

        // Horizontal offset, vertical offset is the scrolling date
        private int _horizontalOffset;
        private System.DateTime _firstVisibleTime;
        private System.DateTime _firstScrollTime;
        private System.DateTime _endScrollTime;
        private CalendarViewBarStyleCollection _barStyles = new CalendarViewBarStyleCollection();
        private IGanttModel _ganttModel;
        private IResource _resource = null;
        private string _cellHeaderDateFormat;
        private ActivityEvaluationContext _activityTooltipContext;

        private int _columnWidth;
        private int _rowHeight;
        private System.Threading.Thread _layoutThread = null;
        private Color _backgroundColor;
        private Color _alternatingBackColor;
        private Color _headerBackColor;
        private Color _headerForeColor;
        private Color _dayGridLineColor;
        private Color _weekGridLineColor;
        private Color _nonWorkingBackColor;
        private uint _flags = 0u;
        private FlatStyle _flatStyle = FlatStyle.Standard;
        private BorderStyle _borderStyle = BorderStyle.Fixed3D;
        private System.Drawing.Font _headerFont = null;
        private GridLineStyle _dayGridLineStyle;
        private GridLineStyle _weekGridLineStyle;
        private Color _cellHeaderColor;
        private string _sortBy = string.Empty;
        private CalendarView.ActivityData[] _displayedActivities = new CalendarView.ActivityData[ 0 ];
        private string _activityTooltip;
        private Expression _activityTooltipExpression;
        private System.Collections.Hashtable _tasksHash = new System.Collections.Hashtable();
        internal System.Windows.Forms.ToolTip _tooltip;
        private ActivitiesTimeRange _timeRange;
        internal CalendarView.Cell[] _cells;
        private WorkCalendar _workCalendar = null;
        private System.Windows.Forms.Cursor _restoreCursor = null;
        private System.Windows.Forms.Cursor _moveCursor;
        private System.Windows.Forms.Cursor _resizeCursor;
        private System.Windows.Forms.Cursor _createCursor;
        internal object _tooltipObject;
        private System.Windows.Forms.VScrollBar _vScrollBar;
        private System.Windows.Forms.HScrollBar _hScrollBar;
        private int _useCompatibleTextRendering = -1;
        private ITimeIterator _snapController;
        private TimeUnit _snapUnit;
        // Constants definition

        private static readonly object EventBorderStyleChanged;
        private static readonly object EventAlternatingBackColorChanged;
        private static readonly object EventHeaderBackColorChanged;
        private static readonly object EventHeaderForeColorChanged;
        private static readonly object EventHeaderFontChanged;
        private static readonly object EventFlatStyleChanged;
        private static readonly object EventDayGridLineColorChanged;
        private static readonly object EventWeekGridLineColorChanged;
        private static readonly object EventDayGridLineStyleChanged;
        private static readonly object EventWeekGridLineStyleChanged;
        private static readonly object EventBackgroundColorChanged;
        private static readonly object EventCellHeaderDateFormatChanged;
        private static readonly object EventCellHeaderColorChanged;
        private static readonly object EventAutoFitChanged;
        private static readonly object EventSortByChanged;
        private static readonly object EventAscendingSortChanged;
        private static readonly object EventCompactWeekEndChanged;
        private static readonly object EventFirstVisibleDateChanged;
        private static readonly object EventColumnWidthChanged;
        private static readonly object EventCompactLayoutChanged;
        private static readonly object EventGanttModelChanged;
        private static readonly object EventResourceChanged;
        private static readonly object EventRowHeightChanged;
        private static readonly object EventActivityToolTipChanged;
        private static readonly object EventShowToolTipsChanged;
        private static readonly object EventMoveCursorChanged;
        private static readonly object EventCanEditActivitiesChanged;
        private static readonly object EventCanCreateActivityChanged;
        private static readonly object EventShowEditingToolTipsChanged;
        private static readonly object EventLayoutStarted;
        private static readonly object EventLayoutDone;
        private static readonly object EventCreateActivityCursorChanged;
        private static readonly object EventResizeCursorChanged;
        private static readonly object EventNonWorkingBackColorChanged;

        internal static string _defaultActivityToolTipFormat;

        internal System.ComponentModel.License _license; //for calendar view

        private const long OneDay = 24 * 3600 * 10000000L; // 10000000 ticks in a second 
        private const int activityStartDelta = 3;

        private const uint FlagHScrollBarVisible = 1u;
        private const uint FlagInitializing = 2u;
        private const uint FlagEditingActivity = 4u;
        private const uint FlagStyleModified = 8u;
        private const uint FlagCellCacheValid = 16u;
        private const uint FlagRoundActivities = 32u;
        private const uint FlagAutoFit = 64u;
        private const uint FlagLayoutValid = 128u;
        private const uint FlagCompactLayout = 256u;
        private const uint FlagActivitySortValid = 512u;
        private const uint FlagCompactWeekEnd = 1024u;
        private const uint FlagListOfActivitiesValid = 2048u;
        private const uint FlagAscendingSort = 4096u;
        private const uint FlagResizingColumn = 8192u;
        private const uint FlagResizingRow = 16384u;
        private const uint FlagNonLayoutedRows = 32768u;
        private const uint FlagShowTooltips = 65536u;
        private const uint FlagCanEditActivities = 131072u;
        private const uint FlagShowEditingTooltips = 262144u;
        private const uint FlagCanCreateActivity = 524288u;
        private const uint FlagCreatingActivity = 1048576u;
        private const uint FlagCursorNeedRestore = 2097152u;
        private const uint FlagActivityCreationStarted = 4194304u;
        private const uint FlagScrollingHorizontally = 8388608u;
        private const uint FlagChangingEndTime = 16777216u;

        private const int WM_NCPAINT = 0x0085;
        private const int WM_CANCELMODE = 0x001F;
        private const int WM_CONTEXTMENU = 0x007B;
        private const int WS_BORDER = 0x00800000;
        private const int WS_EX_CLIENTEDGE = 0x00000200;

        /// <summary>
        /// Image drawn in a day cell when some of its activities are not visible (file more.png).
        /// </summary>
        private static readonly System.Drawing.Image OverflowImage;

        ///<summary>
        ///setup the static variables after all static final constants are setup
        ///</summary>
        static CalendarView()
        {
            EventBorderStyleChanged = new object();
            EventAlternatingBackColorChanged = new object();
            EventHeaderBackColorChanged = new object();
            EventHeaderForeColorChanged = new object();
            EventHeaderFontChanged = new object();
            EventFlatStyleChanged = new object();
            EventDayGridLineColorChanged = new object();
            EventWeekGridLineColorChanged = new object();
            EventDayGridLineStyleChanged = new object();
            EventWeekGridLineStyleChanged = new object();
            EventBackgroundColorChanged = new object();
            EventCellHeaderDateFormatChanged = new object();
            EventCellHeaderColorChanged = new object();
            EventAutoFitChanged = new object();
            EventSortByChanged = new object();
            EventAscendingSortChanged = new object();
            EventCompactWeekEndChanged = new object();
            EventFirstVisibleDateChanged = new object();
            EventColumnWidthChanged = new object();
            EventCompactLayoutChanged = new object();
            EventGanttModelChanged = new object();
            EventResourceChanged = new object();
            EventRowHeightChanged = new object();
            EventActivityToolTipChanged = new object();
            EventShowToolTipsChanged = new object();
            EventMoveCursorChanged = new object();
            EventCanEditActivitiesChanged = new object();
            EventCanCreateActivityChanged = new object();
            EventShowEditingToolTipsChanged = new object();
            EventLayoutStarted = new object();
            EventLayoutDone = new object();
            EventCreateActivityCursorChanged = new object();
            EventResizeCursorChanged = new object();
            EventNonWorkingBackColorChanged = new object();
            OverflowImage = new Bitmap( typeof( CalendarView ), "more.png" );
            _defaultActivityToolTipFormat = "$activity + ' : ' + ((Name != '')? Name : ID)" +
                " + '\\n' + $startTime + ' : ' + StartTime + '\\n' + $endTime + ' : ' + EndTime" +
                "+ '     ' + $duration + ' : ' + Duration";
        }

        #endregion Members

        #region - timer -
        private class ScrollUpDownTimer : System.Windows.Forms.Timer
        {
            private CalendarView v;
            internal bool up = false;

            public ScrollUpDownTimer( CalendarView v )
            {
                this.v = v;
            }

            protected override void OnTick( EventArgs e )
            {
                v.FirstVisibleDate = v.FirstVisibleDate.AddDays( up ? -7 : 7 );
            } // onTime
        } // ScrollUpDownTimer

        private class ScrollRightLeftTimer : System.Windows.Forms.Timer
        {
            private CalendarView v;
            internal bool right = false;

            public ScrollRightLeftTimer( CalendarView v )
            {
                this.v = v;
            }

            protected override void OnTick( EventArgs e )
            {
                if ( right )
                {
                    v._horizontalOffset += v.ColumnWidth;
                }
                else
                {
                    v._horizontalOffset -= v.ColumnWidth;
                }

                v.UpdateHorizontalScroll();
            } // onTime
        } // ScrollRightLeftTimer
        #endregion - timer

        /// <summary>
        /// Called for each piece of activity bar laid out in the visible cells.
        /// Returning false stops the iteration.
        /// </summary>
        internal delegate bool IterateActivityCallback( CalendarView.ActivityData ad,
            System.Drawing.Rectangle cellRect, System.Drawing.Rectangle activityRect, bool drawingStart,
            bool drawingEnd );
    }
}
