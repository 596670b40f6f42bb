using System;
using System.Globalization;
using System.Text;
using ILOG.Views.Internal;

namespace ILOG.Views.Util {

    /// <summary>
    /// A format provider for dates that adds the units of a time scale to the custom
    /// date and time format strings.
    /// </summary>
    /// <remarks>
    /// <para>
    /// <c>W</c> is the week of the year, <c>Q</c> the quarter and <c>Y</c> the half-year:
    /// one letter gives the number, two letters the short title (W5, Q1, H1) and three
    /// letters the long title (Week 5, Quarter 1, Half-year 1).
    /// <c>T</c> is the half-day (the first letter of the AM/PM designator; <c>TT</c> or more:
    /// all of it) and <c>l</c> the milliseconds, with as many digits as letters.
    /// </para>
    /// <para>
    /// The other characters keep their meaning in the custom format strings of
    /// <see cref="DateTimeFormatInfo"/>, which formats the date with the culture of this object.
    /// </para>
    /// </remarks>
    public class ExtendedDateTimeFormatInfo : IFormatProvider, ICustomFormatter {
        private const string Specifiers = "WQYTl";
        private static readonly ExtendedDateTimeFormatInfo CurrentInfo = new ExtendedDateTimeFormatInfo();

        private CultureInfo _culture;

        /// <summary>
        /// Creates a format provider for the current culture.
        /// </summary>
        public ExtendedDateTimeFormatInfo() : this(null) {
        }

        /// <summary>
        /// Creates a format provider for a culture.
        /// </summary>
        public ExtendedDateTimeFormatInfo(CultureInfo culture) {
            _culture = culture;
        }

        /// <summary>
        /// Returns the format provider to use for a provider: the provider itself if it is an
        /// <c>ExtendedDateTimeFormatInfo</c>, else one for its culture (or for the current culture).
        /// </summary>
        public static ExtendedDateTimeFormatInfo GetInstance(IFormatProvider provider) {
            ExtendedDateTimeFormatInfo info = provider as ExtendedDateTimeFormatInfo;
            if (info != null) {
                return info;
            }
            CultureInfo culture = provider as CultureInfo;
            return culture == null ? CurrentInfo : new ExtendedDateTimeFormatInfo(culture);
        }

        /// <summary>
        /// Gets the culture that formats the dates (the current culture when none was given).
        /// </summary>
        public CultureInfo Culture {
            get {
                return _culture != null ? _culture : CultureInfo.CurrentCulture;
            }
        }

        /// <see cref="IFormatProvider.GetFormat"/>
        public virtual object GetFormat(Type formatType) {
            if (formatType == typeof(ICustomFormatter)) {
                return this;
            }
            return Culture.GetFormat(formatType);
        }

        /// <see cref="ICustomFormatter.Format"/>
        public virtual string Format(string format, object arg, IFormatProvider provider) {
            CultureInfo culture = Culture;
            if (arg is DateTime) {
                DateTime time = (DateTime)arg;
                if (format == null || format.Length == 0) {
                    return time.ToString(culture);
                }
                format = PreFormatDate(format, time, culture);
                return time.ToString(ReplaceSpecifiers(format, time, culture), culture);
            }
            IFormattable formattable = arg as IFormattable;
            if (formattable != null) {
                return formattable.ToString(format, culture);
            }
            return arg == null ? String.Empty : arg.ToString();
        }

        /// <summary>
        /// Returns the format string used for a date; subclasses can replace their own
        /// specifiers there. By default, the format is returned as it is.
        /// </summary>
        protected virtual string PreFormatDate(string format, DateTime time, CultureInfo culture) {
            return format;
        }

        private static string ReplaceSpecifiers(string format, DateTime time, CultureInfo culture) {
            StringBuilder result = new StringBuilder(format.Length + 16);
            int i = 0;
            while (i < format.Length) {
                char c = format[i];
                if (c == '\\') {
                    int n = Math.Min(2, format.Length - i);
                    result.Append(format, i, n);
                    i += n;
                } else if (c == '\'' || c == '"') {
                    int j = i + 1;
                    while (j < format.Length && format[j] != c) {
                        j += format[j] == '\\' ? 2 : 1;
                    }
                    j = Math.Min(j + 1, format.Length);
                    result.Append(format, i, j - i);
                    i = j;
                } else if (c == '%' && i + 1 < format.Length && Specifiers.IndexOf(format[i + 1]) >= 0) {
                    i++;
                } else if (Specifiers.IndexOf(c) >= 0) {
                    int count = 1;
                    while (i + count < format.Length && format[i + count] == c) {
                        count++;
                    }
                    foreach (char t in FormatSpecifier(c, count, time, culture)) {
                        result.Append('\\').Append(t);
                    }
                    i += count;
                } else {
                    result.Append(c);
                    i++;
                }
            }
            return result.ToString();
        }

        private static string FormatSpecifier(char c, int count, DateTime time, CultureInfo culture) {
            DateTimeFormatInfo info = culture.DateTimeFormat;
            switch (c) {
            case 'W':
                return FormatNumber(ViewsResourceManager.WeekShortTitle, ViewsResourceManager.WeekLongTitle, count, culture,
                                    info.Calendar.GetWeekOfYear(time, info.CalendarWeekRule, info.FirstDayOfWeek));
            case 'Q':
                return FormatNumber(ViewsResourceManager.QuarterShortTitle, ViewsResourceManager.QuarterLongTitle, count, culture,
                                    (time.Month - 1) / 3 + 1);
            case 'Y':
                return FormatNumber(ViewsResourceManager.HalfYearShortTitle, ViewsResourceManager.HalfYearLongTitle, count, culture,
                                    (time.Month - 1) / 6 + 1);
            case 'T':
                string designator = time.Hour < 12 ? info.AMDesignator : info.PMDesignator;
                if (designator.Length == 0) {
                    DateTimeFormatInfo invariant = DateTimeFormatInfo.InvariantInfo;
                    designator = time.Hour < 12 ? invariant.AMDesignator : invariant.PMDesignator;
                }
                return count == 1 ? designator.Substring(0, 1) : designator;
            default:
                return time.Millisecond.ToString(new String('0', count), culture);
            }
        }

        private static string FormatNumber(string shortTitle, string longTitle, int count, CultureInfo culture, int number) {
            if (count == 1) {
                return number.ToString(culture);
            }
            return String.Format(culture, ViewsResourceManager.GetString(culture, count == 2 ? shortTitle : longTitle), number);
        }
    }
}
