/*
 * A weekday-specific calendar period whose work arithmetic delegates to the in-day helpers of
 * CalendarPeriod. It is marked standard when its calendar is a base calendar. Two days are equal
 * when working state, weekday and slot list all match.
 */
using System;

namespace ILOG.Views.Gantt {
	internal sealed class WorkingDay : CalendarPeriod {
		private DayOfWeek _day;
		public WorkingDay(WorkCalendar calendar, bool working, DayOfWeek day)
			: base(calendar, working) {
			_day = day;
			if (calendar.IsBaseCalendar)
				Standard = true;
		}

		public DayOfWeek DayOfWeek {
			get {
				return _day;
			}
		}

		#region object overriden methods
		public override bool Equals(object obj) {
			if (obj is WorkingDay) {
				WorkingDay wd = (WorkingDay)obj;
				return wd._isWorking == _isWorking
					&& wd._day == _day
					&& SameWorkingTimes(wd);
			}
			return false;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}
		#endregion

		/// <summary>
		/// Carries the same-day range preconditions of WorkBetweenHours.
		/// </summary>
		internal override long WorkBetween(DateTime time, DateTime end) {
			return WorkBetweenHours(time, end);
		}

		internal override DateTime Add(DateTime time, ref long duration) {
			return AddWorkInDay(time, ref duration);
		}

		internal override DateTime Remove(DateTime time, ref long duration) {
			return RemoveWorkInDay(time, ref duration);
		}
	}
}
