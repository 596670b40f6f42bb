using ILOG.Views.Windows.Forms;

namespace ILOG.Views.Gantt.Windows.Forms {
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.ComponentModel;
    using System.Drawing.Design;

#region DefaultGrid
    /// <summary>
    /// The <code>DefaultTimeGrid</code> class represents a default time grid.
    /// </summary>
    public class DefaultTimeGrid : global::ILOG.Views.Gantt.Windows.Forms.TimeGrid {
#region Constructors
        /// <summary>
        /// Creates a default time grid.
        /// </summary>
        public DefaultTimeGrid() {
        }
#endregion

#region Properties
        /// <summary>
        /// Gets or sets the dash style used to draw grid lines.
        /// </summary>
        /// <remarks>
        /// Horizontal grid lines are drawn with this style.
        /// </remarks>
        /// <category>Appearance</category>
        /// <defaultValue>ILOG.Views.Windows.Forms.GridLineStyle.Dot</defaultValue>
        [DefaultValue( ILOG.Views.Windows.Forms.GridLineStyle.Dot )]
        [Category( "Appearance" )]
        [Localizable( true )]
        [Description( "The style of horizontal grid lines." )]
        public ILOG.Views.Windows.Forms.GridLineStyle DashStyle {
            get {
                return _dashStyle;
            }
            set {
                if( _dashStyle != value ) {
                    _dashStyle = value;
                    OnTimeGridChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of grid lines.
        /// </summary>
        /// <remarks>
        /// Vertical grid lines are drawn with this color.
        /// </remarks>
        /// <defaultValue>ControlDark</defaultValue>
        /// <category>Appearance</category>
        [DefaultValue( typeof(Color), "ControlDark" )]
        [Category( "Appearance" )]
        [Localizable( true )]
        [Description( "The color of grid lines." )]
        public Color Color {
            get {
                return _color;
            }
            set {
                if( _color != value ) {
                    _color = value;
                    OnTimeGridChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Gets or sets the unit duration.
        /// </summary>
        /// <category>Appearance</category>
        [RefreshProperties(RefreshProperties.All)]
        [Category( "Appearance" )]
        [Description("The unit duration of this row.")]
        public TimeSpan UnitDuration {
            get {
                return _unitDuration;
            }
            set {
                if( _unitDuration != value ) {
                    if( DesignMode ) {
                        TimeUnit = TimeUnit.None;
                    }
                    _unitDuration = (value.Ticks <= 0) ? TimeSpan.FromDays( 1 ) : value;
                    OnTimeGridChanged( EventArgs.Empty );
                }
            }
        }
        
        private bool ShouldSerializeUnitDuration() {
            return _timeUnit == TimeUnit.None;
        }

        private void ResetUnitDuration() {
            UnitDuration = TimeSpan.FromDays( 1 );
        }

        /// <summary>
        /// Gets or sets the time unit of this row.
        /// </summary>
        /// <remarks>The time unit setting always willl be preferred over the duration setting.</remarks>
        /// <category>Appearance</category>
        [Category( "Appearance" )]
        [DefaultValue( TimeUnit.Day )]
        [Description( "The time unit of this grid." )]
        public TimeUnit TimeUnit {
            get {
                return _timeUnit;
            }
            set {
                if( _timeUnit != value ) {
                    _timeUnit = value;
                    OnTimeGridChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Gets or sets the time unit steps of this row.
        /// </summary>
        [Category( "Appearance" )]
        [DefaultValue( 1 )]
        [Description( "The unit steps of the grid." )]
        public int Steps {
            get {
                return _steps;
            }
            set {
                if( _steps != value ) {
                    _steps = value<1 ? 1 : value;
                    OnTimeGridChanged( EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Sets the time unit and steps of this row.
        /// </summary>
        /// <param name="timeUnit"></param>
        /// <param name="steps"></param>
        public void SetTimeUnit( TimeUnit timeUnit, int steps ) {
            if( timeUnit != _timeUnit || steps != _steps ) {
                _steps = steps < 1 ? 1 : steps;
                _timeUnit = timeUnit;
                OnTimeGridChanged( EventArgs.Empty );
            }
        }

        /// <summary>
        /// Sets the unit duration and steps of this row.
        /// </summary>
        /// <param name="unitDuration"></param>
        /// <param name="steps"></param>
        public void SetUnitDuration( TimeSpan unitDuration, int steps ) {
            if( unitDuration.Ticks <= 0 ) {
                throw new ArgumentOutOfRangeException( "unitDuration", "The duration must be greater than 1." );
            }
            if( _timeUnit != TimeUnit.None || _unitDuration != unitDuration || steps != _steps ) {
                _timeUnit = TimeUnit.None;
                _unitDuration = unitDuration;
                _steps = steps < 1 ? 1 : steps;
                OnTimeGridChanged( EventArgs.Empty );
            }
        }
#endregion

#region GetTimeSampler methods
        /// <summary>
        /// Gets the sampler for the grid.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">No TimeControl available.</exception>
        /// <seealso cref="TimeControl"/>
        public ITimeSampler GetTimeSampler() {
            if( TimeControl == null ) {
                throw new InvalidOperationException("Grid not connected to a TimeControl !");
            }

			return GetTimeSampler(
				TimeControl.FirstVisibleTime, TimeControl.LastVisibleTime);
		}

		/// <summary>
		/// Gets a sampler configures to return times between the supplied start and end date.
		/// </summary>
		/// <param name="startTime">The start time for the sampler.</param>
		/// <param name="endTime">The end time for the sampler.</param>
		/// <returns>The configured sampler.</returns>
		/// <seealso cref="TimeControl"/>
		protected virtual ITimeSampler GetTimeSampler(DateTime startTime, DateTime endTime) {
			DefaultTimeSampler sampler =
				_timeUnit == TimeUnit.None ?
				new DefaultTimeSampler(startTime, endTime, _unitDuration, _steps) :
				new DefaultTimeSampler(startTime, endTime, _timeUnit, _steps);

			sampler.ReferenceDate = TimeControl.ReferenceDate;
			sampler.TimeLine = TimeControl;

			return sampler;
		}
#endregion

#region Draw methods
		protected internal override void Paint(Graphics g, RectangleF rect) {
			if( _dashStyle == GridLineStyle.None ) { return; }

			Pen  pen       = new Pen( Color );
			Point savedOrg = g.RenderingOrigin;

            if( _dashStyle != GridLineStyle.Solid ) {
                switch( _dashStyle ) {
                    case GridLineStyle.Dash: pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash; break;
                    case GridLineStyle.Dot: pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot; break;
                    case GridLineStyle.DashDot: pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot; break;
                    case GridLineStyle.DashDotDot: pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot; break;
                }
				int dashpatternSum = 0;
				foreach( float dashpatternValue in pen.DashPattern ) {
					dashpatternSum += (int) dashpatternValue;
				}
				rect.Y      -= TimeControl.VerticalOffset % dashpatternSum;
				rect.Height += TimeControl.VerticalOffset % dashpatternSum;
			}

			try {
				PaintGridLines(g, pen, rect);
			} catch(InvalidOperationException) {
            } finally {
				pen.Dispose();
				g.RenderingOrigin = savedOrg;
			}
		}

		private void PaintGridLines(Graphics g, Pen pen, RectangleF rect) {
			ITimeSampler sampler = GetTimeSampler();
			try {
				DateTime firstMeasure = sampler.GetPreviousTime(sampler.StartTime);
				sampler.StartTime = firstMeasure;
				DateTime secondMeasure = sampler.GetNextTime(firstMeasure);  
				if(((ITimeLine)this.TimeControl).GetSizeOf(secondMeasure-firstMeasure)<=5) {
					// pixels distance between lines is too small, do not paint
					return;
				}
				RectangleF clipBounds = g.ClipBounds;
				clipBounds.Inflate(1.0F,1.0F);          
				foreach(DateTime time in sampler) {
					float xLoc = (float)GetLocation(time);
					if((RightToLeft && xLoc < clipBounds.Left) 
						|| (!RightToLeft && xLoc > clipBounds.Right)) {
						break; 
					}
					g.DrawLine(pen, xLoc, rect.Y, xLoc, rect.Bottom);
				}
			} finally {
				if((sampler is IDisposable)) {
					((IDisposable)sampler).Dispose();
				}
			}
		}
#endregion

#region Fields
		// style settings
		private TimeUnit    _timeUnit = TimeUnit.Day;
		private TimeSpan    _unitDuration = TimeSpan.FromDays(1);
		private int         _steps = 1;
		private GridLineStyle _dashStyle = GridLineStyle.Dot;
		private Color       _color = SystemColors.ControlDark;
#endregion
	}
#endregion
}
