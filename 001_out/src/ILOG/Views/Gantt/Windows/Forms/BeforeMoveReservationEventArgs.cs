namespace ILOG.Views.Gantt.Windows.Forms
{
    using System.ComponentModel;
    using ILOG.Views.Gantt.Data;

    /// <summary>
    /// Provides data for the <see cref="ScheduleSheet.BeforeMoveReservation"/> event: a
    /// reservation is about to be moved or copied to another resource with the mouse.
    /// </summary>
    public class BeforeMoveReservationEventArgs : CancelEventArgs
    {
        private IReservation _reservation;
        private IResource _resource;
        private bool _copy;

        /// <summary>
        /// Initializes the arguments of the move of a reservation.
        /// </summary>
        public BeforeMoveReservationEventArgs(IReservation reservation, IResource resource, bool copy)
        {
            _reservation = reservation;
            _resource = resource;
            _copy = copy;
        }

        /// <summary>
        /// Gets the moved reservation.
        /// </summary>
        public IReservation Reservation
        {
            get { return _reservation; }
        }

        /// <summary>
        /// Gets the resource the reservation goes to.
        /// </summary>
        public IResource Resource
        {
            get { return _resource; }
        }

        /// <summary>
        /// Gets whether the reservation is copied rather than moved.
        /// </summary>
        public bool Copy
        {
            get { return _copy; }
        }
    }
}
