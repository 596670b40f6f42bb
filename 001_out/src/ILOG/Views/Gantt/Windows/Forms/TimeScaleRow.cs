using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using ILOG.Views.Gantt;

using ILOG.Views.Util;

namespace ILOG.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// Defines a row in a TimeScale.
    /// </summary>
	[DesignTimeVisible(false)]
	[DefaultProperty("TimeUnit")]
	[ToolboxItem(false)]
	public class TimeScaleRow : Component, ICloneable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeScaleRow"/> class.
        /// </summary>
        public TimeScaleRow()
            : this(TimeUnit.Day)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeScaleRow"/> class with
        /// the specified time unit.
        /// </summary>
        /// <param name="timeUnit">The time unit of the row.</param>
        public TimeScaleRow(TimeUnit timeUnit)
            : this(timeUnit, 1)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeScaleRow"/> class with
        /// the specified time unit and display format.
        /// </summary>
        /// <param name="timeUnit">The time unit of the row.</param>
        /// <param name="displayFormat">The display format.</param>
        public TimeScaleRow(TimeUnit timeUnit, string displayFormat)
            : this(timeUnit, 1, displayFormat)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeScaleRow"/> class with
        /// the specified unit steps.
        /// </summary>
        /// <param name="timeUnit">The time unit of the row.</param>
        /// <param name="steps">The unit steps.</param>
        public TimeScaleRow(TimeUnit timeUnit, int steps)
            : this(timeUnit, steps, GetDefaultDisplayFormat(timeUnit))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeScaleRow"/> class with the
        /// specified unit steps and display format.
        /// </summary>
        /// <param name="timeUnit">The time unit of the row.</param>
        /// <param name="steps">The unit steps.</param>
        /// <param name="displayFormat">The display format.</param>
        public TimeScaleRow(TimeUnit timeUnit, int steps, string displayFormat)
        {
            this._unitDuration = TimeSpan.FromDays(1);
            this._timeUnit = timeUnit;
            this._steps = steps;
            this._displayFormat = displayFormat;
            this.TruncateLabels = GetDefaultTruncateLabels(this._timeUnit);
            this.TextAlign = GetDefaultTextAlign(this._timeUnit);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeScaleRow"/> class with the specified
        /// duration.
        /// </summary>
        /// <param name="duration">The duration of a row unit.</param>
        public TimeScaleRow(TimeSpan duration)
            : this(duration, 1)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeScaleRow"/> class with the specified
        /// duration and display format.
        /// </summary>
        /// <param name="duration">The duration of a row unit.</param>
        /// <param name="displayFormat">The display format.</param>
        public TimeScaleRow(TimeSpan duration, string displayFormat)
            : this(duration, 1, displayFormat)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeScaleRow"/> class with the 
        /// specified unit steps and duration.
        /// </summary>
        /// <param name="duration">The duration of a row unit.</param>
        /// <param name="steps">The unit steps.</param>
        public TimeScaleRow(TimeSpan duration, int steps)
            : this(duration, steps, GetDefaultDisplayFormat(duration))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeScaleRow"/> class with the
        /// specified unit steps, duration and display format.
        /// </summary>
        /// <param name="duration">The duration of a row unit.</param>
        /// <param name="steps">The unit steps.</param>
        /// <param name="displayFormat">The display format.</param>
        public TimeScaleRow(TimeSpan duration, int steps, string displayFormat)
        {
            this._unitDuration = duration;
            this._timeUnit = TimeUnit.None;
            this._steps = steps;
            this._displayFormat = displayFormat;
            this.TruncateLabels = GetDefaultTruncateLabels(duration);
            this.TextAlign = GetDefaultTextAlign(duration);
        }

        /// <summary>
        /// Create a copy of <see cref="TimeScaleRow"/>.
        /// </summary>
        /// <param name="source">The instance to copy.</param>
        public TimeScaleRow(TimeScaleRow source)
        {
            this._textColor = source._textColor;
            this._font = source._font;
            this._alignment = source._alignment;
            this._additionalString = source._additionalString;
            this._truncateLabels = source._truncateLabels;
            this._formatInfo = source._formatInfo;
            this._displayFormat = source._displayFormat;
            this._timeUnit = source._timeUnit;
            this._unitDuration = source._unitDuration;
            this._steps = source._steps;
            this._backColor = source._backColor;
            this._tickColor = source._tickColor;
            this._paintTicks = source._paintTicks;
            this._textOnTicks = source._textOnTicks;
            this._subTicksFrequency = source._subTicksFrequency;
        }

        #endregion

        #region Clone

        /// <summary>
        /// The Clone method creates a duplicate of a value.
        /// </summary>
        /// <returns>The deep copy.</returns>
        public object Clone()
        {
            return new TimeScaleRow(this);
        }

        #endregion

        #region SubTicksFrequency property

        /// <summary>
        /// The integer value used to increment the time while painting the ticks.
        /// <para>
        /// By default, 1.
        /// </para>
        /// </summary>
        [Category("Appearance")]
        [Description("The frequency of minor ticks.")]
        [DefaultValue(1)]
        public int SubTicksFrequency
        {
            get
            {
                return this._subTicksFrequency;
            }

            set
            {
                if (((value <= 0)))
                {
                    throw new ArgumentOutOfRangeException("SubTicksFrequency", "Cannot be negative of null !");
                }

                if ((this._subTicksFrequency != value))
                {
                    this._subTicksFrequency = value;
                    this.OnTimeScaleRowChanged();
                }
            }
        }

        /// <summary>
        /// The field is used to store the value used to increment the time while painting the ticks.
        /// </summary>
        private int _subTicksFrequency = 1;

        #endregion

        #region TextOnTicks property

        /// <summary>
        /// Whether labels should be drawn on the ticks instead of between them.
        /// <para>
        /// By default, false.
        /// </para>
        /// </summary>
        [Category("Appearance")]
        [Description("Indicates whether labels should be placed on the ticks, not between.")]
        [DefaultValue(false)]
        public bool TextOnTicks
        {
            get
            {
                return this._textOnTicks;
            }

            set
            {
                if ((this._textOnTicks != value))
                {
                    this._textOnTicks = value;
                    this.OnTimeScaleRowChanged();
                }
            }
        }

        #endregion

        #region UnitDuration property

        /// <summary>
        /// The duration of one cell on the row. A zero or negative value resets
        /// the unit duration to 1 day.
        /// <para>
        /// By default, the unit is 1 day.
        /// </para>
        /// </summary>
        [Category("Appearance")]
        [Description("The unit duration of this row.")]
        [RefreshProperties(RefreshProperties.All)]
        public TimeSpan UnitDuration
        {
            get
            {
                return this._unitDuration;
            }

            set
            {
                if ((this._unitDuration != value))
                {
                    if (this.DesignMode)
                    {
                        this.TimeUnit = TimeUnit.None;
                    }

                    this._unitDuration = ((value.Ticks <= 0)) ? TimeSpan.FromDays(1) : value;
                    if (((_timescale != null))
                                && !_timescale.IsInitializing)
                    {
                        UpdateParameters();
                    }

                    this.InvalidateDateTextCache();
                    this.OnTimeScaleRowChanged();
                }
            }
        }

        /// <summary>
        /// Returns true when <see cref="UnitDuration"/> should be serialized (when its value isn't 1 day).
        /// </summary>
        /// <returns>true if <see cref="UnitDuration"/> should be serialized.</returns>
        private bool ShouldSerializeUnitDuration()
        {
            return (this._unitDuration != TimeSpan.FromDays(1));
        }

        /// <summary>
        /// Resets the <see cref="UnitDuration"/> property to the its default value.
        /// </summary>
        private void ResetUnitDuration()
        {
            this.UnitDuration = TimeSpan.FromDays(1);
        }
        #endregion

        #region TimeUnit property

        /// <summary>
        /// The time unit of the row. By default, the unit is <see cref="ILOG.Views.Gantt.TimeUnit.Day"/>.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Description("The time unit of this row.")]
        [Category("Appearance")]
        public TimeUnit TimeUnit
        {
            get
            {
                return this._timeUnit;
            }

            set
            {
                if ((this._timeUnit != value))
                {
                    this._timeUnit = value;
                    if (((_timescale != null))
                                && !_timescale.IsInitializing)
                    {
                        UpdateParameters();
                    }

                    this.InvalidateDateTextCache();
                    this.OnTimeScaleRowChanged();
                }
            }
        }
        #endregion

        #region Steps property

        /// <summary>
        /// The number of units in a cell. The duration of a cell is the duration of a unit
        /// multiplied by this value.
        /// </summary>
        [Category("Appearance")]
        [Description("The unit steps of the row.")]
        [DefaultValue(1)]
        public int Steps
        {
            get
            {
                return this._steps;
            }

            set
            {
                if ((this._steps != value))
                {
                    this._steps = System.Math.Max(1, value);
                    this.OnTimeScaleRowChanged();
                }
            }
        }

        #endregion

        #region TimeScale property

        /// <summary>
        /// The time scale owning this row.
        /// </summary>
        [Browsable(false)]
        public TimeScale TimeScale
        {
            get
            {
                return this._timescale;
            }
        }

        internal void SetTimeScale(TimeScale value)
        {
            this._timescale = value;
            this.InvalidateDateTextCache();
        }
        #endregion

        #region DisplayFormat property

        /// <summary>
        /// The format used to display the date. By default using the value behind
        /// <see cref="TimeUnit"/>.
        /// <para>
        /// To enumerate the available formats, please use the implementations of <see cref="TimeScale.FormatInfo"/>
        /// property. If your time have no <see cref="ILOG.Views.Gantt.TimeUnit"/>, please use the '##' format mask to
        /// display the index of the row.
        /// </para>
        /// </summary>
        [Description("The display format of the row.")]
        [Category("Appearance")]
        public string DisplayFormat
        {
            get
            {
                return this._displayFormat;
            }

            set
            {
                if (((value == null)))
                {
                    throw new System.ArgumentNullException("DisplayFormat");
                }

                if ((this._displayFormat != value))
                {
                    this._displayFormat = value;
                    this.InvalidateDateTextCache();
                    this.OnTimeScaleRowChanged();
                }
            }
        }

        #endregion

        #region TextColor property

        /// <summary>
        /// The color of the text on the timescale row. By default, the same color
        /// as the <see cref="TimeScale.ForeColor"/> property.
        /// </summary>
        [AmbientValue(typeof(Color), "")]
        [Description("The color of the labels.")]
        [Category("Colors")]
        public Color TextColor
        {
            get
            {
                return ((this._textColor.IsEmpty)
                                ? ((this.TimeScale == null)
                                ? Control.DefaultForeColor
                                : this.TimeScale.ForeColor)
                                : this._textColor);
            }

            set
            {
                if (((this._textColor != value) || this._textColor.IsEmpty))
                {
                    this._textColor = value;
                    this.OnTimeScaleRowChanged();
                }
            }
        }

        /// <summary>
        /// Returns true when <see cref="TextColor"/> should be serialized (when its value isn't Color.Empty).
        /// </summary>
        /// <returns>true if <see cref="TextColor"/> should be serialized.</returns>
        private bool ShouldSerializeTextColor()
        {
            return !(this._textColor.IsEmpty);
        }

        #endregion

        #region BackColor property

        /// <summary>
        /// The background color of the row. By default, the same color as the
        /// <see cref="TimeScale.BackColor"/> property.
        /// </summary>
        [AmbientValue(typeof(Color), "")]
        [Description("The background color of the row.")]
        [Category("Colors")]
        public Color BackColor
        {
            get
            {
                return ((this._backColor.IsEmpty)
                                ? ((this.TimeScale == null)
                                ? Control.DefaultBackColor
                                : this.TimeScale.BackColor)
                                : this._backColor);
            }

            set
            {
                if (((this._backColor != value) || this._backColor.IsEmpty))
                {
                    this._backColor = value;
                    this.OnTimeScaleRowChanged();
                }
            }
        }

        /// <summary>
        /// Returns true when <see cref="BackColor"/> should be serialized (when its value isn't Color.Empty).
        /// </summary>
        /// <returns>true if <see cref="BackColor"/> should be serialized.</returns>
        private bool ShouldSerializeBackColor()
        {
            return !(this._backColor.IsEmpty);
        }

        #endregion

        #region TickColor property
        /// <summary>
        /// The tick color fo the row. By default, the same color as the <see cref="TimeScale.TickColor"/>
        /// property.
        /// </summary>
        [AmbientValue(typeof(Color), "")]
        [Category("Colors")]
        [Description("The color of the ticks.")]
        public Color TickColor
        {
            get
            {
                return ((this._tickColor.IsEmpty)
                                ? ((this.TimeScale == null)
                                ? (Control.DefaultForeColor)
                                : this.TimeScale.TickColor)
                                : this._tickColor);
            }

            set
            {
                if (((this._tickColor != value) || this._tickColor.IsEmpty))
                {
                    this._tickColor = value;
                    this.OnTimeScaleRowChanged();
                }
            }
        }

        /// <summary>
        /// Returns true when <see cref="TickColor"/> should be serialized (when its value isn't Color.Empty).
        /// </summary>
        /// <returns>true if <see cref="TickColor"/> should be serialized.</returns>
        private bool ShouldSerializeTickColor()
        {
            return !(this._tickColor.IsEmpty);
        }
        #endregion

        #region PaintTicks property

        /// <summary>
        /// Whether ticks should be painted on the timescale or not.
        /// </summary>
        [Category("Appearance")]
        [Description("Indicates whether the ticks should be drawn.")]
        [Localizable(true)]
        public bool PaintTicks
        {
            get
            {
                return ((this._paintTicks != -1)
                                ? ((this._paintTicks != 0))
                                : ((this.TimeScale == null)
                                ? true
                                : this.TimeScale.PaintTicks));
            }

            set
            {
                if (((PaintTicks != value) || ((this._paintTicks == -1))))
                {
                    this._paintTicks = value ? 1 : 0;
                    this.OnTimeScaleRowChanged();
                }
            }
        }

        /// <summary>
        /// Returns true when <see cref="PaintTicks"/> should be serialized (when its value isn't -1).
        /// </summary>
        /// <returns>true if <see cref="PaintTicks"/> should be serialized.</returns>
        private bool ShouldSerializePaintTicks()
        {
            return !((this._paintTicks == -1));
        }

        /// <summary>
        /// Resets the <see cref="PaintTicks"/> property to the their default value.
        /// </summary>
        private void ResetPaintTicks()
        {
            if (((this._paintTicks != -1)))
            {
                this._paintTicks = -1;
                this.OnTimeScaleRowChanged();
            }
        }

        #endregion

        #region Font property

        /// <summary>
        /// The font used for the row labels. By default, the same font as the <see cref="TimeScale.Font"/>
        /// property.
        /// </summary>
        [Description("The font of the labels.")]
        [Category("Appearance")]
        [AmbientValue(null)]
        public Font TextFont
        {
            get
            {
                return ((this._font == null)
                                ? ((this.TimeScale == null)
                                ? Control.DefaultFont
                                : this.TimeScale.Font)
                                : this._font);
            }

            set
            {
                if ((((this._font == value))
                            || ((value != null)
                            && ((this._font != null)
                            && this._font.Equals(value)))))
                {
                    return;
                }

                this._font = value;
                this.OnTimeScaleRowChanged();
            }
        }

        /// <summary>
        /// Returns true when <see cref="TextFont"/> should be serialized (when its value isn't null).
        /// </summary>
        /// <returns>true if <see cref="TextFont"/> should be serialized.</returns>
        private bool ShouldSerializeTextFont()
        {
            return !((this._font == null));
        }

        #endregion

        #region TextAlignment and TextAlign properties

        /// <summary>
        /// The alignment of the text in the row's cells.
        /// </summary>
        [Obsolete("Please use TextAlign instead")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public System.Drawing.StringAlignment TextAlignment
        {
            get
            {
                return TextAlign;
            }

            set
            {
                TextAlign = value;
            }
        }

        /// <summary>
        /// The alignment of the text in the row's cells. By default, the alignment
        /// depends on the <see cref="TimeUnit"/>.
        /// </summary>
        [Description("The alignment of the labels.")]
        [Category("Appearance")]
        public System.Drawing.StringAlignment TextAlign
        {
            get
            {
                return this._alignment;
            }

            set
            {
                if ((this._alignment != value))
                {
                    this._alignment = value;
                    this.OnTimeScaleRowChanged();
                }
            }
        }

        #endregion

        #region AdditionalString property

        /// <summary>
        /// The string displayed before the truncated label.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("")]
        [Description("The string displayed before a truncated label.")]
        public string AdditionalString
        {
            get
            {
                return this._additionalString;
            }

            set
            {
                if (((value == null)))
                {
                    throw new System.ArgumentNullException("AdditionalString");
                }

                if ((this._additionalString != value))
                {
                    this._additionalString = value;
                    this.OnTimeScaleRowChanged();
                }
            }
        }

        #endregion
        #region TruncateLabels property

        /// <summary>
        /// Whether the labels should be truncated or not. By default, depends on the <see cref="TimeUnit"/>
        /// value.
        /// </summary>
        [Category("Appearance")]
        [Description("Indicates whether the labels should be truncated.")]
        public bool TruncateLabels
        {
            get
            {
                return this._truncateLabels;
            }

            set
            {
                if ((this._truncateLabels != value))
                {
                    this._truncateLabels = value;
                    this.OnTimeScaleRowChanged();
                }
            }
        }

        #endregion

        #region FormatInfo property

        /// <summary>
        /// The display labels format information. By default, takes the same format as 
        /// <see cref="TimeScale.FormatInfo"/>.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [AmbientValue(null)]
        public System.IFormatProvider FormatInfo
        {
            get
            {
                return ((this._formatInfo != null)
                                ? this._formatInfo
                                : ((this._timescale == null)
                                ? ILOG.Views.Util.ExtendedDateTimeFormatInfo.GetInstance(null)
                                : this._timescale.FormatInfo));
            }

            set
            {
                if (((this._formatInfo == null)
                            || !this._formatInfo.Equals(value)))
                {
                    this._formatInfo = value;
                    this.InvalidateDateTextCache();
                    this.OnTimeScaleRowChanged();
                }
            }
        }

        #endregion
        #region GetLocation methods

        /// <summary>
        /// Returns the location (in coordinates space) corresponding to the
        /// specified date/time.
        /// </summary>
        /// <param name="time">The date to convert into coordinate.</param>
        /// <returns>The coordinate corresponding to the specified time.</returns>
        private double GetLocation(System.DateTime time)
        {
            if ((this._timescale == null))
            {
                throw new InvalidOperationException("TimeScaleRow not connected to a TimeScale!");
            }

            return this._timescale.GetLocation(time);
        }
        #endregion

        private bool IsRightToLeft
        {
            get
            {
                return ((this._timescale == null)
                                ? (false)
                                : (this._timescale.RightToLeft == RightToLeft.Yes));
            }
        }

        /// <summary>
        /// Refreshes cached strings.
        /// </summary>
        protected internal void InvalidateDateTextCache()
        {
            this._textCache = new Hashtable();
        }

        /// <summary>
        /// Gets the text to display in a cell.
        /// </summary>
        /// <param name="timeSampler">The original sampler.</param>
        /// <param name="time">The date to display.</param>
        /// <returns>The text.</returns>
        private string GetDateText(ITimeSampler timeSampler, System.DateTime time)
        {
            object value = this._textCache[time];
            if (((value == null)))
            {
                value = ComputeDateText(time);
                this._textCache[time] = value;
            }

            return value.ToString();
        }

        private string ComputeDisplayFormat(DateTime time)
        {
            //If no time unit, we're in classic mode
            if (_timeUnit != TimeUnit.None)
            {
                return _displayFormat;
            }

            // We get a display related to the progress, replace variable with the time index.
            long unitIndex = (time.Ticks - _timescale.ReferenceDate.Ticks) / _unitDuration.Ticks;
            string dfFormat = _displayFormat.Replace("##", unitIndex.ToString());

            if (dfFormat.Length == 1)
            {
                // User want a single char, just add a '\' to evit the digit lookup.
                return "\\" + dfFormat;
            }
            return dfFormat;
        }

        /// <summary>
        /// Computes a cell's text.
        /// </summary>
        /// <param name="time">The date to display.</param>
        /// <returns>The text.</returns>
        protected virtual string ComputeDateText(DateTime time)
        {
            if (_displayFormat.Length == 0)
            {
                return string.Empty;
            }

            //Get the exact format from the timeline.
            string dfFormat = this.ComputeDisplayFormat(time);

            try
            {
                string sFormat = "{0:" + dfFormat + "}";
                return System.String.Format(this.FormatInfo, sFormat, new object[] { time });
            }
            catch (System.FormatException)
            {
                return "X";
            }
        }

        /// <summary>
        /// Creates a <see cref="ITimeSampler"/> for a row.
        /// </summary>
        /// <returns>The sampler.</returns>
        public ITimeSampler GetTimeSampler()
        {
            if ((this._timescale == null))
            {
                throw new InvalidOperationException("TimeScaleRow not connected to a TimeScale!");
            }

            return this.GetTimeSampler(this._timescale.FirstVisibleTime, this._timescale.LastVisibleTime);
        }

        /// <summary>
        /// Creates a <see cref="ITimeSampler"/> for a row.
        /// </summary>
        /// <param name="startTime">The start date to sample.</param>
        /// <param name="endTime">The last date to sample.</param>
        /// <returns>The sampler.</returns>
        protected virtual ITimeSampler GetTimeSampler(System.DateTime startTime, System.DateTime endTime)
        {
            DefaultTimeSampler timeSampler = ((this._timeUnit == TimeUnit.None)
                        ? new DefaultTimeSampler(startTime, endTime, this._unitDuration, this._steps)
                        : new DefaultTimeSampler(startTime, endTime, this._timeUnit, this._steps));
            timeSampler.ReferenceDate = this._timescale.ReferenceDate;
            timeSampler.TimeLine = this.TimeScale;

            return timeSampler;
        }


        private void UpdateParameters()
        {
            TimeUnit timeUnit = this.InternalTimeUnit;

            this._displayFormat = GetDefaultDisplayFormat(timeUnit);
            this._alignment = GetDefaultTextAlign(timeUnit);
            this._truncateLabels = GetDefaultTruncateLabels(timeUnit);
        }

        /// <summary>
        /// Returns a <see cref="ILOG.Views.Gantt.TimeUnit"/> enumeration value guessed from the
        /// time scale.
        /// </summary>
        private TimeUnit InternalTimeUnit
        {
            get
            {
                return ((this._timeUnit != TimeUnit.None)
                                ? this._timeUnit
                                : TimeUtil.GetTimeUnit(this._unitDuration));
            }
        }

        #region ValueForTimeUnit(s) methods

        private StringAlignment GetDefaultTextAlign()
        {
            return GetDefaultTextAlign(this.InternalTimeUnit);
        }

        private static StringAlignment GetDefaultTextAlign(TimeSpan duration)
        {
            return GetDefaultTextAlign(TimeUtil.GetTimeUnit(duration));
        }

        private static StringAlignment GetDefaultTextAlign(TimeUnit timeUnit)
        {
            switch (timeUnit)
            {
                // As small as you want...
                case TimeUnit.Millisecond:
                case TimeUnit.Second:
                case TimeUnit.Minute:
                case TimeUnit.Hour:
                case TimeUnit.HalfDay:
                    return System.Drawing.StringAlignment.Center;

                default:
                    return System.Drawing.StringAlignment.Near;
            }
        }

        private bool GetDefaultTruncateLabels()
        {
            return GetDefaultTruncateLabels(this.InternalTimeUnit);
        }

        private static bool GetDefaultTruncateLabels(TimeSpan duration)
        {
            return GetDefaultTruncateLabels(TimeUtil.GetTimeUnit(duration));
        }

        private static bool GetDefaultTruncateLabels(TimeUnit timeUnit)
        {
            switch (timeUnit)
            {
                // As small as you want...
                case TimeUnit.Millisecond:
                case TimeUnit.Second:
                case TimeUnit.Minute:
                case TimeUnit.Hour:
                case TimeUnit.HalfDay:
                case TimeUnit.Day:
                    return false;

                default:
                    return true;
            }
        }

        private string GetDefaultDisplayFormat()
        {
            return GetDefaultDisplayFormat(this.InternalTimeUnit);
        }

        private static string GetDefaultDisplayFormat(TimeSpan duration)
        {
            return GetDefaultDisplayFormat(TimeUtil.GetTimeUnit(duration));
        }

        private static string GetDefaultDisplayFormat(TimeUnit timeUnit)
        {
            switch (timeUnit)
            {
                case TimeUnit.Century:
                case TimeUnit.Decade:
                case TimeUnit.Year:
                    return "yyyy";

                case TimeUnit.HalfYear:
                    // "Y" wouldn't work (use of \ won't be translated in french, for instance)
                    return "YY";

                case TimeUnit.Quarter:
                    return "QQ";

                case TimeUnit.Month:
                    return "MMM";

                case TimeUnit.Week:
                    return "WW";

                case TimeUnit.Day:
                    return "dd";

                case TimeUnit.HalfDay:
                    return "TTT";

                case TimeUnit.Hour:
                    return "HHH";

                case TimeUnit.Minute:
                    return "mm";

                case TimeUnit.Second:
                    return "ss";

                case TimeUnit.Millisecond:
                    return "l";

                default:
                    return null;
            }
        }

        #endregion

        #region Changed events

        /// <summary>
        /// Invokes the <see cref="RowChanged"/> event. Should be called by all property
        /// set method
        /// </summary>
        protected virtual void OnTimeScaleRowChanged()
        {
            if ((this._timescale != null))
            {
                this._timescale.TimeScaleRowChanged(this);
            }

            if ((this._rowChanged != null))
            {
                this._rowChanged(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the row has changed.
        /// </summary>
        [Category("Property Changed")]
        [Description("Occurs when the row has changed.")]
        public event System.EventHandler RowChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._rowChanged += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this._rowChanged -= value;
            }
        }

        #endregion
        #region Paint methods

        /// <summary>
        /// Paints a timescale row in a graphics context.
        /// </summary>
        /// <param name="g">The graphics context.</param>
        /// <param name="backBrush">The brush used to draw the background.</param>
        /// <param name="textBrush">The brush used to draw the text.</param>
        /// <param name="font">The font used to draw the text.</param>
        /// <param name="tickPen">The pen used to draw the ticks.</param>
        /// <param name="rect">The drawing rectangle.</param>
        internal void InternalPaintRow(System.Drawing.Graphics g, System.Drawing.Brush backBrush, System.Drawing.Brush textBrush, System.Drawing.Font font, System.Drawing.Pen tickPen, System.Drawing.RectangleF rect)
        {
            if ((backBrush != null))
            {
                g.FillRectangle(backBrush, rect);
            }

            bool doPaintText = !((textBrush != null)
                            && ((font != null)
                            && (rect.Height <= font.GetHeight(g))));
            bool doPaintTicks = this.PaintTicks && ((tickPen != null) && !this.TextOnTicks);
            bool doPaintSubTicks = this.PaintTicks && ((tickPen != null) && this._subTicksFrequency > 1);

            if ((!doPaintTicks && !doPaintText && !doPaintSubTicks))
            {
                return;
            }


            ITimeSampler timeSampler = GetTimeSampler();
            try
            {
                System.DateTime startTime = this._timescale.FirstVisibleTime;
                System.DateTime endTime = timeSampler.GetPreviousTime(timeSampler.EndTime);
                timeSampler.EndTime = timeSampler.GetNextTime(endTime);

                // TimeLine is not readable, there is not enough vieweable time to log the time subdivided
                if (this.TimeScale.TimeLine.GetSizeOf(timeSampler.EndTime - endTime) <= 4)
                {
                    return;
                }

                string text = "";
                bool first = true;
                RectangleF r = rect;
                bool isRightToLeft = this.IsRightToLeft;
                bool useCompatibleTextRendering = this.TimeScale.UseCompatibleTextRendering;

                DateTime prevTime = timeSampler.GetPreviousTime(startTime);
                float prev = (float)this.GetLocation(prevTime);

                if (this.TextOnTicks)
                {
                    // In case the paint will be done with a left text alignment, the text on tick will extend the cell.
                    // first text will be aligned on near position when other will have additional space since they start on the time ticks.
                    first = false;
                    timeSampler.StartTime = prevTime;
                    timeSampler.EndTime = timeSampler.GetNextTime(timeSampler.EndTime);
                    float next = (float)this.GetLocation(timeSampler.GetNextTime(timeSampler.StartTime));

                    if (isRightToLeft)
                    {
                        r = new RectangleF(next, rect.Y, prev - next, rect.Height);
                    }
                    else
                    {
                        r = new RectangleF(prev, rect.Y, next - prev, rect.Height);
                    }

                    text = this.GetDateText(timeSampler, prevTime);
                }

                foreach (DateTime curTime in timeSampler)
                {
                    if (first)
                    {
                        first = false;
                        float location = (float)this.GetLocation(curTime);
                        if (isRightToLeft)
                        {
                            r = new RectangleF(location, rect.Y, rect.Width - location, rect.Height);
                        }
                        else
                        {
                            r = new RectangleF(rect.X, rect.Y, location - rect.X, rect.Height);
                        }

                        if (doPaintText && curTime != startTime)
                        {
                            string allText = this.GetDateText(timeSampler, prevTime);
                            if (isRightToLeft)
                            {
                                allText += this._additionalString;
                            }
                            else
                            {
                                allText = this._additionalString + allText;
                            }
                            SizeF szText;
                            if (useCompatibleTextRendering)
                            {
                                szText = g.MeasureString(allText, font);
                            }
                            else
                            {
                                szText = TextRenderer.MeasureText(g, allText, font);
                            }

                            if ((szText.Width + 4) < r.Width)
                            {
                                RectangleF realClient = r;
                                realClient.Intersect(rect);
                                this.PaintText(g, textBrush, realClient, this.TextAlign, allText);
                            }

                            if (doPaintSubTicks)
                            {
                                this.PaintMinorTicks(g, tickPen, rect, prevTime, curTime);
                            }
                        }
                    }
                    else
                    {
                        PointF p = new PointF((isRightToLeft) ? (r.X) : (r.Right), rect.Y);

                        if (doPaintSubTicks)
                        {
                            this.PaintMinorTicks(g, tickPen, rect, prevTime, curTime);
                        }
                        if (doPaintTicks)
                        {
                            this.PaintTick(g, tickPen, p, rect.Height);
                        }

                        // Get the rectangle width:
                        //  Drawing like _|
                        //  The left of the previous tick will be used to calculate the width of the cell

                        if (isRightToLeft)
                        {
                            prev = r.Right;
                            float right = r.X;
                            r.X = (float)this.GetLocation(curTime);
                            r.Width = right - r.X;
                        }
                        else
                        {
                            prev = r.X;
                            r.X = r.Right;
                            r.Width = (float)this.GetLocation(curTime) - r.X;
                        }

                        if (doPaintText && r.Width > 1)
                        {
                            RectangleF realClient = r;
                            if (this.TextOnTicks)
                            {
                                if (isRightToLeft)
                                {
                                    realClient.X += (realClient.Width / 2);
                                }
                                else
                                {
                                    realClient.X -= (realClient.Width / 2);
                                }
                            }

                            this.PaintText(g, textBrush, realClient, this.TextAlign, text);
                        }
                    }

                    text = this.GetDateText(timeSampler, curTime);
                    prevTime = curTime;
                }
            }
            finally
            {
                if ((timeSampler is IDisposable))
                {
                    timeSampler.Dispose();
                }
            }
        }

        private void PaintMinorTicks(Graphics g, Pen tickPen, RectangleF rect, DateTime startDate, DateTime endDate)
        {
            // When the time line isn't linear, the end of the cell is computed from the row unit
            // instead of the sampled date.
            if (!this.TimeScale.TimeLine.IsLinear)
            {
                if (this._timeUnit == TimeUnit.None)
                {
                    endDate = TimeUtil.AddTimeUnit(startDate, this._unitDuration, this._steps);
                }
                else
                {
                    endDate = TimeUtil.AddTimeUnit(startDate, this._timeUnit, this._steps);
                }
            }

            TimeSpan subTickInterval = new TimeSpan(endDate.Subtract(startDate).Ticks / this._subTicksFrequency);

            if (subTickInterval.Ticks > 0)
            {
                DateTime current = startDate.Add(subTickInterval);
                while (current < endDate)
                {
                    PointF p = new PointF((float)this.GetLocation(current), rect.Y + rect.Height / 2);
                    this.PaintTick(g, tickPen, p, rect.Height / 2);

                    current = current.Add(subTickInterval);
                }
            }
        }

        /// <summary>
        /// Paints a timescale row in a graphics context.
        /// </summary>
        /// <param name="g">The graphics context.</param>
        /// <param name="rect">The drawing rectangle.</param>
        public virtual void Paint(System.Drawing.Graphics g, System.Drawing.RectangleF rect)
        {
            Color backColor = this.BackColor;
            Brush backBrush = null;
            if (((this._timescale.FlatStyle != FlatStyle.System)
                        || this._timescale.IsPrinting()
                        || !Application.RenderWithVisualStyles))
            {
                if (((!backColor.IsEmpty)
                            || this._timescale.IsPrinting()))
                {
                    backBrush = (backColor.IsSystemColor)
                                ? (System.Drawing.SystemBrushes.FromSystemColor(backColor))
                                : (new SolidBrush(backColor));
                }
            }

            Color textColor = this.TextColor;
            Brush textBrush = (textColor.IsSystemColor)
                        ? (System.Drawing.SystemBrushes.FromSystemColor(textColor))
                        : (new SolidBrush(textColor));
            Color tickColor = this.TickColor;
            Pen tickPen = (tickColor.IsSystemColor)
                        ? (System.Drawing.SystemPens.FromSystemColor(tickColor))
                        : (new Pen(tickColor));

            Font font = this.TextFont;

            try
            {
                this.InternalPaintRow(g, backBrush, textBrush, font, tickPen, rect);
            }
            finally
            {
                if (backBrush != null)
                {
                    if (!BackColor.IsSystemColor)
                    {
                        backBrush.Dispose();
                    }
                }
                if (!tickColor.IsSystemColor)
                {
                    tickPen.Dispose();
                }
                if (!textColor.IsSystemColor)
                {
                    textBrush.Dispose();
                }
            }
        }

        /// <summary>
        /// Paints a tick.
        /// </summary>
        /// <param name="g">The graphics context.</param>
        /// <param name="pen">The pen used to paint the tick.</param>
        /// <param name="pos">The start position of the tick.</param>
        /// <param name="height">The height of the tick.</param>
        protected virtual void PaintTick(System.Drawing.Graphics g, System.Drawing.Pen pen, System.Drawing.PointF pos, float height)
        {
            FlatStyle style = this.TimeScale.FlatStyle;
            if (((style == FlatStyle.Flat)
                        || (style == FlatStyle.Popup)))
            {
                g.DrawLine(pen, pos.X, pos.Y, pos.X, pos.Y + height);
            }
            else
            {
                VisualStyleElement t = VisualStyleElement.ToolBar.SeparatorHorizontal.Normal;

                if (!this.TimeScale.IsPrinting() && (style == FlatStyle.System) && (Application.RenderWithVisualStyles) && (VisualStyleRenderer.IsElementDefined(t)))
                {
                    VisualStyleRenderer visualStyleRenderer = new VisualStyleRenderer(t);
                    visualStyleRenderer.DrawBackground(g, new Rectangle((int)pos.X - 2, (int)pos.Y, 10, (int)height));
                }
                else
                {
                    pos.Y += 1; height -= 3;
                    if (height < 0)
                    {
                        height = 0;
                    }

                    using (Pen tickPen = new Pen(System.Windows.Forms.ControlPaint.ContrastControlDark))
                    {
                        g.DrawLine(tickPen, pos.X, pos.Y, pos.X, pos.Y + height);
                    }

                    {
                        Pen tickPen = SystemPens.ControlLightLight;
                        g.DrawLine(tickPen, pos.X + 1, pos.Y, pos.X + 1, pos.Y + height);
                    }
                }
            }
        }

        /// <summary>
        /// Paints a label, handling alignment and truncation.
        /// </summary>
        /// <param name="g">The graphics context.</param>
        /// <param name="brush">The brush used to paint the text.</param>
        /// <param name="rect">The position where the text should be printed.</param>
        /// <param name="alignment">The text alignment.</param>
        /// <param name="text">The text to display.</param>
        protected void PaintText(Graphics g, Brush brush, RectangleF rect, StringAlignment alignment, string text)
        {
            if ((rect.Width <= 4f))
            {
                return;
            }

            rect.Inflate(-1, 0);
            if (this.IsRightToLeft)
            {
                rect.X -= 2;
            }
            else
            {
                rect.X += 2;
            }

            if (this.TimeScale.UseCompatibleTextRendering)
            {
                using (System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.NoWrap))
                {
                    if (this._truncateLabels)
                    {
                        stringFormat.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
                    }
                    else
                    {
                        SizeF measured = g.MeasureString(text, this.TextFont);
                        if (measured.Width > rect.Width)
                        {
                            return;
                        }
                    }
                    if (this.IsRightToLeft)
                    {
                        stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                    }

                    stringFormat.Alignment = alignment;
                    stringFormat.LineAlignment = StringAlignment.Center;
                    g.DrawString(text, this.TextFont, brush, rect, stringFormat);
                }
            }
            else
            {
                TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.TextBoxControl |
                    TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;

                if (this._truncateLabels)
                {
                    flags |= TextFormatFlags.EndEllipsis;
                }
                else
                {
                    SizeF measured = TextRenderer.MeasureText(g, text, this.TextFont);
                    if (measured.Width > rect.Width)
                    {
                        return;
                    }
                }

                if (this.IsRightToLeft)
                {
                    flags |= TextFormatFlags.RightToLeft;
                }

                switch (alignment)
                {
                    case StringAlignment.Center:
                        flags |= TextFormatFlags.HorizontalCenter;
                        break;
                    case StringAlignment.Near:
                        if (this.IsRightToLeft)
                        {
                            flags |= TextFormatFlags.Right;
                        }
                        else
                        {
                            //by default the flag TextFormatFlags.Left is zero.
                            flags |= TextFormatFlags.Left;
                        }
                        break;
                    case StringAlignment.Far:
                        if (this.IsRightToLeft)
                        {
                            //by default the flag TextFormatFlags.Left is zero.
                            flags |= TextFormatFlags.Left;
                        }
                        else
                        {
                            flags |= TextFormatFlags.Right;
                        }
                        break;
                }

                flags |= TextFormatFlags.VerticalCenter;

                SolidBrush solidBrush = brush as SolidBrush;
                if(solidBrush != null)
                    TextRenderer.DrawText(g, text, this.TextFont, Rectangle.Ceiling(rect), solidBrush.Color, flags);
            }

        }
        #endregion


        #region Private fields

        /// <summary>
        /// The time scale owning this row.
        /// </summary>
        private TimeScale _timescale;

        /// <summary>
        /// The field associated to the property <see cref="TextFont"/>.
        /// </summary>
        private Font _font;

        /// <summary>
        /// The field associated to the property <see cref="TextAlign"/>.
        /// </summary>
        private StringAlignment _alignment;

        /// <summary>
        /// The field associated to the property <see cref="TruncateLabels"/>.
        /// </summary>
        private bool _truncateLabels;

        /// <summary>
        /// The field associated to the property <see cref="FormatInfo"/>.
        /// </summary>
        private System.IFormatProvider _formatInfo;

        /// <summary>
        /// The field associated to the property <see cref="TimeUnit"/>.
        /// </summary>
        private TimeUnit _timeUnit;

        /// <summary>
        /// The field associated to the property <see cref="UnitDuration"/>.
        /// </summary>
        private TimeSpan _unitDuration;

        /// <summary>
        /// The field associated to the property <see cref="TextOnTicks"/>.
        /// </summary>
        private bool _textOnTicks;

        /// <summary>
        /// The handlers of the <see cref="RowChanged"/> event.
        /// </summary>
        private System.EventHandler _rowChanged;

        /// <summary>
        /// The field associated to the property <see cref="TextColor"/>.
        /// </summary>
        private Color _textColor = Color.Empty;

        /// <summary>
        /// The field associated to the property <see cref="BackColor"/>.
        /// </summary>
        private Color _backColor = Color.Empty;

        /// <summary>
        /// The field associated to the property <see cref="TickColor"/>.
        /// </summary>
        private Color _tickColor = Color.Empty;

        /// <summary>
        /// The field associated to the property <see cref="AdditionalString"/>.
        /// </summary>
        private string _additionalString = "";

        /// <summary>
        /// The field associated to the property <see cref="PaintTicks"/>.
        /// </summary>
        private int _paintTicks = -1;

        /// <summary>
        /// The field associated to the property <see cref="DisplayFormat"/>.
        /// </summary>
        private string _displayFormat = "";

        /// <summary>
        /// The field associated to the property <see cref="Steps"/>.
        /// </summary>
        private int _steps = 1;

        /// <summary>
        /// The text cached for each dates
        /// </summary>
        private Hashtable _textCache = new Hashtable();

        #endregion

    }
}
