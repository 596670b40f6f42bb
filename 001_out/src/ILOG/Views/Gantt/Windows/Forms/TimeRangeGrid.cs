namespace ILOG.Views.Gantt.Windows.Forms {
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.ComponentModel;
    using System.ComponentModel.Design;

    /// <summary>
    /// Represents a grid that paints the grid inside or outside a time range.
    /// </summary>
    public class TimeRangeGrid: TimeGrid {
#region Constructors
        /// <summary>
        /// Initializes a new instance of a TimeRangeGrid with a default time range.
        /// </summary>
        public TimeRangeGrid() : this( new TimeRange() ) { }

        /// <summary>
        /// Initializes a new instance of a TimeRangeGrid with a specified interval.
        /// </summary>
        /// <param name="interval"> The time interval for the grid. </param>
        public TimeRangeGrid( DateTimeInterval interval )
            : this( new TimeRange( interval ) ) { }


        /// <summary>
        /// Initializes a new instance of a TimeRangeGrid with a specified time range.
        /// </summary>
        /// <param name="timeRange"> The time range for the grid. </param>
        public TimeRangeGrid( ITimeRange timeRange ) {
            // A null range is accepted here, unlike in the TimeRange setter, and then no handler
            // is attached.
            _timeRange = timeRange;
            if( _timeRange != null ) {
                // The range holds a reference to this grid through the event, and its changes are
                // reported as grid changes.
                _timeRange.TimeRangeChanged += new TimeRangeChangeEventHandler( TimeRangeChanged );
            }
        }
#endregion

#region Properties
        /// <summary>
        /// Sets or gets the underlying time range.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when setting the time range to null.</exception>
        [Browsable( false )]
        public ITimeRange TimeRange {
            get {
                return _timeRange;
            }
            set {
                if( value == null ) {
                    throw new ArgumentNullException( "value" );
                }
                // Assigning the same instance neither resubscribes nor notifies. The handler is
                // removed from the old range so that it no longer reports into this grid. A new
                // delegate on the same method and target removes the one added before.
                if( value != _timeRange ) {
                    if( _timeRange != null ) {
                        _timeRange.TimeRangeChanged -= new TimeRangeChangeEventHandler( TimeRangeChanged );
                    }
                    _timeRange = value;
                    if( _timeRange != null ) {
                        _timeRange.TimeRangeChanged += new TimeRangeChangeEventHandler( TimeRangeChanged );
                    }
                    OnTimeGridChanged( EventArgs.Empty );
                }
            }
        }

        private void TimeRangeChanged( Object sender, TimeRangeChangeEventArgs args ) {
            OnTimeGridChanged( EventArgs.Empty );
        }

        /// <summary>
        /// Gets or sets the start time of the underlying time range.
        /// </summary>
        /// <exception cref="InvalidOperationException"> Thrown when the 
        ///  start time takes a value which would make <see cref="StartTime"/> greater than <see cref="EndTime"/>.
        /// </exception>
        [Description("The start time of the grid time range.")]
        public DateTime StartTime {
            get {
                return _timeRange.StartTime;
            }
            set {
                // Writes through to the range. Any notification comes from its TimeRangeChanged
                // event, not from here.
                _timeRange.StartTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the end time of the underlying time range.
        /// </summary>
        /// <exception cref="InvalidOperationException"> Thrown when the 
        ///  end time takes a value which would make <see cref="StartTime"/> greater than <see cref="EndTime"/>.
        /// </exception>
        [Description("The end time of the grid time range.")]
        public DateTime EndTime {
            get {
                return _timeRange.EndTime;
            }
            set {
                _timeRange.EndTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the background hatch pattern of the grid.
        /// </summary>
        /// <remarks>
        /// This patterns takes priority over the ForeColor and BackColor settings when UseHatch is true.
        /// </remarks>
        /// <defaultValue>HatchStyle.Percent25</defaultValue>
        /// <category>Appearance</category>
        [Category("Appearance")]
        [DefaultValue( HatchStyle.Percent25 )]
        [Localizable( true )]
        [Description( "The hatch style for the grid." )]
        public HatchStyle HatchStyle {
            get {
                return _hatchStyle;
            }
            set {
                // Notifies only on an actual change. The other appearance setters follow the same
                // rule.
                if( value != _hatchStyle ) {
                    _hatchStyle = value;
                    OnTimeGridChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Indicates whether the grid is painted using a hatch brush.
        /// </summary>
        /// <defaultValue>true</defaultValue>
        /// <category>Appearance</category>
        [DefaultValue( true )]
        [Category("Appearance")]
        [Localizable( true )]
        [Description( "Indicates whether to paint the grid using a hatch brush." )]
        public bool UseHatch {
            get {
                return _useHatch;
            }
            set {
                if( _useHatch != value ) {
                    _useHatch = value;
                    OnTimeGridChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Indicates whether the grid is painted inside or outside the time range.
        /// </summary>
        /// <defaultValue>true</defaultValue>
        [DefaultValue( true )]
        [Description( "Indicates whether to paint the grid inside or outside the grid time range." )]
        [Category("Appearance")]
        [Localizable( true )]
        public bool PaintInside {
            get {
                return _paintInside;
            }
            set {
                if( _paintInside != value ) {
                    _paintInside = value;
                    OnTimeGridChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Gets or sets the foreground color for painting the grid.
        /// </summary>
        /// <category>Appearance</category>
        /// <defaultValue>ControlDark</defaultValue>
        [Localizable( true )]
        [DefaultValue( typeof( Color ), "ControlDark" )]
        [Description( "The foreground color of the grid." )]
        [Category("Appearance")]
        public Color ForeColor {
            get {
                return _foreColor;
            }
            set {
                if( _foreColor != value ) {
                    _foreColor = value;
                    OnTimeGridChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Gets or sets the background color for painting the grid.
        /// </summary>
        /// <category>Appearance</category>
        /// <defaultValue>Transparent</defaultValue>
        [Description( "The background color of nonworking time areas." )]
        [DefaultValue( typeof( Color ), "Transparent" )]
        [Localizable( true )]
        [Category("Appearance")]
        public Color BackColor {
            get {
                return _backColor;
            }
            set {
                if( _backColor != value ) {
                    _backColor = value;
                    OnTimeGridChanged( EventArgs.Empty );
                }
            }
        }

#endregion

#region Draw methods
        /// <summary>
        /// Paints the grid.
        /// </summary>
        /// <param name="g"> The Graphics used for painting the grid. </param>
        /// <param name="rect"> Rectangle of rows to draw the grid next to. </param>
        protected internal override void Paint( Graphics g, RectangleF rect ) {
            Color foreColor = _foreColor;
            Brush brush;
            // Without a hatch, ForeColor is used alone, and BackColor and HatchStyle have no
            // effect.
            if( !_useHatch ) {
                brush = new SolidBrush(foreColor);
            } else {
                brush = new HatchBrush(_hatchStyle, _foreColor, _backColor);
            }
		
            Point savedOrg = g.RenderingOrigin;

            int x, y;
		
		    // set the origin to sync hatch patterns horizontally
		    if(brush is HatchBrush) {
                // Anchors the 8-pixel hatch pattern to the reference date and the vertical scroll,
                // so hatches stay fixed to the timeline while scrolling. The C# remainder keeps
                // the sign: a location of -1003.4 floors to -1004 and gives x = -4, and a vertical
                // offset of 21 gives y = -5.
                x = (int)((long)Math.Floor(TimeControl.GetLocation(TimeControl.ReferenceDate)) % 8);
                y = -TimeControl.VerticalOffset % 8;
                g.RenderingOrigin = new Point(x, y);
		    }
            // Only the horizontal extent is used. The fill always spans rect vertically.
            RectangleF tRect = TimeControl.GetIntervalBounds( _timeRange.TimeInterval );
            try {
                if( _paintInside ) {
                    // Fills the overlap of range and area. A range of 100..300 with an area of
                    // 0..200 fills 100..200, and no overlap fills nothing.
                    float minX = Math.Max( tRect.X, rect.X );
                    float maxX = Math.Min( tRect.Right, rect.Right );
				
                    if( minX < maxX ) {
                        g.FillRectangle( brush, minX, rect.Top, maxX-minX, rect.Height );
                    }
                } else if( tRect.X > rect.X ) {
                    // The range runs past the right edge, so only the part left of it is filled. A
                    // range of 150..900 with an area of 0..500 fills 0..150, and a range of
                    // 600..900 fills all of 0..500.
                    if( tRect.Right > rect.Right ) {
                        g.FillRectangle( brush, rect.X, rect.Top, Math.Min( tRect.X, rect.Right ) - rect.X, rect.Height );
                    } else {
                        // The range ends inside the area, so both sides are filled. A range of
                        // 100..300 with an area of 0..500 fills 0..100 and 300..500.
                        g.FillRectangle( brush, rect.X, rect.Top, tRect.X - rect.X, rect.Height );
                        g.FillRectangle( brush, tRect.Right, rect.Top, rect.Right - tRect.Right, rect.Height );
                    }
                } else {
                    // The range starts at or before the left edge, so only what follows its end is
                    // filled. A range of -50..120 with an area of 0..500 fills 120..500.
                    float l = Math.Max( tRect.Right, rect.X );
                    g.FillRectangle( brush, l, rect.Top, rect.Right - l, rect.Height );
                }
            } finally {
                // A new brush is made on every paint and disposed here, and the rendering origin
                // is restored even when painting throws.
                brush.Dispose();
                g.RenderingOrigin = savedOrg;
            }
        }
#endregion

#region Fields
        private ITimeRange _timeRange;
        /// <summary>
        /// These initial values must match the DefaultValue attributes, or the designer treats
        /// unchanged values as modified.
        /// </summary>
        private Color _foreColor = SystemColors.ControlDark;
        private Color _backColor = Color.Transparent;
        private HatchStyle _hatchStyle = HatchStyle.Percent25;
        private bool _useHatch = true;
        private bool _paintInside = true;
#endregion
    }
}
