using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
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

        static IActivity Activity(IGanttModel m, string id, double startDay, double days, IActivityCollection into = null)
        {
            IActivity a = m.NewActivity();
            a.ID = id;
            a.TimeInterval = new DateTimeInterval(D0.AddDays(startDay), TimeSpan.FromDays(days));
            (into ?? m.Activities).Add(a);
            return a;
        }

        // The mouse as WinForms hands it to a control: down, moves, up.
        static void Drag(Control c, Point from, params Point[] to)
        {
            Action<string, Point, int> send = (name, p, clicks) => typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, clicks, p.X, p.Y, 0) });
            send("OnMouseDown", from, 1);
            foreach (Point p in to) send("OnMouseMove", p, 0);
            send("OnMouseUp", to[to.Length - 1], 1);
        }

        static Point Center(RectangleF r)
        {
            return new Point((int)(r.X + r.Width / 2), (int)(r.Y + r.Height / 2));
        }

        // The screen line of a row of the table or the sheet
        static int ScreenY(Control c, int y)
        {
            return c.PointToScreen(new Point(0, y)).Y;
        }

        [Fact]
        public void GanttChartShowsTheModelRowsInItsTableAndSheetScrolledAndZoomedTogether()
        {
            SimpleGanttModel m = new SimpleGanttModel();
            IActivity a = Activity(m, "A", 0, 1), b = Activity(m, "B", 2, 1), s = Activity(m, "S", 1, 2);
            Activity(m, "C", 1, 2, s.ChildActivities);
            for (int i = 0; i < 20; i++) Activity(m, "X" + i, i, 1);
            using (GanttChart chart = new GanttChart(false)) {
                chart.Size = new Size(600, 300);
                chart.GanttModel = m;
                chart.CreateControl();
                ActivityTable table = chart.GanttTable;
                ActivitySheet sheet = chart.GanttSheet;
                Func<string> rows = () => {
                    Assert.Equal(table.RowCount, sheet.RowCount);
                    Assert.All(Enumerable.Range(0, sheet.RowCount), i => Assert.Same(table.GetActivityAt(i), sheet.GetActivityAt(i)));
                    return string.Join(",", Enumerable.Range(0, 5).Select(i => sheet.GetActivityAt(i).ID));
                };
                Assert.Equal("A,B,S,C,X0", rows());
                Assert.Equal(ScreenY(table, table.GetRowPosition(3)), ScreenY(sheet, sheet.GetRowPosition(3)));
                chart.Collapse(s);
                Assert.Equal("A,B,S,X0,X1", rows());
                Assert.False(chart.IsExpanded(s));
                chart.ExpandRow(2);
                Assert.Equal("A,B,S,C,X0", rows());

                chart.FirstVisibleRow = 5;
                chart.ScrollDown();
                Assert.Equal(6, sheet.FirstVisibleRow);
                Assert.Equal(ScreenY(table, table.GetRowPosition(7)), ScreenY(sheet, sheet.GetRowPosition(7)));

                chart.VisibleTimeInterval = new DateTimeInterval(D0, D0.AddDays(4));
                Assert.Equal(new DateTimeInterval(D0, D0.AddDays(4)), sheet.VisibleTimeInterval);
                chart.ZoomIn();
                Assert.True(sheet.VisibleDuration < TimeSpan.FromDays(4));
                Assert.Equal(chart.TimeScale.VisibleTimeInterval, sheet.VisibleTimeInterval);
                DateTime first = sheet.FirstVisibleTime;
                chart.ScrollRight();
                Assert.True(sheet.FirstVisibleTime > first);
                Assert.Equal(chart.TimeScale.VisibleTimeInterval, sheet.VisibleTimeInterval);
                chart.ZoomToFit(false);
                Assert.InRange(sheet.GetLocation(D0), 0, chart.TimeMargin);
            }
        }

        [Fact]
        public void GanttChartEditsTheActivityTreeAndLinksActivitiesWithTheMouse()
        {
            SimpleGanttModel m = new SimpleGanttModel();
            IActivity a = Activity(m, "A", 0, 1), b = Activity(m, "B", 2, 1);
            using (GanttChart chart = new GanttChart(false)) {
                chart.Size = new Size(600, 300);
                chart.GanttModel = m;
                chart.CreateControl();
                chart.VisibleTimeInterval = new DateTimeInterval(D0, D0.AddDays(4));
                chart.CurrentRow = 0;
                Assert.Equal(1, chart.NewActivity("N", "New", new DateTimeInterval(D0, TimeSpan.FromDays(1))));
                IActivity n = chart.GetCurrentActivity();
                Assert.Same(n, chart.GanttSheet.GetActivityAt(1));
                chart.IndentActivity(n);
                Assert.Same(a, n.Parent);
                Assert.True(chart.IsExpanded(a));
                chart.OutdentActivity(n);
                Assert.Null(n.Parent);
                Assert.Equal(new[] { a, n, b }, m.Activities.ToArray());

                List<string> asked = new List<string>();
                chart.BeforeCreateConstraint += (o, e) => { asked.Add(e.FromActivity.ID + ">" + e.ToActivity.ID); e.ConstraintType = ConstraintType.StartToStart; };
                chart.InstantEditing = false;
                Point from = Center(chart.GanttSheet.GetActivityBarBounds(a)), to = Center(chart.GanttSheet.GetActivityBarBounds(b));
                Drag(chart.GanttSheet, from, new Point(from.X, from.Y + 8), to);
                Assert.Equal(new[] { "A>B" }, asked);
                Assert.Equal(ConstraintType.StartToStart, m.FindConstraint("A", "B").Type);
                chart.CanCreateConstraint = false;
                Drag(chart.GanttSheet, to, new Point(to.X, to.Y - 8), from);
                Assert.Null(m.FindConstraint("B", "A"));
            }
        }

        [Fact]
        public void ReservationChartShowsAReservationPerRowAndMovesThemUpAndDown()
        {
            SimpleGanttModel m = new SimpleGanttModel();
            IResource r1 = m.NewResource(), r2 = m.NewResource();
            m.Resources.AddRange(new[] { r1, r2 });
            IReservation ra = m.NewReservation(Activity(m, "A", 0, 1), r1), rb = m.NewReservation(Activity(m, "B", 2, 1), r2),
                rs = m.NewReservation(Activity(m, "S", 1, 2), r1);
            m.Reservations.AddRange(new[] { ra, rb, rs });
            using (ReservationChart chart = new ReservationChart(false)) {
                chart.Size = new Size(600, 300);
                chart.GanttModel = m;
                chart.CreateControl();
                chart.VisibleTimeInterval = new DateTimeInterval(D0, D0.AddDays(4));
                ReservationSheet sheet = chart.GanttSheet;
                Func<IReservation[]> rows = () => {
                    Assert.Equal(chart.RowCount, sheet.RowCount);
                    return Enumerable.Range(0, sheet.RowCount).Select(i => { Assert.Same(chart.GetReservationAt(i), sheet.GetReservationAt(i)); return sheet.GetReservationAt(i); }).ToArray();
                };
                Assert.Equal(new[] { ra, rb, rs }, rows());
                RectangleF bar = sheet.GetActivityBarBounds(rb);
                Assert.Equal(sheet.GetLocation(D0.AddDays(2)), bar.X);
                Assert.Equal(ScreenY(chart.GanttTable, chart.GanttTable.GetRowPosition(1)) + 2, ScreenY(sheet, (int)bar.Y));
                Assert.Same(rb, sheet.HitTest(Center(bar)).Reservation);

                chart.MoveReservationDown(ra);
                Assert.Equal(new[] { rb, ra, rs }, rows());
                chart.MoveReservationUp(rs);
                chart.MoveReservationUp(rb);   // the first stays first
                Assert.Equal(new[] { rb, rs, ra }, rows());
                Assert.Same(rs, sheet.HitTest(Center(sheet.GetActivityBarBounds(rs))).Reservation);
                Assert.Equal(new[] { ra, rb, rs }, m.Reservations.ToArray());
            }
        }

        [Fact]
        public void CalendarViewPlacesTheActivitiesInTheirDaysAndEditsTheirDates()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;   // weeks begin on Sunday
            SimpleGanttModel m = new SimpleGanttModel();
            IActivity a = Activity(m, "A", 0.25, 0.5), a2 = Activity(m, "A2", 0.5, 0.25), b = Activity(m, "B", 4, 4), ms = Activity(m, "M", 1, 0);
            ms.Milestone = true;
            IResource r = m.NewResource();
            m.Resources.Add(r);
            m.Reservations.Add(m.NewReservation(a2, r));
            try {
                using (CalendarView c = new CalendarView(false, false)) {
                    c.Size = new Size(720, 400);
                    c.GanttModel = m;
                    c.FirstVisibleDate = D0;
                    c.CreateControl();
                    Assert.Equal(D0.AddDays(-1), c.FirstVisibleDate);
                    Rectangle cells = c.CellsRectangle;
                    Func<int, int, DateTime> day = (x, y) => c.FirstVisibleDate.AddDays((y - cells.Y) / c.RowHeight * 7 + (x - cells.X) / c.ColumnWidth);
                    // each piece of bar as: first day-last day@line text
                    Func<IActivity, string> bars = x => {
                        c.ToImage().Dispose();
                        List<string> l = new List<string>();
                        c.IterateActivities((ad, cell, bar, start, end) => {
                            if (ad.activity == x) l.Add(day(bar.X, bar.Y).Day + "-" + day(bar.Right - 1, bar.Y).Day + "@" + ad.position + " " + ad.style.GetText(x));
                            return true;
                        });
                        return string.Join("|", l);
                    };
                    Assert.Equal("1-1@0 A,12:00:00", bars(a));
                    Assert.Equal("1-1@1 A2,06:00:00", bars(a2));
                    Assert.Equal("5-6@0 B,4.00:00:00|7-8@0 B,4.00:00:00", bars(b));
                    Assert.Equal("2-2@0 M", bars(ms));
                    Assert.StartsWith("Activity : A\nStart : 01/01/2024 06:00:00\n", c.GetActivityToolTip(a));
                    c.BarStyles.Insert(0, new CalendarViewBarStyle { StyleFor = "ID == 'B'", DisplayedText = "'<' + ID + '>'" });
                    Assert.Equal("5-6@0 <B>|7-8@0 <B>", bars(b));
                    CalendarViewBarStyleCollection own = new CalendarViewBarStyleCollection();
                    int changes = 0;
                    own.CollectionChanged += (x, y) => changes++;
                    own.Add(new CalendarViewBarStyle());
                    Assert.Equal(1, changes);
                    c.Resource = r;
                    Assert.Equal("", bars(a) + bars(b));
                    Assert.Equal("1-1@0 A2,06:00:00", bars(a2));
                    c.Resource = null;
                    c.FirstVisibleDate = D0.AddDays(7);
                    Assert.Equal("", bars(a));
                    Assert.Equal("7-8@0 <B>", bars(b));
                    c.FirstVisibleDate = D0;

                    // hit testing
                    List<Rectangle> pieces = new List<Rectangle>();
                    c.ToImage().Dispose();
                    c.IterateActivities((ad, cell, bar, start, end) => { if (ad.activity == a || ad.activity == b) pieces.Add(bar); return true; });
                    CalendarView.HitTestInfo hit = c.HitTest(Center(pieces[0]));
                    Assert.Equal(CalendarView.HitTestType.Activity, hit.Type);
                    Assert.Same(a, hit.Activity);
                    Assert.Equal(D0, hit.Date.Date);
                    hit = c.HitTest(new Point(cells.X + 3 * c.ColumnWidth + 50, cells.Y + c.RowHeight - 10));
                    Assert.Equal(CalendarView.HitTestType.Day, hit.Type);
                    Assert.Equal(D0.AddDays(2), hit.Date);
                    Assert.Equal(CalendarView.HitTestType.DayHeader, c.HitTest(new Point(cells.X + 50, cells.Y + 3)).Type);
                    Assert.Equal(CalendarView.HitTestType.ColumnHeader, c.HitTest(new Point(50, cells.Y - 3)).Type);

                    // a bar dragged a week down moves the activity; its end dragged a day right lengthens it
                    List<string> edits = new List<string>();
                    c.BeforeEditActivity += (o, e) => edits.Add(e.Action + " " + e.Activity.ID);
                    Point p = Center(pieces[1]);
                    Drag(c, p, new Point(p.X, p.Y + c.RowHeight));
                    Assert.Equal(new DateTimeInterval(D0.AddDays(11), TimeSpan.FromDays(4)), b.TimeInterval);
                    p = new Point(pieces[0].Right - 1, p.Y);
                    Drag(c, p, new Point(p.X + c.ColumnWidth, p.Y));
                    Assert.Equal(new DateTimeInterval(D0.AddHours(6), D0.AddHours(42)), a.TimeInterval);
                    Assert.Equal(new[] { "FromProperty B", "ToProperty A" }, edits);
                    c.BeforeEditActivity += (o, e) => e.Cancel = true;
                    p = Center(pieces[0]);
                    Drag(c, p, new Point(p.X + c.ColumnWidth, p.Y));
                    Assert.Equal(D0.AddHours(6), a.StartTime);
                }
            } finally {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        class PaintedLoadChart : LoadChart
        {
            public PaintedLoadChart() : base(false) { }

            // The chart's own paint path; TimeControl refuses to finish it without a licence.
            public Bitmap PaintToBitmap()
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

                Bitmap bmp = chart.PaintToBitmap();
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
