using System;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// Represents the event arguments of the changing and changed events
    /// of the activities of a Gantt model.
    /// </summary>
    public class ActivitiesChangeEventArgs : EventArgs
    {
        private ActivitiesAction _action;
        private IActivity _activity;
        private int _index;
        private int _oldIndex;
        private IActivity[] _children;
        private IActivity _oldParent;
        private IActivity _newParent;
        private string _property;
        private object _value;
        private object _oldValue;
        private bool _cancel;
        private bool _synthetic;

        /// <summary>
        /// Initializes an instance of the
        /// <see cref="ActivitiesChangeEventArgs"/> class,
        /// with all properties corresponding to the end of a reset.
        /// </summary>
        public ActivitiesChangeEventArgs() {
            _action = ActivitiesAction.Reset;
        }

        /// <summary>
        /// Initializes an instance of the
        /// <see cref="ActivitiesChangeEventArgs"/> class for children added to
        /// or deleted from a parent.
        /// </summary>
        /// <param name="action">The action on the activities.</param>
        /// <param name="parent">The parent activity, or null for the roots.</param>
        /// <param name="index">The index of the first child involved.</param>
        /// <param name="children">The children involved.</param>
        public ActivitiesChangeEventArgs(ActivitiesAction action, IActivity parent,
                                         int index, IActivity[] children) {
            _action   = action;
            _activity = parent;
            _index    = index;
            _children = children;
        }

        /// <summary>
        /// Initializes an instance of the
        /// <see cref="ActivitiesChangeEventArgs"/> class for an activity that moves
        /// from one parent to another (or within its parent).
        /// </summary>
        /// <param name="activity">The activity that moves.</param>
        /// <param name="oldParent">The parent before the move.</param>
        /// <param name="oldIndex">The index before the move.</param>
        /// <param name="newParent">The parent after the move.</param>
        /// <param name="newIndex">The index after the move.</param>
        public ActivitiesChangeEventArgs(IActivity activity, IActivity oldParent, int oldIndex,
                                         IActivity newParent, int newIndex) {
            _action    = ActivitiesAction.Move;
            _activity  = activity;
            _children  = new IActivity[] { activity };
            _oldParent = oldParent;
            _oldIndex  = oldIndex;
            _newParent = newParent;
            _index     = newIndex;
        }

        /// <summary>
        /// Initializes an instance of the
        /// <see cref="ActivitiesChangeEventArgs"/> class, with
        /// the specified activity, and the name, the value and
        /// the previous value of the activity's property that changed.
        /// </summary>
        /// <param name="activity">The activity involved.</param>
        /// <param name="propertyName">The name of the changed property.</param>
        /// <param name="value">The new value of the changed property.</param>
        /// <param name="oldValue">The old value of the changed property.</param>
        public ActivitiesChangeEventArgs(IActivity activity, string propertyName,
                                         object value, object oldValue) {
            _action   = ActivitiesAction.PropertyChange;
            _activity = activity;
            _children = new IActivity[] { activity };
            _property = propertyName;
            _value    = value;
            _oldValue = oldValue;
        }

        /// <summary>
        /// Gets the activity involved: the parent for an addition or a deletion,
        /// the activity that moves or changes otherwise.
        /// </summary>
        public IActivity Activity {
            get { return _activity; }
        }

        /// <summary>
        /// Gets the children added or deleted, or the activity that moves or changes.
        /// </summary>
        public IActivity[] Children {
            get { return _children; }
        }

        /// <summary>
        /// Gets the action on the activities.
        /// </summary>
        public ActivitiesAction Action {
            get { return _action; }
        }

        /// <summary>
        /// Gets the index of the first child added or deleted,
        /// or the new index of the activity that moves.
        /// </summary>
        public int Index {
            get { return _index; }
        }

        /// <summary>
        /// Gets the index of the activity before it moves.
        /// </summary>
        public int OldIndex {
            get { return _oldIndex; }
        }

        /// <summary>
        /// Gets the parent of the activity before it moves.
        /// </summary>
        public IActivity OldParent {
            get { return _oldParent; }
        }

        /// <summary>
        /// Gets the parent of the activity after it moves.
        /// </summary>
        public IActivity NewParent {
            get { return _newParent; }
        }

        /// <summary>
        /// Gets the name of the activity's property that changed.
        /// </summary>
        public string Property {
            get { return _property; }
        }

        /// <summary>
        /// Gets or sets the value of the activity's property that changed.
        /// </summary>
        public object Value {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Gets the previous value of the activity's property that changed.
        /// </summary>
        public object OldValue {
            get { return _oldValue; }
        }

        /// <summary>
        /// Gets whether the change concerns the time of the activity
        /// (its start, end, duration or time interval).
        /// </summary>
        public bool TimeEvent {
            get {
                return _action == ActivitiesAction.PropertyChange &&
                       (_property == "StartTime" || _property == "EndTime" ||
                        _property == "Duration" || _property == "TimeInterval");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the action must
        /// be canceled. By default, this property is set to false.
        /// </summary>
        public bool Cancel {
            get { return _cancel; }
            set { _cancel = value; }
        }

        /// <summary>
        /// Internal use only.
        /// </summary>
        public bool Synthetic {
            get { return _synthetic; }
            set { _synthetic = value; }
        }
    }
}
