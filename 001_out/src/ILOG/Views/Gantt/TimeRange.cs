namespace ILOG.Views.Gantt 
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Class providing informations for TimeRangeChange events.
    /// </summary>
    public class TimeRangeChangeEventArgs : EventArgs 
    {
        /// <summary>
        /// Construct a TimeRangeChangeEventArgs. 
        /// </summary>
        public TimeRangeChangeEventArgs(DateTimeInterval interval) 
        {
            // TimeRangeChanging handlers may replace this interval; the setter applies whatever is
            // stored here after they run.
            this._interval = interval;
        }

        /// <summary>
        /// Gets and sets the new time interval.
        /// </summary>
        public DateTimeInterval TimeInterval 
        {
            get 
            {
                return _interval;
            }
            set 
            {
                _interval = value;
            }
        }

        /// <summary>
        /// Gets and sets the cancel flag (when true, the change is ignored).
        /// </summary>
        public bool Cancel 
        {
            get 
            {
                return _cancel;
            }
            set 
            {
                _cancel = value;
            }
        }

        private DateTimeInterval _interval;
        private bool _cancel;
    }

    /// <summary>
    /// Default implementation of a ITimeRange.
    /// </summary>
    /// <remarks>TimeRange notes changes of its StartTime and EndTime properties and
    /// signals these changes by those two events :
    /// --TimeRangeChanging is fired before the changes and can be used to override
    /// its values.
    /// --TimeRangeChanged is fired after the changes (if they really occured).
    /// </remarks>
    public class TimeRange : ITimeRange 
    {
        /// <summary>
        /// Construct a TimeRange initialized with 
        /// the DateTimeInterval(1900-01-01, 2100-01-01).
        /// </summary>
        public TimeRange() : this(DefaultStartTime, DefaultEndTime) {}

        /// <summary>
        /// Construct a TimeRange with a specified start and end times.
        /// </summary>
        public TimeRange(DateTime startTime, DateTime endTime)
            : this(new DateTimeInterval(startTime, endTime)) {}

        /// <summary>
        /// Construct a TimeRange with a sepcified interval.
        /// </summary>
        public TimeRange(DateTimeInterval interval) 
        {
            // Plain field copies, so no Changing or Changed event fires during construction.
            _startTime = interval.Start;
            _endTime = interval.End;
        }
   
        /// <summary>
        /// Raises the TimeRangeChanging event.
        /// </summary>
        /// <param name="e">A TimeRangeChangeEventArgs.</param>
        protected virtual void OnTimeRangeChanging(TimeRangeChangeEventArgs e) 
        {
            if (TimeRangeChanging != null) {
                TimeRangeChanging(this, e);
            }
        }

        /// <summary>
        /// Raises the TimeRangeChanged event.
        /// </summary>
        /// <param name="e">A TimeRangeChangeEventArgs.</param>
        protected virtual void OnTimeRangeChanged(TimeRangeChangeEventArgs e) 
        {
            if (TimeRangeChanged != null) {
                TimeRangeChanged(this, e);
            }
        }
        
        /// <summary>
        /// Gets or sets the interval represented by this TimeRange.
        /// </summary>
        /// <value>The interval represneted by this TimeRange.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        public DateTimeInterval TimeInterval 
        {
            get 
            {
                // A new interval is built on each get, so modifying the returned value does not
                // change this range.
                return new DateTimeInterval(_startTime, _endTime);
            }
            set 
            {
                // Setting the current interval again fires neither event.
                if (_startTime == value.Start && _endTime == value.End) {
                    return;
                }
                TimeRangeChangeEventArgs e = new TimeRangeChangeEventArgs(value);
                OnTimeRangeChanging(e);
                // A cancelling handler leaves the range as it was and TimeRangeChanged is not
                // raised.
                if (e.Cancel) return;
                // A handler may rewrite the interval back to the current one; then nothing changed
                // and no Changed event fires.
                if (_startTime == e.TimeInterval.Start &&
                    _endTime == e.TimeInterval.End) 
                {
                    return;
                }
                // Both fields are updated before TimeRangeChanged, so its handlers read the new
                // values.
                _startTime = e.TimeInterval.Start;
                _endTime = e.TimeInterval.End;
                OnTimeRangeChanged(e);
            }
        }
        
        /// <summary>
        /// Gets or sets the start time of the range.
        /// </summary>
        /// <value>The start time of the range.</value>
        [Category("Time")]
        [Description("The start time of the time range.")]
        [RefreshProperties(RefreshProperties.All)]
        public DateTime StartTime 
        {
            get 
            {
                return _startTime;
            }
            set 
            {
                // Routed through TimeInterval so Changing and Changed fire; the current end time
                // is kept.
                TimeInterval = new DateTimeInterval(value, EndTime);
            }
        }
        
        /// <summary>
        /// Gets or sets the end time of the range.
        /// </summary>
        /// <value>The end time of the range.</value>
        [Description("The end time of the time range.")]
        [Category("Time")]
        [RefreshProperties(RefreshProperties.All)]
        public DateTime EndTime 
        {
            get 
            {
                return _endTime;
            }
            set 
            {
                // Routed through TimeInterval so Changing and Changed fire; the current start time
                // is kept.
                TimeInterval = new DateTimeInterval(StartTime, value);
            }
        }
        
        /// <summary>
        /// An event is fired when the time range is about to change. The handlers
        /// may change or cancel the new interval.
        /// </summary>
        public event TimeRangeChangeEventHandler TimeRangeChanging;

        /// <summary>
        /// An event is fired when the time range has been changed.
        /// </summary>
        public event TimeRangeChangeEventHandler TimeRangeChanged;
        
        /// <summary>
        /// Used by the parameterless TimeRange constructor.
        /// </summary>
        internal static DateTime DefaultStartTime = new DateTime(1900, 1, 1);
        internal static DateTime DefaultEndTime = new DateTime(2100, 1, 1);
        private DateTime _startTime;
        private DateTime _endTime;
    }
}
