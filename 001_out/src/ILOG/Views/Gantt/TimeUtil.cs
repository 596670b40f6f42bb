using System;
using System.Globalization;

namespace ILOG.Views.Gantt {
    /// <summary>
    /// Defines a set of static methods to	manipulate DateTime instances.
    /// </summary>
    public sealed class TimeUtil {
        private TimeUtil() {
        }
        /// <summary>
        /// Returns the earliest time.
        /// </summary>
        /// <param name="t1">A non null DateTime instance.</param>
        /// <param name="t2">A non null DateTime instance.</param>
        /// <returns>t1 if t1 is less than or equal to t2, otherwise t2.</returns>
        public static DateTime Min(DateTime t1, DateTime t2) {
            return t1 > t2 ? t2 : t1;
        }
        /// <summary>
        /// Returns the latest time.
        /// </summary>
        /// <param name="t1">A non null DateTime instance.</param>
        /// <param name="t2">A non null DateTime instance.</param>
        /// <returns>t1 if t1 is greater than or equal to t2, otherwise t2.</returns>
        public static DateTime Max(DateTime t1, DateTime t2) {
            return t1 < t2 ? t2 : t1;
        }
        /// <summary>
        /// Returns the shortest time span.
        /// </summary>
        /// <returns>t1 if t1 is less than or equal to t2, otherwise t2.</returns>
        public static TimeSpan Min(TimeSpan t1, TimeSpan t2) {
            return t1 > t2 ? t2 : t1;
        }

        internal static TimeUnit GetTimeUnit(TimeSpan duration) {
            return GetTimeUnit(duration.Ticks);
        }

        internal static TimeUnit GetTimeUnit(long ticks) {
            // duration is bigger than a century ?
            if (ticks >= 100L * 365L * TimeSpan.TicksPerDay) {
                return TimeUnit.Century;
            }
            // duration is bigger than a decade ?
            if (ticks >= 10L * 365L * TimeSpan.TicksPerDay) {
                return TimeUnit.Decade;
            }
            // duration is bigger than a year ?
            if (ticks >= 365L * TimeSpan.TicksPerDay) {
                return TimeUnit.Year;
            }
            // duration is bigger than half a year ?
            if (ticks >= 365L * TimeSpan.TicksPerDay / 2) {
                return TimeUnit.HalfYear;
            }
            // duration is bigger than quarter of a year ?
            if (ticks >= 365L * TimeSpan.TicksPerDay / 4) {
                return TimeUnit.Quarter;
            }
            // duration is bigger than a month ?
            if (ticks >= 31L * TimeSpan.TicksPerDay) {
                return TimeUnit.Month;
            }
            // duration is bigger than a week ?
            if (ticks >= 7L * TimeSpan.TicksPerDay) {
                return TimeUnit.Week;
            }
            // duration is bigger than a day ?
            if (ticks >= TimeSpan.TicksPerDay) {
                return TimeUnit.Day;
            }
            // duration is bigger than half a day ?
            if (ticks >= TimeSpan.TicksPerDay / 2) {
                return TimeUnit.HalfDay;
            }
            // duration is bigger than an hour ?
            if (ticks >= TimeSpan.TicksPerHour) {
                return TimeUnit.Hour;
            }
            // duration is bigger than a minute ?
            if (ticks >= TimeSpan.TicksPerMinute) {
                return TimeUnit.Minute;
            }
            // duration is bigger than a second ?
            if (ticks >= TimeSpan.TicksPerSecond) {
                return TimeUnit.Second;
            }
            return TimeUnit.Millisecond;
        }

        internal static long GetTicksPerUnit(TimeUnit unit) {
            switch (unit) {
                case TimeUnit.Week:
                    return 7L * TimeSpan.TicksPerDay;
                case TimeUnit.Day:
                    return TimeSpan.TicksPerDay;
                case TimeUnit.HalfDay:
                    return TimeSpan.TicksPerDay / 2;
                case TimeUnit.Hour:
                    return TimeSpan.TicksPerHour;
                case TimeUnit.Minute:
                    return TimeSpan.TicksPerMinute;
                case TimeUnit.Second:
                    return TimeSpan.TicksPerSecond;
                case TimeUnit.Millisecond:
                    return TimeSpan.TicksPerMillisecond;
                default:
                    return -1; // unit is not relevant
            }
        }
        /// <summary>
        /// Trims the specified time, so the result is a multiple of the time duration given.
        /// </summary>
        /// <param name="reference">A reference time to compute the result.</param>
        /// <param name="time">The time to be trimmed.</param>
        /// <param name="duration">The duration.</param>
        /// <returns>
        /// A DateTime instance.
        /// <pre>
        /// result >= time
        /// and result - TrimTimeUnit(result) % duration == 0 // result is a multiple of duration
        /// </pre>
        /// exception ArgumentOutOfRangeException duration &lt;= 0
        /// </returns>
        internal static DateTime TrimTimeUnit(DateTime reference,
                                                DateTime time,
                                                long duration) {
            if (duration <= 0) {
                throw new ArgumentOutOfRangeException("duration", "TrimTimeUnit : duration must be greater than zero !");
            }

            long trimmed = (time.Ticks - reference.Ticks) / duration;
            trimmed *= duration;

            if ((time.Ticks - reference.Ticks) < 0
                    && ((time.Ticks - reference.Ticks) % duration != 0)) {
                trimmed -= duration;
            }

            double exact = (double)reference.Ticks + trimmed;

            if (trimmed > 0 && exact >= DateTime.MaxValue.Ticks) {
                return DateTime.MaxValue;
            }

            if (trimmed < 0 && exact < 0) {
                return DateTime.MinValue;
            }

            return new DateTime(reference.Ticks + trimmed);
        }

        internal static DateTime TrimTimeUnit(DateTime reference, DateTime time, TimeSpan unitDuration, int steps) {
            return TrimTimeUnit(reference, time, unitDuration.Ticks * steps);
        }

        private static DateTime TrimMonths(Calendar calendar, DateTime reference, DateTime time, int steps, int unitsPerYear) {
            int time_year = calendar.GetYear(time);
            int month_per_unit = calendar.GetMonthsInYear(time_year) / unitsPerYear;
            int ref_month = calendar.GetMonth(reference) - 1;
            int ref_trimmed = ref_month / month_per_unit;
            reference = calendar.AddMonths(reference, ref_trimmed * month_per_unit - ref_month);

            int time_totalvalue = time_year * unitsPerYear + ((calendar.GetMonth(time) - 1) / month_per_unit);
            int boundary_totalvalue = calendar.GetYear(reference) * unitsPerYear + ((calendar.GetMonth(reference) - 1) / month_per_unit);
            int totaldiff = time_totalvalue - boundary_totalvalue;
            int trimmed_totaldiff = (totaldiff / steps) * steps;
            //rounds negative values
            if (totaldiff < 0 &&
                ((totaldiff) % (steps) != 0)) {
                trimmed_totaldiff = trimmed_totaldiff - steps;
            }
            return calendar.AddMonths(reference, trimmed_totaldiff * month_per_unit);

        }

        internal static DateTime TrimTimeUnit(DateTimeFormatInfo dateFormat, DateTime reference, DateTime time, TimeUnit unit, int steps) {

            Calendar calendar = dateFormat.Calendar;
            try {
                switch (unit) {
                    case TimeUnit.Century: {
                        // jump centuries
                        int factor = 100 * steps;
                        int year = calendar.GetYear(time);
                        int trimmed_year = (year / factor) * factor;
                        return calendar.ToDateTime(
                            trimmed_year,
                            1,
                            1,
                            0,
                            0,
                            0,
                            0);
                    }
                    case TimeUnit.Decade: {
                        // jump decades
                        int factor = 10 * steps;
                        int year = calendar.GetYear(time);
                        int trimmed_year = (year / factor) * factor;
                        return calendar.ToDateTime(
                            trimmed_year,
                            1,
                            1,
                            0,
                            0,
                            0,
                            0);
                    }
                    case TimeUnit.Year: {
                        int year = calendar.GetYear(time);
                        return calendar.ToDateTime(
                            (year / steps) * steps,
                            1,
                            1,
                            0,
                            0,
                            0,
                            0);
                    }

                    case TimeUnit.HalfYear: {
                        return TrimMonths(calendar, reference, time, steps, 2);
                    }
                    case TimeUnit.Quarter: {
                        return TrimMonths(calendar, reference, time, steps, 4);
                    }
                    case TimeUnit.Month: {
                        int year = calendar.GetYear(time);
                        return TrimMonths(calendar, reference, time, steps, calendar.GetMonthsInYear(year));
                    }

                    case TimeUnit.Week: {
                        DayOfWeek format_first = dateFormat.FirstDayOfWeek;
                        DayOfWeek ref_first = calendar.GetDayOfWeek(reference);
                        int diff = (int)format_first - (int)ref_first;
                        reference = calendar.AddDays(reference, diff);

                        return TrimTimeUnit(reference, time, TimeUtil.GetTicksPerUnit(TimeUnit.Week) * steps);
                    }
                    default: {
                        return TrimTimeUnit(reference, time, TimeUtil.GetTicksPerUnit(unit) * steps);
                    }
                }
            } catch (Exception) {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Adds a duration to a DateTime instance.
        /// </summary>
        /// <param name="time">A DateTime instance.</param>
        /// <param name="unit">The time span when a DateTime will become next.</param>
        /// <param name="count">The number of iterations to add to the unit.</param>
        /// <returns>
        /// A DateTime instance.
        /// <pre>
        ///  result > time // if count > 0
        ///  or result = -inf // if count * unit + time</code> <code>&lt; -inf
        ///  or result = +inf // if count * unit + time</code> <code>&gt; +inf
        ///  or result = time  // if count = 0
        ///  or result &lt; time
        /// </pre>
        /// </returns>
        public static DateTime AddTimeUnit(DateTime time, TimeUnit unit, int count) {
            return AddTimeUnit(CultureInfo.CurrentCulture.DateTimeFormat.Calendar, time, unit, count);
        }

        internal static DateTime AddTimeUnit(DateTime time, long ticks) {
            try {
                return time.AddTicks(ticks);
            } catch (Exception) {
                return ticks < 0 ? DateTime.MinValue : DateTime.MaxValue;
            }
        }

        internal static DateTime AddTimeUnit(DateTime time, TimeSpan unitDuration, int count) {
            try {
                return time.AddTicks(unitDuration.Ticks * count);
            } catch (Exception) {
                return count < 0 ? DateTime.MinValue : DateTime.MaxValue;
            }
        }

        internal static DateTime AddTimeUnit(Calendar calendar, DateTime time, TimeUnit unit, int count) {
            try {
                switch (unit) {
                    case TimeUnit.Century:
                        return calendar.AddYears(time, 100 * count);
                    case TimeUnit.Decade: {
                        return calendar.AddYears(time, 10 * count);
                    }
                    case TimeUnit.Year: {
                        return calendar.AddYears(time, count);
                    }
                    case TimeUnit.HalfYear: {
                        return calendar.AddMonths(time, 6 * count);
                    }
                    case TimeUnit.Quarter: {
                        return calendar.AddMonths(time, 3 * count);
                    }
                    case TimeUnit.Month: {
                        return calendar.AddMonths(time, count);
                    }
                    case TimeUnit.Week:
                        return calendar.AddWeeks(time, count);
                    case TimeUnit.Day:
                        return calendar.AddDays(time, count);
                    case TimeUnit.HalfDay:
                        return calendar.AddHours(time, 12 * count);
                    case TimeUnit.Hour:
                        return calendar.AddHours(time, count);
                    case TimeUnit.Minute:
                        return calendar.AddMinutes(time, count);
                    case TimeUnit.Second:
                        return calendar.AddSeconds(time, count);
                    case TimeUnit.Millisecond:
                        return calendar.AddMilliseconds(time, count);
                    default:
                        return DateTime.MaxValue;
                }
            } catch (Exception) {
                return count < 0 ? DateTime.MinValue : DateTime.MaxValue;
            }
        }
    }
}
