namespace ILOG.Views.Gantt {
    using System;

    /// <summary>
    /// An interval of time, from a start date to an end date.
    /// </summary>
    /// <remarks>
    /// The start is never after the end. The structure is mutable:
    /// <see cref="Union"/> and <see cref="SetInterval"/> change it in place.
    /// </remarks>
    [Serializable]
    public struct DateTimeInterval : IFormattable {

        private DateTime _start;
        private DateTime _end;

        /// <summary>
        /// The empty interval.
        /// </summary>
        public static readonly DateTimeInterval Empty = new DateTimeInterval();

        /// <summary>
        /// Creates an interval between two dates, given in any order.
        /// </summary>
        public DateTimeInterval(DateTime start, DateTime end) {
            _start = start;
            _end = end;
            Normalize();
        }

        /// <summary>
        /// Creates an interval from a start date and a duration.
        /// </summary>
        public DateTimeInterval(DateTime start, TimeSpan duration)
            : this(start, start.Add(duration)) {
        }

        /// <summary>
        /// Gets or sets the start of the interval. The end stays where it is
        /// unless the new start lies after it.
        /// </summary>
        public DateTime Start {
            get { return _start; }
            set {
                _start = value;
                if (_end < _start) {
                    _end = _start;
                }
            }
        }

        /// <summary>
        /// Gets the end of the interval.
        /// </summary>
        public DateTime End {
            get { return _end; }
        }

        /// <summary>
        /// Gets or sets the duration of the interval. Setting it moves the end.
        /// </summary>
        public TimeSpan Duration {
            get { return _end - _start; }
            set { _end = _start.Add(value); Normalize(); }
        }

        /// <summary>
        /// Gets whether this interval is the empty interval.
        /// </summary>
        public bool IsEmpty {
            get { return this == Empty; }
        }

        /// <summary>
        /// Sets the two bounds of the interval, given in any order.
        /// </summary>
        public void SetInterval(DateTime start, DateTime end) {
            _start = start;
            _end = end;
            Normalize();
        }

        /// <summary>
        /// Extends this interval so that it also covers the given one.
        /// </summary>
        public void Union(DateTimeInterval interval) {
            if (interval._start < _start) {
                _start = interval._start;
            }
            if (interval._end > _end) {
                _end = interval._end;
            }
        }

        /// <summary>
        /// Tells whether a date lies within the interval, bounds included.
        /// </summary>
        public bool Contains(DateTime time) {
            return time >= _start && time <= _end;
        }

        /// <summary>
        /// Tells whether an interval lies entirely within this one.
        /// </summary>
        public bool Contains(DateTimeInterval interval) {
            return interval._start >= _start && interval._end <= _end;
        }

        /// <summary>
        /// Tells whether the two intervals share some time.
        /// </summary>
        public bool Overlaps(DateTimeInterval interval) {
            return interval._start < _end && _start < interval._end;
        }

        private void Normalize() {
            if (_end < _start) {
                DateTime tmp = _start;
                _start = _end;
                _end = tmp;
            }
        }

        /// <summary>
        /// Compares two intervals.
        /// </summary>
        public static bool operator ==(DateTimeInterval a, DateTimeInterval b) {
            return a._start == b._start && a._end == b._end;
        }

        /// <summary>
        /// Compares two intervals.
        /// </summary>
        public static bool operator !=(DateTimeInterval a, DateTimeInterval b) {
            return !(a == b);
        }

        /// <summary>
        /// Compares this interval with another object.
        /// </summary>
        public override bool Equals(object obj) {
            return obj is DateTimeInterval && this == (DateTimeInterval) obj;
        }

        /// <summary>
        /// Returns a hash code of the interval.
        /// </summary>
        public override int GetHashCode() {
            return _start.GetHashCode() ^ (_end.GetHashCode() << 1);
        }

        /// <summary>
        /// Returns the interval as text.
        /// </summary>
        public override string ToString() {
            return "[" + _start + " - " + _end + "]";
        }

        /// <summary>
        /// Returns the interval as text: its start with the format "s", its end with "e".
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider) {
            if (format == "s") {
                return _start.ToString(formatProvider);
            }
            if (format == "e") {
                return _end.ToString(formatProvider);
            }
            return ToString();
        }
    }
}
