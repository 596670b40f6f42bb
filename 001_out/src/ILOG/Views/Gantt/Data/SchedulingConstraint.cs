using System;
using System.ComponentModel;
using System.Globalization;
using ILOG.Views.Internal;

namespace ILOG.Views.Gantt.Data {
	/// <summary>
	/// A constraint between two activities of a <see cref="ProjectSchedulingModel"/>,
	/// with a lag between the end points it links. A negative lag is a lead.
	/// </summary>
	/// <remarks>
	/// The <see cref="LagFormat"/> says what the <see cref="Lag"/> is:
	/// minutes of work on the calendar of the model (<see cref="ILOG.Views.Gantt.Data.LagFormat.Duration"/>),
	/// elapsed minutes (<see cref="ILOG.Views.Gantt.Data.LagFormat.EllapsedDuration"/>),
	/// or a percentage of the duration of the source activity, counted as
	/// work (<see cref="ILOG.Views.Gantt.Data.LagFormat.Percentage"/>) or as
	/// elapsed time (<see cref="ILOG.Views.Gantt.Data.LagFormat.EllapsedPercentage"/>).
	/// </remarks>
	public class SchedulingConstraint : BaseConstraint {
		/// <summary>
		/// Creates a constraint of the given type between two activities.
		/// </summary>
		/// <param name="model">the model of the constraint</param>
		/// <param name="fromActivity">the source activity</param>
		/// <param name="toActivity">the destination activity</param>
		/// <param name="type">the type of the constraint</param>
		public SchedulingConstraint(ProjectSchedulingModel model, IActivity fromActivity, IActivity toActivity, ConstraintType type)
			: base(model, fromActivity, toActivity, type) {
		}

		/// <summary>
		/// Gets the model of the constraint.
		/// </summary>
		[GanttProperty(false)]
		public new ProjectSchedulingModel GanttModel {
			get { return (ProjectSchedulingModel)base.GanttModel; }
		}

		/// <summary>
		/// Gets or sets the lag of the constraint, in the unit its
		/// <see cref="LagFormat"/> gives. A negative lag is a lead.
		/// </summary>
		[DefaultValue(0.0)]
		public double Lag {
			get { return _lag; }
			set { Change("Lag", ref _lag, value); }
		}

		/// <summary>
		/// Gets or sets how the <see cref="Lag"/> is expressed.
		/// </summary>
		[DefaultValue(LagFormat.Duration)]
		public LagFormat LagFormat {
			get { return _lagFormat; }
			set { Change("LagFormat", ref _lagFormat, value); }
		}

		/// <summary>
		/// Returns the date that lies the lag of this constraint after
		/// the specified date.
		/// </summary>
		public DateTime AddLag(DateTime time) {
			return Shift(time, _lag);
		}

		/// <summary>
		/// Returns the date that lies the lag of this constraint before
		/// the specified date.
		/// </summary>
		public DateTime RemoveLag(DateTime time) {
			return Shift(time, -_lag);
		}

		/// <summary>
		/// Returns the length of the lag, without its sign, as the
		/// <see cref="LagFormat"/> expresses it: "2 days", "1.5ed", "50%", "50e%".
		/// </summary>
		public string LagToString() {
			CultureInfo culture = CultureInfo.CurrentCulture;
			double lag = Math.Abs(_lag);
			switch (_lagFormat) {
				case LagFormat.EllapsedDuration:
					return (lag / (24 * 60)).ToString("0.##", culture) +
						ViewsResourceManager.GetString(culture, ViewsResourceManager.ShortElapsedDays);
				case LagFormat.Percentage:
					return lag.ToString("0.##", culture) + "%";
				case LagFormat.EllapsedPercentage:
					return lag.ToString("0.##", culture) +
						ViewsResourceManager.GetString(culture, ViewsResourceManager.ShortElapsedPercent);
				default:
					return WorkDurationConverter.PrettyTimeSpan(GanttModel, TimeSpan.FromMinutes(lag), culture);
			}
		}

		// Moves the time by the given lag, as work or as elapsed time
		private DateTime Shift(DateTime time, double lag) {
			if (lag == 0)
				return time;
			TimeSpan span;
			if (_lagFormat == LagFormat.Percentage || _lagFormat == LagFormat.EllapsedPercentage)
				span = TimeSpan.FromTicks((long)(FromActivity.Duration.Ticks * Math.Abs(lag) / 100));
			else
				span = TimeSpan.FromMinutes(Math.Abs(lag));
			if (_lagFormat == LagFormat.EllapsedDuration || _lagFormat == LagFormat.EllapsedPercentage)
				return lag > 0 ? time + span : time - span;
			WorkCalendar calendar = GanttModel.Calendar;
			return lag > 0 ? calendar.Add(time, span) : calendar.Remove(time, span);
		}

		// Attributes
		private double _lag;
		private LagFormat _lagFormat = LagFormat.Duration;
	}
}
