using System;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// The context in which the formulas of reservation bars are evaluated:
    /// the properties of the reservation, and else those of its activity.
    /// </summary>
    internal class ReservationEvaluationContext : GanttEvaluationContext
    {
        private ActivityEvaluationContext _activityContext = new ActivityEvaluationContext(null);

        /// <summary>
        /// Creates a context for the specified reservation.
        /// </summary>
        public ReservationEvaluationContext(IReservation reservation) : base(reservation)
        {
        }

        private ActivityEvaluationContext ActivityContext
        {
            get
            {
                IReservation reservation = Object as IReservation;
                _activityContext.Object = reservation != null ? reservation.Activity : null;
                return _activityContext.Object != null ? _activityContext : null;
            }
        }

        public override bool GetPropertyValue(string property, out object value)
        {
            if (base.GetPropertyValue(property, out value))
            {
                return true;
            }
            ActivityEvaluationContext context = ActivityContext;
            return context != null && context.GetPropertyValue(property, out value);
        }

        public override bool GetFunctionValue(string function, object[] args, out object value)
        {
            ActivityEvaluationContext context = ActivityContext;
            if (context != null && context.GetFunctionValue(function, args, out value))
            {
                return true;
            }
            return base.GetFunctionValue(function, args, out value);
        }
    }
}
