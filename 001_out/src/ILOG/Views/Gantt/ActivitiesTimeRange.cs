namespace ILOG.Views.Gantt
{
    using System;
    using System.ComponentModel;
    using ILOG.Views.Gantt.Data;

    /// <summary>
    /// A time range that follows the time span of the activities of a Gantt model: from
    /// the earliest start to the latest end. Without model or activities, it keeps its
    /// last interval.
    /// </summary>
    public class ActivitiesTimeRange : TimeRange
    {
        private IGanttModel _ganttModel;

        /// <summary>
        /// Creates a time range with no model.
        /// </summary>
        public ActivitiesTimeRange()
            : this(null)
        {
        }

        /// <summary>
        /// Creates a time range that follows the activities of a model.
        /// </summary>
        public ActivitiesTimeRange(IGanttModel ganttModel)
        {
            GanttModel = ganttModel;
        }

        /// <summary>
        /// Gets or sets the model whose activities the range follows.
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
                }
                _ganttModel = value;
                if (_ganttModel != null)
                {
                    _ganttModel.ActivitiesChanged += new ActivitiesChangeEventHandler(ActivitiesChanged);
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

        private void UpdateTimeInterval()
        {
            if (_ganttModel != null && _ganttModel.Activities.Count != 0)
            {
                TimeInterval = GanttModelUtil.ComputeActivityCollectionInterval(_ganttModel.Activities);
            }
        }
    }
}
