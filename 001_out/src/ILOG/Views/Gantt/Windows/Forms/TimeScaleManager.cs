/*
 * Chooses the rows of a time scale's header from how wide each calendar unit currently appears on
 * screen. AdjustRows calls ComputeRows, which first fills static localized format fragments
 * through Initialize and then dispatches on the scale's RowPolicy to a builder for one, two or
 * three rows. Each builder measures the width of "W" in the scale's font and then walks from
 * seconds toward centuries. For each unit it calls GetSizeOf and takes the first branch whose
 * width exceeds a set multiple of that character width. The chosen rows, with label formats built
 * from the cached fragments and alignment set, replace the scale's rows; a policy no builder
 * handles leaves them unchanged.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Globalization;
using System.Resources;

using System.Windows.Forms;

namespace ILOG.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// A static-only helper: its only state is the static format fragments, and each entry point
    /// takes the TimeScale to work on as an argument.
    /// </summary>
    internal class TimeScaleManager
    {
        /// <summary>
        /// Localized fragments of label formats, read once by Initialize for the culture current at
        /// that first call and reused by every later computation, even if the current culture
        /// changes afterward. The builders concatenate them with literal tokens to form each row's
        /// format.
        /// </summary>
        private static string shortHourNotation;
        private static string hourNotation;
        private static string hourMinuteNotation;
        private static string hourMinuteSecondNotation;
        /// <summary>
        /// The day-and-month fragments come in four widths, and the builders pick a shorter one as
        /// space shrinks: in the single-row day case, long above 10 character widths per day,
        /// medium above 7 and short above 5.
        /// </summary>
        private static string shortDayMonthNotation;
        private static string mediumDayMonthNotation;
        private static string longDayMonthNotation;
        private static string fullDayMonthNotation;

        /// <summary>
        /// Loads every fragment from the resource manager for the current culture. It must run
        /// before any builder, since the builders concatenate these fields and would otherwise see
        /// nulls; ComputeRows calls it first for that reason.
        /// </summary>
        private static void Initialize()
        {
            // Only hourNotation is tested as the loaded flag, so all eight lookups run together on
            // the first call; if that one lookup returned null, the whole block would run again on
            // the next call.
            if(hourNotation == null)
            {
                shortHourNotation = GanttResourceManager.GetString(System.Globalization.CultureInfo.CurrentCulture,
                    GanttResourceManager.ShortHourNotationFormat);
                hourNotation = GanttResourceManager.GetString(System.Globalization.CultureInfo.CurrentCulture, 
                    GanttResourceManager.HourNotationFormat);
                hourMinuteNotation = GanttResourceManager.GetString(System.Globalization.CultureInfo.CurrentCulture, 
                    GanttResourceManager.HourMinuteNotationFormat);
                hourMinuteSecondNotation = GanttResourceManager.GetString(System.Globalization.CultureInfo.CurrentCulture, 
                    GanttResourceManager.HourMinuteSecondNotationFormat);
                shortDayMonthNotation = GanttResourceManager.GetString(System.Globalization.CultureInfo.CurrentCulture, 
                    GanttResourceManager.ShortDayMonthNotationFormat);
                mediumDayMonthNotation = GanttResourceManager.GetString(System.Globalization.CultureInfo.CurrentCulture, 
                    GanttResourceManager.MediumDayMonthNotationFormat);
                longDayMonthNotation = GanttResourceManager.GetString(System.Globalization.CultureInfo.CurrentCulture, 
                    GanttResourceManager.LongDayMonthNotationFormat);
                fullDayMonthNotation = GanttResourceManager.GetString(System.Globalization.CultureInfo.CurrentCulture, 
                    GanttResourceManager.FullDayMonthNotationFormat);
            }
        }

        /// <summary>
        /// The private constructor keeps the type from being instantiated; its members are reached
        /// only through the class name.
        /// </summary>
        private TimeScaleManager()
        {
        }

        /// <summary>
        /// Entry point: recomputes the rows and replaces the scale's collection with them in a
        /// single Set call. When ComputeRows yields null, the current rows stay as they are.
        /// </summary>
        internal static void AdjustRows(TimeScale timeScale)
        {
            TimeScaleRow[] rows = ComputeRows(timeScale);
            if (rows != null)
                timeScale.Rows.Set(rows);
        
        }

        private static TimeScaleRow[] ComputeRows(TimeScale timeScale)
        {
            // Runs before dispatching so the fragments the builders concatenate are loaded
            // whichever builder is chosen.
            Initialize();
            switch(timeScale.RowPolicy)
            {
                case TimeScaleRowPolicy.OneRow:
                    return ComputeSingleRow(timeScale);
                case TimeScaleRowPolicy.TwoRows:
                    return ComputeTwoRows(timeScale);
                case TimeScaleRowPolicy.ThreeRows:
                    return ComputeThreeRows(timeScale);
            }
            // Reached for any RowPolicy value other than the three handled above; AdjustRows
            // treats null as a request to keep the current rows.
            return null;
        }

        /// <summary>
        /// Builds one row whose unit is the finest one whose span on screen is wide enough for its
        /// label. The cascade tests seconds, minutes, hours, half days, days, weeks, months,
        /// quarters, half years and years in that order, measuring a coarser unit only when the
        /// finer one failed. Every leaf assigns row, so it is never null when alignment is set. The
        /// labels at the finer levels carry the date as well as the time, since this row is the
        /// only one shown.
        /// </summary>
        private static TimeScaleRow[] ComputeSingleRow(TimeScale timeScale)
        {
            TimeScaleRow row;
            // The Graphics is created only to measure the reference character and is disposed by
            // the using block once the row is chosen; the row object outlives it.
            using (System.Drawing.Graphics graphics = timeScale.CreateGraphics())
            {
                float sizeOfChar;
                // Measuring with GDI+ MeasureString or GDI TextRenderer according to
                // UseCompatibleTextRendering keeps the reference width consistent with the
                // renderer the scale is set to use; the two can report different widths for the
                // same font.
                if (timeScale.UseCompatibleTextRendering)
                {
                    // The width of "W" is the unit for every threshold below, so all thresholds
                    // scale with the font: a larger font raises every cut-off.
                    sizeOfChar = graphics.MeasureString("W", timeScale.Font).Width;
                }
                else
                {
                    sizeOfChar = System.Windows.Forms.TextRenderer.MeasureText(graphics,
                        "W", timeScale.Font).Width;
                }
                // Example: with a reference width of 10 and a second spanning 25, 25 is not above
                // 90 (9 × 10) but is above 18 (1.8 × 10), so the second branch builds a Second row
                // with the count 5.
                float sizeOfSecond = GetSizeOf(timeScale, TimeUnit.Second);
                if (sizeOfSecond > 9 * sizeOfChar)
                {
                    row = new TimeScaleRow(TimeUnit.Second, shortDayMonthNotation + " \\'yy, " + hourMinuteSecondNotation);
                }
                else if (sizeOfSecond > 1.8 * sizeOfChar)
                {
                    row = new TimeScaleRow(TimeUnit.Second, 5, shortDayMonthNotation + " \\'yy, " + hourMinuteSecondNotation);
                }
                else if (sizeOfSecond > 0.6 * sizeOfChar)
                {
                    row = new TimeScaleRow(TimeUnit.Second, 15, shortDayMonthNotation + " \\'yy, " + hourMinuteSecondNotation);
                }
                else if (sizeOfSecond > 0.3 * sizeOfChar)
                {
                    row = new TimeScaleRow(TimeUnit.Second, 30, shortDayMonthNotation + " \\'yy, " + hourMinuteSecondNotation);
                }
                else
                {
                    // Reached only when a second spans 0.3 character widths or less; minutes are
                    // measured now and the same pattern of falling thresholds repeats, with counts
                    // 1, 5, 15 and 30.
                    float sizeOfMinute = GetSizeOf(timeScale, TimeUnit.Minute);
                    if (sizeOfMinute > 8 * sizeOfChar)
                    {
                        row = new TimeScaleRow(TimeUnit.Minute, 1, shortDayMonthNotation + " \\'yy, " + hourMinuteNotation);
                    }
                    else if (sizeOfMinute > 1.5 * sizeOfChar)
                    {
                        row = new TimeScaleRow(TimeUnit.Minute, 5, shortDayMonthNotation + " \\'yy, " + hourMinuteNotation);
                    }
                    else if (sizeOfMinute > 0.5 * sizeOfChar)
                    {
                        row = new TimeScaleRow(TimeUnit.Minute, 15, shortDayMonthNotation + " \\'yy, " + hourMinuteNotation);
                    }
                    else if (sizeOfMinute > 0.25 * sizeOfChar)
                    {
                        row = new TimeScaleRow(TimeUnit.Minute, 30, shortDayMonthNotation + " \\'yy, " + hourMinuteNotation);
                    }
                    else
                    {
                        // An hour spanning more than 7 character widths gets a row with no count;
                        // the count 2 applies when it spans more than 4 but at most 7 widths, and
                        // the count 4 when it spans more than 2 but at most 4.
                        float sizeOfHour = GetSizeOf(timeScale, TimeUnit.Hour);
                        if (sizeOfHour > 8 * sizeOfChar)
                        {
                            row = new TimeScaleRow(TimeUnit.Hour, shortDayMonthNotation + " \\'yy, " + hourNotation);
                        }
                        else if (sizeOfHour > 7 * sizeOfChar)
                        {
                            row = new TimeScaleRow(TimeUnit.Hour, shortDayMonthNotation + " \\'yy, " + hourNotation);
                        }
                        else if (sizeOfHour > 4 * sizeOfChar)
                        {
                            row = new TimeScaleRow(TimeUnit.Hour, 2, shortDayMonthNotation + " \\'yy, " + hourNotation);
                        }
                        else if (sizeOfHour > 2 * sizeOfChar)
                        {
                            row = new TimeScaleRow(TimeUnit.Hour, 4, shortDayMonthNotation + " \\'yy, " + hourNotation);
                        }
                        else 
                        {
                            // Half days switch the fragment from long to medium to short as the
                            // span falls to 12, 8 and 6 character widths, keeping "TTT" in all
                            // three formats. Example: with a reference width of 8, a half day
                            // spanning 70 is not above 96 but is above 64, so the medium fragment
                            // is used.
                            float sizeOfHalfDay = GetSizeOf(timeScale, TimeUnit.HalfDay);
                            if (sizeOfHalfDay > 12 * sizeOfChar)
                            {
                                row = new TimeScaleRow(TimeUnit.HalfDay, longDayMonthNotation + " TTT, \\'yy");
                            }
                            else if (sizeOfHalfDay > 8 * sizeOfChar)
                            {
                                row = new TimeScaleRow(TimeUnit.HalfDay, mediumDayMonthNotation + " TTT, \\'yy");
                            }
                            else if (sizeOfHalfDay > 6 * sizeOfChar)
                            {
                                row = new TimeScaleRow(TimeUnit.HalfDay, shortDayMonthNotation + " TTT, \\'yy");
                            }
                            else
                            {
                                // Day rows follow the same long, medium, short sequence with
                                // cut-offs of 10, 7 and 5 character widths.
                                float sizeOfDay = GetSizeOf(timeScale, TimeUnit.Day);
                                if (sizeOfDay > 10 * sizeOfChar)
                                {
                                    row = new TimeScaleRow(TimeUnit.Day, longDayMonthNotation + ", \\'yy");
                                }
                                else if (sizeOfDay > 7 * sizeOfChar)
                                {
                                    row = new TimeScaleRow(TimeUnit.Day, mediumDayMonthNotation + ", \\'yy");
                                }
                                else if (sizeOfDay > 5 * sizeOfChar)
                                {
                                    row = new TimeScaleRow(TimeUnit.Day, shortDayMonthNotation + ", \\'yy");
                                }
                                else
                                {
                                    // From weeks upward the formats are literal strings rather
                                    // than the cached fragments.
                                    float sizeOfWeek = GetSizeOf(timeScale, TimeUnit.Week);
                                    if (sizeOfWeek > 10 * sizeOfChar)
                                    {
                                        row = new TimeScaleRow(TimeUnit.Week, "MMMM yyyy WWW");
                                    }
                                    else if (sizeOfWeek > 6 * sizeOfChar)
                                    {
                                        row = new TimeScaleRow(TimeUnit.Week, "MMM \\'yy WW");
                                    }
                                    else
                                    {
                                        float sizeOfMonth = GetSizeOf(timeScale, TimeUnit.Month);
                                        if (sizeOfMonth > 7 * sizeOfChar)
                                        {
                                            row = new TimeScaleRow(TimeUnit.Month, "MMMM yyyy");
                                        }
                                        else if (sizeOfMonth > 5 * sizeOfChar)
                                        {
                                            row = new TimeScaleRow(TimeUnit.Month, "MMM yyyy");
                                        }
                                        else
                                        {
                                            float sizeOfQuarter = GetSizeOf(timeScale, TimeUnit.Quarter);
                                            if (sizeOfQuarter > 6 * sizeOfChar)
                                            {
                                                row = new TimeScaleRow(TimeUnit.Quarter, "QQQ, yyyy");
                                            }
                                            else
                                            {
                                                // Quarter and half-year rows each have a single
                                                // threshold of 6 character widths, so each is used
                                                // only in a narrow band before the next coarser unit
                                                // is measured.
                                                float sizeOfHalfYear = GetSizeOf(timeScale, TimeUnit.HalfYear);
                                                if (sizeOfHalfYear > 6 * sizeOfChar)
                                                {
                                                    row = new TimeScaleRow(TimeUnit.HalfYear, "YYY, yyyy");
                                                }
                                                else
                                                {
                                                    // This last level has no coarser unit to fall back
                                                    // to, so it ends with an unconditional branch:
                                                    // years, then decades, then centuries, and finally
                                                    // centuries with the count 10 for the narrowest
                                                    // spans, including a span of zero. Example: with a
                                                    // reference width of 10 and a year spanning 3, 3 is
                                                    // above neither 40 nor 20 nor 4 but is above 0.5, so
                                                    // a Century row is built.
                                                    float sizeOfYear = GetSizeOf(timeScale, TimeUnit.Year);
                                                    if (sizeOfYear > 4 * sizeOfChar)
                                                    {
                                                        row = new TimeScaleRow(TimeUnit.Year, "yyyy");
                                                    }
                                                    else if (sizeOfYear > 2 * sizeOfChar)
                                                    {
                                                        row = new TimeScaleRow(TimeUnit.Year, 2, "yyyy");
                                                    }
                                                    else if (sizeOfYear > 0.4 * sizeOfChar)
                                                    {
                                                        row = new TimeScaleRow(TimeUnit.Decade);
                                                    }
                                                    else if (sizeOfYear > 0.05 * sizeOfChar)
                                                    {
                                                        row = new TimeScaleRow(TimeUnit.Century);
                                                    }
                                                    else
                                                    {
                                                        row = new TimeScaleRow(TimeUnit.Century, 10, "yyyy");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            // Applied after the using block closes, so it sets near-edge alignment on whichever
            // row the cascade produced.
            row.TextAlign = StringAlignment.Near;
            return new TimeScaleRow[]{row};
        }

        /// <summary>
        /// Builds a header and a detail row: rows[0] is a coarser unit carrying the date context
        /// and rows[1] a finer unit with a short label such as "%s" or "%m". The cascade has the
        /// same shape as the single-row case but its own thresholds, for example 32 character
        /// widths per minute before seconds appear with the count 5. Every leaf assigns both array
        /// slots, so neither is null when alignment is set.
        /// </summary>
        private static TimeScaleRow[] ComputeTwoRows(TimeScale timeScale)
        {
            TimeScaleRow[] rows = new TimeScaleRow[2];
            using (System.Drawing.Graphics graphics = timeScale.CreateGraphics())
            {
                float sizeOfChar;
                if (timeScale.UseCompatibleTextRendering)
                {
                    sizeOfChar = graphics.MeasureString("W", timeScale.Font).Width;
                }
                else
                {
                    sizeOfChar = System.Windows.Forms.TextRenderer.MeasureText(graphics,
                        "W", timeScale.Font).Width;
                }

                // Seconds wider than two character widths each get a cell under a Minute header
                // whose label holds the full date and the time to the minute.
                if (GetSizeOf(timeScale, TimeUnit.Second) > 2 * sizeOfChar)
                {
                    rows[0] = new TimeScaleRow(TimeUnit.Minute, fullDayMonthNotation + " yyyy, " + hourMinuteNotation);
                    rows[1] = new TimeScaleRow(TimeUnit.Second, "%s");
                }
                else
                {
                    // Example: with a reference width of 10 and a minute spanning 200, 200 is not
                    // above 320 but is above 160, so the detail row shows seconds with the count
                    // 15 under a Minute header.
                    float sizeOfMinute = GetSizeOf(timeScale, TimeUnit.Minute);
                    if (sizeOfMinute > 32 * sizeOfChar)
                    {
                        rows[0] = new TimeScaleRow(TimeUnit.Minute, fullDayMonthNotation + " yyyy, " + hourMinuteNotation);
                        rows[1] = new TimeScaleRow(TimeUnit.Second, 5, "%s");
                    }
                    else if (sizeOfMinute > 16 * sizeOfChar)
                    {
                        rows[0] = new TimeScaleRow(TimeUnit.Minute, fullDayMonthNotation + " yyyy, " + hourMinuteNotation);
                        rows[1] = new TimeScaleRow(TimeUnit.Second, 15, "%s");
                    }
                    else if (sizeOfMinute > 2 * sizeOfChar)
                    {
                        // Once a minute spans 16 character widths or less, the header moves up to
                        // hours and the detail row shows every minute, as long as a minute still
                        // spans more than 2 character widths.
                        rows[0] = new TimeScaleRow(TimeUnit.Hour, fullDayMonthNotation + " yyyy, " + hourNotation);
                        rows[1] = new TimeScaleRow(TimeUnit.Minute, "%m");
                    }
                    else
                    {
                        // Hours wider than 10 character widths keep an Hour header over minute
                        // detail; between 10 and 14 widths the medium fragment and two-digit year
                        // replace the full ones. Between 3 and 10 widths days become the header
                        // and hours the detail.
                        float sizeOfHour = GetSizeOf(timeScale, TimeUnit.Hour);
                        if (sizeOfHour > 32 * sizeOfChar)
                        {
                            rows[0] = new TimeScaleRow(TimeUnit.Hour, fullDayMonthNotation + " yyyy, " + hourNotation);
                            rows[1] = new TimeScaleRow(TimeUnit.Minute, 5, "%m");
                        }
                        else if (sizeOfHour > 14 * sizeOfChar)
                        {
                            rows[0] = new TimeScaleRow(TimeUnit.Hour, fullDayMonthNotation + " yyyy, " + hourNotation);
                            rows[1] = new TimeScaleRow(TimeUnit.Minute, 15, "%m");
                        }
                        else if (sizeOfHour > 10 * sizeOfChar)
                        {
                            rows[0] = new TimeScaleRow(TimeUnit.Hour, mediumDayMonthNotation + " \\'yy, " + hourNotation);
                            rows[1] = new TimeScaleRow(TimeUnit.Minute, 15, "%m");
                        }
                        else if (sizeOfHour > 3 * sizeOfChar)
                        {
                            rows[0] = new TimeScaleRow(TimeUnit.Day, fullDayMonthNotation + ", yyyy");
                            rows[1] = new TimeScaleRow(TimeUnit.Hour, hourNotation);
                        }
                        else
                        {
                            // For days the detail row moves from hours with the count 4, to half
                            // days, to single days labeled "ddd dd", to days with no format, while
                            // the header changes from Day to Month once a day spans 5 character
                            // widths or less.
                            float sizeOfDay = GetSizeOf(timeScale, TimeUnit.Day);
                            if (sizeOfDay > 16 * sizeOfChar)
                            {
                                rows[0] = new TimeScaleRow(TimeUnit.Day, fullDayMonthNotation + ", yyyy");
                                rows[1] = new TimeScaleRow(TimeUnit.Hour, 4, hourNotation);
                            }
                            else if (sizeOfDay > 12 * sizeOfChar)
                            {
                                rows[0] = new TimeScaleRow(TimeUnit.Day, longDayMonthNotation + ", yyyy");
                                rows[1] = new TimeScaleRow(TimeUnit.HalfDay, "TTT");
                            }
                            else if (sizeOfDay > 7 * sizeOfChar)
                            {
                                rows[0] = new TimeScaleRow(TimeUnit.Day, mediumDayMonthNotation + ", yy");
                                rows[1] = new TimeScaleRow(TimeUnit.HalfDay, "TTT");
                            }
                            else if (sizeOfDay > 5 * sizeOfChar)
                            {
                                rows[0] = new TimeScaleRow(TimeUnit.Day, shortDayMonthNotation + ", yy");
                                rows[1] = new TimeScaleRow(TimeUnit.HalfDay, "TTT");
                            }
                            else if (sizeOfDay > 4 * sizeOfChar)
                            {
                                rows[0] = new TimeScaleRow(TimeUnit.Month, "MMMM yyyy");
                                rows[1] = new TimeScaleRow(TimeUnit.Day, "ddd dd");
                            }
                            else if (sizeOfDay > 2 * sizeOfChar)
                            {
                                rows[0] = new TimeScaleRow(TimeUnit.Month, "MMMM yyyy");
                                rows[1] = new TimeScaleRow(TimeUnit.Day);
                            }
                            else
                            {
                                float sizeOfWeek = GetSizeOf(timeScale, TimeUnit.Week);
                                if (sizeOfWeek > 3 * sizeOfChar)
                                {
                                    rows[0] = new TimeScaleRow(TimeUnit.Month, "MMMM yyyy");
                                    rows[1] = new TimeScaleRow(TimeUnit.Week);
                                }
                                else
                                {
                                    // Month details use full names above 6 character widths,
                                    // abbreviations above 3 and two-digit numbers above 2, with
                                    // the header switching from Quarter to HalfYear at that last
                                    // step.
                                    float sizeOfMonth = GetSizeOf(timeScale, TimeUnit.Month);
                                    if (sizeOfMonth > 6 * sizeOfChar)
                                    {
                                        rows[0] = new TimeScaleRow(TimeUnit.Quarter, "QQQ, yyyy");
                                        rows[1] = new TimeScaleRow(TimeUnit.Month, "MMMM");
                                    }
                                    else if (sizeOfMonth > 3 * sizeOfChar)
                                    {
                                        rows[0] = new TimeScaleRow(TimeUnit.Quarter, "QQQ, yyyy");
                                        rows[1] = new TimeScaleRow(TimeUnit.Month, "MMM");
                                    }
                                    else if (sizeOfMonth > 2 * sizeOfChar)
                                    {
                                        rows[0] = new TimeScaleRow(TimeUnit.HalfYear, "YYY, yyyy");
                                        rows[1] = new TimeScaleRow(TimeUnit.Month, "MM");
                                    }
                                    else
                                    {
                                        // Below two character widths per month the pair is picked
                                        // from the year's span, and from then on both rows use
                                        // year, decade or century units with different counts.
                                        // Example: with a reference width of 10 and a year
                                        // spanning 5, 5 is above neither 70 nor 35 nor 20 nor 8
                                        // but is above 4, so the header counts 25 years and the
                                        // detail row 5.
                                        float sizeOfYear = GetSizeOf(timeScale, TimeUnit.Year);
                                        if (sizeOfYear > 7 * sizeOfChar)
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Year, "yyyy");
                                            rows[1] = new TimeScaleRow(TimeUnit.Quarter);
                                        }
                                        else if (sizeOfYear > 3.5 * sizeOfChar)
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Year, "yyyy");
                                            rows[1] = new TimeScaleRow(TimeUnit.HalfYear);
                                        }
                                        else if (sizeOfYear > 2 * sizeOfChar)
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Year, 5, "yyyy");
                                            rows[1] = new TimeScaleRow(TimeUnit.Year, "yy");
                                        }
                                        else if (sizeOfYear > 0.8 * sizeOfChar)
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Year, 10, "yyyy");
                                            rows[1] = new TimeScaleRow(TimeUnit.Year, 5, "yy");
                                        }
                                        else if (sizeOfYear > 0.4 * sizeOfChar)
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Year, 25, "yyyy");
                                            rows[1] = new TimeScaleRow(TimeUnit.Year, 5, "yy");
                                        }
                                        else if (sizeOfYear > 0.2 * sizeOfChar)
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Decade, 5);
                                            rows[1] = new TimeScaleRow(TimeUnit.Decade, "yy");
                                        }
                                        else if (sizeOfYear > 0.04 * sizeOfChar)
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Century);
                                            rows[1] = new TimeScaleRow(TimeUnit.Decade, 5, "yy");
                                        }
                                        else if (sizeOfYear > 0.015 * sizeOfChar)
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Century, 10, "yyyy");
                                            rows[1] = new TimeScaleRow(TimeUnit.Century, 2, "yyyy");
                                        }
                                        else 
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Century, 10, "yyyy");
                                            TimeScaleRow row = new TimeScaleRow(TimeUnit.Century, 5, "yyyy");
                                            row.TruncateLabels = false;
                                            rows[1] = row;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            // Set after the cascade: the header row's labels sit at the near edge and the detail
            // row's labels are centered.
            rows[0].TextAlign = StringAlignment.Near;
            rows[1].TextAlign = StringAlignment.Center;
            return rows;
        }

        /// <summary>
        /// Builds three rows from coarsest to finest, adding a middle unit between header and
        /// detail. Its thresholds largely match the two-row case, though the hour and day cut-offs
        /// differ. Every leaf assigns all three slots before alignment, and the narrowest fallback
        /// again turns off TruncateLabels on the finest row only.
        /// </summary>
        private static TimeScaleRow[] ComputeThreeRows(TimeScale timeScale)
        {
            TimeScaleRow[] rows = new TimeScaleRow[3];
            using (System.Drawing.Graphics graphics = timeScale.CreateGraphics())
            {
                float sizeOfChar;
                if (timeScale.UseCompatibleTextRendering)
                {
                    sizeOfChar = graphics.MeasureString("W", timeScale.Font).Width;
                }
                else
                {
                    sizeOfChar = System.Windows.Forms.TextRenderer.MeasureText(graphics,
                        "W", timeScale.Font).Width;
                }

                if (GetSizeOf(timeScale, TimeUnit.Second) > 2 * sizeOfChar)
                {
                    rows[0] = new TimeScaleRow(TimeUnit.Hour, fullDayMonthNotation + " yyyy, " + hourNotation);
                    rows[1] = new TimeScaleRow(TimeUnit.Minute, hourMinuteNotation);
                    rows[2] = new TimeScaleRow(TimeUnit.Second, "%s");
                }
                else
                {
                    float sizeOfMinute = GetSizeOf(timeScale, TimeUnit.Minute);
                    if (sizeOfMinute > 32 * sizeOfChar)
                    {
                        rows[0] = new TimeScaleRow(TimeUnit.Hour, fullDayMonthNotation + " yyyy, " + hourNotation);
                        rows[1] = new TimeScaleRow(TimeUnit.Minute, hourMinuteNotation);
                        rows[2] = new TimeScaleRow(TimeUnit.Second, 5, "%s");
                    }
                    else if (sizeOfMinute > 16 * sizeOfChar)
                    {
                        rows[0] = new TimeScaleRow(TimeUnit.Hour, fullDayMonthNotation + " yyyy, " + hourNotation);
                        rows[1] = new TimeScaleRow(TimeUnit.Minute, hourMinuteNotation);
                        rows[2] = new TimeScaleRow(TimeUnit.Second, 15, "%s");
                    }
                    else if (sizeOfMinute > 2 * sizeOfChar)
                    {
                        // When a minute spans more than 2 but at most 16 character widths, half
                        // days head the scale with hours in the middle and each minute in the
                        // detail row.
                        rows[0] = new TimeScaleRow(TimeUnit.HalfDay, fullDayMonthNotation + " yyyy, TTT");
                        rows[1] = new TimeScaleRow(TimeUnit.Hour, hourNotation);
                        rows[2] = new TimeScaleRow(TimeUnit.Minute, "%m");
                    }
                    else
                    {
                        float sizeOfHour = GetSizeOf(timeScale, TimeUnit.Hour);
                        if (sizeOfHour > 32 * sizeOfChar)
                        {
                            rows[0] = new TimeScaleRow(TimeUnit.HalfDay, fullDayMonthNotation + " yyyy, TTT");
                            rows[1] = new TimeScaleRow(TimeUnit.Hour, hourNotation);
                            rows[2] = new TimeScaleRow(TimeUnit.Minute, 5, "%m");
                        }
                        else if (sizeOfHour > 14 * sizeOfChar)
                        {
                            rows[0] = new TimeScaleRow(TimeUnit.HalfDay, fullDayMonthNotation + " yyyy, TTT");
                            rows[1] = new TimeScaleRow(TimeUnit.Hour, hourNotation);
                            rows[2] = new TimeScaleRow(TimeUnit.Minute, 15, "%m");

                        }
                        else if (sizeOfHour > 10 * sizeOfChar)
                        {
                            rows[0] = new TimeScaleRow(TimeUnit.HalfDay, fullDayMonthNotation + " yyyy, TTT");
                            rows[1] = new TimeScaleRow(TimeUnit.Hour, hourNotation);
                            rows[2] = new TimeScaleRow(TimeUnit.Minute, 15, "%m");
                        }
                        else if (sizeOfHour > 2 * sizeOfChar)
                        {
                            // This branch and the next are the only ones to read
                            // shortHourNotation, for the detail row; the middle row splits each
                            // day into half days.
                            rows[0] = new TimeScaleRow(TimeUnit.Day, fullDayMonthNotation + ", yyyy");
                            rows[1] = new TimeScaleRow(TimeUnit.HalfDay, "TTT");
                            rows[2] = new TimeScaleRow(TimeUnit.Hour, shortHourNotation);
                        }
                        else
                        {
                            // Example: with a reference width of 10 and a day spanning 100, 100 is
                            // not above 140 or 120 but is above 70, so the header is Week, the
                            // middle row shows days with the medium fragment and the detail row
                            // half days.
                            float sizeOfDay = GetSizeOf(timeScale, TimeUnit.Day);
                            if (sizeOfDay > 14 * sizeOfChar)
                            {
                                rows[0] = new TimeScaleRow(TimeUnit.Day, fullDayMonthNotation + ", yyyy");
                                rows[1] = new TimeScaleRow(TimeUnit.HalfDay, "TTT");
                                rows[2] = new TimeScaleRow(TimeUnit.Hour, 4, shortHourNotation);
                            }
                            else if (sizeOfDay > 12 * sizeOfChar)
                            {
                                rows[0] = new TimeScaleRow(TimeUnit.Week, "WWW, yyyy");
                                rows[1] = new TimeScaleRow(TimeUnit.Day, fullDayMonthNotation);
                                rows[2] = new TimeScaleRow(TimeUnit.HalfDay, "TTT");
                            }
                            else if (sizeOfDay > 7 * sizeOfChar)
                            {
                                rows[0] = new TimeScaleRow(TimeUnit.Week, "WWW, yyyy");
                                rows[1] = new TimeScaleRow(TimeUnit.Day, mediumDayMonthNotation);
                                rows[2] = new TimeScaleRow(TimeUnit.HalfDay, "TTT");
                            }
                            else if (sizeOfDay > 5 * sizeOfChar)
                            {
                                rows[0] = new TimeScaleRow(TimeUnit.Week, "WWW, yyyy");
                                rows[1] = new TimeScaleRow(TimeUnit.Day, shortDayMonthNotation);
                                rows[2] = new TimeScaleRow(TimeUnit.HalfDay, "TTT");
                            }
                            else if (sizeOfDay > 4 * sizeOfChar)
                            {
                                // Once a day spans 5 character widths or less, quarters head the
                                // scale and months sit in the middle, with days and then weeks in
                                // the detail row as the span keeps shrinking.
                                rows[0] = new TimeScaleRow(TimeUnit.Quarter, "QQQ, yyyy");
                                rows[1] = new TimeScaleRow(TimeUnit.Month, "MMMM yyyy");
                                rows[2] = new TimeScaleRow(TimeUnit.Day, "ddd dd");
                            }
                            else if (sizeOfDay > 2 * sizeOfChar)
                            {
                                rows[0] = new TimeScaleRow(TimeUnit.Quarter, "QQQ, yyyy");
                                rows[1] = new TimeScaleRow(TimeUnit.Month, "MMMM yyyy");
                                rows[2] = new TimeScaleRow(TimeUnit.Day);
                            }
                            else
                            {
                                float sizeOfWeek = GetSizeOf(timeScale, TimeUnit.Week);
                                if (sizeOfWeek > 3 * sizeOfChar)
                                {
                                    rows[0] = new TimeScaleRow(TimeUnit.Quarter, "QQQ, yyyy");
                                    rows[1] = new TimeScaleRow(TimeUnit.Month, "MMMM yyyy");
                                    rows[2] = new TimeScaleRow(TimeUnit.Week);
                                }
                                else
                                {
                                    float sizeOfMonth = GetSizeOf(timeScale, TimeUnit.Month);
                                    if (sizeOfMonth > 6 * sizeOfChar)
                                    {
                                        // Narrow months push the header to half years and the
                                        // middle row to quarters, so each row stays coarser than
                                        // the one below it.
                                        rows[0] = new TimeScaleRow(TimeUnit.HalfYear, "YYY, yyyy");
                                        rows[1] = new TimeScaleRow(TimeUnit.Quarter, "QQQ, yyyy");
                                        rows[2] = new TimeScaleRow(TimeUnit.Month, "MMMM");
                                    }
                                    else if (sizeOfMonth > 3 * sizeOfChar)
                                    {
                                        rows[0] = new TimeScaleRow(TimeUnit.HalfYear, "YYY, yyyy");
                                        rows[1] = new TimeScaleRow(TimeUnit.Quarter, "QQQ, yyyy");
                                        rows[2] = new TimeScaleRow(TimeUnit.Month, "MMM");
                                    }
                                    else if (sizeOfMonth > 2 * sizeOfChar)
                                    {
                                        rows[0] = new TimeScaleRow(TimeUnit.Year, "yyyy");
                                        rows[1] = new TimeScaleRow(TimeUnit.HalfYear, "YYY, yyyy");
                                        rows[2] = new TimeScaleRow(TimeUnit.Month, "MM");
                                    }
                                    else
                                    {
                                        // Year-based rows use three falling counts, for example
                                        // 100, 25 and 5 years when a year spans more than 0.4 but
                                        // at most 0.8 character widths.
                                        float sizeOfYear = GetSizeOf(timeScale, TimeUnit.Year);
                                        if (sizeOfYear > 7 * sizeOfChar)
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Year, 5, "yyyy");
                                            rows[1] = new TimeScaleRow(TimeUnit.Year, "yyyy");
                                            rows[2] = new TimeScaleRow(TimeUnit.Quarter);
                                        }
                                        else if (sizeOfYear > 3.5 * sizeOfChar)
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Year, 5, "yyyy");
                                            rows[1] = new TimeScaleRow(TimeUnit.Year, "yyyy");
                                            rows[2] = new TimeScaleRow(TimeUnit.HalfYear);
                                        }
                                        else if (sizeOfYear > 2 * sizeOfChar)
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Year, 20, "yyyy");
                                            rows[1] = new TimeScaleRow(TimeUnit.Year, 5, "yyyy");
                                            rows[2] = new TimeScaleRow(TimeUnit.Year, "yy");
                                        }
                                        else if (sizeOfYear > 0.8 * sizeOfChar)
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Year, 40, "yyyy");
                                            rows[1] = new TimeScaleRow(TimeUnit.Year, 10, "yyyy");
                                            rows[2] = new TimeScaleRow(TimeUnit.Year, 5, "yy");
                                        }
                                        else if (sizeOfYear > 0.4 * sizeOfChar)
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Year, 100, "yyyy");
                                            rows[1] = new TimeScaleRow(TimeUnit.Year, 25, "yyyy");
                                            rows[2] = new TimeScaleRow(TimeUnit.Year, 5, "yy");
                                        }
                                        else if (sizeOfYear > 0.2 * sizeOfChar)
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Decade, 20);
                                            rows[1] = new TimeScaleRow(TimeUnit.Decade, 5);
                                            rows[2] = new TimeScaleRow(TimeUnit.Decade, "yy");
                                        }
                                        else if (sizeOfYear > 0.04 * sizeOfChar)
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Century, 4);
                                            rows[1] = new TimeScaleRow(TimeUnit.Century);
                                            rows[2] = new TimeScaleRow(TimeUnit.Decade, 5, "yy");
                                        }
                                        else if (sizeOfYear > 0.015 * sizeOfChar)
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Century, 40, "yyyy");
                                            rows[1] = new TimeScaleRow(TimeUnit.Century, 10, "yyyy");
                                            rows[2] = new TimeScaleRow(TimeUnit.Century, 2, "yyyy");
                                        }
                                        else 
                                        {
                                            rows[0] = new TimeScaleRow(TimeUnit.Century, 40, "yyyy");
                                            rows[1] = new TimeScaleRow(TimeUnit.Century, 10, "yyyy");
                                            TimeScaleRow row = new TimeScaleRow(TimeUnit.Century, 5, "yyyy");
                                            row.TruncateLabels = false;
                                            rows[2] = row;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            // The two upper rows align to the near edge and only the finest row is centered.
            rows[0].TextAlign = StringAlignment.Near;
            rows[1].TextAlign = StringAlignment.Near;
            rows[2].TextAlign = StringAlignment.Center;
            return rows;
        }

        /// <summary>
        /// Returns the on-scale size of one unit by taking the time the time line gives after
        /// FirstVisibleTime, adding one unit with the current culture's calendar, and asking the
        /// time line for the units between the two instants. The builders compare this result
        /// directly with the reference character width, so both are treated as the same measure.
        /// Because the span starts at that particular time, units of varying length such as months
        /// are measured for the occurrence at the start of the view.
        /// </summary>
        private static float GetSizeOf(TimeScale timeScale, TimeUnit unit)
        {
            DateTime time1 = timeScale.TimeLine.GetNextTime(timeScale.FirstVisibleTime);
            DateTime time2 = TimeUtil.AddTimeUnit(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.Calendar, 
                time1, unit, 1);
            return (float)timeScale.TimeLine.GetUnits(time1, time2);
            
        }
    }
}
