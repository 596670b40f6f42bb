/*
 * An abstract Windows Forms control that lays a time scale across a "time rectangle", which is the
 * client area minus margins. It converts between dates and pixel x-positions by passing date/unit
 * conversions to an ITimeLine. It subscribes to that time line's events, and it creates its own
 * LinearTimeLine when none is supplied or the supplied one is disposed. Pixel locations are
 * measured from FirstVisibleTime, offset from the rectangle's left edge, or mirrored from its
 * right edge in right-to-left layout, and are cached until the geometry or the time line changes.
 * Resizing, margin, border and layout changes trigger OnTimeRectangleChanged, which in turn raises
 * VisibleWidthChanged and then VisibleDurationChanged, and the latter can shift the view back
 * inside the DateTime range. While PrintingContext is set, time queries answer from that context,
 * and BeginUpdate/EndUpdate and BeginInit/EndInit suppress repaints or defer VisibleDuration until
 * they are ended.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Security.Permissions;

using ILOG.Views.Internal.Drawing;
using ILOG.Views.Internal;

namespace ILOG.Views.Gantt.Windows.Forms
{

    /// <summary>
    /// TimeControl is a control that displays date and time information as a time line.
    /// </summary> 
    [ DefaultEvent( "TimeLineChanged" ),
      DefaultProperty ("TimeLine"),
      LicenseProvider(typeof(ILOG.Views.Internal.ILOGGanttLicenseProvider))
    ]
    public abstract class TimeControl 
        : System.Windows.Forms.Control, 
          System.ComponentModel.ISupportInitialize,
          ITimeScrollable,
          ITimeLine
    {
        /// <summary>
        /// Filled by LicenseManager.Validate in the constructor or in ValidateLicense; OnPaint
        /// throws a LicenseException while it is null, and Dispose releases it and clears it.
        /// </summary>
        internal License _license;

        /// <summary>
        /// Create a new TimeControl.
        /// </summary>
        protected TimeControl() 
            : this (null)
        {
        }

        /// <summary>
        /// ReferenceDate starts from this value; ShouldSerializeReferenceDate compares against it,
        /// so the designer writes only other dates, and ResetReferenceDate restores it.
        /// </summary>
        private static DateTime DefaultReferenceDate = new DateTime(2000, 1, 1);
        
        /// <summary>
        /// Create a new TimeControl with a specific time line controller.
        /// </summary>
        protected TimeControl(ITimeLine timeLine)
            : this(timeLine, true)
        {}


        /// <summary>
        /// Anchors the background image tiling: PaintBackgroundImage shifts the tiles by this
        /// date's pixel location, so the pattern scrolls with the time line.
        /// </summary>
        private DateTime _referenceDate = DefaultReferenceDate;
        private DateTime _firstVisibleTime = DateTime.Now;
        /// <summary>
        /// Color.Empty means "follow BackColor": the BackgroundColor getter then returns BackColor,
        /// and OnBackColorChanged forwards the change only in this state.
        /// </summary>
        private Color _backgroundColor = Color.Empty;
        private BorderStyle _borderStyle = BorderStyle.Fixed3D;
        /// <summary>
        /// Pending VisibleDuration, stored while the handle does not exist or initialization is
        /// running; EndInit or OnCreateControl applies it when it is positive and then resets it to
        /// zero.
        /// </summary>
        private TimeSpan _duration = TimeSpan.Zero;
        
        /// <summary>
        /// Created with this control as owner, so every margin change calls back into
        /// OnTimeRectangleChanged and repaints.
        /// </summary>
        private Margins _margins;
        /// <summary>
        /// Not null after the constructor, because the TimeLine setter and Dispose both put a new
        /// LinearTimeLine in place of null.
        /// </summary>
        private ITimeLine _timeLine;
        
        /// <summary>
        /// Backing value of ZoomAnimationSteps; the setter rejects negatives, so it stays zero or
        /// more.
        /// </summary>
        private int _animationSteps = 0;
        /// <summary>
        /// Nesting depth of BeginUpdate calls; CanInvalidate is true only at zero.
        /// </summary>
        private int _updating = 0;

        /// <summary>
        /// Cached result of TimeRectangle, recomputed lazily whenever _timeRectangleValid is false.
        /// </summary>
        private Rectangle _timeRectangle;
        /// <summary>
        /// Cleared by OnTimeRectangleChanged after a resize, margin, border or layout change; set
        /// again once TimeRectangle recomputes the cache.
        /// </summary>
        private bool _timeRectangleValid;
        /// <summary>
        /// True when the time line was created here because null was assigned; it decides whether
        /// TimeLine or the FirstVisibleTime/VisibleDuration pair is serialized.
        /// </summary>
        private bool _defaultTimeLine;
        /// <summary>
        /// True between BeginInit and EndInit; VisibleDuration and the Margins setters change their
        /// behaviour while it is set.
        /// </summary>
        private bool _initializing;
        /// <summary>
        /// Cached copy of RightToLeft == Yes; when true, time runs from the time rectangle's right
        /// edge toward its left edge.
        /// </summary>
        private bool _rightToLeft;
        /// <summary>
        /// Set together with _printContext by the PrintingContext setter, so it is true exactly
        /// while a print context is present.
        /// </summary>
        internal bool _printing = false;
        private PrintContext _printContext = null;

        /// <summary>
        /// Every other constructor ends here with checkLicense true; with false, _license stays
        /// null until ValidateLicense is called, and painting throws until then.
        /// </summary>
        internal TimeControl( ITimeLine timeLine, bool checkLicense )
        {
            if (checkLicense)
            {
                _license = LicenseManager.Validate(typeof(TimeControl), this);
            }
           
            // The margins are created before the time line is assigned, so any time-rectangle
            // computation that the TimeLine setter triggers already finds them.
            _margins = new Margins(this);

            // User painting that is double-buffered and done only in WM_PAINT: OnPaintBackground
            // and OnPaint together draw the whole surface.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | 
            ControlStyles.DoubleBuffer, true);
            // The control cannot be selected, so clicks and tabbing do not move focus to it.
            SetStyle(ControlStyles.Selectable, false);

            // Reads the inherited RightToLeft value once here; after this, OnRightToLeftChanged
            // keeps the cache current.
            _rightToLeft = RightToLeft == RightToLeft.Yes;

            // Assigned through the property so that creating the default time line and subscribing
            // to its events happen in one place, even when timeLine is null.
            TimeLine = timeLine;
        }

        /// <summary>
        /// clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Unhooks every handler from the time line so that a time line shared with other
            // controls no longer calls into this one, then puts a new LinearTimeLine in its place
            // so _timeLine stays non-null for any later access.
            if (disposing)
            {
                if (_timeLine is IComponent) 
                {
                    (_timeLine as IComponent).Disposed -= new EventHandler(DetachTimeLine);
                }
                _timeLine.TimeLineChanging -= new TimeLineChangeEventHandler(TimeLineIsChanging);
                _timeLine.TimeLineChanged -= new TimeLineChangeEventHandler(TimeLineHasChanged);

                _timeLine = new LinearTimeLine();
                if ( _license != null )
                {
                    _license.Dispose();
                    _license = null;
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Validates the license for the given type and instance, replacing _license with the
        /// result; it is used when the constructor was run with checkLicense false.
        /// </summary>
        internal void ValidateLicense(Type type, object instance)
        {
            _license = LicenseManager.Validate(type, instance);
        }
        
        /// <summary>
        /// The BackgroundImageLayout property indicates how the background image
        /// should be presented.
        /// </summary>
        [ Browsable(false) ]
        public override ImageLayout BackgroundImageLayout
        {
            get
            {
                // Behaves exactly like the base property; only the Browsable(false) attribute
                // differs, which hides it from the property grid.
                return base.BackgroundImageLayout;
            }
            set
            {
                base.BackgroundImageLayout = value;
            }
        }

        /// <summary>
        /// The Text property for this control.
        /// </summary>
        [ Browsable(false) ]
        public override string Text
        {
            get 
            {
                // Passes straight through to the base property; the override only adds
                // Browsable(false) so the text is not offered in the designer.
                return (base.Text);
            }
            set
            {
                base.Text = value;
            }
        }


        /// <summary>
        /// Get the time margins of the TimeControl.
        /// </summary>
        [ Category("Appearance"), 
          Description("The margins of the time rectangle."),
          Localizable(true),
          TypeConverter(typeof(MarginsConverter)),
          DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public Margins TimeMargins
        {
            get 
            { 
                // There is no setter: the designer serializes the contents of this same Margins
                // object, and all edits go through its own properties.
                return _margins; 
            }
        }

        /// <summary>
        /// Set the foreground color for this control.
        /// </summary>
        [ Category("Colors"),
          Description("The foreground color."),
          Localizable(true)
        ]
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
        /// Set the background color for this control.
        /// </summary>
        [ Category("Colors"),
          Description("The background color."),
          Localizable(true),
          RefreshProperties(RefreshProperties.All)
        ]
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

        /// <see cref="Control.BackColorChanged"/>
        protected override void OnBackColorChanged(EventArgs e)
        {
            // The base event runs first; the repaint and BackgroundColorChanged follow only when
            // BackgroundColor is following BackColor, because only then did the effective
            // background color change too.
            base.OnBackColorChanged(e);
            if ( _backgroundColor == Color.Empty )
            {
                InternalInvalidate();
                OnBackgroundColorChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The color of the rectangle.
        /// </summary>
        [ Category("Colors"),
          Localizable(true),
          AmbientValue(typeof(Color), ""),
          Description("The color of the non-time rectangle area of the control.")
        ]
        public Color BackgroundColor
        {
            get 
            {
                // For example, after BackgroundColor = Color.Empty, reading it returns the current
                // BackColor; reading it after assigning Red returns Red whatever BackColor is.
                return (_backgroundColor != Color.Empty) ? _backgroundColor : BackColor;
            }
            set
            {
                // Assigning Color.Empty puts the property back into the state where it follows
                // BackColor.
                if ( _backgroundColor != value )
                {
                    _backgroundColor = value;
                    InternalInvalidate();
                    OnBackgroundColorChanged(EventArgs.Empty);
                }
            }
        }

        internal bool ShouldSerializeBackgroundColor()
        {
            // Only an explicitly chosen color is written by the designer; the state that follows
            // BackColor is left out.
            return _backgroundColor != Color.Empty ;
        }

        /// <summary>
        /// Raises the <see cref="BackgroundColorChanged"/> event.
        /// </summary>
        protected virtual void OnBackgroundColorChanged(EventArgs e)
        {
            // Raises the event only when at least one handler is attached.
            if (BackgroundColorChanged != null) 
            {
                BackgroundColorChanged (this, e);
            }
        }

        /// <summary>
        /// The border style of the control.
        /// </summary>
        [ Category("Appearance"),
          DefaultValue(BorderStyle.Fixed3D),
          Localizable(true),
          Description("The border style of the control.")
        ]
        public BorderStyle BorderStyle
        {
            set
            {
                // A repeated assignment of the same style does nothing and raises no event.
                if ( _borderStyle != value )
                {
                    _borderStyle = value;
                    // UpdateStyles makes Windows Forms read CreateParams again, so the WS_BORDER
                    // or WS_EX_CLIENTEDGE flags for the new style take effect.
                    UpdateStyles();
                    InternalInvalidate();
                    
                    // Border changes resize the client area, so OnBorderStyleChanged also
                    // invalidates the time rectangle before notifying listeners.
                    OnBorderStyleChanged(EventArgs.Empty);
                }
            }

            get 
            {
                return _borderStyle;
            }
        }

        /// <summary>
        /// Follows the chain of time lines through each object's public "TimeLine" property, found
        /// by reflection, and throws if the chain comes back to component. For example, if control
        /// A is given time line B, and B's TimeLine property returns A, the walk stops at A and
        /// throws. The walk ends quietly when a link has no such property, or when its value is
        /// null or not an ITimeLine.
        /// </summary>
        internal static void CheckForTimeLineCycles(IComponent component, ITimeLine timeLine)
        {
            while (timeLine != null && timeLine != component)
            {
                PropertyDescriptor timeLineDescriptor = TypeDescriptor.GetProperties(timeLine.GetType())["TimeLine"];
                timeLine = (timeLineDescriptor != null) ? timeLineDescriptor.GetValue(timeLine) as ITimeLine : null;
            }

            if (timeLine != null) 
            {
                throw new ArgumentException("Cycle detected in the time line chain !");
            }
        }

        /// <summary>
        /// The time line for the control.
        /// </summary>
        [ Category("Data"), 
          RefreshProperties(RefreshProperties.All),
          Description("The time controller for the control.")
        ]
        public ITimeLine TimeLine
        {
            set
            {
                // The cycle check runs only at design time.
                if (DesignMode) 
                {
                    CheckForTimeLineCycles(this, value);
                }

                // _timeLine is null only on the first call from the constructor, so that call
                // always gets through, even for null; later, assigning null again still replaces
                // the default time line with a fresh one.
                if (_timeLine ==null || (_timeLine != value) )
                {
                    // Detaches every handler from the outgoing time line, so it no longer drives
                    // this control.
                    if (_timeLine is IComponent) 
                    {
                        (_timeLine as IComponent).Disposed -= new EventHandler(DetachTimeLine);
                    }

                    if (_timeLine!=null)
                    {
                        _timeLine.TimeLineChanging -= new TimeLineChangeEventHandler(TimeLineIsChanging);
                        _timeLine.TimeLineChanged -= new TimeLineChangeEventHandler(TimeLineHasChanged);
                    }

                    // Remember whether the time line is internal before null is replaced.
                    _defaultTimeLine = (value == null);
                    _timeLine = (value == null) ? new LinearTimeLine() : value;


                    // If an external time line component is disposed, DetachTimeLine sets TimeLine
                    // to null, and the control falls back to a new internal time line.
                    if (_timeLine is IComponent) 
                    {
                        (_timeLine as IComponent).Disposed += new EventHandler(DetachTimeLine);
                    }

                    _timeLine.TimeLineChanging += new TimeLineChangeEventHandler(TimeLineIsChanging);
                    _timeLine.TimeLineChanged += new TimeLineChangeEventHandler(TimeLineHasChanged);

                    // The new time line may map time to pixels differently, so the control
                    // repaints and notifies listeners with default change arguments.
                    InternalInvalidate();
                    OnTimeLineChanged();
                }
            }

            get 
            {
                // While printing, the getter returns the print context's time line; the other
                // members that delegate keep using _timeLine directly.
                return _printing ? PrintingContext.TimeLine : _timeLine; 
            }
        }

        /// <summary>
        /// An externally supplied time line is serialized itself; an internal one is not, and
        /// FirstVisibleTime and VisibleDuration are serialized instead to rebuild its state.
        /// </summary>
        private bool ShouldSerializeTimeLine()
        {
            return !_defaultTimeLine;
        }

        /// <summary>
        /// Designer reset: assigning null installs a fresh LinearTimeLine and marks it as internal.
        /// </summary>
        private void ResetTimeLine()
        {
            TimeLine = null;
        }

        /// <summary>
        /// Detach the time line from the control.
        /// </summary>
        private void DetachTimeLine(object sender, EventArgs e) 
        {
            // Handler for the external time line's Disposed event; the control falls back to an
            // internal time line.
            TimeLine = null;
        }

        /// <summary>
        /// The rectangle where the time line is drawn.
        /// </summary>
        [ Browsable(false),
          DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public virtual Rectangle TimeRectangle
        {
            get 
            {
                // While printing, the print context's client rectangle is used unchanged, with no
                // margins applied.
                if (_printing)
                {
                    return _printContext.ClientRect;
                }

                if (!_timeRectangleValid)
                {
                    // Example: a client rectangle of (0,0,200,100) with margins Left 10, Right 20,
                    // Top 5 and Bottom 5 gives a width of 170, a height of 90, Y 5, and X 10 in
                    // left-to-right layout or 20 in right-to-left layout.
                    Rectangle r = ClientRectangle;
                    r.Width = r.Width - (_margins.Left + _margins.Right);
                    // Margins wider or taller than the client area clamp the size to zero instead
                    // of making it negative.
                    if (r.Width < 0)
                    {
                        r.Width = 0;
                    }
                    r.Height = r.Height - (_margins.Top + _margins.Bottom);
                    if (r.Height < 0)
                    {
                        r.Height = 0;
                    }
                    // In right-to-left layout the Right margin is applied at the left edge, which
                    // mirrors the margins together with the time axis.
                    r.X = r.X + (_rightToLeft ? _margins.Right : _margins.Left);
                    r.Y += _margins.Top;
                    _timeRectangle = r;

                    _timeRectangleValid = true;
                }

                return _timeRectangle;
            }
        }

        /// <summary>
        /// Get or set the visible time interval for the control.
        /// </summary>
        [ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
          Browsable(false)
        ]
        public DateTimeInterval VisibleTimeInterval
        {
            set
            {
                // The end of the interval does not decide the width: the non-animated
                // SetTimeInterval fits the start and end into the current TimeRectangle width.
                SetTimeInterval(value.Start, value.End);
            }

            get 
            {
                // Built from FirstVisibleTime and LastVisibleTime, so while printing it reports
                // the printed range.
                return new DateTimeInterval(FirstVisibleTime, LastVisibleTime);
            }
        }

        /// <see cref="Control.RightToLeftChanged"/>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            // The cache is refreshed before base raises RightToLeftChanged, so handlers see the
            // new orientation; the time rectangle and the location cache are then invalidated,
            // because the X origin flips.
            _rightToLeft = RightToLeft == RightToLeft.Yes;
            base.OnRightToLeftChanged(e);
            OnTimeRectangleChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Return true if the control is initializing.
        /// </summary>
        protected internal bool IsInitializing
        {
            get 
            {
                return _initializing;
            }
        }

        /// <summary>
        /// Initialize this instance.
        /// a call to this method must be followed by a call to <seealso cref="EndInit"/> to reset the is initializing property.
        /// </summary>
        public virtual void BeginInit()
        {
            // Part of ISupportInitialize; until EndInit, a VisibleDuration assignment is only
            // stored, and the Margins setters skip some default values.
            _initializing = true;
        }

        /// <summary>
        /// End the initalizition process flagging this instance as is initializing = false
        /// </summary>
        public virtual void EndInit()
        {
            // The flag is cleared first so that the VisibleDuration setter below really applies
            // the value. Without a handle yet, _duration is kept and OnCreateControl applies it.
            _initializing = false;
            // Geometry and time line notifications that were ignored or meaningless during
            // initialization are raised once here.
            OnTimeRectangleChanged(EventArgs.Empty);
            OnTimeLineChanged();
            if (IsHandleCreated && _duration > TimeSpan.Zero)
            {
                VisibleDuration = _duration;
                _duration = TimeSpan.Zero;
            }
        }


        /// <summary>
        /// Get or set the first visible time for the control.
        /// </summary>
        [ Category("Time"),
          Description("The first visible time of the control."),
          Localizable(true)
        ]
        public virtual DateTime FirstVisibleTime
        {
            get 
            { 
                // While printing, this returns the printed page's start time rather than the time
                // line's.
                return _printing ? _printContext.StartTime : _timeLine.FirstVisibleTime; 
            }
            set 
            {
                // The value is written only into the time line; this control keeps no copy of it,
                // even while printing.
                _timeLine.FirstVisibleTime = value; 
            }
        }

        /// <summary>
        /// Serialized only with an internal time line, whose state otherwise would not be saved.
        /// </summary>
        private bool ShouldSerializeFirstVisibleTime()
        {
            return _defaultTimeLine;
        }

        /// <summary>
        /// Return the size in unit corresponding to the interval between date1 and date2.
        /// </summary>
        public double GetUnits(DateTime startTime, DateTime endTime)
        {
            // The print context's result is narrowed to float and then widened back to double
            // here.
            return _printing ? _printContext.GetUnits(startTime, endTime) : _timeLine.GetUnits(startTime, endTime);
        }

        /// <summary>
        /// Return the time corresponding to the given size.
        /// </summary>
        public DateTime GetTime(DateTime reference, double units)
        {
            // During printing the conversion uses the print context's time line, so dates match
            // the printed page.
            return _printing ? _printContext.GetTime(reference, units) : _timeLine.GetTime(reference, units);
        }

        /// <summary>
        /// Sets the time interval for the time line.
        /// </summary>
        public void SetTimeInterval(DateTime startTime, DateTime endTime, float width)
        {
            // Here width is the number of pixels the interval should span; the overloads without
            // animation pass TimeRectangle.Width.
            _timeLine.SetTimeInterval(startTime, endTime, width);
        }

        /// <summary>
        /// The explicit ITimeLine members pass straight to _timeLine, even during printing.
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
        
        bool ITimeLine.IsLinear 
        {
            get 
            {
                return _timeLine.IsLinear;
            }
        }


        double ITimeLine.GetSizeOf(TimeSpan duration)
        {
            return _timeLine.GetSizeOf(duration);
        }
        
        DateTime ITimeLine.GetNextTime(DateTime time) 
        {
            return _timeLine.GetNextTime(time);
        }
        
        DateTime ITimeLine.GetPreviousTime(DateTime time) 
        {
            return _timeLine.GetPreviousTime(time);
        }


        
        /// <summary>
        /// Get or set the visible duration for the control.
        /// </summary>
        [ Category("Time"),
          Description("The visible duration of the control."),
          Localizable(true)
        ]
        public TimeSpan VisibleDuration
        {
            get 
            {
                // Before the handle exists, or during initialization, the pending value is
                // returned; this is zero if none was set.
                if (!IsHandleCreated || IsInitializing)
                {
                    return _duration;
                }
                // Otherwise the value is derived from the pixel width: if the time line maps the
                // 300-pixel time rectangle to 3 hours, LastVisibleTime minus FirstVisibleTime is 3
                // hours.
                return LastVisibleTime.Subtract(FirstVisibleTime);
            }
            set 
            {
                // Zero or negative values throw, except during initialization, where they are only
                // stored; EndInit and OnCreateControl then skip them, because they apply only
                // positive values.
                if (value.Ticks <= 0 && !IsInitializing) 
                {
                    throw new ArgumentOutOfRangeException("value", "Visible Duration must be positive");
                }
                
                // Deferred until the time rectangle is meaningful; see EndInit and
                // OnCreateControl.
                if (!IsHandleCreated || IsInitializing)
                {
                    _duration = value;
                    return;
                }
                // The start stays put and the end moves: the interval from FirstVisibleTime to
                // FirstVisibleTime + value is fitted into the current width, which rescales the
                // time line.
                DateTime startTime = FirstVisibleTime;

                SetTimeInterval(startTime, startTime.Add(value));
            }
        }

        private bool ShouldSerializeVisibleDuration()
        {
            return _defaultTimeLine;
        }

        int ITimeScrollable.VisibleWidth
        {
            get 
            {
                // The scrollable width is the width of the time rectangle, which excludes the
                // margins.
                return TimeRectangle.Width; 
            }
        }
        
        /// <see cref="Control.WndProc"/>
        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            const int WM_NCPAINT = 0x0085;
            // With visual styles and a Fixed3D border, CreateParams requests a plain WS_BORDER,
            // and this branch paints the nonclient border through DrawUtil instead of the default
            // processing.
            if (m.Msg == WM_NCPAINT && Application.RenderWithVisualStyles && _borderStyle == BorderStyle.Fixed3D)
            {
                DrawUtil.DrawFlatVisualStyleBorder(ref m);
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Invalidate the control if invalidation is enabled
        /// internal implementation.
        /// </summary>
        internal void InternalInvalidate(Rectangle rect)
        {
            // Suppressed while BeginUpdate is in effect; EndUpdate repaints everything afterwards.
            if (CanInvalidate)
            {
                Invalidate(rect);
            }
        }

        /// <summary>
        /// Invalidate the control if invalidation is enabled
        /// internal implementation.
        /// </summary>
        internal void InternalInvalidate()
        {
            if (CanInvalidate)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Flush the receiver
        /// internal implementation.
        /// </summary>
        internal void InternalUpdate()
        {
            // Forces a synchronous repaint, but again only while updates are not suspended.
            if (CanInvalidate)
            {
                Update();
            }
        }

        /// <summary>
        /// Return true if invalidation is currently enabled.
        /// </summary>
        internal bool CanInvalidate 
        {
            get 
            {
                return _updating == 0;
            }
        }

        /// <summary>
        /// Suppress refresh until EndUpdate is called.
        /// </summary>
        public void BeginUpdate() 
        {
             // Calls can nest; each call must be matched by an EndUpdate.
             _updating++;
        }

        /// <summary>
        /// Re-enable refreshing suppressed by the BeginUpdate method.
        /// </summary>
        public void EndUpdate() 
        {
            // An extra EndUpdate without a matching BeginUpdate is ignored, so the counter never
            // goes negative.
            if (_updating > 0) 
            {
                if (--_updating== 0)
                {
                    // Only the outermost EndUpdate repaints; it invalidates child controls too, to
                    // catch up on every repaint that was suppressed.
                    Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Draws the control to an image using the default background color.
        /// </summary>
        public Image ToImage() 
        {
            return ToImage(System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }

        /// <summary>
        /// Draws the control to an image using the 
        /// specified background image format.
        /// </summary>
        public virtual Image ToImage(System.Drawing.Imaging.PixelFormat format) 
        {
            // Creates the handle if needed, so the client size and the deferred VisibleDuration
            // are in place before drawing.
            if (!IsHandleCreated)
            {
                CreateControl();
            }

            // An empty client area yields null, not an image, so callers must check the result.
            if (ClientSize.Width == 0 || ClientSize.Height == 0)
            {
                return null;
            }

            Bitmap image;
            // The Graphics and PaintEventArgs are disposed here; the returned Bitmap is not, and
            // belongs to the caller.
            using (Graphics g = Graphics.FromImage(image = new Bitmap(ClientSize.Width, ClientSize.Height, format)))
            using (PaintEventArgs pe = new PaintEventArgs(g, ClientRectangle))
            {
                // Clipped to the client area, like a real paint message covering the whole
                // control.
                g.Clip = new Region(pe.ClipRectangle);
                
                // Background first, then content, the same order as on screen; this bypasses
                // WM_PAINT, so BeginUpdate does not block it, but OnPaint's license check still
                // applies.
                OnPaintBackground(pe);
                OnPaint(pe);
            }
            return image;
        }
		
        /// <summary>
        /// Raise the paint event and draws the contents of the control.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) 
        {
            // Painting requires a validated license; without one, every paint throws.
            if (_license == null)
            {
                throw new LicenseException(GetType(), this, "Invalid License");
            }
            base.OnPaint(e);
        }

        internal void PaintBackground(Graphics g, Rectangle rect, Color color)
        {
            // System colors come from shared SystemBrushes, which must not be disposed; any other
            // color gets its own SolidBrush, which the finally block disposes even if filling
            // throws.
            Brush b = color.IsSystemColor ? SystemBrushes.FromSystemColor(color) : new SolidBrush(color);
            try
            {
                g.FillRectangle(b, rect);
            }
            finally
            {
                if (!color.IsSystemColor)
                {
                    b.Dispose();
                }
            }
        }

        internal void PaintBackgroundImage(Graphics g, Rectangle rect, Image img)
        {
            // The image is tiled across the rectangle; the brush transform below decides where the
            // tile grid starts.
            using (TextureBrush b = new TextureBrush(img, System.Drawing.Drawing2D.WrapMode.Tile))
            {
                System.Drawing.Drawing2D.Matrix m = b.Transform;

                // Moves the tile origin to the rectangle's corner first, so tiling starts at the
                // time rectangle and not at the control's origin.
                m.Translate(rect.X, rect.Y);

                // Horizontal phase: the pixel location of ReferenceDate modulo the image width.
                // For example, with a 64-pixel image and ReferenceDate at x = 200, the offset is
                // 8, so the tiles move with the time axis when it scrolls. A negative location
                // gives a negative remainder, such as -70 % 64 = -6, which still lines up the same
                // grid.
                float scrollOffset = (float)(GetLocation(ReferenceDate) % img.Width);
                // Vertical phase comes from VerticalOffset, negated and taken modulo the image
                // height, so that tiles scroll upward as the content offset grows.
                float verticalOffset = -VerticalOffset % (float)img.Height;

                m.Translate(scrollOffset, verticalOffset);

                b.Transform = m;

                g.FillRectangle(b, rect);
            }
        }

		
        /// <summary>
        /// Raise the paint background event and draw the background of the controls.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pe) 
        {
            // Fills the background in up to two steps. If the time rectangle differs from the
            // client area (margins or printing), the whole client area gets BackgroundColor first.
            // The time rectangle then gets the tiled BackgroundImage, unless high-contrast mode is
            // on. Otherwise it gets BackColor, but only when the first fill was skipped or used a
            // different color. For example, with no margins and BackgroundColor following
            // BackColor, there is one fill of BackColor.
            Rectangle trect = TimeRectangle;
            Rectangle orect = ClientRectangle;

            bool needTransparentFill = trect != orect;
            bool needBackgroundFill = BackColor != BackgroundColor;
            Image bimage = BackgroundImage;
            bool needTimeFill = bimage != null && !SystemInformation.HighContrast;
            

            // we might need to fill the background in several steps

            if (needTransparentFill)
            {
                // This fill also covers the margin strips around the time rectangle.
                PaintBackground(pe.Graphics, orect, BackgroundColor);
            }

            // if we have a background image, paint it last
            if (needTimeFill)
            {
                // The image is painted after the color fill, on top of it, and only inside the
                // time rectangle.
                PaintBackgroundImage(pe.Graphics, trect, bimage);
            }
            else if (needTransparentFill == false || needBackgroundFill )
            {
                // Skipped when the client area is already filled with a BackgroundColor equal to
                // BackColor, to avoid painting the same color twice.
                PaintBackground(pe.Graphics, trect, BackColor);
            }
        }



        /// <summary>
        /// Get or set the reference date for the control.
        /// </summary>
        [ Category("Time"),
          Description("A date used as a reference to compute date intervals.")
        ]
        public DateTime ReferenceDate
        {
            get
            {
                return _referenceDate;
            }
            
            set
            {
                // Only a real change raises ReferenceDateChanged and repaints; the event fires
                // before the repaint is requested.
                if (_referenceDate != value)
                {
                    
                    _referenceDate = value;
                    OnReferenceDateChanged(EventArgs.Empty);
                    InternalInvalidate();
                }
            }
        }


        private void ResetReferenceDate()
        {
            // Goes through the setter, so the reset raises ReferenceDateChanged if the date
            // actually changes.
            ReferenceDate = DefaultReferenceDate;
        }

        private bool ShouldSerializeReferenceDate()
        {
            // The default date is not written by the designer.
            return _referenceDate != DefaultReferenceDate;
        }

        /// <summary>
        /// Raises the ReferenceDateChanged event.
        /// Inheritors can override this method to add custom logic when this event is raised.        
        /// </summary>        
        protected virtual void OnReferenceDateChanged(EventArgs e)
        {
            // Raises the event only when at least one handler is attached.
            if (ReferenceDateChanged != null)
            {
                ReferenceDateChanged(this, e);
            }
        }


        /// <summary>
        /// Get or set the last visible time for the control.
        /// </summary>
        [ Category("Time"),
          Description("The last visible time for the control."),
          RefreshProperties(RefreshProperties.All),
          DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public DateTime LastVisibleTime
        {
            get 
            {
                // While printing, the printed page's end time is returned.
                if (_printing)
                {
                    return PrintingContext.EndTime;
                }

                // The far edge is Right in left-to-right layout and X in right-to-left layout;
                // GetTime(int) measures both as TimeRectangle.Width units from FirstVisibleTime.
                int x = _rightToLeft ? TimeRectangle.X : TimeRectangle.Right;
                return GetTime(x);
            }
            set 
            {
                // Values at or before FirstVisibleTime are silently ignored; otherwise the start
                // stays fixed and the scale changes to fit the new end into the width.
                if (value > FirstVisibleTime) 
                {
                    SetTimeInterval(FirstVisibleTime, value);
                }
            }
        }


        /// <summary>
        /// Ensure that the type passed as a parameter is visible.
        /// </summary>
        public void EnsureVisible(DateTime time)
        {
            // Compares the time's pixel location with the edges of the time rectangle. A time
            // before the view becomes the first visible time. A time after the view ends up at the
            // far edge, with the visible duration kept. In right-to-left layout, earlier times lie
            // further right, so the two branches swap edges. A time already inside the rectangle
            // changes nothing.
            double location = GetLocation(time);
            if (!_rightToLeft)
            {
                if (location < TimeRectangle.X)
                {
                    FirstVisibleTime = time;
                    return;
                }
                
                if (location > TimeRectangle.Right)
                {
                    FirstVisibleTime = time.Subtract(VisibleDuration);
                    return;
                }
            }
            else
            {
                if (location < TimeRectangle.X)
                {
                    FirstVisibleTime = time.Subtract(VisibleDuration);
                    return;
                }
                
                if (location > TimeRectangle.Right)
                {
                    FirstVisibleTime = time;
                    return;
                }
            }
        }

        /// <summary>
        /// Set the visible time interval.
        /// </summary>
        public void SetTimeInterval(DateTime startTime, DateTime endTime)
        {
            SetTimeInterval(startTime, endTime, false);
        }

        
        /// <summary>
        /// Set the visible time interval with the possibility to animate the transition
        /// between the old visible interval and the new one.
        /// </summary>
        public void SetTimeInterval(DateTime startTime, DateTime endTime, bool animate)
        {
            if (!animate)
            {
                // Fits the interval into the current time rectangle width in one step.
                SetTimeInterval(startTime, endTime, TimeRectangle.Width);
            }
            else
            {
                // Otherwise a new ZoomAnimator for this control is given the target interval.
                ZoomAnimator anim = new ZoomAnimator(this);
                anim.SetTimeInterval(startTime, endTime);
            }
        }

        /// <summary>
        /// Get the time corresponding to one point of this time control.
        /// </summary>
        public DateTime GetTime(int x)
        {
            // Turns a pixel x into a unit offset from the start edge. For example, with the
            // rectangle at X 10 and Right 210, x = 110 gives 100 units after FirstVisibleTime in
            // both orientations, because right-to-left layout measures from Right.
            if (_rightToLeft)
            {
                Rectangle r = TimeRectangle;
                x = r.Right - x;
            }
            else
            {
                x -= TimeRectangle.X;
            }

            return GetTime(FirstVisibleTime, x);
        }

        /// <summary>
        /// Maps a DateTime to its floored pixel location; entries are trusted only while the time
        /// line's first visible time equals _firstVisibleTimeCache.
        /// </summary>
        private Hashtable _timeLocationCache = new Hashtable(); 

        private DateTime _firstVisibleTimeCache = DateTime.Now;

        /// <summary>
        /// Called on time line changes and geometry changes; it records the FirstVisibleTime in
        /// effect, so later lookups can detect that the view has scrolled since.
        /// </summary>
        private void ClearLocationCache()
        {
            _timeLocationCache.Clear();
            _firstVisibleTimeCache = FirstVisibleTime;
        }

        /// <summary>
        /// Returns an x-axis pixel coordinate corresponding to a date/time value.
        /// </summary>
        public double GetLocation(DateTime time)
        {
            double d;
            if (_printing)
            {
                // While printing, the position is measured from the print start time, and the
                // cache is neither read nor written.
                d = _printContext.GetUnits(_printContext.StartTime, time);
            }
            else
            {
                DateTime fvTime = _timeLine.FirstVisibleTime;
                // A cache hit counts only if the view has not scrolled since the last clear,
                // because cached positions are relative to that first visible time.
                if (_firstVisibleTimeCache.Ticks == fvTime.Ticks)
                {
                    object o = _timeLocationCache[time];
                    if (o != null)
                    {
                        return (double)o;
                    }
                }
                d =  _timeLine.GetUnits(fvTime, time);
            }

            // Units become pixels. Example: 50.7 units with X 10 gives 60.7, floored to 60; in
            // right-to-left layout with Right 210 it gives 159.3, floored to 159.
            d = _rightToLeft ? TimeRectangle.Right - d : d + TimeRectangle.X;

            // Flooring makes every returned location a whole pixel, so locations from the cache
            // and fresh ones agree.
            double val = Math.Floor(d);

            if (!_printing)
            {
                _timeLocationCache[time] = val;
            }

            return val;
        }

        /// <summary>
        /// Return the size of an interval.
        /// </summary>
        public float GetSizeOf (DateTime startTime, DateTime endTime)
        {
            // The width comes from the two floored locations, so it can differ by a pixel from the
            // raw unit distance: 10.9 to 20.2 floors to 10 and 20, a width of 10.
            return GetIntervalBounds(startTime, endTime).Width;
        }

        /// <summary>
        /// Return the size of an interval.
        /// </summary>
        public float GetSizeOf(DateTimeInterval interval)
        {
            return GetIntervalBounds(interval).Width;
        }
            
        /// <summary>
        /// Return the size of an interval.
        /// </summary>
        public RectangleF GetIntervalBounds(DateTimeInterval interval)
        {
            float x1 = (float)GetLocation(interval.Start);
            float x2 = (float)GetLocation(interval.End);
            // The left edge is the start in left-to-right layout and the end in right-to-left
            // layout, where later times lie further left. Example, right to left: the start at 150
            // and the end at 100 give x = 100 and width 50. The height always spans the time
            // rectangle.
            return new RectangleF(_rightToLeft ? x2 : x1, TimeRectangle.Y, Math.Abs(x2 - x1), TimeRectangle.Height);
        }
            
        /// <summary>
        /// Return the size of an interval.
        /// </summary>
        public RectangleF GetIntervalBounds(DateTime startTime, DateTime endTime)
        {
            return GetIntervalBounds(new DateTimeInterval(startTime, endTime));
        }

        /// <summary>
        /// Internal notification raised after a time grid reports a change.
        /// </summary>
        internal event EventHandler GridsChanged ;

        internal virtual void TimeGridChanged(TimeGrid grid)
        {
            // Repaints first, then tells GridsChanged listeners; the grid argument is not
            // otherwise used here.
            InternalInvalidate();
            if (GridsChanged != null)
            {
                GridsChanged(this, EventArgs.Empty);
            }
        }   


        /// <summary>
        /// Return the height of the timeItems and rows.
        /// Returns 0 by default.
        /// </summary>
        internal virtual int VerticalOffset 
        {
            // The base control has no vertical scrolling, so background image tiles get no
            // vertical shift; derived controls can return their own offset.
            get 
            { 
                return 0;
            }
        }

        #region Design support

        /// <summary>
        /// Create the creation parameters with border style information.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                const int WS_BORDER = 0x00800000;
                const int WS_EX_CLIENTEDGE = 0x00000200;
                CreateParams cp = base.CreateParams;
                // With visual styles, Fixed3D asks only for a plain WS_BORDER, and WndProc paints
                // that nonclient area in the themed style. Without visual styles, Fixed3D uses the
                // sunken client edge and FixedSingle a plain border. BorderStyle.None adds neither
                // flag.
                if (Application.RenderWithVisualStyles && _borderStyle == BorderStyle.Fixed3D)
                {
                    cp.Style |= WS_BORDER;
                }
                else
                {
                    switch (_borderStyle)
                    {
                        case BorderStyle.Fixed3D:
                            cp.ExStyle |= WS_EX_CLIENTEDGE;
                            break;

                        case BorderStyle.FixedSingle:
                            cp.Style |= WS_BORDER;
                            break;
                    }
                }
                return cp;
            }
        }

        /// <summary>
        /// Processes the resize operation.
        /// Time rectangle is adjusted to the new dimensions.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // A new size changes the time rectangle and therefore every cached pixel location.
            base.OnResize(e);
            InternalInvalidate();
            OnTimeRectangleChanged(EventArgs.Empty);
        }

        #endregion

        /// <see cref="Control.OnCreateControl"/>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Applies a VisibleDuration that was stored before the handle existed, unless
            // initialization is still running, in which case EndInit applies it.
            if (!IsInitializing && _duration > TimeSpan.Zero)
            {
                VisibleDuration = _duration;
                _duration = TimeSpan.Zero;
            }
            // The client rectangle is now real, so the cached time rectangle and locations are
            // dropped.
            OnTimeRectangleChanged(EventArgs.Empty);
        }       

        /// <summary>
        /// Fixed snapshot of one print job: the page's time context, the rectangle to draw into,
        /// and a row count. While it is installed, TimeRectangle, FirstVisibleTime,
        /// LastVisibleTime, GetUnits, GetTime, GetLocation and the TimeLine getter answer from it.
        /// </summary>
        internal class PrintContext
        {
            private ILOG.Views.Gantt.Windows.Forms.Printing.TimePrintContext _timeContext;
            private Rectangle _clientRect;
            private int _rowCount;

            internal PrintContext(ILOG.Views.Gantt.Windows.Forms.Printing.TimePrintContext timeContext, Rectangle clientRect, int rowCount)
            {
                _timeContext = timeContext;
                _clientRect = clientRect;
                _rowCount = rowCount;
            }

            internal Rectangle ClientRect
            {
                get 
                {
                    return _clientRect;
                }
            }

            /// <summary>
            /// Stored with the context for code that reads PrintingContext; nothing in this class
            /// uses it.
            /// </summary>
            internal int RowCount 
            {
                get 
                {
                    return _rowCount;
                }
            }

            internal DateTime StartTime
            {
                get 
                { 
                    return _timeContext.StartTime;
                }
            }

            internal DateTime EndTime
            {
                get 
                { 
                    return _timeContext.EndTime;
                }
            }

            internal ITimeLine TimeLine
            {
                get 
                { 
                    return _timeContext.TimeLine;
                }
            }

            internal float GetUnits(DateTime reference, DateTime time)
            {
                // The conversion uses the print job's own time line, narrowed to float.
                return (float)_timeContext.TimeLine.GetUnits(reference, time);
            }

            internal DateTime GetTime(DateTime reference, double units)
            {
                return _timeContext.TimeLine.GetTime(reference, units);                
            }
        }

        internal PrintContext PrintingContext
        {
            set 
            {
                _printContext = value;
                // Assigning null ends printing mode; both fields change together.
                _printing = ( value != null );
            }
            get 
            {
                return _printContext;
            }
        }

        internal bool IsPrinting()
        {
            // Same flag as _printing, readable through a method.
            return _printing;
        }

        #region animation

        /// <summary>
        /// Gets or sets the number of animation steps for zoom operations.
        /// </summary>
        [ Category("Behavior"),
          DefaultValue(0), 
          Browsable(true),
          Description("The number of animation steps when zooming.")
        ]
    
            public int  ZoomAnimationSteps
        {
            set 
            {
                // Zero is accepted; only negative values throw.
                if (value < 0) {
                    throw new ArgumentOutOfRangeException("value", "Animation steps must be a positive integer");
                }
                _animationSteps = value;
            }
    
            get 
            { 
                return _animationSteps;
            }
        }
    
        /// <summary>
        /// Zoom in the time control.
        /// </summary>
        public void ZoomIn()
        {
            // Zooms in 3x around the middle: the middle third of the view becomes the whole view.
            // Example: with a width of 300, the new interval runs from 100 to 200 units after
            // FirstVisibleTime (the int division 300 / 3 gives 100).
            ZoomAnimator anim = new ZoomAnimator(this);
            DateTime start = GetTime(FirstVisibleTime, TimeRectangle.Width / 3);
            DateTime end = GetTime(FirstVisibleTime, 2 * TimeRectangle.Width / 3);
            anim.SetTimeInterval(start, end);
        }
    
        /// <summary>
        /// Zoom out the time control.
        /// </summary>
        public void ZoomOut()
        {
            // Zooms out 3x around the same middle: the new interval runs from one width before the
            // start to two widths after it, [-W, 2W], whose midpoint W/2 equals the current one.
            ZoomAnimator anim = new ZoomAnimator(this);
            DateTime start = GetTime(FirstVisibleTime, -TimeRectangle.Width);
            DateTime end = GetTime(FirstVisibleTime, 2 * TimeRectangle.Width);
            anim.SetTimeInterval(start, end);
        }
    
        /// <summary>
        /// Scroll to the left.
        /// </summary>
        public void ScrollLeft()
        {
            // Scrolls back by a tenth of the visible duration; a 10-hour view moves 1 hour.
            try
            {
                FirstVisibleTime = FirstVisibleTime - (new TimeSpan(VisibleDuration.Ticks / 10));
            }
            catch (Exception)
            {
                // If the step would go below the DateTime range, or fails otherwise, the view
                // snaps to the earliest date.
                FirstVisibleTime = DateTime.MinValue;
            }
        }
    
        /// <summary>
        /// Scroll to the right.
        /// </summary>
        public void ScrollRight()
        {
            try
            {
                // Scrolls forward by a tenth of the visible duration.
                FirstVisibleTime = FirstVisibleTime + ( new TimeSpan(VisibleDuration.Ticks / 10));
            }
            catch (Exception)
            {
                // If the step fails, for example past the DateTime range, the view snaps so that
                // its end lands on DateTime.MaxValue.
                FirstVisibleTime = DateTime.MaxValue - VisibleDuration;
            }
        }
    #endregion


        #region events
        
        /// <summary>
        /// Add or remove listeners for the TimeLineChanging event.
        /// </summary>
        [ Category("Time"),
          Description("Occurs when the time line is changing.")
        ]
        
            public event TimeLineChangeEventHandler TimeLineChanging;
    
        /// <summary>
        /// Add or remove listeners for the TimeLineChanged event.
        /// </summary>
        [ Category("Time"),
          Description("Occurs when the time line has changed.")
        ]
        public event TimeLineChangeEventHandler TimeLineChanged;
    
    
            /// <summary>
            /// Add or remove listeners for the VisibleDurationChanged event.
            /// </summary>
        [ Category("Time"),
          Description("Occurs when the visible time duration has changed.")
        ]
        public event EventHandler VisibleDurationChanged;
    
        /// <summary>
        /// Add or remove listeners for the VisibleWidthChanged event.
        /// </summary>
        [ Category("Time"),
          Description("Occurs when the visible width has changed.")
        ]
        public event EventHandler VisibleWidthChanged;

        /// <summary>
        /// Add or remove listeners for the TimeRectangleChanged event.
        /// </summary>
        [ Category("Time"),
          Description("Occurs when the rectangle displaying time related information has changed.")
        ]
        public event EventHandler TimeRectangleChanged;

        /// <summary>
        /// Add or remove listeners for the BorderStyleChanged event.
        /// </summary>
        [ Category("Property Changed"),
          Description("Occurs when the BorderStyle property is changed on the control.")
        ]
        public event EventHandler BorderStyleChanged;

        /// <summary>
        /// Add or remove listeners for the BackgroundColorChanged event.
        /// </summary>
        [Category("Property Changed"),
          Description("Occurs when the BackgroundColor property is changed on the control.")]
        public event EventHandler BackgroundColorChanged;

        /// <summary>
        /// Add or remove listeners for the ReferenceDateChanged event.
        /// </summary>
        [Category("Property Changed"),
          Description("Occurs when the ReferenceDate property is changed on the control.")]
        public event EventHandler ReferenceDateChanged;
        

        /// <summary>
        /// Raises the TimeRectangleChanged event.
        /// </summary>
        protected virtual void OnTimeRectangleChanged(EventArgs e)
        {
            // The caches are invalidated before any listener runs, so handlers see the new
            // geometry. The chain then fires VisibleDurationChanged, then VisibleWidthChanged,
            // then TimeRectangleChanged.
            _timeRectangleValid = false;
            ClearLocationCache();
            OnVisibleWidthChanged(e);
            if (TimeRectangleChanged != null)
            {
                TimeRectangleChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the VisibleWidthChanged event.
        /// </summary>
        protected virtual void OnVisibleWidthChanged(EventArgs e)
        {
            // A change in width also changes the visible duration, so that notification is raised
            // first.
            OnVisibleDurationChanged(e);
            if (VisibleWidthChanged != null)
            {
                VisibleWidthChanged(this, e);
            }
        }

        private void TimeLineIsChanging(object sender, TimeLineChangeEventArgs e)
        {
            if (e.EventType == TimeLineEventType.FirstVisibleTimeChanged)
            {
                // The sum is taken in double so that a start near DateTime.MaxValue plus the
                // duration cannot overflow a long.
                double endTicks = (double)e.FirstVisibleTime.Ticks + VisibleDuration.Ticks;
                if (endTicks > DateTime.MaxValue.Ticks)
                {
                    // Clamps the proposed start so that the view ends at DateTime.MaxValue at
                    // most. Example: a 1-day duration with a proposed start of MaxValue minus 2
                    // hours becomes MaxValue minus 1 day. If the duration exceeds the whole
                    // DateTime range, the start becomes MinValue.
                    e.FirstVisibleTime = DateTime.MaxValue.Ticks - VisibleDuration.Ticks >= DateTime.MinValue.Ticks ? 
                        DateTime.MaxValue - VisibleDuration : DateTime.MinValue;
                }
            }

            // Listeners of TimeLineChanging get the event arguments after clamping.
            OnTimeLineChanging(e);
        }

        private void TimeLineHasChanged(object sender, TimeLineChangeEventArgs e)
        {
            // Any time line change can move or rescale pixel positions, so the location cache is
            // emptied before the change is passed on.
            ClearLocationCache();
            OnTimeLineChanged(e);
        }

        /// <summary>
        /// Raises the VisibleDurationChanged event.
        /// </summary>
        protected virtual void OnVisibleDurationChanged(EventArgs e)
        {
            if (VisibleDurationChanged != null)
            {
                VisibleDurationChanged(this, e);
            }
            
            // After listeners run, a view that reaches past DateTime.MaxValue is pulled back so
            // that its end fits the range.
            double endTicks = (double)FirstVisibleTime.Ticks + VisibleDuration.Ticks;
            if (endTicks > DateTime.MaxValue.Ticks) 
            { 
                DateTime time = DateTime.MaxValue.Ticks - VisibleDuration.Ticks >= DateTime.MinValue.Ticks ?
                    DateTime.MaxValue - VisibleDuration : DateTime.MinValue;
                // If the duration is at least the whole range, the start cannot move enough, so
                // LastVisibleTime is pinned to MaxValue, which rescales the view instead.
                if (time > DateTime.MinValue) 
                {                
                    FirstVisibleTime = time;
                }
                else
                {
                    LastVisibleTime = DateTime.MaxValue;
                }
            }
        }

        /// <summary>
        /// Raises the BorderStyleChanged event.
        /// </summary>
        protected virtual void OnBorderStyleChanged(EventArgs e)
        {
            // A border changes the client area, so the time rectangle is invalidated before
            // BorderStyleChanged listeners run.
            OnTimeRectangleChanged(e);
            if (BorderStyleChanged != null)
            {
                BorderStyleChanged(this, e);
            }
        }


        /// <summary>
        /// Raises the TimeLineChanging event.
        /// </summary>
        protected virtual void OnTimeLineChanging(TimeLineChangeEventArgs e)
        {
            if (TimeLineChanging != null)
            {
                // Raises the event only when at least one handler is attached.
                TimeLineChanging(this, e);
            }
        }

        /// <summary>
        /// Raises the TimeLineChanged event.
        /// The actual event chnage informations have global transformation type.
        /// </summary>
        protected virtual void OnTimeLineChanged()
        {
            // Builds fresh change arguments with their default event type, for changes that come
            // from the control rather than from its time line.
            TimeLineChangeEventArgs e = new TimeLineChangeEventArgs();
            OnTimeLineChanged(e);
        }

        internal void RaiseTimeLineChanged(TimeLineChangeEventArgs e)
        {
            // Raises the event alone, without the repaint and duration logic of OnTimeLineChanged.
            if (TimeLineChanged != null)
            {
                TimeLineChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the TimeLineChanged event.
        /// </summary>
        protected virtual void OnTimeLineChanged(TimeLineChangeEventArgs e)
        {
            // While the time line reports Adjusting, the repaint is done at once with Update
            // rather than queued, so the view follows each step.
            InternalInvalidate();
            if (TimeLine.Adjusting)
            {
                InternalUpdate();
            }

            // A changed conversion, or any time line that is not linear, means the same pixel
            // width now covers a different span, so duration listeners and the range clamp run
            // again.
            if (e.EventType == TimeLineEventType.ConversionChanged || !TimeLine.IsLinear)
            {
                OnVisibleDurationChanged(EventArgs.Empty);
            }

            RaiseTimeLineChanged(e);
        }

        #endregion

        
        /// <summary>
        /// The margins around the time rectangle of a time control.
        /// </summary>
        public class Margins : ICloneable
        {
            /// <summary>
            /// A new Margins object starts in "all" mode with all four sides at zero.
            /// </summary>
            internal Margins(TimeControl control)
            {
                _owner = control;
                _all = true;
                _left = _right = _top = _bottom = 0;
            }

            ///<see cref="object.Equals(object)"/>
            public override bool Equals(object o)
            {

                // Two Margins objects are equal when their four sides match; the all flag and the
                // owner are ignored.
                Margins margins = o as Margins;

                if (margins == null)
                {
                    return false;
                }

                return  margins._top == _top &&
                    margins._left == _left &&
                    margins._bottom == _bottom  &&
                    margins._right == _right;
            }

            /// <see cref="object.GetHashCode"/>
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            object ICloneable.Clone()
            {
                // The clone keeps the same owner, so changes to the clone also recompute and
                // repaint the original control.
                return new Margins(_owner)
                {
                    _all = _all,
                    _bottom = _bottom,
                    _top = _top,
                    _left = _left,
                    _right = _right
                };
            }

            ///<see cref="object.ToString"/>
            public override string ToString()
            {
                return String.Empty;
            }


            /// <summary>
            /// True while the four sides were last set together through All; All reads _top in that
            /// mode and returns 0 otherwise, and the ShouldSerialize methods use it to write either
            /// All or the single sides.
            /// </summary>
            private bool _all;

            private int _bottom;

            private int _top;

            private int _left;

            private int _right;

            private void OnTimeMarginsChanged()
            {
                // Recomputes the time rectangle first, so the repaint that follows uses the new
                // margins.
                _owner.OnTimeRectangleChanged(EventArgs.Empty);
                _owner.InternalInvalidate();
            }

            private TimeControl _owner;

            /// <summary>
            /// Sets the margin on the right, left, top and bottom of the time rectangle.
            /// </summary>
            [ Description("The left, right, top and bottom margins."),
              NotifyParentProperty(true),
              RefreshProperties(RefreshProperties.All)
            ]
            
                public int All
            {
                set
                {
                    // During initialization, assigning zero to All is ignored, so the current
                    // sides stay as they are.
                    if (_owner.IsInitializing && value == 0)
                    {
                        return;
                    }
    
                    // Skipped only when already in "all" mode with the same value; a switch back
                    // from per-side mode always applies and notifies.
                    if (!_all || _top != value)
                    {
                        _all = true;
                        _bottom = value;
                        _right = value;
                        _left = value;
                        _top = value;
                        OnTimeMarginsChanged();
                    }
                    
                }
    
                get 
                {
                    // Example: after Left = 5, the control is in per-side mode, so All returns 0
                    // even if the other sides still hold a common value.
                    return _all ? _top : 0;
                }
            }

            private bool ShouldSerializeAll()
            {
                // Written only in "all" mode with a nonzero value; per-side values are then
                // written by the other ShouldSerialize methods.
                return (_all ? (_top != 0) : false);
            }

            private void ResetAll()
            {
                // Goes through the setter, so the reset sets all four sides to zero and notifies
                // the owner.
                All = 0;
            }
            
    
            /// <summary>
            /// Sets the margin the bottom of the time rectangle.
            /// </summary>
            [ Description("The bottom margin."),
              NotifyParentProperty(true),
              RefreshProperties(RefreshProperties.All)
            ]
            public int Bottom
            {
                set
                {
                    // During initialization, a value equal to the current All is skipped, so "all"
                    // mode stays: with All = 4, setting Bottom = 4 changes nothing. Outside
                    // initialization, the same assignment switches to per-side mode.
                    if (_owner.IsInitializing && _all && value == All)
                    {
                        return;
                    }
                    
                    // Any single-side setter leaves "all" mode; the other three sides keep their
                    // current values.
                    if (_all || _bottom != value)
                    {
                        _all = false;
                        _bottom = value;
                        OnTimeMarginsChanged();
                    }
                }
    
                get 
                {
                    return _bottom;
                }
            }

            private bool ShouldSerializeBottom()
            {
                // Per-side values are written only outside "all" mode, and only when nonzero.
                return (_all ? false : (_bottom != 0));
            }

            private void ResetBottom()
            {
                Bottom = 0;
            }
            
            /// <summary>
            /// Sets the margin on the top of the time rectangle.
            /// </summary>
            [ Description("The top margin."),
              NotifyParentProperty(true),
              RefreshProperties(RefreshProperties.All)
            ]
            public int Top
            {
                set
                {
                    // Same rule as Bottom: during initialization, a value equal to the current All
                    // keeps "all" mode.
                    if (_owner.IsInitializing && _all && value == All)
                    {
                        return;
                    }

                    if (_all || _top != value)
                    {
                        _all = false;
                        _top = value;
                        OnTimeMarginsChanged();

                    }
                }
    
                get 
                {
                    return _top;
                }
            }

            private bool ShouldSerializeTop()
            {
                // Per-side values are written only outside "all" mode, and only when nonzero.
                return (_all ? false : (_top != 0));
            }

            private void ResetTop()
            {
                Top = 0;
            }

            /// <summary>
            /// Sets the margin on the left of the time rectangle.
            /// </summary>
            [ Description("The left margin."),
              NotifyParentProperty(true),
              RefreshProperties(RefreshProperties.All)
            ]
            public int Left
            {
                set
                {
                    // Same rule as Bottom: during initialization, a value equal to the current All
                    // keeps "all" mode.
                    if (_owner.IsInitializing && _all && value == All)
                    {
                        return;
                    }

                    if (_all || _left != value)
                    {
                        _all = false;
                        _left = value;
                        OnTimeMarginsChanged();
                    }
                }
    
                get 
                {
                    return _left;
                }
            }

            private bool ShouldSerializeLeft()
            {
                // Per-side values are written only outside "all" mode, and only when nonzero.
                return (_all ? false : (_left != 0));
            }

            private void ResetLeft()
            {
                Left = 0;
            }

            
            /// <summary>
            /// Sets the margin on the right of the time rectangle.
            /// </summary>
            [ Description("The right margin."),
              NotifyParentProperty(true),
              RefreshProperties(RefreshProperties.All)
            ]
            public int Right
            {
                set
                {
                    // Same rule as Bottom: during initialization, a value equal to the current All
                    // keeps "all" mode.
                    if (_owner.IsInitializing && _all && value == All)
                    {
                        return;
                    }

                    if (_all || _right != value)
                    {
                        _all = false;
                        _right = value;
                        OnTimeMarginsChanged();
                    }
                }
    
                get 
                {
                    return _right;
                }
            }

            private bool ShouldSerializeRight()
            {
                // Per-side values are written only outside "all" mode, and only when nonzero.
                return (_all ? false : (_right != 0));
            }

            private void ResetRight()
            {
                Right = 0;
            }
                             
            /// <summary>
            /// Set the timerectangle margins.
            /// </summary>
            public void SetMargins(int left, int right, int top, int bottom)
            {
                // Sets all four sides with a single owner notification, which avoids recomputing
                // the rectangle four times; it always notifies, even when nothing changed.
                _all = false;
                _left = left;
                _right = right;
                _top = top;
                _bottom = bottom;
                OnTimeMarginsChanged();
            }
        }

        internal class MarginsConverter : TypeConverter
        {
            
            /// <see cref="TypeConverter.GetProperties(ITypeDescriptorContext,object,Attribute[])"/>
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                // Lets the property grid expand Margins into its sub-properties, listed in the
                // order All, Left, Top, Right, Bottom.
                PropertyDescriptorCollection pd = TypeDescriptor.GetProperties(typeof (Margins), attributes);
                return pd.Sort(new string[] {"All", "Left", "Top", "Right", "Bottom"});
            }

            /// <see cref="TypeConverter.GetPropertiesSupported(ITypeDescriptorContext)"/>
            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                // Tells the property grid that Margins has sub-properties, so it shows them as an
                // expandable entry.
                return true;
            }
        
        }
    }




}
