/*
 * Holds one calendar period's working state and ordered list of WorkingTime slots, and answers
 * time questions within a single day from them. Times are handled as tick offsets from midnight,
 * compared against each slot's _startTime and _endTime. The scans assume slots run in ascending,
 * non-overlapping order. Add, Remove and WorkBetween are left to subclasses, which can build on
 * the in-day helpers here.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

namespace ILOG.Views.Gantt {
	internal abstract class CalendarPeriod : ICloneable {
		protected WorkCalendar _calendar;
		private IList<WorkingTime> _workingTimes;
		protected bool _isWorking;
		private bool _standard;

		public CalendarPeriod(WorkCalendar calendar, bool working) {
			_calendar = calendar;
			// A non-working period keeps an empty list; a working one starts with the 8–12 and
			// 13–17 slots.
			_workingTimes = new List<WorkingTime>(2);
			_isWorking = working;
			if (working) {
				WorkingTime wt1 = new WorkingTime(new TimeSpan(8, 0, 0), new TimeSpan(12, 0, 0));
				WorkingTime wt2 = new WorkingTime(new TimeSpan(13, 0, 0), new TimeSpan(17, 0, 0));
				_workingTimes.Add(wt1);
				_workingTimes.Add(wt2);
			}
		}

		internal bool Standard {
			get { return _standard; }
			set { _standard = value; }
		}

		public Calendar Calendar {
			get { return _calendar._calendar; }
		}

		public bool IsWorking {
			get {
				return _isWorking;
			}
			set {
				_isWorking = value;
			}
		}

		/// <summary>
		/// The live list; edits here change this period directly.
		/// </summary>
		public IList<WorkingTime> WorkingTimes {
			get {
				return _workingTimes;
			}
		}

		/// <summary>
		/// Returns clones, so callers cannot alter this period's slots.
		/// </summary>
		public WorkingTime[] GetWorkingTimes() {
			WorkingTime[] times = new WorkingTime[_workingTimes.Count];
			int i = 0;
			foreach (WorkingTime wt in _workingTimes) {
				times[i++] = (WorkingTime)wt.Clone();
			}
			return times;
		}

		public bool Is24HoursWork() {
			if (!_isWorking)
				return false;
			if (_workingTimes.Count == 1) {
				WorkingTime t = _workingTimes[0];
				// True only for a single slot running from midnight to WorkCalendar.OneDay.
				return t._startTime == 0 && t._endTime == WorkCalendar.OneDay;
			}
			return false;
		}

		public long WorkInOneDay {
			get {
				if (!_isWorking)
					return 0;
				long work = 0;
				for (int i = 0, siz = _workingTimes.Count; i < siz; i++) {
					work += _workingTimes[i].Duration;
				}
				return work;
			}
		}

		/// <summary>
		/// t2 must fall on t1's date or be exactly the next midnight, and must not precede t1. With
		/// 8–12 and 13–17, 10:00 to 14:00 counts 2h in the first slot, then clamps to 13:00 and
		/// adds 1h, giving 3h.
		/// </summary>
		internal long WorkBetweenHours(DateTime t1, DateTime t2) {
			DateTime date = t1.Date;
			if (date != t2.Date && date.AddDays(1) != t2)
				throw new ArgumentException();
			if (t1 > t2)
				throw new ArgumentException();
			if (!_isWorking || t1 == t2)
				return 0;
			long tt1 = (t1 - date).Ticks;
			long tt2 = (t2 - date).Ticks;
			long work = 0;
			for (int j = 0, siz = _workingTimes.Count; j < siz; j++) {
				WorkingTime wt = _workingTimes[j];
				long start = wt._startTime;
				long end = wt._endTime;
				if (tt1 >= end) continue;
				if (tt1 < start)
					tt1 = start;
				if (tt2 < start)
					tt2 = start;
				if (tt2 <= end) {
					work += tt2 - tt1;
					break;
				}
				work += end - tt1;
				tt1 = end;
			}
			return work;
		}

		/// <summary>
		/// Consumes duration forward from time and returns where it stops; any remainder stays in
		/// duration for the caller. With 8–12 and 13–17, 11:00 plus 3h takes 1h, then 2h from
		/// 13:00, returning 15:00.
		/// </summary>
		internal DateTime AddWorkInDay(DateTime time, ref long duration) {
			if (duration == 0)
				return time;
			long ts = time.Ticks;
			long ds = ts - ts % TimeSpan.TicksPerDay;
			if (!_isWorking)
				return new DateTime(ds + WorkCalendar.OneDay);
			long t = ts - ds;
			// Stays at next midnight if time is past every slot.
			long time1 = WorkCalendar.OneDay;
			bool first = true;
			for (int j = _workingTimes.Count, k = 0; k < j; k++) {
				WorkingTime wt = _workingTimes[k];
				long start = wt._startTime;
				if (first) {
					if (t > wt._endTime)
						continue;
					first = false;
					if (t < start)
						t = start;
				} else
					t = start;
				if (duration != 0) {
					long x = wt._endTime - t;
					if (duration < x)
						x = duration;
					duration -= x;
					time1 = t + x;
				}
				if (duration == 0)
					break;
			}
			return new DateTime(ds + time1);
		}

		/// <summary>
		/// Mirror of AddWorkInDay, consuming duration backward. From 15:00 minus 3h: 2h down to
		/// 13:00, then 1h from 12:00, returning 11:00.
		/// </summary>
		internal DateTime RemoveWorkInDay(DateTime time, ref long duration) {
			if (duration == 0)
				return time;
			if (!_isWorking)
				return time.Date;
			DateTime t = time.Date;
			long ts = (time - t).Ticks;
			// Midnight counts as the end of the previous day.
			if (ts == 0) {
				ts = WorkCalendar.OneDay;
				t = t.AddDays(-1);
			}
			// Stays at the day's start if no slot precedes time.
			long time1 = 0;
			bool first = true;
			for (int j = _workingTimes.Count - 1; j >= 0; j--) {
				WorkingTime wt = _workingTimes[j];
				if (first) {
					if (ts <= wt._startTime)
						continue;
					first = false;
					if (ts > wt._endTime)
						ts = wt._endTime;
				} else
					ts = wt._endTime;
				if (duration != 0) {
					long x = ts - wt._startTime;
					if (duration < x)
						x = duration;
					duration -= x;
					time1 = ts - x;
				}
				if (duration == 0)
					break;
			}
			return t.AddTicks(time1);
		}

		/// <summary>
		/// Returns dateTime inside a slot, the next slot's start before one, else the next midnight
		/// with working false.
		/// </summary>
		internal DateTime NextWorkingTimeFromWT(DateTime dateTime, out bool working) {
			long ts = dateTime.Ticks;
			long t = ts - ts % TimeSpan.TicksPerDay;
			long timeOfDay = ts - t;
			for (int j = _workingTimes.Count, k = 0; k < j; k++) {
				WorkingTime wt = _workingTimes[k];
				if (timeOfDay < wt._endTime) {
					working = true;
					long start = wt._startTime;
					if (timeOfDay < start)
						return new DateTime(t + start);
					return dateTime;
				}
			}
			working = false;
			return new DateTime(t + WorkCalendar.OneDay);

		}

		/// <summary>
		/// Inside a slot returns that slot's end; in a gap returns d. Past every slot, nonworking
		/// is false only when the last slot ends at WorkCalendar.OneDay.
		/// </summary>
		internal DateTime NextNonWorkingTimeFromWT(DateTime d, out bool nonworking) {
			DateTime s = d.Date;
			TimeSpan t = d - s;
			foreach (WorkingTime wt in _workingTimes) {
				if (t < wt.EndTime) {
					nonworking = true;
					if (t < wt.StartTime) {
						return d;
					}
					return s + wt.EndTime;
				}
			}
			if (_workingTimes[_workingTimes.Count - 1]._endTime == WorkCalendar.OneDay)
				nonworking = false;
			else
				nonworking = true;
			return d;
		}

		/// <summary>
		/// Backward counterpart: midnight is treated as the previous day's end, a time past a slot
		/// snaps to its end, and with no earlier slot it returns the day's start.
		/// </summary>
		internal DateTime PreviousWorkingTimeFromWT(DateTime d, out bool working) {
			long ts = d.Ticks;
			long t = ts - ts % TimeSpan.TicksPerDay;
			long timeOfDay = ts - t;
			if (timeOfDay == 0) {
				timeOfDay = WorkCalendar.OneDay;
				t -= WorkCalendar.OneDay;
			}
			for (int j = _workingTimes.Count - 1; j >= 0; j--) {
				WorkingTime wt = _workingTimes[j];
				if (timeOfDay > wt._startTime) {
					working = true;
					if (timeOfDay >= wt._endTime)
						return new DateTime(t + wt._endTime);
					return d;
				}
			}
			working = false;
			return new DateTime(t);

		}

		/// <summary>
		/// Order-sensitive: slots must match pairwise by position.
		/// </summary>
		internal bool SameWorkingTimes(CalendarPeriod p) {
			int count = _workingTimes.Count;
			if (count != p.WorkingTimes.Count)
				return false;
			for (int i = 0; i < count; i++) {
				WorkingTime w1 = _workingTimes[i];
				WorkingTime w2 = p._workingTimes[i];
				if (w1.StartTime != w2.StartTime || w1.EndTime != w2.EndTime)
					return false;
			}
			return true;
		}

		#region ICloneable Members

		public virtual object Clone() {
			// MemberwiseClone would share the list, so a fresh list of cloned slots is built.
			CalendarPeriod p = (CalendarPeriod)this.MemberwiseClone();
			p._workingTimes = new List<WorkingTime>(2);
			foreach (WorkingTime wt in _workingTimes) {
				p._workingTimes.Add(wt.Clone() as WorkingTime);
			}
			return p;
		}

		#endregion
		internal abstract DateTime Add(DateTime time, ref long duration);
		internal abstract DateTime Remove(DateTime time, ref long duration);
		internal abstract long WorkBetween(DateTime time, DateTime end);
	}
}
