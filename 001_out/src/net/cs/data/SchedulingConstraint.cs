using System;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// A constraint between two activities of a project scheduling model,
    /// with a lag between the end points it links.
    /// </summary>
    public class SchedulingConstraint
    {
        private double _lag;

        /// <summary>
        /// Gets or sets the lag of the constraint, in minutes.
        /// A negative lag is a lead.
        /// </summary>
        public double Lag {
            get { return _lag; }
            set { _lag = value; }
        }

        /// <summary>
        /// Returns the date that lies the lag of this constraint after
        /// the specified date.
        /// </summary>
        public DateTime AddLag(DateTime time) {
            return time.AddMinutes(_lag);
        }

        /// <summary>
        /// Returns the length of the lag, without its sign, in minutes.
        /// </summary>
        public string LagToString() {
            return Math.Abs(_lag).ToString("0.##", System.Globalization.CultureInfo.CurrentCulture) + " min";
        }
    }
}
