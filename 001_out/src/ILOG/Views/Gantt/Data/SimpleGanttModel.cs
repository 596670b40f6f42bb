using System;
using System.ComponentModel;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// 
    /// A ready to use <see cref="BaseGanttModel"/>, whose factories create
    /// <see cref="BaseActivity"/>, <see cref="BaseResource"/>,
    /// <see cref="BaseConstraint"/> and <see cref="BaseReservation"/> objects.
    /// </summary>
    [Description("A Gantt data model of activities, resources, constraints and reservations.")]
    public class SimpleGanttModel : BaseGanttModel
    {
        /// <summary>
        /// Constructs an empty Gantt model.
        /// </summary>
        public SimpleGanttModel()
        {
        }

        /// <summary>
        /// Creates a new <see cref="BaseActivity"/> for this model.
        /// </summary>
        public override IActivity NewActivity()
        {
            return new BaseActivity(this);
        }

        /// <summary>
        /// Creates a new <see cref="BaseResource"/> for this model.
        /// </summary>
        public override IResource NewResource()
        {
            return new BaseResource(this);
        }

        /// <summary>
        /// Creates a new <see cref="BaseConstraint"/> for this model.
        /// </summary>
        public override IConstraint NewConstraint(IActivity fromActivity, IActivity toActivity, ConstraintType type)
        {
            return new BaseConstraint(this, fromActivity, toActivity, type);
        }

        /// <summary>
        /// Creates a new <see cref="BaseReservation"/> for this model.
        /// </summary>
        public override IReservation NewReservation(IActivity activity, IResource resource)
        {
            return new BaseReservation(this, activity, resource);
        }
    }
}
