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
    }
}
