namespace ILOG.Views.Gantt
{
    using System;
    using System.ComponentModel;
    using ILOG.Views.Gantt.Data;

    /// <summary>
    /// A time range that follows the time span of the reservations of a Gantt model: the
    /// union of the intervals of the activities reserved on a resource. Without model or
    /// reservations, it keeps its last interval.
    /// </summary>
    public class ReservationsTimeRange : TimeRange
    {
        private IGanttModel _ganttModel;

        /// <summary>
        /// Creates a time range with no model.
        /// </summary>
        public ReservationsTimeRange()
            : this(null)
        {
        }

        /// <summary>
        /// Creates a time range that follows the reservations of a model.
        /// </summary>
        public ReservationsTimeRange(IGanttModel ganttModel)
        {
            GanttModel = ganttModel;
        }

        /// <summary>
        /// Gets or sets the model whose reservations the range follows.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGanttModel GanttModel
        {
            get { return _ganttModel; }
            set
            {
                if (value == _ganttModel)
                {
                    return;
                }
                if (_ganttModel != null)
                {
                    _ganttModel.ActivitiesChanged -= new ActivitiesChangeEventHandler(ActivitiesChanged);
                    _ganttModel.ReservationsChanged -= new ReservationsChangeEventHandler(ReservationsChanged);
                }
                _ganttModel = value;
                if (_ganttModel != null)
                {
                    _ganttModel.ActivitiesChanged += new ActivitiesChangeEventHandler(ActivitiesChanged);
                    _ganttModel.ReservationsChanged += new ReservationsChangeEventHandler(ReservationsChanged);
                }
                UpdateTimeInterval();
            }
        }

        private void ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
        {
            if (e.Action != ActivitiesAction.PropertyChange || e.TimeEvent)
            {
                UpdateTimeInterval();
            }
        }

        private void ReservationsChanged(object sender, ReservationsChangeEventArgs e)
        {
            UpdateTimeInterval();
        }

        private void UpdateTimeInterval()
        {
            if (_ganttModel != null)
            {
                DateTimeInterval interval = GanttModelUtil.MergeReservationIntervals(_ganttModel.Reservations);
                if (!interval.IsEmpty)
                {
                    TimeInterval = interval;
                }
            }
        }
    }
}
