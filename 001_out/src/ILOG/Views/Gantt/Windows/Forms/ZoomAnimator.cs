using System;

namespace ILOG.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// Changes the visible time interval of a time control, going through
    /// <see cref="TimeControl.ZoomAnimationSteps"/> intermediate intervals that are
    /// painted one after the other.
    /// </summary>
    internal class ZoomAnimator
    {
        private TimeControl _control;

        internal ZoomAnimator(TimeControl control)
        {
            _control = control;
        }

        internal void SetTimeInterval(DateTime startTime, DateTime endTime)
        {
            int steps = _control.ZoomAnimationSteps;
            float width = _control.TimeRectangle.Width;
            if (steps > 1)
            {
                DateTime fromStart = _control.FirstVisibleTime;
                DateTime fromEnd = _control.LastVisibleTime;
                ITimeLine timeLine = _control.TimeLine;
                bool adjusting = timeLine.Adjusting;
                // while the time line is adjusting, the control paints each change at once
                timeLine.Adjusting = true;
                try
                {
                    for (int i = 1; i < steps; i++)
                    {
                        double f = (double)i / steps;
                        _control.SetTimeInterval(Interpolate(fromStart, startTime, f), Interpolate(fromEnd, endTime, f), width);
                    }
                }
                finally
                {
                    timeLine.Adjusting = adjusting;
                }
            }
            _control.SetTimeInterval(startTime, endTime, width);
        }

        private static DateTime Interpolate(DateTime from, DateTime to, double f)
        {
            return new DateTime(from.Ticks + (long)((to.Ticks - from.Ticks) * f));
        }
    }
}
