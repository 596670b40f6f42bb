using System;
using System.ComponentModel;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// 
    /// A resource of a <see cref="ProjectSchedulingModel"/>. Resource leveling
    /// delays the activities that use more work resources than their
    /// <see cref="BaseResource.MaxUnits"/>.
    /// </summary>
    public class SchedulingResource : BaseResource
    {
        /// <summary>
        /// Creates a resource for the given model. Its calendar is based on
        /// the calendar of the model.
        /// </summary>
        /// <param name="model">the model of the resource</param>
        public SchedulingResource(ProjectSchedulingModel model)
            : base(model)
        {
            _calendar = new WorkCalendar(null, model.Calendar);
        }

        /// <summary>
        /// Gets the model of the resource.
        /// </summary>
        [GanttProperty(false)]
        public new ProjectSchedulingModel GanttModel
        {
            get { return (ProjectSchedulingModel)base.GanttModel; }
        }

        /// <summary>
        /// Gets the calendar of the resource, based on one of the
        /// <see cref="ProjectSchedulingModel.BaseCalendars"/>.
        /// </summary>
        [GanttProperty(false)]
        public WorkCalendar Calendar
        {
            get { return _calendar; }
        }

        /// <summary>
        /// Gets or sets the type of the resource: only work resources are leveled.
        /// </summary>
        [DefaultValue(ResourceType.Work)]
        public ResourceType Type
        {
            get { return _type; }
            set { Change("Type", ref _type, value); }
        }

        // Attributes
        private WorkCalendar _calendar;
        private ResourceType _type = ResourceType.Work;
    }
}
