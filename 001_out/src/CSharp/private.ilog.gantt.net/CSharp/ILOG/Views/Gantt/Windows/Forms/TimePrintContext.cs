using System;

namespace ILOG.Views.Gantt.Windows.Forms.Printing
{
    /// <summary>
    /// This class computes all parameters of the time axis that are going to be printed.
    /// </summary>
    /// <remarks>
    /// <para>
    ///   It is built around a GanttDateTimeInterval representing the first date and the
    ///   last date and a width in pixel.
    /// </para>
    /// </remarks>
    public class TimePrintContext
    {
        internal DateTimeInterval _interval;


        ITimeLine _timeLine;

        /// <summary>
        ///    Constructs a GanttTimePrintContext.
        /// </summary>
        /// <param name="interval">Interval between first date to print and last date to print.</param>
        /// <param name="width">Width of the context in pixel.</param>
        public TimePrintContext(DateTimeInterval interval, float width)
        {
            _interval = interval;
            _timeLine = new LinearTimeLine();
            _timeLine.SetTimeInterval(_interval.Start, _interval.End, width);
        }

        /// <summary>
        /// Returns the time line associated with this print context.
        /// </summary>
        public ITimeLine TimeLine
        {
            get
            {
                return _timeLine;
            }
        }

        /// <summary>
        /// Returns the first date.
        /// </summary>
        public System.DateTime StartTime
        {
            get
            {
                return _interval.Start;
            }
        }

        /// <summary>
        /// Returns the last date.
        /// </summary>
        public System.DateTime EndTime
        {
            get
            {
                return _interval.End;
            }
        }
    }
}
