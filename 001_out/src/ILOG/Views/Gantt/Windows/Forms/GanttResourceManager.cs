using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace ILOG.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// Gives the localizable strings of the Gantt controls, from the
    /// ILOG.Views.Gantt.Windows.Forms.Resources resources of the library.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class GanttResourceManager
    {
        public static readonly string ShortHourNotationFormat = "shortHourNotationFormat";
        public static readonly string HourNotationFormat = "hourNotationFormat";
        public static readonly string HourMinuteNotationFormat = "hourMinuteNotationFormat";
        public static readonly string HourMinuteSecondNotationFormat = "hourMinuteSecondNotationFormat";
        public static readonly string ShortDayMonthNotationFormat = "shortDayMonthNotationFormat";
        public static readonly string MediumDayMonthNotationFormat = "mediumDayMonthNotationFormat";
        public static readonly string LongDayMonthNotationFormat = "longDayMonthNotationFormat";
        public static readonly string FullDayMonthNotationFormat = "fullDayMonthNotationFormat";
        public static readonly string ActivityNameColumnHeader = "activityNameColumnHeader";
        public static readonly string ActivityNameColumnSize = "activityNameColumnSize";
        public static readonly string DurationColumnHeader = "durationColumnHeader";
        public static readonly string DurationColumnSize = "durationColumnSize";
        public static readonly string StartTimeColumnHeader = "startTimeColumnHeader";
        public static readonly string StartTimeColumnSize = "startTimeColumnSize";
        public static readonly string EndTimeColumnHeader = "endTimeColumnHeader";
        public static readonly string EndTimeColumnSize = "endTimeColumnSize";
        public static readonly string ResourcesColumnHeader = "resourcesColumnHeader";
        public static readonly string ResourcesColumnSize = "resourcesColumnSize";
        public static readonly string ResourceNameColumnHeader = "resourceNameColumnHeader";
        public static readonly string ResourceNameColumnSize = "resourceNameColumnSize";
        public static readonly string ReservationActivityColumnHeader = "reservationActivityColumnHeader";
        public static readonly string ReservationResourceColumnHeader = "reservationResourceColumnHeader";
        public static readonly string ReservationUnitsColumnHeader = "reservationUnitsColumnHeader";
        public static readonly string ActivityCalendarToolTip = "activityCalendarToolTip";
        public static readonly string ActivityCompletedToolTip = "activityCompletedToolTip";
        public static readonly string ActivityConstraintToolTip = "activityConstraintToolTip";
        public static readonly string ActivityNotAffectedIconToolTip = "activityNotAffectedIconToolTip";
        public static readonly string ActivityViolatedConstraintIconToolTip = "activityViolatedConstraintIconToolTip";
        public static readonly string ResourceInfoIconToolTip = "resourceInfoIconToolTip";
        public static readonly string ResourceNotAffectedIconToolTip = "resourceNotAffectedIconToolTip";

        private static readonly ResourceManager _resources = new ResourceManager(
            "ILOG.Views.Gantt.Windows.Forms.Resources", typeof(GanttResourceManager).Assembly);

        private GanttResourceManager()
        {
        }

        public static string GetString(string name)
        {
            return GetString(null, name);
        }

        public static string GetString(CultureInfo culture, string name)
        {
            return _resources.GetString(name, culture);
        }

        public static int GetInt(string name)
        {
            return int.Parse(GetString(name), CultureInfo.InvariantCulture);
        }
    }
}
