using System;
using System.Collections;
using System.ComponentModel;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// 
    /// Base implementation of <see cref="IActivity"/>, created by the
    /// <see cref="BaseGanttModel.NewActivity"/> factory of a model.
    /// 
    /// <para>
    /// Once the activity is added to its model, each change of one of its
    /// properties is notified to the model, which fires its
    /// <see cref="BaseGanttModel.ActivitiesChanging"/> and
    /// <see cref="BaseGanttModel.ActivitiesChanged"/> events.
    /// An activity with children is a summary activity (see <see cref="AllowSummary"/>):
    /// its time interval spans the time intervals of its children.
    /// </para>
    /// </summary>
    [TypeDescriptionProvider(typeof(GanttTypeDescriptionProvider))]
    public class BaseActivity : IActivity, INamedIndexerProvider
    {
        /// <summary>
        /// Creates an activity for the given model. The activity is not part of
        /// the model until it is added to one of its activity collections.
        /// </summary>
        /// <param name="model">the model of the activity</param>
        public BaseActivity(BaseGanttModel model)
        {
            _model = model;
            _children = new BaseActivityCollection(this);
        }

        /// <summary>
        /// Gets the model of the activity.
        /// </summary>
        [GanttProperty(false)]
        public IGanttModel GanttModel
        {
            get { return _model; }
        }

        /// <summary>
        /// Gets whether the activity has been added to its model.
        /// </summary>
        [GanttProperty(false)]
        public bool IsInModel
        {
            get { return _inModel; }
        }

        /// <summary>
        /// Gets the parent activity, or null for a top-level activity.
        /// </summary>
        [GanttProperty(false)]
        public IActivity Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Gets or sets the ID of the activity, unique in its model.
        /// </summary>
        public string ID
        {
            get { return _id; }
            set { Change("ID", ref _id, value); }
        }

        /// <summary>
        /// Gets or sets the name of the activity.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { Change("Name", ref _name, value); }
        }

        /// <summary>
        /// Gets or sets additional information on the activity.
        /// </summary>
        public string Info
        {
            get { return _info; }
            set { Change("Info", ref _info, value); }
        }

        /// <summary>
        /// Gets or sets whether the activity is a milestone.
        /// </summary>
        public bool Milestone
        {
            get { return _milestone; }
            set { Change("Milestone", ref _milestone, value); }
        }

        /// <summary>
        /// Gets or sets whether the activity is being adjusted interactively.
        /// </summary>
        [GanttProperty(false)]
        public bool Adjusting
        {
            get { return _adjusting; }
            set { Change("Adjusting", ref _adjusting, value); }
        }

        /// <summary>
        /// Gets or sets the completion of the activity.
        /// </summary>
        public float WorkComplete
        {
            get { return _workComplete; }
            set { Change("WorkComplete", ref _workComplete, value); }
        }

        /// <summary>
        /// Gets or sets whether the activity becomes a summary activity
        /// when it has children. By default, this property is true.
        /// </summary>
        [DefaultValue(true)]
        public bool AllowSummary
        {
            get { return _allowSummary; }
            set
            {
                if (Change("AllowSummary", ref _allowSummary, value))
                    OnActivityCollectionChanged();
            }
        }

        /// <summary>
        /// Gets whether the activity is a summary activity, that is, it
        /// allows summary and has child activities.
        /// </summary>
        [GanttProperty(true, false)]
        public bool IsSummary
        {
            get { return _allowSummary && _children.Count != 0; }
        }

        /// <summary>
        /// Gets or sets the start time of the activity. The end time does not
        /// change unless it would precede the new start time.
        /// </summary>
        public virtual DateTime StartTime
        {
            get { return TimeInterval.Start; }
            set { SetTime("StartTime", value, _interval.Start); }
        }

        /// <summary>
        /// Gets or sets the end time of the activity. The start time does not change.
        /// </summary>
        public DateTime EndTime
        {
            get { return TimeInterval.End; }
            set { SetTime("EndTime", value, _interval.End); }
        }

        /// <summary>
        /// Gets or sets the duration of the activity. The start time does not change.
        /// </summary>
        public virtual TimeSpan Duration
        {
            get { return TimeInterval.Duration; }
            set { SetTime("Duration", value, _interval.Duration); }
        }

        /// <summary>
        /// Gets or sets the time interval of the activity. The time interval
        /// of a summary activity is the one of its children; the value set
        /// applies again when the activity is no longer a summary activity.
        /// </summary>
        public DateTimeInterval TimeInterval
        {
            get { return _summary ? _summaryInterval : _interval; }
            set { SetTime("TimeInterval", value, _interval); }
        }

        /// <summary>
        /// Gets the child activities.
        /// </summary>
        [GanttProperty(true, false)]
        public IActivityCollection ChildActivities
        {
            get { return _children; }
        }

        /// <summary>
        /// Gets the reservations of the activity.
        /// </summary>
        [GanttProperty(true, false)]
        public ICollection Reservations
        {
            get { return _reservations; }
        }

        /// <summary>
        /// Gets the constraints whose destination is this activity.
        /// </summary>
        [GanttProperty(true, false)]
        public ICollection ToConstraints
        {
            get { return _toConstraints; }
        }

        /// <summary>
        /// Gets the constraints whose source is this activity.
        /// </summary>
        [GanttProperty(true, false)]
        public ICollection FromConstraints
        {
            get { return _fromConstraints; }
        }

        /// <summary>
        /// Gets or sets the value of a custom property declared in
        /// <see cref="BaseGanttModel.CustomActivityProperties"/>.
        /// </summary>
        public object this[string name]
        {
            get
            {
                if (_customValues != null && _customValues.ContainsKey(name))
                    return _customValues[name];
                return _model.CustomActivityProperties.GetDefaultValue(name);
            }
            set
            {
                object old = this[name];
                if (_customValues == null)
                    _customValues = new Hashtable();
                Change(name, ref old, value);
                _customValues[name] = old;
            }
        }

        /// <summary>
        /// Returns the name of the activity.
        /// </summary>
        public override string ToString()
        {
            return string.IsNullOrEmpty(_name) ? _id : _name;
        }

        /// <summary>
        /// Called when the child activities have changed or one of them has
        /// changed its time: a summary activity takes the time interval of its children.
        /// </summary>
        protected internal virtual void OnActivityCollectionChanged()
        {
            DateTimeInterval old = TimeInterval;
            _summary = IsSummary;
            if (_summary)
                _summaryInterval = GanttModelUtil.ComputeActivityCollectionInterval(_children);
            if (old == TimeInterval)
                return;
            ActivitiesChangeEventArgs e = new ActivitiesChangeEventArgs(this, "TimeInterval", TimeInterval, old);
            // Follows from the children: not recorded for undo
            e.Synthetic = true;
            OnChanging(e);
            OnChanged(e);
            if (_parent != null)
                _parent.OnActivityCollectionChanged();
        }

        internal void SetInModel(bool inModel)
        {
            _inModel = inModel;
        }

        internal void SetParent(BaseActivity parent)
        {
            _parent = parent;
        }

        // Moves the activity (not in a model) to another model, keeping its children
        internal void SetModelInternal(BaseGanttModel model)
        {
            BaseActivityCollection children = _children;
            _model = model;
            _children = new BaseActivityCollection(this);
            _children.InnerList.AddRange(children.InnerList);
        }

        // Private methods
        private bool OnChanging(ActivitiesChangeEventArgs e)
        {
            if (_inModel)
                _model.OnActivitiesChanging(e);
            return !e.Cancel;
        }

        private void OnChanged(ActivitiesChangeEventArgs e)
        {
            if (_inModel)
                _model.OnActivitiesChanged(e);
        }

        protected bool Change<T>(string property, ref T field, T value)
        {
            if (Equals(field, value))
                return false;
            ActivitiesChangeEventArgs e = new ActivitiesChangeEventArgs(this, property, value, field);
            if (!OnChanging(e))
                return false;
            field = (T)e.Value;
            OnChanged(e);
            return true;
        }

        private void SetTime(string property, object value, object oldValue)
        {
            if (value.Equals(oldValue))
                return;
            ActivitiesChangeEventArgs e = new ActivitiesChangeEventArgs(this, property, value, oldValue);
            if (!OnChanging(e))
                return;
            DateTimeInterval interval = _interval;
            switch (property)
            {
                case "StartTime":
                    interval.Start = (DateTime)e.Value;
                    break;
                case "EndTime":
                    interval.SetInterval(interval.Start, (DateTime)e.Value);
                    break;
                case "Duration":
                    interval.Duration = (TimeSpan)e.Value;
                    break;
                default:
                    interval = (DateTimeInterval)e.Value;
                    break;
            }
            _interval = interval;
            OnChanged(e);
            if (_parent != null)
                _parent.OnActivityCollectionChanged();
        }

        // Attributes
        private BaseGanttModel _model;
        private bool _inModel;
        private BaseActivity _parent;
        private BaseActivityCollection _children;
        private BaseReadOnlyReservationCollection _reservations = new BaseReadOnlyReservationCollection();
        private BaseReadOnlyConstraintCollection _fromConstraints = new BaseReadOnlyConstraintCollection();
        private BaseReadOnlyConstraintCollection _toConstraints = new BaseReadOnlyConstraintCollection();
        private string _id;
        private string _name = "";   // the default bar texts and tooltips show the ID of an unnamed activity (Name == "")
        private string _info;
        private bool _milestone;
        private bool _adjusting;
        private float _workComplete;
        private bool _allowSummary = true;
        private DateTimeInterval _interval;
        private bool _summary;
        private DateTimeInterval _summaryInterval;
        private Hashtable _customValues;
    }
}
