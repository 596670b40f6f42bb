using System;
using System.ComponentModel;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// 
    /// A Gantt model of a project: its factories create
    /// <see cref="SchedulingActivity"/>, <see cref="SchedulingResource"/>,
    /// <see cref="SchedulingConstraint"/> and <see cref="SchedulingReservation"/>
    /// objects, and its scheduler places the activities.
    /// 
    /// <para>
    /// Each time activities, constraints, reservations or calendars change,
    /// the model computes the critical path again: the early and late dates
    /// and the slacks of the activities, which start as soon as their
    /// constraints allow from <see cref="StartDate"/> on
    /// (as late as possible for <see cref="ActivityConstraintType.AsLateAsPossible"/>).
    /// <see cref="LevelResources"/> delays activities until no work resource is
    /// used over its maximum units; <see cref="ClearLeveling"/> removes these delays.
    /// </para>
    /// </summary>
    [Description("A Gantt data model of a project, scheduled on work calendars.")]
    public class ProjectSchedulingModel : BaseGanttModel
    {
        /// <summary>
        /// The date of a date that is not known, such as the actual start of
        /// an activity that has not started.
        /// </summary>
        public static readonly DateTime DateUnknown = DateTime.MinValue;

        /// <summary>
        /// Occurs while resources are leveled, and when an overallocation
        /// cannot be resolved (see <see cref="LevelingProgressEventArgs.CannotResolve"/>).
        /// </summary>
        public event LevelingProgressEventHandler LevelingProgress;

        /// <summary>
        /// Constructs an empty project that starts today, on the standard calendar.
        /// The base calendars are the standard, 24 hours and night shift calendars.
        /// </summary>
        public ProjectSchedulingModel()
        {
            _scheduler = new Scheduler(this);
            _baseCalendars = new CalendarCollection(this);
            _baseCalendars.CollectionChanged += new EventHandler(BaseCalendarsChanged);
            _baseCalendars.AddRange(new WorkCalendar[] { WorkCalendar.Standard, WorkCalendar.TwentyFourHours, WorkCalendar.NightShift });
        }

        /// <summary>
        /// Creates a new <see cref="SchedulingActivity"/> for this model.
        /// </summary>
        public override IActivity NewActivity()
        {
            return new SchedulingActivity(this);
        }

        /// <summary>
        /// Creates a new <see cref="SchedulingResource"/> for this model.
        /// </summary>
        public override IResource NewResource()
        {
            return new SchedulingResource(this);
        }

        /// <summary>
        /// Creates a new <see cref="SchedulingConstraint"/> for this model.
        /// </summary>
        public override IConstraint NewConstraint(IActivity fromActivity, IActivity toActivity, ConstraintType type)
        {
            return new SchedulingConstraint(this, fromActivity, toActivity, type);
        }

        /// <summary>
        /// Creates a new <see cref="SchedulingReservation"/> for this model.
        /// </summary>
        public override IReservation NewReservation(IActivity activity, IResource resource)
        {
            return new SchedulingReservation(this, activity, resource);
        }

        /// <summary>
        /// Gets or sets the calendar of the project, one of the <see cref="BaseCalendars"/>
        /// (a base calendar set here is added to them).
        /// </summary>
        [TypeConverter(typeof(BaseCalendarsTypeConverter))]
        public WorkCalendar Calendar
        {
            get { return _calendar; }
            set
            {
                if (!_baseCalendars.Contains(value))
                    _baseCalendars.Add(value);
                _calendar = value;
                Reschedule();
            }
        }

        /// <summary>
        /// Gets the base calendars that activities, resources and the project work on.
        /// </summary>
        [Browsable(false)]
        public CalendarCollection BaseCalendars
        {
            get { return _baseCalendars; }
        }

        /// <summary>
        /// Gets or sets the date at which the project starts.
        /// </summary>
        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                Reschedule();
            }
        }

        /// <summary>
        /// Gets the date at which the project ends, as last computed.
        /// </summary>
        public DateTime EndDate
        {
            get { return _endDate; }
        }

        /// <summary>
        /// Gets or sets the minutes of work in a day, used to read and write durations in days.
        /// </summary>
        [DefaultValue(480)]
        public int MinutesPerDay
        {
            get { return _minutesPerDay; }
            set { _minutesPerDay = value; }
        }

        /// <summary>
        /// Gets or sets the minutes of work in a week, used to read and write durations in weeks.
        /// </summary>
        [DefaultValue(2400)]
        public int MinutesPerWeek
        {
            get { return _minutesPerWeek; }
            set { _minutesPerWeek = value; }
        }

        /// <summary>
        /// Gets or sets the working days in a month, used to read and write durations in months.
        /// </summary>
        [DefaultValue(20)]
        public int DaysPerMonth
        {
            get { return _daysPerMonth; }
            set { _daysPerMonth = value; }
        }

        /// <summary>
        /// Gets or sets the total slack up to which an activity is critical.
        /// </summary>
        public TimeSpan CriticalSlackThreshold
        {
            get { return _criticalSlackThreshold; }
            set
            {
                _criticalSlackThreshold = value;
                Reschedule();
            }
        }

        /// <summary>
        /// Gets or sets whether each activity without successor ends its own
        /// critical path: its late finish is its early finish instead of the
        /// end of the project.
        /// </summary>
        [DefaultValue(false)]
        public bool MultipleCriticalPath
        {
            get { return _multipleCriticalPath; }
            set
            {
                _multipleCriticalPath = value;
                Reschedule();
            }
        }

        /// <summary>
        /// Gets or sets whether <see cref="LevelResources"/> first removes the
        /// leveling delays of a previous leveling.
        /// </summary>
        [DefaultValue(true)]
        public bool ClearDelaysBeforeLeveling
        {
            get { return _clearDelaysBeforeLeveling; }
            set { _clearDelaysBeforeLeveling = value; }
        }

        /// <summary>
        /// Computes the early and late dates, the slacks and the critical
        /// activities, and schedules the activities.
        /// </summary>
        /// <exception cref="BadConstraintPathException">when the constraints make a cycle</exception>
        public void ComputeCriticalPath()
        {
            Run(false);
        }

        /// <summary>
        /// Delays activities until the reservations of each work resource fit
        /// its maximum units, and schedules the activities. The
        /// <see cref="LevelingProgress"/> event reports the progress.
        /// </summary>
        public void LevelResources()
        {
            if (_clearDelaysBeforeLeveling)
                ClearLeveling();
            Run(true);
        }

        /// <summary>
        /// Removes the leveling delays of the activities, and schedules the activities.
        /// </summary>
        public void ClearLeveling()
        {
            if (_computing)
                return;
            _computing = true;
            try
            {
                _scheduler.ClearLeveling();
            }
            finally
            {
                _computing = false;
            }
            ComputeCriticalPath();
        }

        /// <summary>
        /// Fires the <see cref="LevelingProgress"/> event.
        /// </summary>
        /// <param name="progress">the part of the activities leveled, from 0 to 1</param>
        /// <returns>whether the handler asked to skip</returns>
        protected internal virtual bool OnLeveling(float progress)
        {
            return OnLeveling(new LevelingProgressEventArgs(progress));
        }

        /// <summary>
        /// Fires the <see cref="LevelingProgress"/> event for an overallocation.
        /// </summary>
        /// <param name="progress">the part of the activities leveled, from 0 to 1</param>
        /// <param name="error">whether the overallocation cannot be resolved</param>
        /// <param name="date">the date of the overallocation</param>
        /// <param name="resource">the overallocated resource</param>
        /// <returns>whether the handler asked to skip the overallocation and go on leveling</returns>
        protected internal virtual bool OnLeveling(float progress, bool error, DateTime date, IResource resource)
        {
            LevelingProgressEventArgs e = new LevelingProgressEventArgs(progress);
            e.error = error;
            e.date = date;
            e.resource = resource;
            return OnLeveling(e);
        }

        private bool OnLeveling(LevelingProgressEventArgs e)
        {
            e.progress *= 100;
            if (LevelingProgress != null)
                LevelingProgress(this, e);
            return e.Skip;
        }

        internal void SetEndDate(DateTime date)
        {
            _endDate = date;
        }

        // Changes made while the scheduler runs follow from the others: not recorded for undo
        protected internal override void OnActivitiesChanging(ActivitiesChangeEventArgs e)
        {
            e.Synthetic |= _computing;
            base.OnActivitiesChanging(e);
        }

        protected internal override void OnActivitiesChanged(ActivitiesChangeEventArgs e)
        {
            base.OnActivitiesChanged(e);
            Reschedule();
        }

        protected internal override void OnConstraintsChanged(ConstraintsChangeEventArgs e)
        {
            base.OnConstraintsChanged(e);
            Reschedule();
        }

        protected internal override void OnReservationsChanged(ReservationsChangeEventArgs e)
        {
            base.OnReservationsChanged(e);
            Reschedule();
        }

        /// <summary>
        /// Ends a chunk of modifications, and computes the critical path once.
        /// </summary>
        public override void EndUpdate()
        {
            bool computing = _computing;
            _computing = true;
            try
            {
                base.EndUpdate();
            }
            finally
            {
                _computing = computing;
            }
            Reschedule();
        }

        // Private methods
        private void Reschedule()
        {
            if (!IsUpdating && !_leveling)
                ComputeCriticalPath();
        }

        private void Run(bool level)
        {
            if (_computing)
                return;
            _computing = true;
            _scheduler.Init();
            try
            {
                if (level)
                    _scheduler.LevelResources();
                else
                    _scheduler.ComputeCriticalPath(false);
            }
            finally
            {
                _scheduler.End();
                _leveling = false;
                _computing = false;
            }
        }

        private void BaseCalendarsChanged(object sender, EventArgs e)
        {
            foreach (WorkCalendar calendar in _watchedCalendars)
                calendar.Changed -= new EventHandler(CalendarChanged);
            _watchedCalendars = new WorkCalendar[_baseCalendars.Count];
            _baseCalendars.CopyTo(_watchedCalendars, 0);
            foreach (WorkCalendar calendar in _watchedCalendars)
                calendar.Changed += new EventHandler(CalendarChanged);
        }

        private void CalendarChanged(object sender, EventArgs e)
        {
            Reschedule();
        }

        // Attributes
        internal bool _leveling;
        private bool _computing;
        private Scheduler _scheduler;
        private CalendarCollection _baseCalendars;
        private WorkCalendar[] _watchedCalendars = new WorkCalendar[0];
        private WorkCalendar _calendar = WorkCalendar.Standard;
        private DateTime _startDate = DateTime.Today;
        private DateTime _endDate = DateUnknown;
        private int _minutesPerDay = 480;
        private int _minutesPerWeek = 2400;
        private int _daysPerMonth = 20;
        private TimeSpan _criticalSlackThreshold = TimeSpan.Zero;
        private bool _multipleCriticalPath;
        private bool _clearDelaysBeforeLeveling = true;
    }
}
