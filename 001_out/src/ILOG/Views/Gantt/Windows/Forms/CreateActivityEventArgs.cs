namespace ILOG.Views.Gantt.Windows.Forms
{
    using System;
    using ILOG.Views.Gantt.Data;

    /// <summary>
    /// Provides data for the <see cref="CalendarView.CreateActivity"/> event: the user
    /// drew the time interval of a new activity with the mouse.
    /// </summary>
    public class CreateActivityEventArgs : EventArgs
    {
        private IGanttModel _ganttModel;
        private DateTimeInterval _interval;
        private IResource _resource;

        /// <summary>
        /// Initializes the arguments of the creation of an activity.
        /// </summary>
        public CreateActivityEventArgs(IGanttModel ganttModel, DateTimeInterval interval, IResource resource)
        {
            _ganttModel = ganttModel;
            _interval = interval;
            _resource = resource;
        }

        /// <summary>
        /// Gets the model in which the activity is created.
        /// </summary>
        public IGanttModel GanttModel
        {
            get { return _ganttModel; }
        }

        /// <summary>
        /// Gets the time interval of the new activity.
        /// </summary>
        public DateTimeInterval Interval
        {
            get { return _interval; }
        }

        /// <summary>
        /// Gets the resource the new activity is reserved on, or null.
        /// </summary>
        public IResource Resource
        {
            get { return _resource; }
        }

        /// <summary>
        /// Creates the activity in the model, over the interval, with a reservation of the
        /// resource when there is one.
        /// </summary>
        public void DefaultCreateActivity()
        {
            if (_ganttModel == null)
            {
                return;
            }
            IActivity activity = _ganttModel.NewActivity();
            activity.TimeInterval = _interval;
            _ganttModel.Activities.Add(activity);
            if (_resource != null)
            {
                _ganttModel.Reservations.Add(_ganttModel.NewReservation(activity, _resource));
            }
        }
    }
}
