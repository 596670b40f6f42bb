using System;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// Represents the event arguments of the
    /// <see cref="IConstraintCollection.Changing"/>
    /// and <see cref="IConstraintCollection.Changed"/> events.
    /// </summary>
    /// <seealso cref="IConstraintCollection.Changing"/>
    /// <seealso cref="IConstraintCollection.Changed"/>
    public class ConstraintsChangeEventArgs : EventArgs
    {
        private IConstraint[] _constraints;
        private ConstraintsAction _action;
        private string _property;
        private object _value;
        private object _oldValue;
        private bool _cancel;
        private bool _synthetic;

        /// <summary>
        /// Initializes an instance of the
        /// <see cref="ConstraintsChangeEventArgs"/> class,
        /// with all properties corresponding to the end of a reset.
        /// </summary>
        public ConstraintsChangeEventArgs() {
            _action = ConstraintsAction.Reset;
        }

        /// <summary>
        /// Initializes an instance of the
        /// <see cref="ConstraintsChangeEventArgs"/> class, with
        /// the specified constraint, and the name, the value and
        /// the previous value of the constraint's property that changed.
        /// </summary>
        /// <param name="constraint">The constraint involved.</param>
        /// <param name="propertyName">The name of the changed property.
        /// </param>
        /// <param name="value">The new value of the changed property.
        /// </param>
        /// <param name="oldValue">The old value of the changed property.
        /// </param>
        public ConstraintsChangeEventArgs(IConstraint constraint,
                                           string propertyName,
                                           object value,
                                           object oldValue) {
            _constraints = new IConstraint[] {constraint};
            _action       = ConstraintsAction.PropertyChange;
            _property     = propertyName;
            _value        = value;
            _oldValue     = oldValue;
        }

        /// <summary>
        /// Initializes an instance of the
        /// <see cref="ConstraintsChangeEventArgs"/> class, with
        /// a list of constraints and an action.
        /// </summary>
        /// <param name="constraints">The constraints involved.</param>
        /// <param name="action">The action on the constraints.</param>
        public ConstraintsChangeEventArgs(IConstraint[] constraints,
                                           ConstraintsAction action) {
            _constraints = constraints;
            _action       = action;
            _property     = null;
            _value        = null;
        }

        /// <summary>
        /// Gets the first constraint involved in the event.
        /// Returns null if the list is null or empty.
        /// </summary>
        ///
        /// <seealso cref="Constraints"/>
        public IConstraint Constraint {
            get {
                if (_constraints == null || _constraints.Length == 0) {
                    return null;
                }
                return _constraints[0];
            }
        }

        /// <summary>
        /// Gets the constraints involved in the event.
        /// </summary>
        ///
        /// <seealso cref="Constraint"/>
        public IConstraint[] Constraints {
            get { return _constraints; }
        }

        /// <summary>
        /// Gets the action on the constraint.
        /// </summary>
        public ConstraintsAction Action {
            get { return _action; }
        }

        /// <summary>
        /// Gets the name of the constraint's property that changed.
        /// </summary>
        public string Property {
            get { return _property; }
        }

        /// <summary>
        /// Gets or sets the value of the constraint's property that changed.
        /// </summary>
        public object Value {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Gets the previous value of the constraint's property that changed.
        /// </summary>
        public object OldValue {
            get { return _oldValue; }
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
