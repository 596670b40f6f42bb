using System;
using System.ComponentModel;
using System.Globalization;

using ILOG.Views.Internal;

namespace ILOG.Views.Gantt.Data {

  /// <summary> A <code>WorkDurationConverter</code> is a <see cref="TypeConverter"/>
  /// for activity bars and their data source. It converts string values to time
  /// spans and time spans to strings. It supports the hour, day, week and month
  /// suffixes to set values in hours, days, weeks or months.
  /// <para>Days, weeks and months are evaluated with the model's minutes per day,
  /// minutes per week and days per month, or with default values when no model
  /// is available.</para>
  /// </summary>
  public class WorkDurationConverter
    : TypeConverter {

    /// <summary>
    /// Returns whether the provided type can be converted from.
    /// This converter converts strings to <see cref="TimeSpan"/> instances with
    /// possible hour, day, week and month suffixes.
    /// </summary>
    public override Boolean CanConvertFrom(ITypeDescriptorContext context,
        Type sourceType) {
      if (sourceType == typeof(string)) {
        return true;
      }
      return base.CanConvertFrom(context, sourceType);
    }

    /// <summary>
    /// Returns whether the provided type can be converted to.
    /// This converter converts <see cref="TimeSpan"/> instances to strings
    /// expressed in days.
    /// </summary>
    public override Boolean CanConvertTo(ITypeDescriptorContext context,
        Type destinationType) {
      if (destinationType == typeof(string)) {
        return true;
      }
      return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Converts a string to a TimeSpan, enhanced by the suffixes for hours, days, weeks and months.
    /// If the string is a plain number, it is treated as days.
    /// </summary>
    public override Object ConvertFrom(ITypeDescriptorContext context,
        CultureInfo culture, Object value) {
      if (value is string) {
        return ParsePrettyTimeSpan(GetModel(context), (string)value, culture);
      }
      return base.ConvertFrom(context, culture, value);
    }

    private ProjectSchedulingModel GetModel(ITypeDescriptorContext context) {
      if (context == null || context.Instance == null) {
        return null;
      }
      Object instance = context.Instance;
      if (instance is ProjectSchedulingModel) {
        return instance as ProjectSchedulingModel;
      }
      if (instance is SchedulingActivity) {
        return (instance as SchedulingActivity).GanttModel;
      }
      if (instance is SchedulingResource) {
        return (instance as SchedulingResource).GanttModel;
      }
      if (instance is SchedulingConstraint) {
        return (instance as SchedulingConstraint).GanttModel;
      }
      if (instance is SchedulingReservation) {
        return (instance as SchedulingReservation).GanttModel;
      }
      return null;
    }

    /// <summary>
    /// Converts <see cref="TimeSpan"/>s to human readable strings expressed in days,
    /// depending on <see cref="ProjectSchedulingModel.MinutesPerDay"/> .
    /// </summary>
    public override Object ConvertTo(ITypeDescriptorContext context,
        CultureInfo culture,
        Object value, Type destinationType) {
      if (destinationType == null) {
        throw new ArgumentNullException("destinationType");
      }

      if (destinationType == typeof(string) && value is TimeSpan) {
        return PrettyTimeSpan(GetModel(context),
          (TimeSpan)value,
          culture);
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }

    private static Double GetDoubleFromString(string s, string suffix, CultureInfo info) {
      s = s.Substring(0, s.Length - suffix.Length);
      return Double.Parse(s, info);
    }

    /// <summary>
    /// Translates a string that might contain suffixes for either hours, days, weeks or months
    /// to .NET time span.
    /// </summary>
    /// <param name="s"> a string that might contain hour, day, week or month suffixes, or simply a value in days</param>
    /// <param name="info"> Used for number conversions</param>
    /// <param name="model"> the model in which context the duration shall be evaluated, considering model's settings for minutes per day, per week and days per month</param>
    /// <returns> A TimeSpan.</returns>
    ///
    public static TimeSpan ParsePrettyTimeSpan(ProjectSchedulingModel model, string s, CultureInfo info) {
      string dayshort = ViewsResourceManager.GetString(info,
        ViewsResourceManager.ShortDays);
      
      
      string hour = ViewsResourceManager.GetString(info,
        ViewsResourceManager.Hour);
      if (s.EndsWith(hour)) {
        Double n = GetDoubleFromString(s, hour, info);
        return TimeSpan.FromHours(n);
      }
      
      hour = ViewsResourceManager.GetString(info,
        ViewsResourceManager.Hours);
      if (s.EndsWith(hour)) {
        Double n = GetDoubleFromString(s, hour, info);
        return TimeSpan.FromHours(n);
      }
      
      Double minutesperday = model != null ? model.MinutesPerDay : _minutesperday;
      string day = ViewsResourceManager.GetString(info,
        ViewsResourceManager.Day);
      {
        if (s.EndsWith(day)) {
          Double n = GetDoubleFromString(s, day, info);
          return TimeSpan.FromMinutes(n * minutesperday);
        }
      }
      
      day = ViewsResourceManager.GetString(info,
                       ViewsResourceManager.Days);
      if (s.EndsWith(day)) {
        Double n = GetDoubleFromString(s, day, info);
        return TimeSpan.FromMinutes(n * minutesperday);
      }

      Double minutesperweek = model != null ? model.MinutesPerWeek : _minutesperweek;
      string week = ViewsResourceManager.GetString(info,
                       ViewsResourceManager.Week);
      if (s.EndsWith(week)) {
        Double n = GetDoubleFromString(s, week, info);
        return TimeSpan.FromMinutes(n * minutesperweek);
      }
      
      week = ViewsResourceManager.GetString(info,
                       ViewsResourceManager.Weeks);
      if (s.EndsWith(week)) {
        Double n = GetDoubleFromString(s, week, info);
        return TimeSpan.FromMinutes(n * minutesperweek);
      }

      Double dayspermonth = model != null ? model.DaysPerMonth : _dayspermonth;
      string month = ViewsResourceManager.GetString(info,
                       ViewsResourceManager.Month);
      if (s.EndsWith(month)) {
        Double n = GetDoubleFromString(s, month, info);
        return TimeSpan.FromMinutes(n * dayspermonth * minutesperday);
      }
      
      month = ViewsResourceManager.GetString(info,
                       ViewsResourceManager.Months);
      if (s.EndsWith(month)) {
        Double n = GetDoubleFromString(s, month, info);
        return TimeSpan.FromMinutes(n * dayspermonth * minutesperday);
      }

      string shorthour = ViewsResourceManager.GetString(info,
                       ViewsResourceManager.ShortHours);
      if (s.EndsWith(shorthour)) {
        Double n = GetDoubleFromString(s, shorthour, info);
        return TimeSpan.FromHours(n);
      }

      if (s.EndsWith(dayshort)) {
        Double n = GetDoubleFromString(s, dayshort, info);
        return TimeSpan.FromMinutes(n * minutesperday);
      }


      string shortweek = ViewsResourceManager.GetString(info,
                       ViewsResourceManager.ShortWeeks);
      if (s.EndsWith(shortweek)) {
        Double n = GetDoubleFromString(s, shortweek, info);
        return TimeSpan.FromMinutes(n * minutesperweek);
      }

      return TimeSpan.FromMinutes(Double.Parse(s, info) * minutesperday);
    }

    /// <summary>
    /// Translates a time span to a string expressed in days.
    /// </summary>
    /// <param name="ts"> the <see cref="TimeSpan"/> that shall be converted.</param>
    /// <param name="info"> Used for number conversions</param>
    /// <param name="model"> the model in which context the duration shall be evaluated, considering model's settings for minutes per day, per week and days per month</param>
    /// <returns> A formatted string.</returns>
    public static string PrettyTimeSpan(ProjectSchedulingModel model, TimeSpan ts, CultureInfo info) {
      if (info == null) {
        info = CultureInfo.CurrentCulture;
      }
      Double dayspermonth = model != null ? model.DaysPerMonth : _dayspermonth;
      Double minutesperday = model != null ? model.MinutesPerDay : _minutesperday;
      Double minutesperweek = model != null ? model.MinutesPerWeek : _minutesperweek;

      string day = ViewsResourceManager.GetString(info,
                                                ViewsResourceManager.Day);

      string days = ViewsResourceManager.GetString(info,
                                                ViewsResourceManager.Days);

      Double minutes = ts.TotalMinutes;

      if (minutes == 0) {
        return "0 " + days;
      }
      Double n = minutes / minutesperday;
      return n.ToString("0.##", info) + " " + (n == 1 ? day : days);
    }

    private static Double _minutesperday = 8 * 60;
    private static Double _minutesperweek = 8 * 300;
    private static Double _dayspermonth = 20;
  }

}
