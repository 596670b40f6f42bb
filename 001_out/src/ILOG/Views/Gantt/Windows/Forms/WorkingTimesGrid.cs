using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using ILOG.Views.Gantt.Data;
using System.Drawing.Printing;

namespace ILOG.Views.Gantt.Windows.Forms {
  /// <summary>
  /// Paints non working time areas corresponding to a work calendar in the background
  /// of the timeline.
  /// </summary>
  /// 
  [DesignerSerializer("ILOG.Views.Gantt.Windows.Forms.Design.WorkingTimesGridSerializer, " +
#if COMPACT_2005
    "ILOG.Gantt.Design.Compact1, " +
#else
    "ILOG.Gantt.Design, " +
#endif // COMPACT_2005
     "Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(CodeDomSerializer))]
  public class WorkingTimesGrid : TimeGrid {

    static readonly System.Drawing.Color DefaultNonWorkingTimeForeColor = System.Drawing.SystemColors.ControlDark;
    static readonly System.Drawing.Color DefaultNonWorkingTimeBackColor = System.Drawing.Color.Transparent;

    WorkCalendar _calendar = null;

    System.Drawing.Color _foreColor = DefaultNonWorkingTimeForeColor;
    System.Drawing.Color _backColor = DefaultNonWorkingTimeBackColor;

    HatchStyle _hatchStyle = HatchStyle.Percent25;
    int _minSize = 20;
    bool _useHatch = false;

    /// <summary>
    /// Initializes a new instance of the <see cref="WorkingTimesGrid"/> class with a default work
    /// calendar. 
    /// </summary>
    /// <overloads>
    /// Initializes a new instance of the <see cref="WorkingTimesGrid"/> class.
    /// </overloads>
    public WorkingTimesGrid()
      : base() {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WorkingTimesGrid"/> class with a
    /// specified work calendar.
    /// </summary>
    /// <param name="calendar">The work calendar.</param>
    /// <overloads>
    /// Initializes a new instance of the <see cref="WorkingTimesGrid"/> class.
    /// </overloads>
    public WorkingTimesGrid(WorkCalendar calendar) {
      Calendar = calendar;
    }

    /// <summary>
    /// Gets or sets the minimum size of the non working time intervals.
    /// </summary>
    /// <value>The number of pixels representing the minimum size of
    /// the non working time intervals.</value>
    /// <exception cref="ArgumentOutOfRangeException"><c>value</c> is less than or equal to 0</exception>
    [DefaultValue(20)]
    [Localizable(true)]
    [Category("Appearance")]
    [Description("The minimum size of non-working time strips.")]
    public int MinStripSize {
      get {
        return _minSize;
      }
      set {
        if (value < 1) {
          throw new ArgumentOutOfRangeException("value", value, "MinStripSize must be greater than 0.");
        }
        if (_minSize != value) {
          _minSize = value;
          OnTimeGridChanged(EventArgs.Empty);
        }
      }
    }

    #region LooksProperties

    /// <summary>
    /// Gets or sets the HatchStyle.
    /// </summary>
    /// <value>The HatchStyle.</value>
    [DefaultValue(HatchStyle.Percent25)]
    [Localizable(true)]
    [Category("Appearance")]
    [Description("The hatch style for the nonworking time areas.")]
    public HatchStyle HatchStyle {
      get { return _hatchStyle; }
      set {
        if (value != _hatchStyle) {
          _hatchStyle = value;
          OnTimeGridChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Determines whether to use hatch to paint nonworking time.
    /// </summary>
    /// <value>Set to <see langword="true"/> if the non working time intervals are 
    /// filled with a hatch rather than with a flat color.
    /// The default is <c>false</c>.
    /// </value>
    [DefaultValue(false)]
    [Localizable(true)]
    [Category("Appearance")]
    [Description("Indicates whether to paint nonworking time area using a hatch brush.")]
    public bool UseHatch {
      get { return _useHatch; }
      set {
        if (_useHatch != value) {
          _useHatch = value;
          OnTimeGridChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets the color used to paint nonworking time.
    /// </summary>
    /// <value>The ForeColor property.</value>
    [Localizable(true)]
    [Category("Appearance")]
    [Description("The foreground color of nonworking time areas.")]
    public Color ForeColor {
      get { return _foreColor; }
      set {
        if (_foreColor != value) {
          _foreColor = value;
          OnTimeGridChanged(EventArgs.Empty);
        }
      }
    }

    bool ShouldSerializeForeColor() {
      return ForeColor != DefaultNonWorkingTimeForeColor;
    }

    void ResetForeColor() {
      ForeColor = DefaultNonWorkingTimeForeColor;
    }

    /// <summary>
    /// Gets or sets the color used to paint nonworking time.
    /// </summary>
    /// <value>The BackColor property.</value>
    [Localizable(true)]
    [Category("Appearance")]
    [Description("The background color of nonworking time areas.")]
    public Color BackColor {
      get { return _backColor; }
      set {
        if (_backColor != value) {
          _backColor = value;
          OnTimeGridChanged(EventArgs.Empty);
        }
      }
    }

    bool ShouldSerializeBackColor() {
      return BackColor != DefaultNonWorkingTimeBackColor;
    }

    void ResetBackColor() {
      BackColor = DefaultNonWorkingTimeBackColor;
    }

    #endregion

    #region Miscellaneous methods


    /// <summary>
    /// Gets or sets the calendar object.
    /// </summary>
    /// <value>The Calendar property.</value>
    [DefaultValue(null)]
    [TypeConverter("ILOG.Views.Gantt.Windows.Forms.Design.CalendarReferenceConverter, " +
#if COMPACT_2005
       "ILOG.Gantt.Design.Compact1, " +
#else
       "ILOG.Gantt.Design, " +
#endif // COMPACT_2005
        "Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340")]
    [Category("Data")]
    [Description("The calendar object that defines working times.")]
    public WorkCalendar Calendar {
      get {
        return _calendar;
      }
      set {
        if (_calendar != value) {
          if (_calendar != null && !_calendar.IsPredefinedCalendar) {
            _calendar.Changed -= new EventHandler(CalendarChanged);
            _calendar.Disposed -= new EventHandler(OnWorkCalendarDisposed);
          }
          _calendar = value;
          if (_calendar != null && !_calendar.IsPredefinedCalendar) {
            _calendar.Changed += new EventHandler(CalendarChanged);
            _calendar.Disposed += new EventHandler(OnWorkCalendarDisposed);
          }
          OnTimeGridChanged(EventArgs.Empty);
        }
      }
    }
    private void OnWorkCalendarDisposed(object sender, EventArgs e) {
      Calendar = null;
    }
    /// <summary>
    /// Returns the work calendar which determines working time.
    /// </summary>
    /// <returns>The work calendar.</returns>
    protected virtual WorkCalendar GetCalendar() {
      IGanttModelProvider provider = TimeControl as IGanttModelProvider;

      if (provider == null) {
        return null;
      }
      if (Calendar != null) {
        return Calendar;
      }
      IGanttModel model = provider.GanttModel;
      if (model == null) {
        return null;
      }
      SchedulingActivity activity = null;
      SchedulingResource resource = null;
      SchedulingReservation reservation = null;
      if (DataContext != null) {
        activity = DataContext as SchedulingActivity;
        resource = DataContext as SchedulingResource;
        reservation = DataContext as SchedulingReservation;
        if (reservation != null) {
          activity = reservation.Activity as SchedulingActivity;
          resource = reservation.Resource as SchedulingResource;
        }
        if (resource != null && resource.Calendar != null) {
          return resource.Calendar;
        }
        if (activity != null && activity.Calendar != null) {
          return activity.Calendar;
        }
      }
      ProjectSchedulingModel projectSchedulingModel = model as ProjectSchedulingModel;
      if (projectSchedulingModel == null) {
        return WorkCalendar.Standard;
      }
      return projectSchedulingModel.Calendar;
    }
    #endregion

    #region Internal Methods
    /// <summary>
    /// Paints non-working time intervals.
    /// </summary>
    /// <param name="g">The graphics.</param>
    /// <param name="rect">The clip rectangle.</param>
    protected internal override void Paint(Graphics g, RectangleF rect) {
      WorkCalendar calendar = GetCalendar();
      if (null == calendar) {
        return;
      }
      Color c;
      if (ShouldSerializeForeColor()) {
        c = _foreColor;
      }
      else {
        c = Color.FromArgb(100, _foreColor);
      }

      Brush brush;
      if (_useHatch) {
        brush = new HatchBrush(_hatchStyle, _foreColor, _backColor);
      }
      else {
        brush = new SolidBrush(c);
      }
      Point oldRenderingOrigin = g.RenderingOrigin;
      if (brush is HatchBrush) {
        int x = (int)((long)Math.Floor(TimeControl.GetLocation(TimeControl.ReferenceDate)) % 8);
        int y = -TimeControl.VerticalOffset % 8;
        g.RenderingOrigin = new Point(x, y);
      }

      try {
        PaintNonWorkingTimeIntervals(g, calendar, brush, rect);
      } catch (InvalidOperationException) {
      } finally {
        brush.Dispose();
        g.RenderingOrigin = oldRenderingOrigin;
      }
    }

    private void PaintNonWorkingTimeIntervals(Graphics g, WorkCalendar calendar, System.Drawing.Brush brush, RectangleF rect) {
      double minPixelSize = this._minSize;
      double sizeOfOneDay = ((ITimeLine)TimeControl).GetSizeOf(TimeSpan.FromDays(1));
      double minDurationInDays = (minPixelSize - 1) / sizeOfOneDay;
      double minPixelSizeOfCorrespondingDuration = ((ITimeLine)TimeControl).GetSizeOf(TimeSpan.FromDays(minDurationInDays));
      try {

        DateTime startTime;
        try {
          if (calendar.HasPreviousWorkingTime(TimeControl.FirstVisibleTime)) {
            startTime = calendar.PreviousWorkingTime(TimeControl.FirstVisibleTime);
          }
          else {
            startTime = TimeControl.FirstVisibleTime;
          }
        } catch (Exception) {
          startTime = DateTime.MinValue;
        }
        DateTime endTime;
        try {
          if (calendar.HasNextWorkingTime(TimeControl.LastVisibleTime)) {
            endTime = calendar.NextWorkingTime(TimeControl.LastVisibleTime);
          }
          else {
            endTime = TimeControl.LastVisibleTime;
          }
        } catch (Exception) {
          endTime = DateTime.MaxValue;
        }
        if (!calendar.HasNextNonWorkingTime(startTime)) {
          return;
        }
        DateTime beginTime = calendar.NextNonWorkingTime(startTime);
        while (beginTime < endTime) {
          DateTime tmpEndTime;
          if (!calendar.HasNextWorkingTime(beginTime)) {
            tmpEndTime = endTime;
          } // if (! calendar.HasNextWorkingTime(beginTime))
          else {
            tmpEndTime = calendar.NextWorkingTime(beginTime);
          }
          if (tmpEndTime > endTime) {
            tmpEndTime = endTime;
          } // if (tmpEndTime > endTime)
          DateTimeInterval timeInterval = new DateTimeInterval(beginTime, tmpEndTime);
          double pixelSize = ((ITimeLine)TimeControl).GetSizeOf(timeInterval.Duration);
          // Draw this interval if and only if it's big
          // enough on the screen (specified by 'minPixelSize')
          if (pixelSize >= minPixelSize) {
            RectangleF bounds = TimeControl.GetIntervalBounds(timeInterval);
            // bounds turned vertical bounds
            bounds.Y = rect.Y;
            bounds.Height = rect.Height;
            if ((bounds.Width >= 1) && (g.IsVisible(bounds))) {
              PaintNonWorkingTime(g, brush, timeInterval, bounds);
            } // if
          } // if (pixelSize >= minPixelSize)
          if ((minDurationInDays >= 1) && (minPixelSizeOfCorrespondingDuration < minPixelSize)) {
            // In order to avoid to compute and process too many interal,
            // we jump few days before going on with the computation.
            // The number of days is equivalent to the time to display on MinInSize pixels.
            tmpEndTime = calendar.PreviousWorkingTime(tmpEndTime.AddDays(minDurationInDays));
          }
          if (!calendar.HasNextNonWorkingTime(tmpEndTime)) {
            return;
          }
          beginTime = calendar.NextNonWorkingTime(tmpEndTime);
        }
      } catch (Exception) {
      }
    }

    /// <summary>
    /// Paints non-working time interval.
    /// </summary>
    /// <param name="g">The graphics.</param>
    /// <param name="brush">The brush.</param>
    /// <param name="interval">The interval to paint.</param>
    /// <param name="rect">The bounding rectangle in device units.</param>
    protected virtual void PaintNonWorkingTime(Graphics g, Brush brush, DateTimeInterval interval,
                                               RectangleF rect) {
      g.FillRectangle(brush, rect);
    }
    #endregion

    #region Event handling

    private void CalendarChanged(object sender, EventArgs e) {
      OnTimeGridChanged(EventArgs.Empty);
    }
    #endregion
  }
}
