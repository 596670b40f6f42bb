using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ILOG.Views.Gantt.Data {
    internal class BaseReadOnlyReservationCollection : ReadOnlyCollectionBase, IFormattable {
        protected internal BaseReadOnlyReservationCollection(){}

        public override string ToString() {
            return ToString(null, null);
        }

        public string ToString(string format) {
            return ToString(format, null);
        }

        public string ToString(IFormatProvider formatProvider) {
            return ToString(null, formatProvider);
        }

        public string ToString(string format, IFormatProvider formatProvider) {
            bool useId = (format != null) && (format.IndexOfAny(new char[] { 'i', 'I' }) != -1);
            bool showResources = (format == null) || (format.IndexOfAny(new char[] { 'a', 'A' }) == -1);
            bool showUnits = (format == null) || (format.IndexOfAny(new char[] { 'c', 'C' }) == -1);
            StringBuilder sb = new StringBuilder();
            bool first = true;
            foreach (IReservation reservation in this) {
                if (!first) {
                    sb.Append(",");
                }
                else {
                    first = false;
                }
                sb.Append(showResources ? (useId ? reservation.Resource.ID 
                        : reservation.Resource.ToString()) :  (useId ? reservation.Activity.ID :
                        reservation.Activity.ToString()));
                if (showUnits && (reservation.Units != 1.0f)) {
                    sb.AppendFormat("({0:p0})", reservation.Units);
                }
            }
            return sb.ToString();
        }

        internal void OnReservationAdded(IReservation reservation) {
            InnerList.Add(reservation);
        }

        internal void OnReservationRemoved(IReservation reservation) {
            InnerList.Remove(reservation);
        }
    }

    /// <summary>
    /// Provides support for the collection of reservations.
    /// The methods that change the collection ( <see cref="BaseReservationCollection.Clear"/>,
    /// <see cref="BaseReservationCollection.Remove"/> and
    /// <see cref="BaseReservationCollection.RemoveRange"/>)
    /// are implemented.
    /// </summary>
    public class BaseReservationCollection : IReservationCollection {
        BaseGanttModel _model;
        Dictionary<IReservation, LinkedListNode<IReservation>> _cells
            = new Dictionary<IReservation, LinkedListNode<IReservation>>();
        LinkedList<IReservation> _list = new LinkedList<IReservation>();

        /// <summary>
        /// Constructor. Initializes a new instance of <see cref="BaseReservationCollection"/>.
        /// </summary>
        /// <param name="model">The model of the collection.</param>
        protected internal BaseReservationCollection(BaseGanttModel model) {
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
        public void CopyTo(IReservation[] array, int index) {
            _list.CopyTo(array, index);
        }

        /// <summary>
        /// Get an object that can be used to synchronize
        /// access to the collection.
        /// </summary>
        public object SyncRoot {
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

        #region IReservationCollection methods
        /// <summary>
        /// Checks if the reservation is in the collection.
        /// </summary>
        /// <param name="reservation">The reservation to check.</param>
        /// <returns>True if the collection contains the reservation, false otherwise.</returns>
        public bool Contains(IReservation reservation) {
            return _cells.ContainsKey(reservation);
        }
        /// <summary>
        /// Removes all elements from the collection.
        /// </summary>
        public void Clear() {
            if (Count == 0) {
                return;
            }
            // Make a local copy of reservations and notify model of Delete action.
            IReservation[] copy = new IReservation[Count];
            CopyTo(copy, 0);
            ReservationsChangeEventArgs args = 
                new ReservationsChangeEventArgs(copy, ReservationsAction.Delete);
            OnReservationCollectionChanging(args);
            if (args.Cancel) {
                return;
            }
            _list.Clear();
            _cells.Clear();
            OnReservationCollectionChanged(args);
        }
        /// <summary>
        /// Adds a reservation to the collection.
        /// </summary>
        /// <param name="reservation">The reservation to add.</param>
        public void Add(IReservation reservation) {
            AddRange(new IReservation[] { reservation });
        }
        /// <summary>
        /// Removes the first occurrence of an reservation from the collection.
        /// </summary>
        /// <param name="reservation">The reservation to remove.</param>
        public void Remove(IReservation reservation) {
            RemoveReservations(new IReservation[] { reservation }, true);
        }
        /// <summary>
        /// Adds range of reservations to the collection.
        /// </summary>
        /// <param name="reservations">An array containing the reservations to add.</param>
        public void AddRange(IReservation[] reservations) {
            if (reservations.Length == 0) {
                return;
            }
            ReservationsChangeEventArgs args =
                new ReservationsChangeEventArgs(reservations, ReservationsAction.Add);
            OnReservationCollectionChanging(args);
            if (args.Cancel) {
                return;
            }
            for (int i = 0; i < reservations.Length; i++) {
                IReservation reservation = reservations[i];
                LinkedListNode<IReservation> node = _list.AddLast(reservation);
                _cells[reservation] = node;
            }
            OnReservationCollectionChanged(args);
        }
        /// <summary>
        /// Removes a range of reservations from the collection.
        /// </summary>
        /// <param name="reservations">An array containing the reservations to remove.</param>
        public void RemoveRange(IReservation[] reservations) {
            RemoveReservations(reservations, true);
        }

        internal void RemoveReservations(IReservation[] reservations, bool notifyBefore) {
            if (reservations.Length == 0) {
                return;
            }
            ReservationsChangeEventArgs args =
                new ReservationsChangeEventArgs(reservations, ReservationsAction.Delete);
            if (notifyBefore) {
                OnReservationCollectionChanging(args);
                if (args.Cancel) {
                    return;
                }
            }
            for (int i = 0; i < reservations.Length; i++) {
                IReservation reservation = reservations[i];
                LinkedListNode<IReservation> node;
                if (_cells.TryGetValue(reservation, out node)) {
                    _list.Remove(node);
                    _cells.Remove(reservation);
                }
            }
            OnReservationCollectionChanged(args);
        }
        #endregion

        #region Event management
        /// <summary>
        /// A method that is called whenever a model change is about to occur.
        /// Calls <see cref="BaseGanttModel.OnReservationsChanging"/> on the model.
        /// </summary>
        /// <param name="e">An object that contains event data.</param>
        protected virtual void OnReservationCollectionChanging(ReservationsChangeEventArgs e) {
            _model.OnReservationsChanging(e);
        }
        /// <summary>
        /// A method that is called whenever the collection is changed.
        /// Calls <see cref="BaseGanttModel.OnReservationsChanged"/> on the model.
        /// </summary>
        /// <param name="e">An object that contains event data.</param>
        protected virtual void OnReservationCollectionChanged(ReservationsChangeEventArgs e) {
            _model.OnReservationsChanged(e);
        }
        #endregion

        #region ICollection<IReservation> Members

        bool ICollection<IReservation>.IsReadOnly {
            get { return false; }
        }

        bool ICollection<IReservation>.Remove(IReservation item) {
            bool contains = Contains(item);
            Remove(item);
            return contains;
        }

        #endregion

        #region IEnumerable<IReservation> Members

        IEnumerator<IReservation> IEnumerable<IReservation>.GetEnumerator() {
            foreach (IReservation reservation in _list) {
                yield return reservation;
            }
        }

        #endregion
    }
}
