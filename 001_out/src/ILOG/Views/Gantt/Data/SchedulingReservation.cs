using System;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// 
    /// A reservation of a <see cref="SchedulingResource"/> by a
    /// <see cref="SchedulingActivity"/> of a <see cref="ProjectSchedulingModel"/>.
    /// </summary>
    public class SchedulingReservation : BaseReservation
    {
        /// <summary>
        /// Creates a reservation of a resource by an activity.
        /// </summary>
        /// <param name="model">the model of the reservation</param>
        /// <param name="activity">the activity</param>
        /// <param name="resource">the reserved resource</param>
        public SchedulingReservation(ProjectSchedulingModel model, IActivity activity, IResource resource)
            : base(model, activity, resource)
        {
        }

        /// <summary>
        /// Gets the model of the reservation.
        /// </summary>
        [GanttProperty(false)]
        public new ProjectSchedulingModel GanttModel
        {
            get { return (ProjectSchedulingModel)base.GanttModel; }
        }
    }
}
