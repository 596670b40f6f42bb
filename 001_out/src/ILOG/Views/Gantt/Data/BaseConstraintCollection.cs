using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace ILOG.Views.Gantt.Data {
    internal class BaseReadOnlyConstraintCollection : ReadOnlyCollectionBase, IFormattable {
        protected internal BaseReadOnlyConstraintCollection() {}

        public override string ToString() {
            return ToString(null, null);
        }

        public string ToString(string format) {
            return ToString(format, null);
        }

        public string ToString(IFormatProvider formatProvider) {
            return ToString(null, formatProvider);
        }

        /// <summary>
        /// Appends a type code and signed lag to an activity ID. A plain EndToStart constraint with
        /// zero lag gets nothing, so it shows as the bare ID. For example, ID "7" with StartToStart
        /// and lag 2 becomes "7SS+" followed by LagToString(). Lag is only read from
        /// SchedulingConstraint, so other IConstraint types never get a lag.
        /// </summary>
        static string AddTypeLag(IConstraint constraint, string str) {
            if (constraint.Type != ConstraintType.EndToStart ||
                ((constraint is SchedulingConstraint) &&
                 ((SchedulingConstraint)constraint).Lag != 0.0)) {
                switch (constraint.Type) {
                case ConstraintType.EndToEnd:
                    str += "EE";
                    break;
                case ConstraintType.EndToStart:
                    str += "ES";
                    break;
                case ConstraintType.StartToEnd:
                    str += "SE";
                    break;
                case ConstraintType.StartToStart:
                    str += "SS";
                    break;
                }
                if (constraint is SchedulingConstraint) {
                    SchedulingConstraint sconstraint = constraint as SchedulingConstraint;
                    if (sconstraint.Lag != 0.0){
                        str += sconstraint.Lag > 0.0 ? "+" : "-";
                        str += sconstraint.LagToString();
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// The format letters are case-insensitive: 'i' selects IDs, 'f' the from side and 't' the
        /// to side, and a null format turns all three on. Type and lag are only added when a single
        /// side is shown by ID.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider) {
            bool useId = format == null || format.IndexOfAny(new char[] { 'i', 'I' }) != -1;
            bool useFrom = format == null || format.IndexOfAny(new char[] { 'f', 'F' }) != -1;
            bool useTo = format == null || format.IndexOfAny(new char[] { 't', 'T' }) != -1;
            StringBuilder sb = new StringBuilder();
            bool first = true;
            // Entries are joined with the list separator of the current UI culture.
            string sep = CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
            string str;
            foreach (IConstraint constraint in this) {
                if (!first) {
                    sb.Append(sep);
                } else {
                    first = false;
                }
                // Only from or only to: show that one activity. With both sides, or with neither
                // side, each entry is written as "from -> to".
                if (useFrom && !useTo) {
                    str = useId ? constraint.FromActivity.ID
                        : constraint.FromActivity.Name;
                    if (useId) {
                        str = AddTypeLag(constraint, str);
                    }
                } else if (!useFrom && useTo) {
                    str = useId ? constraint.ToActivity.ID : constraint.ToActivity.Name;
                    if (useId) {
                        str = AddTypeLag(constraint, str);
                    }
                } else {
                    // This branch never adds type or lag. Without 'i', the activities' own
                    // ToString() is used rather than Name.
                    str = useId ?
                        constraint.FromActivity.ID + " -> " + constraint.ToActivity.ID :
                        constraint.FromActivity.ToString() + " -> " +
                        constraint.ToActivity.ToString();
                }
                sb.Append(str);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Mirrors a change into the inner list without raising any event, so a caller must keep it
        /// in step with the matching editable collection.
        /// </summary>
        internal void OnConstraintAdded(IConstraint constraint) {
            InnerList.Add(constraint);
        }

        internal void OnConstraintRemoved(IConstraint constraint) {
            InnerList.Remove(constraint);
        }
    }

    /// <summary>
    /// Provides support for the collection of constraints.
    /// The methods that change the collection ( <see cref="BaseConstraintCollection.Clear"/>,
    /// <see cref="BaseConstraintCollection.Remove"/> and
    /// <see cref="BaseConstraintCollection.RemoveRange"/>)
    /// are implemented.
    /// </summary>
    public class BaseConstraintCollection : IConstraintCollection {
        BaseGanttModel _model;
        /// <summary>
        /// Maps each constraint to its node in _list, so Contains and removal avoid a linear
        /// search. _list keeps the insertion order used for enumeration and CopyTo. Any change must
        /// update both together.
        /// </summary>
        Dictionary<IConstraint, LinkedListNode<IConstraint>> _cells
            = new Dictionary<IConstraint, LinkedListNode<IConstraint>>();
        LinkedList<IConstraint> _list = new LinkedList<IConstraint>();

        /// <summary>
        /// Constructor. Initializes a new instance of <see cref="BaseConstraintCollection"/>.
        /// </summary>
        /// <param name="model">The model of the collection.</param>
        protected internal BaseConstraintCollection(BaseGanttModel model) {
            _model = model;
        }

        #region Standard collection methods (ICollection)
        /// <summary>
        /// Gets a value indicating whether access to this instance is synchronized (thread-safe).
        /// Always false.
        /// </summary>
        public bool IsSynchronized {
            get { return false; }
        }
        /// <summary>
        /// Returns an object supporting the <see cref="IEnumerator"/> interface.
        /// </summary>
        /// <returns>An enumerator.</returns>
        public IEnumerator GetEnumerator() {
            return _list.GetEnumerator();
        }
        /// <summary>
        /// Copies the collection to an existing one-dimensional
        /// <see cref="System.Array"/>, starting at the specified array index.
        /// </summary>
        /// <param name="array">The one-dimensional array that is the destination.</param>
        /// <param name="index">The index in array where copying begins.</param>
        public void CopyTo(IConstraint[] array, int index) {
            _list.CopyTo(array, index);
        }

        /// <summary>
        /// Get an object that can be used to synchronize
        /// access to the collection.
        /// </summary>
        public object SyncRoot {
            // _list serves as the lock object. No member of this class takes that lock itself.
            get { return _list; }
        }

        /// <summary>
        /// Gets the number of elements contained in the
        /// collection.
        /// </summary>
        public int Count {
            get { return _list.Count; }
        }

        /// <summary>
        /// Gets the model that contains the collection.
        /// </summary>
        public IGanttModel GanttModel {
            get { return _model; }
        }
        #endregion

        #region IConstraintCollection methods
        /// <summary>
        /// Checks if the constraint is in the collection.
        /// </summary>
        /// <param name="constraint">The constraint to check.</param>
        /// <returns>True if the collection contains the constraint, false otherwise.</returns>
        public bool Contains(IConstraint constraint) {
            return _cells.ContainsKey(constraint);
        }
        /// <summary>
        /// Removes all elements from the collection.
        /// </summary>
        public void Clear() {
            // An empty collection raises no events.
            if (Count == 0) {
                return;
            }
            // Make a local copy of constraints and notify model of Delete action.
            IConstraint[] copy = new IConstraint[Count];
            CopyTo(copy, 0);
            ConstraintsChangeEventArgs args
                = new ConstraintsChangeEventArgs(copy, ConstraintsAction.Delete);
            // The event args hold the snapshot, so Changed can still report the removed
            // constraints after both stores are emptied. A listener that sets Cancel leaves the
            // collection untouched.
            OnConstraintCollectionChanging(args);
            if (args.Cancel) {
                return;
            }
            _list.Clear();
            _cells.Clear();
            OnConstraintCollectionChanged(args);
        }
        /// <summary>
        /// Adds a constraint to the collection.
        /// </summary>
        /// <param name="constraint">The constraint to add.</param>
        public void Add(IConstraint constraint) {
            AddRange(new IConstraint[] { constraint });
        }
        /// <summary>
        /// Removes the first occurrence of a constraint from the collection.
        /// </summary>
        /// <param name="constraint">The constraint to remove.</param>
        public void Remove(IConstraint constraint) {
            RemoveConstraints(new IConstraint[] { constraint }, true);
        }
        /// <summary>
        /// Adds range of constraints to the collection.
        /// </summary>
        /// <param name="constraints">An array containing the constraints to add.</param>
        public void AddRange(IConstraint[] constraints) {
            // An empty array raises no events. A null array throws when Length is read.
            if (constraints.Length == 0) {
                return;
            }
            // Notify the model.
            ConstraintsChangeEventArgs args
                = new ConstraintsChangeEventArgs(constraints, ConstraintsAction.Add);
            // Cancellation is checked before anything is added, so a cancelled call changes
            // nothing.
            OnConstraintCollectionChanging(args);
            if (args.Cancel) {
                return;
            }
            // Add the constraints
            for (int i = 0; i < constraints.Length; i++) {
                IConstraint constraint = constraints[i];
                LinkedListNode<IConstraint> node = _list.AddLast(constraint);
                _cells[constraint] = node;
            }
            OnConstraintCollectionChanged(args);
        }
        /// <summary>
        /// Removes a range of constraints from the collection.
        /// </summary>
        /// <param name="constraints">An array containing the constraints to remove.</param>
        public void RemoveRange(IConstraint[] constraints) {
            RemoveConstraints(constraints, true);
        }

        /// <summary>
        /// With notifyBefore false, no Changing event is raised and the removal cannot be
        /// cancelled. Changed is still raised.
        /// </summary>
        internal void RemoveConstraints(IConstraint[] constraints, bool notifyBefore) {
            if (constraints.Length == 0) {
                return;
            }
            ConstraintsChangeEventArgs args
                = new ConstraintsChangeEventArgs(constraints, ConstraintsAction.Delete);
            if (notifyBefore) {
                OnConstraintCollectionChanging(args);
                if (args.Cancel) {
                    return;
                }
            }
            for (int i = 0; i < constraints.Length; i++) {
                IConstraint constraint = constraints[i];
                LinkedListNode<IConstraint> node;
                // Constraints that are not in the collection are skipped. The args still carry the
                // array exactly as it was passed.
                if (_cells.TryGetValue(constraint, out node)) {
                    _list.Remove(node);
                    _cells.Remove(constraint);
                }
            }
            OnConstraintCollectionChanged(args);
        }

        #endregion

        #region Event management
        /// <summary>
        /// A method that is called whenever a model change is about to occur.
        /// Calls <see cref="BaseGanttModel.OnConstraintsChanging"/> on the model.
        /// </summary>
        /// <param name="e">An object that contains event data.</param>
        protected virtual void OnConstraintCollectionChanging(ConstraintsChangeEventArgs e) {
            _model.OnConstraintsChanging(e);
        }
        /// <summary>
        /// A method that is called whenever the collection is changed.
        /// Calls <see cref="BaseGanttModel.OnConstraintsChanged"/> on the model.
        /// </summary>
        /// <param name="e">An object that contains event data.</param>
        protected virtual void OnConstraintCollectionChanged(ConstraintsChangeEventArgs e) {
            _model.OnConstraintsChanged(e);
        }
        #endregion

        #region ICollection<IConstraint> Members

        bool ICollection<IConstraint>.IsReadOnly {
            get { return false; }
        }

        /// <summary>
        /// Membership is checked before removing, because Remove returns no result.
        /// </summary>
        bool ICollection<IConstraint>.Remove(IConstraint item) {
            bool contains = Contains(item);
            Remove(item);
            return contains;
        }

        #endregion

        #region IEnumerable<IConstraint> Members

        /// <summary>
        /// Enumerating _list while the collection is changed throws InvalidOperationException. This
        /// is the LinkedList enumerator behaviour, and the non-generic GetEnumerator shares it.
        /// </summary>
        IEnumerator<IConstraint> IEnumerable<IConstraint>.GetEnumerator() {
            foreach (IConstraint constraint in _list) {
                yield return constraint;
            }
        }

        #endregion
    }
}
