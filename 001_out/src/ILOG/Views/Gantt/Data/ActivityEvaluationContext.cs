using System;
using System.Collections;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// The context in which the formulas of activity bars are evaluated.
    /// </summary>
    /// <remarks>
    /// Besides the properties of the activity, a formula can use
    /// <c>Normal</c> (an activity that is neither a summary nor a milestone)
    /// and <c>Resource(i)</c> (the resource of the i-th reservation of the
    /// activity).
    /// </remarks>
    internal class ActivityEvaluationContext : GanttEvaluationContext
    {
        /// <summary>
        /// Creates a context for the specified activity.
        /// </summary>
        public ActivityEvaluationContext(IActivity activity) : base(activity)
        {
        }

        public override bool GetPropertyValue(string property, out object value)
        {
            IActivity activity = Object as IActivity;
            if (activity != null && property == "Normal")
            {
                value = !activity.IsSummary && !activity.Milestone;
                return true;
            }
            return base.GetPropertyValue(property, out value);
        }

        public override bool GetFunctionValue(string function, object[] args, out object value)
        {
            IActivity activity = Object as IActivity;
            if (activity != null && function == "Resource" && args.Length == 1)
            {
                int index = Convert.ToInt32(args[0]);
                foreach (IReservation reservation in activity.Reservations)
                {
                    if (index-- == 0)
                    {
                        value = reservation.Resource;
                        return true;
                    }
                }
                value = null;
                return true;
            }
            return base.GetFunctionValue(function, args, out value);
        }
    }
}
