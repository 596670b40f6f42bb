namespace ILOG.Views.Internal
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    /// <summary>
    /// The converter of the table columns for dates: unlike <see cref="DateTimeConverter"/>,
    /// which writes the short time pattern, it writes the long time pattern when the
    /// date has seconds, so that the text of a date converts back to the same second.
    /// </summary>
    internal class PrettyDateTimeConverter : DateTimeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is DateTime)
            {
                DateTime date = (DateTime)value;
                if (culture == null)
                    culture = CultureInfo.CurrentCulture;
                DateTimeFormatInfo info = culture.DateTimeFormat;
                if (date.TimeOfDay == TimeSpan.Zero)
                    return date.ToString(info.ShortDatePattern, culture);
                if (date.Second == 0 && date.Millisecond == 0)
                    return date.ToString(info.ShortDatePattern + " " + info.ShortTimePattern, culture);
                return date.ToString(info.ShortDatePattern + " " + info.LongTimePattern, culture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
