using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ILOG.Views.Gantt;
using ILOG.Views.Gantt.Data;
using ILOG.Views.Gantt.Windows.Forms;
using Xunit;

namespace Gantt.Tests
{
    // The charts are created behind the licence check, through their internal constructors.
    public class ChartTests
    {
        static readonly DateTime D0 = new DateTime(2024, 1, 1);

        static IActivity Activity(IGanttModel m, string id, int startDay, int days)
        {
            IActivity a = m.NewActivity();
            a.ID = id;
            a.TimeInterval = new DateTimeInterval(D0.AddDays(startDay), TimeSpan.FromDays(days));
            m.Activities.Add(a);
            return a;
        }

        class PaintedLoadChart : LoadChart
        {
            public PaintedLoadChart() : base(false) { }

            // The chart's own paint path; TimeControl refuses to finish it without a licence.
            public Bitmap Paint()
            {
                Bitmap bmp = new Bitmap(Width, Height);
                using (Graphics g = Graphics.FromImage(bmp)) {
                    Assert.Throws<LicenseException>(() => OnPaint(new PaintEventArgs(g, ClientRectangle)));
                }
                return bmp;
            }
        }

        [Fact]
        public void LoadChartShowsTheLoadOfAResourceAgainstItsMaximum()
        {
            SimpleGanttModel m = new SimpleGanttModel();
            IResource r = m.NewResource();
            r.ID = "R";
            r.MaxUnits = 1;
            m.Resources.Add(r);
            m.Reservations.Add(m.NewReservation(Activity(m, "A", 0, 2), r));   // days 0-1
            m.Reservations.Add(m.NewReservation(Activity(m, "B", 1, 2), r));   // days 1-2: day 1 is over-allocated

            using (PaintedLoadChart chart = new PaintedLoadChart()) {
                chart.Size = new Size(440, 200);
                chart.AutoScaleUpdate = false;
                chart.MaxScaleValue = 4;
                chart.GanttModel = m;
                chart.ResourceID = "R";
                chart.CreateControl();
                chart.SetTimeInterval(D0, D0.AddDays(4));
                Assert.Same(r, chart.Resource);

                Bitmap bmp = chart.Paint();
                Rectangle tr = chart.TimeRectangle;
                Color chartColor = chart.ChartColor;
                Func<int, int> filled = day => {
                    int x = tr.X + (int)(tr.Width * (day + 0.5) / 4), n = 0;
                    int empty = bmp.GetPixel(x, tr.Top + 2).ToArgb();
                    for (int y = tr.Top; y < tr.Bottom; y++) {
                        if (bmp.GetPixel(x, y).ToArgb() != empty) n++;
                    }
                    return n;
                };
                int one = filled(0), two = filled(1), after = filled(2), none = filled(3);
                Assert.True(one - none > 10, "a load of 1 is drawn");              // none: the grid lines only
                Assert.InRange(two - none, 2 * (one - none) - 4, 2 * (one - none) + 4);
                Assert.InRange(after, one - 2, one + 2);

                // the over-allocated part is hatched with a darker color than the chart's
                int xs = tr.X + (int)(tr.Width * 1.5 / 4);
                bool darker = false;
                for (int y = tr.Bottom - two; y < tr.Bottom - one - 2; y++) {
                    Color c = bmp.GetPixel(xs, y);
                    darker |= c.GetBrightness() < chartColor.GetBrightness() - 0.05;
                }
                Assert.True(darker);
            }
        }
    }
}
