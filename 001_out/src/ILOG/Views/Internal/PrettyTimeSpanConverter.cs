namespace ILOG.Views.Internal
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// The converter of the table columns for time spans: it writes
    /// <c>[-][d.]hh:mm[:ss[.fffffff]]</c>, leaving out the zero seconds and fractions that
    /// <see cref="TimeSpanConverter"/> writes, and reads what <see cref="TimeSpan.Parse(string)"/> reads.
    /// </summary>
    internal class PrettyTimeSpanConverter : TimeSpanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is TimeSpan)
            {
                TimeSpan span = (TimeSpan)value;
                StringBuilder text = new StringBuilder();
                if (span.Ticks < 0)
                {
                    text.Append('-');
                    span = span.Duration();
                }
                if (span.Days != 0)
                    text.Append(span.Days.ToString(CultureInfo.InvariantCulture)).Append('.');
                text.Append(span.ToString(@"hh\:mm", CultureInfo.InvariantCulture));
                if (span.Seconds != 0 || span.Ticks % TimeSpan.TicksPerSecond != 0)
                    text.Append(span.ToString(@"\:ss\.FFFFFFF", CultureInfo.InvariantCulture).TrimEnd('.'));
                return text.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
