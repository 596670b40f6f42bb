using System;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// Represents the event arguments of the
    /// <see cref="IReservations.Changing"/>
    /// and <see cref="IReservations.Changed"/> events.
    /// </summary>
    /// <seealso cref="IReservations.Changing"/>
    /// <seealso cref="IReservations.Changed"/>
    public class ReservationsChangeEventArgs : EventArgs
    {
        private IReservation[] _reservations;
        private ReservationsAction _action;
        private string _property;
        private object _value;
        private object _oldValue;
        private bool _cancel;
        private bool _synthetic;

        /// <summary>
        /// Initializes an instance of the
        /// <see cref="ReservationsChangeEventArgs"/> class,
        /// with all properties corresponding to the end of a reset.
        /// </summary>
        public ReservationsChangeEventArgs() {
            // The reservations, property name and values all stay null here.
            _action = ReservationsAction.Reset;
        }

        /// <summary>
        /// Initializes an instance of the
        /// <see cref="ReservationsChangeEventArgs"/> class, with
        /// the specified reservation and action.
        /// </summary>
        /// <param name="reservation">The reservation involved.</param>
        /// <param name="action">The action on the reservations.</param>
        public ReservationsChangeEventArgs(IReservation reservation,
                                           ReservationsAction action) {
            // A null reservation still yields a one-element array, so Reservations is non-null
            // with Length 1 while Reservation returns null.
            _reservations = new IReservation[] {reservation};
            _action       = action;
            _property     = null;
            _value        = null;
        }

        /// <summary>
        /// Initializes an instance of the
        /// <see cref="ReservationsChangeEventArgs"/> class, with
        /// the specified reservation, and the name, the value and
        /// the previous value of the reservation's property that changed.
        /// </summary>
        /// <param name="reservation">The reservation involved.</param>
        /// <param name="propertyName">The name of the changed property.
        /// </param>
        /// <param name="value">The new value of the changed property.
        /// </param>
        /// <param name="oldValue">The old value of the changed property.
        /// </param>
        public ReservationsChangeEventArgs(IReservation reservation,
                                           string propertyName,
                                           object value,
                                           object oldValue) {
            _reservations = new IReservation[] {reservation};
            _action       = ReservationsAction.PropertyChange;
            _property     = propertyName;
            _value        = value;
            // This is the only constructor that sets the old value; the others leave OldValue
            // null.
            _oldValue     = oldValue;
        }

        /// <summary>
        /// Initializes an instance of the
        /// <see cref="ReservationsChangeEventArgs"/> class, with
        /// a list of reservations and an action.
        /// </summary>
        /// <param name="reservations">The reservations involved.</param>
        /// <param name="action">The action on the reservations.</param>
        public ReservationsChangeEventArgs(IReservation[] reservations,
                                           ReservationsAction action) {
            // The array is stored as given, not copied, so later edits by the caller show through
            // Reservations. A null or empty array is accepted, and Reservation then returns null.
            _reservations = reservations;
            _action       = action;
            _property     = null;
            _value        = null;
        }

        /// <summary>
        /// Gets the first reservation involved in the event.
        /// Returns null if the list is null or empty.
        /// </summary>
        ///
        /// <seealso cref="Reservations"/>
        public IReservation Reservation {
            get {
                // Null comes from the parameterless constructor, and an empty array can come from
                // the array constructor; both return null instead of throwing.
                if (_reservations == null || _reservations.Length == 0) {
                    return null;
                }
                return _reservations[0];
            }
        }

        /// <summary>
        /// Gets the reservations involved in the event.
        /// </summary>
        ///
        /// <seealso cref="Reservation"/>
        public IReservation[] Reservations {
            // This is the stored array itself, so a handler that changes an element changes it for
            // every later handler sharing this instance.
            get { return _reservations; }
        }

        /// <summary>
        /// Gets the action on the reservation.
        /// </summary>
        public ReservationsAction Action {
            get { return _action; }
        }

        /// <summary>
        /// Gets the name of the reservation's property that changed.
        /// </summary>
        public string Property {
            get { return _property; }
        }

        /// <summary>
        /// Gets or sets the value of the reservation's property that changed.
        /// </summary>
        public object Value {
            get { return _value; }
            // Value is the only changed-property member with a setter, so handlers sharing this
            // instance can replace it.
            set { _value = value; }
        }

        /// <summary>
        /// Gets the previous value of the reservation's property that changed.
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
            // No constructor sets this, so it stays false until a handler sets it.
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
