/*
 * Models date ranges of a work calendar. WorkingPeriod is a read-only snapshot that deep-copies
 * its working times when it is built and each time they are read. Period stores whole-day bounds
 * and converts between clock intervals and amounts of work. WorkBetween, Add and Remove each split
 * a span into a partial first day, whole days counted at WorkInOneDay, and a partial last day,
 * using per-day helpers for the hour-level parts. Add and Remove consume the passed duration by
 * reference, leaving any work this period could not absorb for the caller to carry into the next
 * period.
 */
using System;

namespace ILOG.Views.Gantt {
	/// <summary>
	/// Specifies possible working period.
	/// </summary>
    public class WorkingPeriod {
        private DateTime _startDate, _endDate;
        private bool _working;
        private WorkingTime[] _times;

        /// <summary>
        /// Both the array and each element are cloned, so later changes to the caller's times do
        /// not reach this period.
        /// </summary>
        internal WorkingPeriod(DateTime start, DateTime end, bool working, WorkingTime[] times) {
            if (times != null) {
                _times = (WorkingTime[])times.Clone();
                for (int i = 0; i < _times.Length; i++)
                    _times[i] = (WorkingTime)_times[i].Clone();
            }
            _startDate = start;
			_endDate = end;
            _working = working;
		}

        /// <summary>
		/// Gets a value indicating whether this period is a working period.
		/// </summary>
		public bool IsWorking {
			get {
				return _working;
			}
		}

		/// <summary>
		/// Returns the working times associated to this period
		/// </summary>
		/// <returns></returns>
		public WorkingTime[] GetWorkingTimes() {
			// An unset array yields an empty array rather than null, and a set one is returned as
			// fresh copies the caller may change freely.
			if (_times == null)
				return new WorkingTime[0];
			WorkingTime[] copy = (WorkingTime[])_times.Clone();
			for (int i = 0; i < _times.Length; i++)
				copy[i] = (WorkingTime)copy[i].Clone();
			return copy;
		}

		#region Properties
		/// <summary>
		/// Gets the last day of this period
		/// </summary>
		public DateTime EndDate {
			get {
				return _endDate;
			}
		}

		/// <summary>
		/// Gets the first day of this period
		/// </summary>
		public DateTime StartDate {
			get {
				return _startDate;
			}
		}
		#endregion
    }

    internal sealed class Period : CalendarPeriod {
		private DateTime _startDate;
		private DateTime _endDate;

		public Period(WorkCalendar calendar, bool working, DateTime start, DateTime end)
			: base(calendar, working) {
			// Only the dates are kept, so the bounds are whole days and the end day is included.
			_startDate = start.Date;
			_endDate = end.Date;
			if (_endDate < _startDate)
				throw new ArgumentException("start date after end date");
		}

		internal long Work() {
			if (!_isWorking)
				return 0;
			return this.NumberOfDays * WorkInOneDay;
		}

		/// <summary>
		/// Inclusive day count: a period from the 3rd to the 5th gives 2 + 1 = 3 days.
		/// </summary>
		private int NumberOfDays { get { return (_endDate - _startDate).Days + 1; } }

		internal override long WorkBetween(DateTime start, DateTime end) {
			if (start > end)
				throw new ArgumentException();
			if (start < _startDate)
				throw new ArgumentException();
			// end may equal the midnight after _endDate, because the last day is included in the
			// period.
			if (end > _endDate.AddDays(1))
				throw new ArgumentException();
			if (start == end || !_isWorking)
				return 0;
			long work;
			DateTime d2 = end.Date;
			DateTime d1 = start.Date;
			if (d2 == d1) {
				work = WorkBetweenHours(start, end);
			}
			else {
				// Example: 10:00 on day 1 to 14:00 on day 4 sums day 1 from 10:00 to midnight, nd
				// = 3 − 1 = 2 full days, then day 4 from midnight to 14:00.
				work = WorkBetweenHours(start, d1.AddDays(1));
				int nd = (d2 - d1).Days - 1;
				if (nd > 0)
					work += nd * WorkInOneDay;
				work += WorkBetweenHours(d2, end);
			}
			return work;
		}

		internal override DateTime Add(DateTime time, ref long duration) {
			if (time < _startDate)
				throw new InvalidOperationException();
			if (time > _endDate.AddDays(1))
				throw new InvalidOperationException();
			if (duration == 0)
				return time;
			if (!_isWorking) {
				// A non-working period absorbs no work, so time jumps to the day after its end
				// with duration unchanged.
				return _endDate.AddDays(1);
			}
			time = AddWorkInDay(time, ref duration);
			if (duration == 0)
				return time;
			// days counts the whole days left after the current one; zero or less means the last
			// day is used up and the rest of duration goes back to the caller.
			int days = (_endDate - time.Date).Days;
			if (days <= 0)
				return time;
			long wd = WorkInOneDay;
			// Example: duration 20 with WorkInOneDay 8 and 5 days left gives x = 2 and n = 2,
			// skipping two days and leaving 4 for the partial-day step.
			int x = (int)(duration / wd);
			int n = System.Math.Min(x, days);
			if (n != 0) {
				time = _calendar._calendar.AddDays(time, n);
				duration -= wd * n;
				days -= n;
			}
			if (duration != 0 && days != 0)
				time = AddWorkInDay(time.TimeOfDay == TimeSpan.Zero ? time : time.Date.AddDays(1), ref duration);
			return time;
		}

		internal override DateTime Remove(DateTime time, ref long duration) {
			if (time > _endDate.AddDays(1))
				throw new InvalidOperationException();
			if (time < _startDate)
				throw new InvalidOperationException();
			if (duration == 0)
				return time;
			if (!IsWorking) {
				// Mirrors Add: a non-working period returns its first day with duration untouched.
				return _startDate;
			}
			time = RemoveWorkInDay(time, ref duration);
			if (duration == 0)
				return time;
			int days = (time.Date - _startDate).Days;
			if (days == 0)
				return time;
			long wd = WorkInOneDay;
			int x = (int)(duration / wd);
			int n = System.Math.Min(x, days);
			if (n != 0) {
				// Whole days are stepped back with plain date arithmetic, unlike Add, which goes
				// through the calendar.
				time = time.AddDays(-n);
				duration -= wd * n;
				days -= n;
			}
			if (duration != 0 && days != 0)
				time = RemoveWorkInDay(time.Date, ref duration);
			return time;
		}

		public DateTime EndDate {
			get {
				return _endDate;
			}
			set {
				_endDate = value;
			}
		}

		public DateTime StartDate {
			get {
				return _startDate;
			}
			set {
				_startDate = value;
			}
		}

		public bool Intersects(Period p) {
			return Intersects(p.StartDate, p.EndDate);
		}

		public bool Intersects(DateTime start, DateTime end) {
			return start.Date <= _endDate && end.Date >= _startDate;
		}

		#region ICloneable Members

		public override object Clone() {
			return base.Clone();
		}

		#endregion

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		/// <summary>
		/// Two periods are equal only when the working flag, both bounds and the working times all
		/// match.
		/// </summary>
		public override bool Equals(object obj) {
			if (obj is Period) {
				Period p = (Period)obj;
				return p._isWorking == _isWorking
					&& p._endDate.Equals(_endDate)
					&& p._startDate.Equals(_startDate)
					&& p.SameWorkingTimes(this);
			}
			return false;
		}
	}
}
