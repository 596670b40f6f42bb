using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Threading;
using ILOG.Views.Gantt;
using ILOG.Views.Gantt.Windows.Forms;
using ILOG.Views.Windows.Forms;
using Xunit;

namespace Gantt.Tests
{
    // The controls are created behind the licence check, through their internal constructors.
    public class TimeScaleTests : IDisposable
    {
        static readonly DateTime Start = new DateTime(2024, 1, 1);
        readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;
        readonly TimeScale _scale;

        public TimeScaleTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            _scale = new TimeScale(false) { Width = 800 };
            _scale.CreateControl();
            _scale.SetTimeInterval(Start, Start.AddDays(7));
        }

        public void Dispose()
        {
            _scale.Dispose();
            Thread.CurrentThread.CurrentCulture = _culture;
        }

        static void AssertClose(DateTime expected, DateTime actual)
        {
            Assert.InRange(actual, expected.AddMinutes(-30), expected.AddMinutes(30));
        }

        [Fact]
        public void TimeScaleLaysOutRowsAndLabelsTheirPeriods()
        {
            Assert.Equal(2, _scale.Rows.Count);
            Assert.Equal(TimeUnit.Day, _scale.Rows[0].TimeUnit);
            TimeScaleRow halfDays = _scale.Rows[1];
            Assert.Equal(TimeUnit.HalfDay, halfDays.TimeUnit);

            List<string> labels = new List<string>();
            foreach (DateTime time in halfDays.GetTimeSampler()) {
                labels.Add(time.ToString("dd HH ") + string.Format(halfDays.FormatInfo, "{0:" + halfDays.DisplayFormat + "}", time));
            }
            Assert.Equal(15, labels.Count);
            Assert.Equal(new[] { "01 00 AM", "01 12 PM", "02 00 AM" }, labels.GetRange(0, 3));

            Assert.Equal("Week 1, 2024 Q1 H1 PM 8766", string.Format(_scale.FormatInfo, "{0:WWW, yyyy QQ YY TT #DDDD}", Start.AddHours(13)));
        }

        [Fact]
        public void ZoomingAndScrollingChangeTheVisibleRange()
        {
            _scale.ZoomIn();
            AssertClose(Start.AddDays(7 / 3.0), _scale.FirstVisibleTime);
            AssertClose(Start.AddDays(14 / 3.0), _scale.LastVisibleTime);
            TimeScaleRow hours = _scale.Rows[1];
            Assert.Equal(TimeUnit.Hour, hours.TimeUnit);

            DateTime first = _scale.FirstVisibleTime;
            TimeSpan duration = _scale.VisibleDuration;
            _scale.ScrollRight();
            AssertClose(first.AddTicks(duration.Ticks / 10), _scale.FirstVisibleTime);
            Assert.Same(hours, _scale.Rows[1]);

            int changes = 0;
            _scale.TimeLineChanged += delegate { changes++; };
            _scale.ZoomAnimationSteps = 4;
            first = _scale.FirstVisibleTime;
            _scale.ZoomOut();
            AssertClose(first - duration, _scale.FirstVisibleTime);
            AssertClose(first + duration + duration, _scale.LastVisibleTime);
            Assert.True(changes >= 4);
        }

        [Fact]
        public void TimeGridsAndDateIndicatorsPaintAtTheirDates()
        {
            TimeGridCollection grids = new TimeGridCollection(_scale);
#pragma warning disable 618
            grids.Add(new NonWorkingTimeGrid { ForeColor = Color.Green });
#pragma warning restore 618
            grids.Add(new DefaultTimeGrid { DashStyle = GridLineStyle.Solid, Color = Color.Red });
            grids.Add(new TimeRangeGrid(new DateTimeInterval(Start.AddDays(2), Start.AddDays(3))) { UseHatch = false, ForeColor = Color.Blue });
            DateIndicatorCollection indicators = new DateIndicatorCollection(_scale);
            indicators.Add(new DateIndicator { Time = Start.AddDays(3.5), Color = Color.Lime, DashStyle = DashStyle.Solid });

            Rectangle r = _scale.TimeRectangle;
            using (Bitmap image = new Bitmap(r.Width, r.Height))
            using (Graphics g = Graphics.FromImage(image)) {
                g.Clear(Color.White);
                grids.Paint(g, r, false, false, null);
                indicators[0].Paint(g, r);
                Func<double, Color, bool> paintedAt = (days, color) => {
                    int x = (int)_scale.GetLocation(Start.AddDays(days));
                    for (int dx = -1; dx <= 1; dx++) {
                        if (image.GetPixel(x + dx, r.Height / 2).ToArgb() == color.ToArgb()) return true;
                    }
                    return false;
                };
                Assert.True(paintedAt(1, Color.Red));
                Assert.True(paintedAt(4, Color.Red));
                Assert.False(paintedAt(1.25, Color.Red));
                Assert.True(paintedAt(1.42, Color.White));
                Assert.True(paintedAt(1.83, Color.Green));
                Assert.True(paintedAt(5.5, Color.Green));
                Assert.True(paintedAt(2.4, Color.Blue));
                Assert.True(paintedAt(3.5, Color.Lime));
            }
        }
    }
}
