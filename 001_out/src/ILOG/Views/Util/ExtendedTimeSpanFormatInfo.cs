using System;
using System.Globalization;
using System.Text;

namespace ILOG.Views.Util {

    /// <summary>
    /// A format provider for time spans whose custom format strings need no escaped
    /// separators.
    /// </summary>
    /// <remarks>
    /// The specifiers d, h, m, s, f and F of the <see cref="TimeSpan"/> custom format strings
    /// keep their meaning, quoted strings and escaped characters are kept, and every other
    /// character is copied as it is: "h:mm" formats 2 hours 30 as "2:30". A negative time span
    /// starts with the negative sign of the culture. The standard formats c, g and G and the
    /// empty format are those of <see cref="TimeSpan"/>.
    /// </remarks>
    public class ExtendedTimeSpanFormatInfo : IFormatProvider, ICustomFormatter {
        private const string Specifiers = "dhmsfF";
        private static readonly ExtendedTimeSpanFormatInfo CurrentInfo = new ExtendedTimeSpanFormatInfo();

        private CultureInfo _culture;

        /// <summary>
        /// Creates a format provider for the current culture.
        /// </summary>
        public ExtendedTimeSpanFormatInfo() : this(null) {
        }

        /// <summary>
        /// Creates a format provider for a culture.
        /// </summary>
        public ExtendedTimeSpanFormatInfo(CultureInfo culture) {
            _culture = culture;
        }

        /// <summary>
        /// Returns the format provider to use for a provider: the provider itself if it is an
        /// <c>ExtendedTimeSpanFormatInfo</c>, else one for its culture (or for the current culture).
        /// </summary>
        public static ExtendedTimeSpanFormatInfo GetInstance(IFormatProvider provider) {
            ExtendedTimeSpanFormatInfo info = provider as ExtendedTimeSpanFormatInfo;
            if (info != null) {
                return info;
            }
            CultureInfo culture = provider as CultureInfo;
            return culture == null ? CurrentInfo : new ExtendedTimeSpanFormatInfo(culture);
        }

        /// <summary>
        /// Gets the culture that formats the time spans (the current culture when none was given).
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
            if (arg is TimeSpan) {
                TimeSpan span = (TimeSpan)arg;
                if (format == null || format.Length == 0) {
                    return span.ToString();
                }
                if (format.Length == 1 && "cgG".IndexOf(format[0]) >= 0) {
                    return span.ToString(format, culture);
                }
                string text = span.ToString(EscapeLiterals(format), culture);
                return span.Ticks < 0 ? culture.NumberFormat.NegativeSign + text : text;
            }
            IFormattable formattable = arg as IFormattable;
            if (formattable != null) {
                return formattable.ToString(format, culture);
            }
            return arg == null ? String.Empty : arg.ToString();
        }

        private static string EscapeLiterals(string format) {
            StringBuilder result = new StringBuilder(format.Length * 2);
            for (int i = 0; i < format.Length; i++) {
                char c = format[i];
                if (c == '\\' || c == '%') {
                    result.Append(c);
                    if (++i < format.Length) {
                        result.Append(format[i]);
                    }
                } else if (c == '\'' || c == '"') {
                    int j = format.IndexOf(c, i + 1);
                    j = j < 0 ? format.Length - 1 : j;
                    result.Append(format, i, j - i + 1);
                    i = j;
                } else {
                    if (Specifiers.IndexOf(c) < 0) {
                        result.Append('\\');
                    }
                    result.Append(c);
                }
            }
            return result.Length == 1 ? "%" + result : result.ToString();
        }
    }
}
