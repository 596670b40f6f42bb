namespace ILOG.Views.Gantt
{
    using System;
    using System.Globalization;
    using System.ComponentModel;
    using ILOG.Views.Gantt;

    /// <summary>
    /// Default implementation of an ITimeIterator.
    /// </summary>
    public class DefaultTimeIterator: ITimeIterator, IDisposable 
    {
        /// <summary>
        /// Default constructor for a DefaultTimeIterator.
        /// </summary>
        public DefaultTimeIterator() : this(TimeUnit.Day, 1) { }

        /// <summary>
        /// Reference point for trimming; changing it moves every boundary returned by
        /// GetPreviousTime and GetNextTime.
        /// </summary>
        private DateTime _referenceDate = new DateTime(2000,1,1);


        /// <summary>
        /// Contructs a DefaultTimeIterator.
        /// </summary>
        public DefaultTimeIterator(TimeUnit timeUnit, int steps) 
        {
            // Steps multiplies the unit, so values below 1 are rejected before any field is set.
            if (steps < 1) {
                throw new ArgumentOutOfRangeException("steps", "Steps must be greater than 0.");
            }
            this.TimeUnit = timeUnit;
            this.Steps = steps;
            // Goes through the property, so it also raises TimeIteratorChanged, which has no
            // listeners yet at this point.
            this.UnitDuration = TimeSpan.FromDays(1.0); // Not used
        }
        /// <summary>
        /// Contructs a DefaultTimeIterator.
        /// </summary>
        public DefaultTimeIterator(TimeSpan duration, int steps) 
        {
            if (steps < 1) {
                throw new ArgumentOutOfRangeException("steps", "Steps must be greater than 0.");
            }
            // None selects the fixed-duration branch in GetPreviousTime and GetNextTime instead of
            // calendar units.
            this.TimeUnit = TimeUnit.None;
            // The setter rejects a span under one tick, so this constructor throws for a zero or
            // negative duration.
            this.UnitDuration = duration;
            this.Steps = steps;
        }
        /// <summary>
        /// Gets the calendar.
        /// </summary>
        private Calendar Calendar {
            get {
                // Read on every call, so changing the current culture between calls changes the
                // calendar and format used.
                return CultureInfo.CurrentCulture.DateTimeFormat.Calendar;
            }
        }

        /// <summary>
        /// Gets the date format.
        /// </summary>
        private DateTimeFormatInfo DateFormat {
            get {
                return CultureInfo.CurrentCulture.DateTimeFormat;
            }
        }
      
        /// <summary>
        /// Gets and sets the reference date for trimming.
        /// </summary>
        public DateTime ReferenceDate {
            get {
                return _referenceDate;
            }
            set {
                _referenceDate = value;
                this.OnTimeIteratorChanged(EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Gets and sets the TimeLine used to compute time intervals.
        /// </summary>
        public ITimeLine TimeLine {
            get {
                return _timeLine;
            }
            set 
            {
                // Reference comparison: assigning the same timeline again neither resubscribes nor
                // raises a change.
                if ((object)_timeLine != (object)value) {
                    if (_timeLine is IComponent) {
                        ((IComponent)_timeLine).Disposed -= new EventHandler(this.DetachTimeLine);
                    }
                    // Unhook the old timeline before replacing it so its changes stop reaching
                    // this iterator.
                    if (_timeLine != null) {
                        _timeLine.TimeLineChanged -= new TimeLineChangeEventHandler(this.TimeLineHasChanged);
                    }
                    _timeLine = value;
                    if (_timeLine != null) {
                        _timeLine.TimeLineChanged += new TimeLineChangeEventHandler(this.TimeLineHasChanged);
                    }
                    this.OnTimeIteratorChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Clearing through the property also unhooks the timeline's events and raises
        /// TimeIteratorChanged.
        /// </summary>
        private void DetachTimeLine(Object sender, EventArgs e) {
            this.TimeLine = null;
        }

        /// <summary>
        /// Called when something changed in the timeline, to check if we are affected
        /// </summary>
        private void TimeLineHasChanged(Object sender, TimeLineChangeEventArgs args) 
        {
            // Only conversion changes affect the computed times; other timeline events are
            // ignored.
            if (args.EventType == TimeLineEventType.ConversionChanged) {
                this.OnTimeIteratorChanged(EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Gets and sets the time unit used to compute time intervals.
        /// </summary>
        [DefaultValue(TimeUnit.Day)]
        public TimeUnit TimeUnit {
            get {
                return _timeUnit;
            }
            set {
                _timeUnit = value;
                this.OnTimeIteratorChanged(EventArgs.Empty);
            }
        }
       
        /// <summary>
        /// Gets and sets the duration of a time unit.
        /// </summary>
        public TimeSpan UnitDuration {
            get {
                return _duration;
            }
            set {
                // At least one tick is required; the field and listeners are left untouched when
                // the value is rejected.
                if (value.Ticks < 1) {
                    throw new ArgumentOutOfRangeException("value",
                        "UnitDuration must be greater than 0.");
                }
                _duration = value;
                this.OnTimeIteratorChanged(EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Gets and sets the number of time represented by each timeline segment.
        /// </summary>
        [DefaultValue(1)]
        public int Steps {
            get {
                return _steps;
            }
            set {
                if (value < 1) {
                    throw new ArgumentOutOfRangeException("value", "Steps must be greater than 0.");
                }
                _steps = value;
                this.OnTimeIteratorChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// An event is fired when the time iterator changed.
        /// </summary>
        public event EventHandler TimeIteratorChanged;

        /// <summary>
        /// Raises the TimeIteratorChanged event.
        /// </summary>
        protected virtual void OnTimeIteratorChanged(EventArgs e) {
            if (TimeIteratorChanged != null) {
                TimeIteratorChanged(this, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Gets the time previous to the specified time.
        /// </summary>
        /// <param name="time">Reference time in this TimeLineEntry.</param>
        /// <returns>Previous time in this TimeLineEntry.</returns>
        public DateTime GetPreviousTime(DateTime time) {
            // None means fixed spans of UnitDuration; any other unit is stepped with the current
            // culture's calendar.
            if (_timeUnit == TimeUnit.None) {
                time = TimeUtil.TrimTimeUnit(_referenceDate, time, _duration, _steps);
            }
            else {
                time = TimeUtil.TrimTimeUnit(this.DateFormat, 
                    _referenceDate, time, _timeUnit, _steps);
            }
            return time;
        }
    
        /// <summary>
        /// Gets the time following the specified time.
        /// </summary>
        /// <param name="time">Reference time in this TimeLineEntry.</param>
        /// <returns>Next time in this TimeLineEntry.</returns>
        public DateTime GetNextTime(DateTime time) 
        {
            if (_timeUnit == TimeUnit.None) 
            {
                // Trim first so the step is added to an aligned boundary rather than to an
                // arbitrary time.
                DateTime current = TimeUtil.TrimTimeUnit(_referenceDate, 
                    time, _duration, _steps);
                time = TimeUtil.AddTimeUnit(current, _duration, _steps);
                // A non-linear timeline may push the candidate further; the result is trimmed
                // again so it stays aligned on ReferenceDate.
                if (this.TimeLine != null && ! this.TimeLine.IsLinear) 
                {
                    time = TimeUtil.TrimTimeUnit(_referenceDate, 
                        TimeLine.GetNextTime(time),
                        _duration, _steps);
                }
            }
            else {
                DateTime current = TimeUtil.TrimTimeUnit(this.DateFormat, 
                    _referenceDate, time, _timeUnit, _steps);
                time = TimeUtil.AddTimeUnit(this.Calendar, 
                    current, _timeUnit, _steps);
                if (this.TimeLine != null && ! this.TimeLine.IsLinear) {
                    time = TimeUtil.TrimTimeUnit(this.DateFormat, 
                        _referenceDate, 
                        TimeLine.GetNextTime(time),
                        _timeUnit, _steps);
                }
            }
            return time;
        }

        /// <summary>
        /// Releases this iterator's subscription to the timeline's events.
        /// </summary>
        public void Dispose() {
            this.TimeLine = null;
        }

        private TimeUnit _timeUnit;
        private int _steps;
        private TimeSpan _duration;
        private ITimeLine _timeLine;
    }
}
