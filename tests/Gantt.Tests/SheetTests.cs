using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ILOG.Views.Gantt;
using ILOG.Views.Gantt.Data;
using ILOG.Views.Gantt.Windows.Forms;
using Xunit;

namespace Gantt.Tests
{
    // The sheets are created behind the licence check, through their internal constructors.
    // Their rows come from the Gantt tables over the model, as the charts join them.
    public class SheetTests : IDisposable
    {
        interface IMouse
        {
            void Drag(Point from, Point to);
            void ClickAt(Point p);
        }

        // A left press at the first point, moves through the others and a release at the last
        static void Mouse(Action<MouseEventArgs> down, Action<MouseEventArgs> move, Action<MouseEventArgs> up, params Point[] points)
        {
            down(new MouseEventArgs(MouseButtons.Left, 1, points[0].X, points[0].Y, 0));
            foreach (Point p in points.Skip(1))
                move(new MouseEventArgs(MouseButtons.Left, 0, p.X, p.Y, 0));
            Point last = points.Last();
            up(new MouseEventArgs(MouseButtons.Left, 1, last.X, last.Y, 0));
        }

        class Activities : ActivitySheet, IMouse
        {
            public Activities() : base(false) { }
            public void ClickAt(Point p) { Mouse(OnMouseDown, OnMouseMove, OnMouseUp, p); }
            public void Drag(Point from, Point to)
            {
                Mouse(OnMouseDown, OnMouseMove, OnMouseUp, from, new Point(from.X + (to.Y == from.Y ? 8 : 0), from.Y + (to.Y == from.Y ? 0 : 8)), to);
            }
        }

        class Schedule : ScheduleSheet, IMouse
        {
            public Schedule() : base(false) { }
            public void ClickAt(Point p) { Mouse(OnMouseDown, OnMouseMove, OnMouseUp, p); }
            public void Drag(Point from, Point to) { Mouse(OnMouseDown, OnMouseMove, OnMouseUp, from, new Point(from.X + 8, from.Y), to); }
        }

        class Reservations : ReservationSheet, IMouse
        {
            public Reservations() : base(false) { }
            public void ClickAt(Point p) { Mouse(OnMouseDown, OnMouseMove, OnMouseUp, p); }
            public void Drag(Point from, Point to) { Mouse(OnMouseDown, OnMouseMove, OnMouseUp, from, new Point(from.X + 8, from.Y), to); }
        }

        static readonly DateTime D0 = new DateTime(2024, 1, 1);
        readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;
        readonly SimpleGanttModel _model = new SimpleGanttModel();
        readonly IActivity a, b, m, s, c;
        readonly IConstraint _ab;
        readonly List<IDisposable> _controls = new List<IDisposable>();

        public SheetTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            a = Act("A", 0, 1);
            b = Act("B", 2, 1);
            m = Act("M", 1, 0);
            m.Milestone = true;
            s = Act("S", 0, 0);
            c = Act("C", 1, 2, s.ChildActivities);
            _ab = _model.NewConstraint(a, b, ConstraintType.EndToStart);
            _model.Constraints.Add(_ab);
        }

        public void Dispose()
        {
            _controls.ForEach(x => x.Dispose());
            Thread.CurrentThread.CurrentCulture = _culture;
        }

        IActivity Act(string id, int startDay, double days, IActivityCollection into = null)
        {
            IActivity x = _model.NewActivity();
            x.ID = x.Name = id;
            x.TimeInterval = new DateTimeInterval(D0.AddDays(startDay), TimeSpan.FromDays(days));
            (into ?? _model.Activities).Add(x);
            return x;
        }

        T Show<T>(T sheet, GanttTable rows) where T : GanttSheet
        {
            rows.Height = 400;
            _controls.Add(sheet);
            _controls.Add(rows);
            sheet.Size = new Size(420, 300);
            sheet.CreateControl();
            sheet.RowController = rows;
            sheet.SetTimeInterval(D0, D0.AddDays(4));
            return sheet;
        }

        static Point Center(RectangleF r)
        {
            return new Point((int)(r.X + r.Width / 2), (int)(r.Y + r.Height / 2));
        }

        [Fact]
        public void ActivitySheetDrawsTheTableRowsWithTheBarsOfTheirStyles()
        {
            Activities sheet = Show(new Activities(), new ActivityTable(_model, false));
            GanttTable rows = (GanttTable)sheet.RowController;
            Assert.Equal(new[] { a, b, m, s, c }, Enumerable.Range(0, sheet.RowCount).Select(sheet.GetActivityAt));
            rows.CollapseRow(3);
            Assert.Equal(4, sheet.RowCount);
            Assert.Equal(-1, sheet.GetRowIndex(c));
            rows.ExpandRow(s);
            Assert.Equal(4, sheet.GetRowIndex(c));
            Assert.Equal(sheet.GetRowPosition(3) + rows.GetRowHeight(3), sheet.GetRowPosition(4));

            // the bar runs from the location of the start to the location of the end
            RectangleF bar = sheet.GetActivityBarBounds(a);
            Assert.Equal(sheet.GetLocation(a.StartTime), bar.X);
            Assert.Equal(sheet.GetLocation(a.EndTime), bar.Right);
            Assert.InRange(bar.Width, sheet.TimeRectangle.Width / 4 - 1, sheet.TimeRectangle.Width / 4 + 1);
            Assert.Equal(sheet.GetRowPosition(0) + 2, bar.Y);
            Assert.Equal(sheet.ActivityBarHeight, bar.Height);
            a.StartTime = D0.AddHours(12);
            Assert.Equal(sheet.GetLocation(D0.AddHours(12)), sheet.GetActivityBarBounds(a).X);

            // the styles are chosen by their filters
            Func<IActivity, string> styles = x => string.Join(",", sheet.GetActivityBarStyles(x).Cast<ActivityBarStyle>().Select(y => y.Name));
            Assert.Equal("Activity,Progress", styles(a));
            Assert.Equal("Summary", styles(s));
            Assert.Equal("Milestone", styles(m));
            Assert.InRange(Center(sheet.GetActivityBarBounds(m)).X, sheet.GetLocation(m.StartTime) - 1, sheet.GetLocation(m.StartTime) + 1);
            ActivityBarStyle late = new ActivityBarStyle { Name = "Late", StyleFor = "Name == 'B'" };
            sheet.ActivityBarStyles.Add(late);
            Assert.Equal("Activity,Progress,Late", styles(b));
            Assert.Equal("Activity,Progress", styles(a));
            ActivityBarStyleCollection own = new ActivityBarStyleCollection();
            int changes = 0;
            own.CollectionChanged += (x, y) => changes++;
            own.Add(new ActivityBarStyle());
            Assert.Equal(1, changes);

            // a change of the reservations chooses the styles again
            IResource plumber = _model.NewResource();
            plumber.Name = "Plumber";
            _model.Resources.Add(plumber);
            sheet.ActivityBarStyles.Add(new ActivityBarStyle { Name = "Plumbing", StyleFor = "Resource(0).Name == 'Plumber'" });
            Assert.Equal("Activity,Progress", styles(a));
            IReservation plumbing = Reserve(a, plumber);
            Assert.Equal("Activity,Progress,Plumbing", styles(a));
            _model.Reservations.Remove(plumbing);
            Assert.Equal("Activity,Progress", styles(a));

            // the progress bar covers the completed part of the activity (1 for all of it); its end sets it
            ActivityBarStyle progress = sheet.ActivityBarStyles["Progress"];
            a.WorkComplete = 1;
            Assert.Equal(a.TimeInterval, progress.GetTimeInterval(a));
            progress.SetToPropertyValue(a, a.StartTime.AddTicks(a.Duration.Ticks / 4));
            Assert.Equal(0.25f, a.WorkComplete);
        }

        [Fact]
        public void HitTestingFindsTheActivityTheConstraintOrTheDate()
        {
            Activities sheet = Show(new Activities(), new ActivityTable(_model, false));
            RectangleF barA = sheet.GetActivityBarBounds(a), barB = sheet.GetActivityBarBounds(b);
            GanttSheet.HitTestInfo hit = sheet.HitTest(Center(barA));
            Assert.Equal(GanttSheet.HitTestType.Activity, hit.Type);
            Assert.Same(a, hit.Activity);
            Assert.Equal(ActivityBarStyle.HitTestType.Bar, hit.StyleInfo.Type);
            Assert.Equal(0, hit.Row);
            Assert.Equal(sheet.GetTime(Center(barA).X), hit.Date);
            Assert.Equal(ActivityBarStyle.HitTestType.End, sheet.HitTest(new Point((int)barA.Right - 1, Center(barA).Y)).StyleInfo.Type);

            // the link leaves the end of A at its middle and goes to the start of B
            RectangleF link = sheet.GetConstraintBounds(_ab);
            Assert.True(link.Contains(barA) && link.Contains(barB));
            hit = sheet.HitTest(new Point((int)(barA.Right + barB.X) / 2, (int)(barA.Y + Math.Floor(barA.Height / 2))));
            Assert.Equal(GanttSheet.HitTestType.Constraint, hit.Type);
            Assert.Same(_ab, hit.Constraint);
            sheet.ConstraintLinkStyle = ConstraintLinkStyle.None;
            Assert.Equal(GanttSheet.HitTestType.None, sheet.HitTest(new Point((int)(barA.Right + barB.X) / 2, Center(barA).Y)).Type);

            hit = sheet.HitTest(new Point(Center(barB).X, Center(barA).Y));
            Assert.Equal(GanttSheet.HitTestType.None, hit.Type);
            Assert.InRange(hit.Date, D0.AddDays(2), D0.AddDays(3));
            Assert.Equal(-1, sheet.HitTest(new Point(10, sheet.GetRowPosition(5) + 5)).Row);
        }

        [Fact]
        public void DraggingABarMovesOrResizesTheActivitySnappedAfterBeforeEditActivity()
        {
            Activities sheet = Show(new Activities(), new ActivityTable(_model, false));
            List<string> log = new List<string>();
            sheet.BeforeEditActivity += (o, e) => log.Add(e.Action + " " + e.Activity.ID);
            float day = (float)(sheet.GetLocation(D0.AddDays(1)) - sheet.GetLocation(D0));
            Point p = Center(sheet.GetActivityBarBounds(a));
            sheet.Drag(p, new Point(p.X + (int)(day * 0.7), p.Y));
            Assert.Equal(0, a.StartTime.Minute);
            Assert.InRange(a.StartTime, D0.AddHours(15), D0.AddHours(18));
            Assert.Equal(TimeSpan.FromDays(1), a.Duration);
            Assert.Equal("FromAndToProperties A", log.Last());

            sheet.SnapUnit = TimeUnit.Day;
            RectangleF bar = sheet.GetActivityBarBounds(b);
            sheet.Drag(new Point((int)bar.Right - 1, Center(bar).Y), new Point((int)(bar.Right + day * 0.6), Center(bar).Y));
            Assert.Equal(new DateTimeInterval(D0.AddDays(2), D0.AddDays(4)), b.TimeInterval);
            Assert.Equal("ToProperty B", log.Last());

            BeforeEditActivityEventHandler cancel = (o, e) => e.Cancel = true;
            sheet.BeforeEditActivity += cancel;
            p = Center(sheet.GetActivityBarBounds(b));
            sheet.Drag(p, new Point(p.X + (int)day, p.Y));
            Assert.Equal(D0.AddDays(2), b.StartTime);
            sheet.BeforeEditActivity -= cancel;

            // without instant editing, a ghost follows the mouse and the times change at the end;
            // a vertical drag links the bar to the one under the mouse
            sheet.InstantEditing = false;
            sheet.Drag(p, new Point(p.X + (int)day, p.Y));
            Assert.Equal(D0.AddDays(3), b.StartTime);
            sheet.BeforeCreateConstraint += (o, e) => e.ConstraintType = ConstraintType.StartToStart;
            sheet.SetTimeInterval(D0, D0.AddDays(5));
            p = Center(sheet.GetActivityBarBounds(b));
            sheet.Drag(p, Center(sheet.GetActivityBarBounds(c)));
            Assert.Equal(ConstraintType.StartToStart, _model.FindConstraint("B", "C").Type);
            sheet.QueryActivityEditable += (o, e) => e.Editable = e.Activity != b;
            sheet.Drag(p, new Point(p.X + (int)day, p.Y));
            Assert.Equal(D0.AddDays(3), b.StartTime);
        }

        [Fact]
        public void ScheduleSheetStacksTheReservationsOfEachResourceRow()
        {
            IResource r1 = Resource("R1"), r2 = Resource("R2");
            IReservation ra = Reserve(a, r1), rc = Reserve(c, r1), rb = Reserve(b, r1), rm = Reserve(m, r2);
            Schedule sheet = Show(new Schedule(), new ResourceTable(_model, false));
            sheet.SetRowHeight(0, 60);
            Func<IReservation, float> y = x => sheet.GetActivityBarBounds(x).Y;
            Assert.Equal(y(ra), y(rc));
            Assert.True(y(rb) > y(ra));
            Assert.Equal(sheet.GetLocation(c.StartTime), sheet.GetActivityBarBounds(rc).X);
            GanttSheet.HitTestInfo hit = sheet.HitTest(Center(sheet.GetActivityBarBounds(rc)));
            Assert.Equal(GanttSheet.HitTestType.Reservation, hit.Type);
            Assert.Same(rc, hit.Reservation);

            sheet.ActivityLayoutStyle = ActivityLayoutStyle.Sequential;
            Assert.Equal(y(ra), y(rb));
            sheet.RowLayoutStyle += (o, e) => e.ActivityLayoutStyle = e.Resource == r1 ? ActivityLayoutStyle.Pretty : ActivityLayoutStyle.Sequential;
            sheet.ReLayoutRows();
            Assert.True(y(rb) > y(ra));

            // z-order then free layout from the events
            List<string> order = new List<string>();
            sheet.QueryReservationZOrder += (o, e) => e.ZOrder = e.Reservation == ra ? 1 : 0;
            sheet.LayoutReservations += (o, e) =>
            {
                order.Add(string.Join(",", e.Reservations.Cast<IReservation>().Select((x, i) => x.Activity.ID + e.GetZOrder(i))));
                if (e.Resource == r1) e.SetYPosition(0, 30);
            };
            sheet.ReLayoutRows();
            Assert.Equal(sheet.GetRowPosition(0) + 32, y(ra));
            Assert.Equal("A1,C0,B0", order[0]);

            // dragging a bar to another row moves the reservation to that resource
            sheet.MoveReservationMode = MoveReservationMode.Free;
            List<string> moves = new List<string>();
            sheet.BeforeMoveReservation += (o, e) => moves.Add(e.Reservation.Activity.ID + ">" + e.Resource.ID);
            Point p = Center(sheet.GetActivityBarBounds(rb));
            sheet.Drag(p, new Point(p.X + 8, sheet.GetRowPosition(1) + 5));
            Assert.Same(r2, rb.Resource);
            Assert.Equal(new[] { "B>R2" }, moves);
            Assert.Equal(y(rm), y(rb));
        }

        // A click on a bar, then a drag from an empty place of row 1 to row 0, which selects rows
        static void ClickThenDragAcrossAnEmptyPlace<T>(T sheet, RectangleF bar) where T : GanttSheet, IMouse
        {
            sheet.ClickAt(Center(bar));
            Point from = new Point((int)sheet.GetLocation(D0.AddDays(3.5)), sheet.GetRowPosition(1) + 5);
            sheet.Drag(from, new Point(from.X - 60, sheet.GetRowPosition(0) + 5));
        }

        [Fact]
        public void AnEndedInteractionLeavesNoBarOrResourceForTheNextDrag()
        {
            IResource r1 = Resource("R1"), r2 = Resource("R2");
            IReservation ra = Reserve(a, r1), rb = Reserve(b, r1);
            DateTimeInterval before = a.TimeInterval;
            Activities activities = Show(new Activities(), new ActivityTable(_model, false));
            ClickThenDragAcrossAnEmptyPlace(activities, activities.GetActivityBarBounds(a));
            Assert.Equal(before, a.TimeInterval);
            Reservations reservations = Show(new Reservations(), new ReservationTable(_model, false));
            ClickThenDragAcrossAnEmptyPlace(reservations, reservations.GetActivityBarBounds(ra));
            Assert.Equal(before, a.TimeInterval);
            Schedule schedule = Show(new Schedule(), new ResourceTable(_model, false));
            ClickThenDragAcrossAnEmptyPlace(schedule, schedule.GetActivityBarBounds(ra));
            Assert.Equal(before, a.TimeInterval);

            // with a ghost, resizing a bar after another moved to another row keeps it on its resource
            schedule.InstantEditing = false;
            schedule.MoveReservationMode = MoveReservationMode.Free;
            Point p = Center(schedule.GetActivityBarBounds(rb));
            schedule.Drag(p, new Point(p.X + 8, schedule.GetRowPosition(1) + 5));
            Assert.Same(r2, rb.Resource);
            float day = (float)(schedule.GetLocation(D0.AddDays(1)) - schedule.GetLocation(D0));
            RectangleF bar = schedule.GetActivityBarBounds(ra);
            schedule.Drag(new Point((int)bar.Right - 1, Center(bar).Y), new Point((int)(bar.Right + day * 0.6), Center(bar).Y));
            Assert.Same(r1, ra.Resource);
        }

        IResource Resource(string id)
        {
            IResource r = _model.NewResource();
            r.ID = id;
            _model.Resources.Add(r);
            return r;
        }

        IReservation Reserve(IActivity activity, IResource resource)
        {
            IReservation r = _model.NewReservation(activity, resource);
            _model.Reservations.Add(r);
            return r;
        }

        [Fact]
        public void ReservationSheetDrawsAReservationPerRow()
        {
            IResource r1 = _model.NewResource();
            _model.Resources.Add(r1);
            IReservation ra = Reserve(a, r1), rb = Reserve(b, r1);
            ReservationSheet sheet = Show(new ReservationSheet(false), new ReservationTable(_model, false));
            Assert.Same(rb, sheet.GetReservationAt(1));
            RectangleF bar = sheet.GetActivityBarBounds(rb);
            Assert.Equal(new RectangleF((float)sheet.GetLocation(b.StartTime), sheet.GetRowPosition(1) + 2, (float)(sheet.GetLocation(b.EndTime) - sheet.GetLocation(b.StartTime)), sheet.ActivityBarHeight), bar);
            GanttSheet.HitTestInfo hit = sheet.HitTest(Center(bar));
            Assert.Equal(GanttSheet.HitTestType.Reservation, hit.Type);
            Assert.Same(rb, hit.Reservation);
            Assert.Equal(new DateTimeInterval(D0, D0.AddDays(3)), sheet.TimeBounds.TimeInterval);
        }

        [Fact]
        public void ScrollSheetsKeepTheTimeScaleAndTheSheetOnOneTimeLineWithinTheModelSpan()
        {
            Assert.IsType<ReservationSheet>(new ScrollReservationSheet(false).GanttSheet);
            ScrollActivitySheet scroll = new ScrollActivitySheet(false) { Size = new Size(500, 300) };
            Show(scroll.GanttSheet, new ActivityTable(_model, false));
            scroll.CreateControl();
            ActivitySheet sheet = scroll.GanttSheet;
            Assert.Same(sheet.RowController, scroll.RowController);
            Assert.Equal(new DateTimeInterval(D0, D0.AddDays(3)), sheet.TimeBounds.TimeInterval);
            b.EndTime = D0.AddDays(6);
            Assert.Equal(D0.AddDays(6), sheet.TimeBounds.EndTime);

            scroll.ZoomToFit(false);
            Assert.Equal(scroll.TimeScale.VisibleTimeInterval, sheet.VisibleTimeInterval);
            Assert.InRange(sheet.GetLocation(D0), 0, scroll.TimeMargin);
            scroll.VisibleTimeInterval = new DateTimeInterval(D0.AddDays(1), D0.AddDays(3));
            Assert.Equal(D0.AddDays(1), sheet.FirstVisibleTime);
            Assert.Equal(-scroll.TimeMargin, sheet.TimeScrollBar.Minimum);
            Assert.Equal((int)sheet.TimeLine.GetUnits(D0, D0.AddDays(1)), sheet.TimeScrollBar.Value);

            // a click on the right arrow of the time scroll bar scrolls by its small increment
            Rectangle bar = sheet.TimeScrollBar.Bounds;
            scroll.OnImageClick(new Point(sheet.Left + bar.Right - 3, sheet.Top + bar.Y + bar.Height / 2));
            Assert.Equal(sheet.TimeScrollBar.SmallIncrement, (int)Math.Round(sheet.TimeLine.GetUnits(D0.AddDays(1), sheet.FirstVisibleTime)));

            // the reservation sheet takes the reservation rows, as ReservationChart sets them
            ScrollReservationSheet reservations = new ScrollReservationSheet(false);
            ReservationTable table = new ReservationTable(_model, false);
            _controls.AddRange(new IDisposable[] { reservations, table });
            ((ScrollGanttSheet)reservations).RowController = table;
            Assert.Same(table, reservations.RowController);
        }

        [Fact]
        public void PaintingTheSheetDrawsTheBarsOfItsRows()
        {
            Activities sheet = Show(new Activities(), new ActivityTable(_model, false));
            Assert.Throws<LicenseException>(() => sheet.ToImage());
            using (Bitmap image = new Bitmap(sheet.ClientSize.Width, sheet.ClientSize.Height))
            using (Graphics g = Graphics.FromImage(image))
            {
                sheet.PaintSheet(g);
                Point p = Center(sheet.GetActivityBarBounds(a));
                Assert.Equal(Color.LightSkyBlue.ToArgb(), image.GetPixel(p.X, p.Y).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), image.GetPixel(p.X, (int)sheet.GetActivityBarBounds(a).Y).ToArgb());
                p = Center(sheet.GetActivityBarBounds(m));
                Assert.Equal(Color.Black.ToArgb(), image.GetPixel(p.X, p.Y).ToArgb());
                Assert.NotEqual(Color.LightSkyBlue.ToArgb(), image.GetPixel(p.X, Center(sheet.GetActivityBarBounds(a)).Y).ToArgb());
            }
        }

        [Fact]
        public void TheInsideTextIsDrawnAtTheVerticalPositionOfItsTextPosition()
        {
            Activities sheet = Show(new Activities(), new ActivityTable(_model, false));
            sheet.ActivityBarHeight = 40;
            ActivityBarText text = sheet.ActivityBarStyles["Activity"].InsideText;
            text.Value = "'XXXX'";
            // the first and the last row of the bar that hold text, from the top of the bar
            // (in its left half, away from the link to B)
            Func<StringAlignment, int[]> rows = position =>
            {
                text.TextPosition = position;
                Rectangle bar = Rectangle.Round(sheet.GetActivityBarBounds(a));
                using (Bitmap image = new Bitmap(sheet.ClientSize.Width, sheet.ClientSize.Height))
                using (Graphics g = Graphics.FromImage(image))
                {
                    sheet.PaintSheet(g);
                    int[] inked = Enumerable.Range(1, bar.Height - 2).Where(y => Enumerable.Range(bar.X + 2, bar.Width / 2)
                        .Any(x => image.GetPixel(x, bar.Y + y).ToArgb() != Color.LightSkyBlue.ToArgb())).ToArray();
                    return new[] { inked.First(), inked.Last() };
                }
            };
            Assert.InRange(rows(StringAlignment.Near)[0], 1, 6);
            Assert.InRange(rows(StringAlignment.Center).Sum(), 36, 40);
            Assert.InRange(rows(StringAlignment.Far)[1], 33, 38);
        }
    }
}
