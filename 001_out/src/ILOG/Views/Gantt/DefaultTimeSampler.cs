namespace ILOG.Views.Gantt {
    using System;
    using System.Collections;
    using ILOG.Views.Gantt;

    /// <summary>
    /// Default implementation of ITimeSampler. 
    /// </summary>
    public class DefaultTimeSampler: TimeRange, ITimeSampler {
        
        /// <summary>
        /// Default constructor for a DefaultTimeSampler.
        /// </summary>
        public DefaultTimeSampler() : this(DateTime.MinValue, DateTime.MaxValue) { }
        
        /// <summary>
        /// Construct a DefaultTimeSampler.
        /// </summary>
        public DefaultTimeSampler(DateTime startTime, DateTime endTime)
            : this(startTime, endTime, TimeUnit.Day) { }
        
        /// <summary>
        /// Construct a DefaultTimeSampler.
        /// </summary>
        public DefaultTimeSampler(DateTime startTime, DateTime endTime, TimeUnit timeUnit)
            : this(startTime, endTime, timeUnit, 1) { }
        
        /// <summary>
        /// Construct a DefaultTimeSampler.
        /// </summary>
        public DefaultTimeSampler(DateTime startTime, DateTime endTime,
                                  TimeUnit timeUnit, int steps)
            : base(startTime, endTime) 
        {
            // The iterator holds unit, steps, duration, reference date and timeline; the sampler
            // only forwards them. Steps below 1 throws here.
            this._timeIterator = new DefaultTimeIterator(timeUnit, steps);
            // Relayed so that enumerators watching the sampler see changes to the iterator
            // settings.
            this._timeIterator.TimeIteratorChanged += 
                    new EventHandler(this.TimeIteratorHasChanged);
        }
        
        /// <summary>
        /// Construct a DefaultTimeSampler.
        /// </summary>
        public DefaultTimeSampler(DateTime startTime, DateTime endTime, 
                                  TimeSpan duration, int steps)
            : base(startTime, endTime) 
        {
            // Duration-based iterator: TimeUnit becomes None, and a non-positive duration or steps
            // below 1 throws.
            this._timeIterator = new DefaultTimeIterator(duration, steps);
            this._timeIterator.TimeIteratorChanged += 
                    new EventHandler(this.TimeIteratorHasChanged);
        }

        /// <summary>
        /// An event is fired when the time iterator changed.
        /// </summary>
        public event EventHandler TimeIteratorChanged;
        
        /// <summary>
        /// Gets and sets the reference date for trimming.
        /// </summary>
        public DateTime ReferenceDate {
            get {
                return  _timeIterator.ReferenceDate;
            }
            set {
                // Every forwarded setter raises TimeIteratorChanged through the iterator, which
                // makes running enumerators throw on their next move.
                _timeIterator.ReferenceDate = value;
            }
        }
        
        /// <summary>
        /// Gets and sets the TimeLine used to compute time intervals.
        /// </summary>
        public ITimeLine TimeLine {
            get {
                 return _timeIterator.TimeLine;
            }
            set {
                _timeIterator.TimeLine = value;
            }
        }
        
        /// <summary>
        /// Gets and sets the duration of a time unit.
        /// </summary>
        public TimeSpan UnitDuration {
            get {
                return _timeIterator.UnitDuration;
            }
            set {
                _timeIterator.UnitDuration = value;
            }
        }
        
        /// <summary>
        /// Gets and sets the time unit used to compute time intervals.
        /// </summary>
        /// <value>The time unit used to compute time intervals.</value>
        public TimeUnit TimeUnit {
            get {
                return _timeIterator.TimeUnit;
            }
            set {
                _timeIterator.TimeUnit = value;
            }
        }
        /// <summary>
        /// Gets and sets the number of time represented by each timeline segment.
        /// </summary>
        public int Steps {
            get {
                return _timeIterator.Steps;
            }
            set {
                _timeIterator.Steps = value;
            }
        }

        /// <summary>
        /// Gets the time previous to the specified time.
        /// </summary>
        /// <param name="time">Reference time in this TimeLineEntry.</param>
        /// <returns>Previous time in this TimeLineEntry.</returns>
        public DateTime GetPreviousTime(DateTime time) {
            return _timeIterator.GetPreviousTime(time);
        }

        /// <summary>
        /// Gets the time following the specified time.
        /// </summary>
        /// <param name="time">Reference time in this TimeLineEntry.</param>
        /// <returns>Next time in this TimeLineEntry.</returns>
        public DateTime GetNextTime(DateTime time) {
            return _timeIterator.GetNextTime(time);
        }
        
        /// <summary>
        /// Gets an enumerator for the time sampler.
        /// </summary>
        /// <returns>An enumerator for the time iterator.</returns>
        public IEnumerator GetEnumerator() {
            // Each call returns a fresh enumerator; it reads StartTime, EndTime and the iterator
            // settings only at its first MoveNext.
            return new TimeSamplerEnumerator(this);
        }

        public void Dispose() {
            // Detaches the timeline from the inner iterator.
            this._timeIterator.Dispose();
        }

        private void TimeIteratorHasChanged(Object sender, EventArgs e) {
            if (this.TimeIteratorChanged != null) {
                // Re-raised with the sampler as sender, not the inner iterator.
                this.TimeIteratorChanged(this, e);
            }
        }

        private DefaultTimeIterator _timeIterator;
   }
}
