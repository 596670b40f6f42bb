namespace ILOG.Views.Gantt {
	using System;

	/// <summary>
	/// Specifies an hour in  defined in a WorkCalendar/>.
	/// </summary>
	/// <example>
	/// <code>
	/// scheduler.WorkCalendar.HalfDayWorkingTime.First = new WorkingTime(new TimeSpan(8, 0, 0), new TimeSpan(12, 0, 0)); 
	///	// morning hours
	/// scheduler.WorkCalendar.HalfDayWorkingTime.Second = new WorkingTime(new TimeSpan(13, 30, 0), new TimeSpan(18, 30, 0)); 
	/// // afternoon hours
	/// </code>
	/// </example>
	public class WorkingTime : ICloneable {
		internal long _startTime;
		internal long _endTime;
		internal long _duration;
		private TimeSpan _start;
		private TimeSpan _end;

		/// <summary>
		/// Constructs a new WorkingTime.
		/// </summary>
		/// <exception cref="System.ArgumentException">The start time is bigger than the end time, or hour specified by one of the parameters does not specify an hour.</exception>
		/// <param name="startTime">Start Time.</param>
		/// <param name="endTime">End Time.</param>
		public WorkingTime(TimeSpan startTime, TimeSpan endTime) {
			// A zero end means midnight at the end of the day, so 18:00 to 0 spans 18:00 to 24:00
			// and EndTime reports 24 hours.
			if (endTime == TimeSpan.Zero) {
				endTime = TimeSpan.FromHours(24.0);
			}
			// This check runs after the midnight substitution, so a zero start and zero end make a
			// full 0 to 24 hour period.
			if (startTime >= endTime)
				throw new ArgumentException("startTime cannot be bigger or equal to  endTime");
			if (startTime.TotalHours > 24)
				throw new ArgumentException("startTime does not specify an hour");
			if (endTime.TotalHours > 24)
				throw new ArgumentException("endTime does not specify an hour");
			_start = startTime;
			_end = endTime;
			// Ticks are cached for arithmetic, e.g. 8:00 to 12:00 gives a duration of 4 hours, or
			// 144,000,000,000 ticks.
			_startTime = startTime.Ticks;
			_endTime = endTime.Ticks;
			_duration = _endTime - _startTime;
		}

		internal long Duration {
			get {
				return _duration;
			}
		}

		#region ICloneable Members

		/// <returns>A new WorkingTime initialized with the values of this one.</returns>
		public virtual object Clone() {
			// Every field is a value type, so a shallow copy gives a full copy.
			return this.MemberwiseClone();
		}

		#endregion
		///<summary>
		/// Start hour of this working time.
		///</summary>
		public TimeSpan StartTime { get { return _start; } }

		///<summary>
		/// End hour of this working time.
		///</summary>
		public TimeSpan EndTime { get { return _end; } }
	}
}
