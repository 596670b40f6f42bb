using System;
using System.ComponentModel;
using System.Text;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// 
    /// An activity of a <see cref="ProjectSchedulingModel"/>. Its
    /// <see cref="Duration"/> is an amount of work on its calendar, and the
    /// scheduler of the model computes its early and late dates, its slacks
    /// and its leveling delay, and sets its start and end times.
    /// 
    /// <para>
    /// Setting the <see cref="StartTime"/> of the activity sets a
    /// <see cref="ActivityConstraintType.StartNoEarlierThan"/> constraint at
    /// that date; only the scheduler sets the times directly (while
    /// <see cref="BaseActivity.Adjusting"/> is true).
    /// </para>
    /// </summary>
    public class SchedulingActivity : BaseActivity
    {
        /// <summary>
        /// Creates an activity for the given model.
        /// </summary>
        /// <param name="model">the model of the activity</param>
        public SchedulingActivity(ProjectSchedulingModel model)
            : base(model)
        {
        }

        /// <summary>
        /// Gets the model of the activity.
        /// </summary>
        [GanttProperty(false)]
        public new ProjectSchedulingModel GanttModel
        {
            get { return (ProjectSchedulingModel)base.GanttModel; }
        }

        /// <summary>
        /// Gets or sets the calendar of the activity, one of the
        /// <see cref="ProjectSchedulingModel.BaseCalendars"/>. When null,
        /// the activity works on the calendar of the model.
        /// </summary>
        [DefaultValue(null)]
        [TypeConverter(typeof(BaseCalendarsTypeConverter))]
        public WorkCalendar Calendar
        {
            get { return _calendar; }
            set { Change("Calendar", ref _calendar, value); }
        }

        /// <summary>
        /// Gets or sets the start time. Unless the scheduler is adjusting the
        /// activity, this sets a start no earlier than constraint at the value.
        /// </summary>
        public override DateTime StartTime
        {
            get { return base.StartTime; }
            set
            {
                if (Adjusting)
                {
                    base.StartTime = value;
                    return;
                }
                ConstraintDate = value;
                Constraint = ActivityConstraintType.StartNoEarlierThan;
            }
        }

        /// <summary>
        /// Gets or sets the work duration of the activity on its calendar.
        /// The duration of a summary activity is the work between its
        /// start and end times.
        /// </summary>
        [TypeConverter(typeof(WorkDurationConverter))]
        public override TimeSpan Duration
        {
            get { return IsSummary ? GetCalendar().WorkBetween(StartTime, EndTime) : _duration; }
            set { Change("Duration", ref _duration, value); }
        }

        /// <summary>
        /// Gets or sets the constraint type of the activity.
        /// </summary>
        [DefaultValue(ActivityConstraintType.AsSoonAsPossible)]
        public ActivityConstraintType Constraint
        {
            get { return _constraint; }
            set { Change("Constraint", ref _constraint, value); }
        }

        /// <summary>
        /// Gets or sets the date of the constraint of the activity, unused
        /// by <see cref="ActivityConstraintType.AsSoonAsPossible"/> and
        /// <see cref="ActivityConstraintType.AsLateAsPossible"/>.
        /// </summary>
        public DateTime ConstraintDate
        {
            get { return _constraintDate; }
            set { Change("ConstraintDate", ref _constraintDate, value); }
        }

        /// <summary>
        /// Gets or sets the priority of the activity: leveling delays
        /// activities of lower priority first.
        /// </summary>
        [DefaultValue(500)]
        public int Priority
        {
            get { return _priority; }
            set { Change("Priority", ref _priority, value); }
        }

        /// <summary>
        /// Gets or sets the delay that resource leveling added to the start of the activity.
        /// </summary>
        public TimeSpan LevelingDelay
        {
            get { return _levelingDelay; }
            set { Change("LevelingDelay", ref _levelingDelay, value); }
        }

        /// <summary>
        /// Gets whether the activity has started, that is, some of its work is complete.
        /// </summary>
        [GanttProperty(false)]
        public bool IsStarted
        {
            get { return WorkComplete > 0; }
        }

        /// <summary>
        /// Gets whether all the work of the activity is complete.
        /// </summary>
        [GanttProperty(false)]
        public bool IsFinished
        {
            get { return WorkComplete >= 1; }
        }

        /// <summary>
        /// Gets the start time of a started activity, which stays where it is,
        /// or <see cref="ProjectSchedulingModel.DateUnknown"/>.
        /// </summary>
        [GanttProperty(true, false)]
        public DateTime ActualStartTime
        {
            get { return IsStarted ? StartTime : ProjectSchedulingModel.DateUnknown; }
        }

        /// <summary>
        /// Gets the end time of a finished activity, or
        /// <see cref="ProjectSchedulingModel.DateUnknown"/>.
        /// </summary>
        [GanttProperty(true, false)]
        public DateTime ActualEndTime
        {
            get { return IsFinished ? EndTime : ProjectSchedulingModel.DateUnknown; }
        }

        /// <summary>
        /// Gets the earliest start of the activity, without its leveling delay.
        /// </summary>
        [GanttProperty(true, false)]
        public DateTime EarlyStart
        {
            get { return _earlyStart; }
        }

        /// <summary>
        /// Gets the earliest start of the activity, after its leveling delay.
        /// </summary>
        [GanttProperty(true, false)]
        public DateTime LeveledEarlyStart
        {
            get
            {
                if (_levelingDelay == TimeSpan.Zero)
                    return _earlyStart;
                return NextWorkingTime(_earlyStart + _levelingDelay);
            }
        }

        /// <summary>
        /// Gets the earliest finish of the activity.
        /// </summary>
        [GanttProperty(true, false)]
        public DateTime EarlyFinish
        {
            get { return _earlyFinish; }
        }

        /// <summary>
        /// Gets the latest start of the activity that does not delay the project.
        /// </summary>
        [GanttProperty(true, false)]
        public DateTime LateStart
        {
            get { return _lateStart; }
        }

        /// <summary>
        /// Gets the latest finish of the activity that does not delay the project.
        /// </summary>
        [GanttProperty(true, false)]
        public DateTime LateFinish
        {
            get { return _lateFinish; }
        }

        /// <summary>
        /// Gets the latest start of the activity before its leveling delay,
        /// which bounds the late dates of its predecessors.
        /// </summary>
        [GanttProperty(false)]
        public DateTime PreLevelLateStart
        {
            get { return _lateStart - _levelingDelay; }
        }

        /// <summary>
        /// Gets the latest finish of the activity before its leveling delay.
        /// </summary>
        [GanttProperty(false)]
        public DateTime PreLevelLateFinish
        {
            get { return _lateFinish - _levelingDelay; }
        }

        /// <summary>
        /// Gets the start time of the activity before the last resource leveling.
        /// </summary>
        [GanttProperty(true, false)]
        public DateTime PreleveledStart
        {
            get { return _preleveledStart; }
            internal set { _preleveledStart = value; }
        }

        /// <summary>
        /// Gets the end time of the activity before the last resource leveling.
        /// </summary>
        [GanttProperty(true, false)]
        public DateTime PreleveledEnd
        {
            get { return _preleveledEnd; }
            internal set { _preleveledEnd = value; }
        }

        /// <summary>
        /// Gets the work the activity can slip without delaying the project.
        /// </summary>
        [GanttProperty(true, false)]
        public TimeSpan TotalSlack
        {
            get { return _totalSlack; }
        }

        /// <summary>
        /// Gets the work the activity can slip without delaying its successors.
        /// </summary>
        [GanttProperty(true, false)]
        public TimeSpan FreeSlack
        {
            get { return _freeSlack; }
        }

        /// <summary>
        /// Gets whether the activity is critical: its total slack is not more than
        /// the <see cref="ProjectSchedulingModel.CriticalSlackThreshold"/>.
        /// </summary>
        [GanttProperty(true, false)]
        public bool Critical
        {
            get { return _critical; }
        }

        /// <summary>
        /// Returns the name of a constraint type for display, such as "Start No Earlier Than".
        /// </summary>
        /// <param name="type">the constraint type</param>
        public static string GetActivityConstraintTypeDisplayName(ActivityConstraintType type)
        {
            string name = type.ToString();
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]))
                    result.Append(' ');
                result.Append(name[i]);
            }
            return result.ToString();
        }

        /// <summary>
        /// Returns the time at which the given work ends when it starts at the given time.
        /// </summary>
        public DateTime AddWorkDuration(DateTime time, TimeSpan work)
        {
            return GetCalendar().Add(time, work);
        }

        /// <summary>
        /// Returns the time at which the given work starts when it ends at the given time.
        /// </summary>
        public DateTime RemoveWorkDuration(DateTime time, TimeSpan work)
        {
            return GetCalendar().Remove(time, work);
        }

        /// <summary>
        /// Returns the first working time of the activity at or after the given time.
        /// </summary>
        public DateTime NextWorkingTime(DateTime time)
        {
            return GetCalendar().NextWorkingTime(time);
        }

        /// <summary>
        /// Returns the last working time of the activity at or before the given time.
        /// </summary>
        public DateTime PreviousWorkingTime(DateTime time)
        {
            return GetCalendar().PreviousWorkingTime(time);
        }

        // The calendar the activity works on
        private WorkCalendar GetCalendar()
        {
            return _calendar != null ? _calendar : GanttModel.Calendar;
        }

        // Whether resource leveling may delay the activity
        internal bool CanDelay()
        {
            return !IsStarted && _constraint != ActivityConstraintType.StartOn
                && _constraint != ActivityConstraintType.FinishOn;
        }

        // Moves a start date as the constraint of the activity says
        internal DateTime ApplyConstraintStart(DateTime start)
        {
            bool zero = _duration == TimeSpan.Zero;
            DateTime date = _constraintDate;
            switch (_constraint)
            {
                case ActivityConstraintType.StartNoEarlierThan:
                case ActivityConstraintType.StartNoLaterThan:
                case ActivityConstraintType.StartOn:
                    date = zero ? date : NextWorkingTime(date);
                    break;
                case ActivityConstraintType.FinishNoEarlierThan:
                case ActivityConstraintType.FinishNoLaterThan:
                case ActivityConstraintType.FinishOn:
                    date = zero ? date : RemoveWorkDuration(date, _duration);
                    break;
                default:
                    return start;
            }
            return Bound(start, date);
        }

        // Moves an end date as the constraint of the activity says
        internal DateTime ApplyConstraintEnd(DateTime end)
        {
            bool zero = _duration == TimeSpan.Zero;
            DateTime date = _constraintDate;
            switch (_constraint)
            {
                case ActivityConstraintType.StartNoEarlierThan:
                case ActivityConstraintType.StartNoLaterThan:
                case ActivityConstraintType.StartOn:
                    date = AddWorkDuration(date, _duration);
                    break;
                case ActivityConstraintType.FinishNoEarlierThan:
                case ActivityConstraintType.FinishNoLaterThan:
                case ActivityConstraintType.FinishOn:
                    date = zero ? date : PreviousWorkingTime(date);
                    break;
                default:
                    return end;
            }
            return Bound(end, date);
        }

        // Bounds a time by the date of the constraint of the activity
        private DateTime Bound(DateTime time, DateTime date)
        {
            switch (_constraint)
            {
                case ActivityConstraintType.StartNoEarlierThan:
                case ActivityConstraintType.FinishNoEarlierThan:
                    return TimeUtil.Max(time, date);
                case ActivityConstraintType.StartNoLaterThan:
                case ActivityConstraintType.FinishNoLaterThan:
                    return TimeUtil.Min(time, date);
                default:
                    return date;
            }
        }

        internal void SetEarlyStart(DateTime time)
        {
            _earlyStart = time;
        }

        internal void SetEarlyFinish(DateTime time)
        {
            _earlyFinish = time;
        }

        internal void SetLateStart(DateTime time)
        {
            _lateStart = time;
        }

        internal void SetLateFinish(DateTime time)
        {
            _lateFinish = time;
        }

        internal void SetTotalSlack(TimeSpan slack)
        {
            _totalSlack = slack;
        }

        internal void SetFreeSlack(TimeSpan slack)
        {
            _freeSlack = slack;
        }

        internal void SetCritical(bool critical)
        {
            _critical = critical;
        }

        // Attributes
        private WorkCalendar _calendar;
        private TimeSpan _duration;
        private ActivityConstraintType _constraint = ActivityConstraintType.AsSoonAsPossible;
        private DateTime _constraintDate;
        private int _priority = 500;
        private TimeSpan _levelingDelay;
        private DateTime _earlyStart;
        private DateTime _earlyFinish;
        private DateTime _lateStart;
        private DateTime _lateFinish;
        private DateTime _preleveledStart;
        private DateTime _preleveledEnd;
        private TimeSpan _totalSlack;
        private TimeSpan _freeSlack;
        private bool _critical;
    }
}
