using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ILOG.Views.Gantt;
using ILOG.Views.Gantt.Data;
using ILOG.Views.Gantt.Windows.Forms;
using ILOG.Views.Windows.Forms;
using Xunit;

namespace Gantt.Tests
{
    // The tables are created behind the licence check, through their (model, false) constructors.
    // Cut, copy and paste go through System.Windows.Forms.Clipboard (Mono's, on the xvfb display).
    public class GanttTableTests
    {
        readonly SimpleGanttModel _m = new SimpleGanttModel();
        readonly IActivity a, a1, a2, b;
        readonly IResource r, r1, s;

        public GanttTableTests()
        {
            a = Act("A", _m.Activities);
            a1 = Act("A1", a.ChildActivities);
            a2 = Act("A2", a.ChildActivities);
            b = Act("B", _m.Activities);
            r = Res("R", _m.Resources);
            r1 = Res("R1", r.ChildResources);
            s = Res("S", _m.Resources);
            _m.Reservations.AddRange(new[] { _m.NewReservation(a1, r1), _m.NewReservation(a2, s), _m.NewReservation(b, r1) });
        }

        IActivity Act(string id, IActivityCollection into)
        {
            IActivity x = _m.NewActivity();
            x.ID = x.Name = id;
            x.TimeInterval = new DateTimeInterval(new DateTime(2024, 1, 1), TimeSpan.FromDays(1));
            into.Add(x);
            return x;
        }

        IResource Res(string id, IResourceCollection into)
        {
            IResource x = _m.NewResource();
            x.ID = x.Name = id;
            into.Add(x);
            return x;
        }

        // The rows by ID (a reservation as activity/resource)
        static string Rows(GanttTable t)
        {
            return string.Join(",", Enumerable.Range(0, t.RowCount).Select(i => t.GetValueAt(i)).Select(o =>
                o is IActivity ? ((IActivity)o).ID : o is IResource ? ((IResource)o).ID :
                ((IReservation)o).Activity.ID + "/" + ((IReservation)o).Resource.ID));
        }

        [Fact]
        public void TheActivityTableShowsAndEditsTheActivityTree()
        {
            using (ActivityTable t = new ActivityTable(_m, false))
            {
                Assert.Equal("A,A1,A2,B", Rows(t));
                t.CurrentRow = 1;
                Assert.Equal(2, t.NewActivity("N", "New", new DateTimeInterval(new DateTime(2024, 1, 1), TimeSpan.FromDays(2))));
                IActivity n = t.GetCurrentActivity();
                Assert.Equal("A,A1,N,A2,B", Rows(t));
                Assert.Equal(new[] { "A1", "N", "A2" }, a.ChildActivities.Select(x => x.ID));
                t.IndentNode(n);
                Assert.Same(a1, n.Parent);
                t.IndentNode(n); // no previous sibling: stays
                Assert.Same(a1, n.Parent);
                t.OutdentNode(n);
                t.MoveUp(n);
                t.MoveUp(n); // first child: stays
                Assert.Equal("A,N,A1,A2,B", Rows(t));
                t.MoveDown(n);
                Assert.Equal(new[] { "A1", "N", "A2" }, a.ChildActivities.Select(x => x.ID));
                Assert.Same(n, t.GetActivityAt(2));

                // The info column shows the status images of a row, each with its tool tip
                InfoColumn info = (InfoColumn)t.Columns[0];
                Rectangle[] images = info.GetToolTipAreas(2);
                Assert.Single(images); // N has no reservation
                Assert.Equal("No resource is assigned to this activity", info.GetToolTipValue(2, images[0].Location));
                n.Info = "check";
                Assert.Equal("Note: check", info.GetToolTipValue(2, info.GetToolTipAreas(2)[1].Location));
                Assert.Empty(info.GetToolTipAreas(0));

                t.SetSelectionInterval(2, 3);
                Assert.Equal(new[] { n, a2 }, t.GetSelectedActivities());
                t.RemoveSelectedRows();
                Assert.Equal("A,A1,B", Rows(t));
                Assert.Null(_m.FindActivity("N"));

                // Cut then paste restores the activities with their IDs, children and values;
                // copy then paste makes new ones
                t.SetSelectionInterval(0, 1);
                t.CutToClipboard();
                Assert.Equal("B", Rows(t));
                t.PasteFromClipboard();
                Assert.Equal("B,A,A1", Rows(t));
                IActivity pasted = _m.FindActivity("A1");
                Assert.Equal(new DateTimeInterval(new DateTime(2024, 1, 1), TimeSpan.FromDays(1)), pasted.TimeInterval);
                Assert.Equal("A", pasted.Parent.Name);
                t.SetSelectionInterval(0, 0);
                t.CopyToClipboard();
                t.CurrentRow = 0;
                t.PasteFromClipboard();
                Assert.Equal("B,A0,A,A1", Rows(t));
                Assert.Equal("B", t.GetActivityAt(1).Name);

                t.RowFilter = "Name != 'A1'";
                Assert.Equal("B,A0,A", Rows(t));
                t.RowFilter = "";
                Assert.Equal("B,A0,A,A1", Rows(t));
            }
        }

        [Fact]
        public void TheInfoColumnShowsOnlyTheActivityIconsThatAreSwitchedOn()
        {
            ProjectSchedulingModel m = new ProjectSchedulingModel();
            SchedulingActivity x = (SchedulingActivity)m.NewActivity();
            x.Duration = TimeSpan.FromDays(1);
            x.Calendar = WorkCalendar.TwentyFourHours;
            x.Constraint = ActivityConstraintType.StartNoEarlierThan;
            m.Activities.Add(x);
            using (ActivityTable t = new ActivityTable(m, false))
            {
                InfoColumn info = (InfoColumn)t.Columns[0];
                Assert.Equal(3, info.GetToolTipAreas(0).Length); // constraint, calendar, no resource
                info.ShowActivityCalendarIcon = info.ShowActivityConstraintIcon = info.ShowNotAffectedIcon = false;
                Assert.Empty(info.GetToolTipAreas(0));
            }
        }

        [Fact]
        public void TheResourceTableShowsAndEditsTheResourceTree()
        {
            using (ResourceTable t = new ResourceTable(_m, false))
            {
                Assert.Equal("R,R1,S", Rows(t));
                t.CurrentRow = 2;
                t.NewResource("T", "T");
                Assert.Equal("R,R1,S,T", Rows(t));
                t.IndentNode(_m.FindResource("T"));
                t.MoveUp(_m.FindResource("S"));
                Assert.Equal("S,T,R,R1", Rows(t));
                Assert.Same(s, _m.FindResource("T").Parent);
                Assert.Equal("This resource is not assigned to any activity",
                    ((InfoColumn)t.Columns[0]).GetToolTipValue(1, new Point(3, 3)));
                t.SetSelectionInterval(2, 3);
                Assert.Equal(new[] { r, r1 }, t.GetSelectedResources());
                t.CutToClipboard();
                Assert.Equal("S,T", Rows(t));
                Assert.Single(_m.Reservations); // those of R1 went with it
                t.CurrentRow = 0;
                t.PasteFromClipboard();
                Assert.Equal("S,T,R,R1", Rows(t));
                Assert.Same(_m.FindResource("R"), _m.FindResource("R1").Parent);
                t.SetSelectionInterval(1, 1);
                t.RemoveSelectedRows();
                Assert.Equal("S,R,R1", Rows(t));
            }
        }

        [Fact]
        public void TheReservationTableShowsAndEditsTheReservations()
        {
            using (ReservationTable t = new ReservationTable(_m, false))
            {
                Assert.Equal("A1/R1,A2/S,B/R1", Rows(t));
                Assert.Equal(new[] { "Activity", "Resource", "Units" }, t.Columns.ToArray().Select(c => c.HeaderText));
                IReservation first = t.GetReservationAt(0);
                t.MoveDown(first);
                Assert.Equal("A2/S,A1/R1,B/R1", Rows(t));
                t.MoveUp(first);
                Assert.Same(first, t.GetReservationAt(0));
                _m.Reservations.Add(_m.NewReservation(a, s));
                Assert.Equal("A1/R1,A2/S,B/R1,A/S", Rows(t));

                t.SetSelectionInterval(1, 2);
                Assert.Equal("A2/S,B/R1", string.Join(",", t.GetSelectedReservations().Select(x => x.Activity.ID + "/" + x.Resource.ID)));
                t.CutToClipboard();
                Assert.Equal("A1/R1,A/S", Rows(t));
                t.PasteFromClipboard();
                Assert.Equal("A1/R1,A/S,A2/S,B/R1", Rows(t));
                t.SetSelectionInterval(0, 3);
                t.CutToClipboard();
                Assert.Equal(0, t.RowCount);
                _m.Activities.Remove(b); // its reservation goes: a paste skips it
                t.PasteFromClipboard();
                t.PasteFromClipboard(); // a reservation is not made twice
                Assert.Equal("A1/R1,A/S,A2/S", Rows(t));
                t.SetSelectionInterval(0, 0);
                t.RemoveSelectedRows();
                Assert.Equal("A/S,A2/S", Rows(t));

                t.RowFilter = "Activity.Name == 'A'";
                Assert.Equal("A/S", Rows(t));
            }
        }

        [Fact]
        public void TheColumnDialogListsTheBrowsablePropertiesOfTheRowsAndTheirFormats()
        {
            TableColumn column = new TableColumn("When", "EndTime");
            using (GanttTableColumnDialog d = new GanttTableColumnDialog())
            {
                d.TableColumn = column;
                d.TableRowType = typeof(BaseActivity);
                ListBox properties = d.Controls.OfType<ListBox>().Single();
                ComboBox formats = d.Controls.OfType<ComboBox>().Single();
                Assert.Equal("ID,Name,Info,Milestone,WorkComplete,AllowSummary,IsSummary,StartTime,EndTime,Duration,TimeInterval,ChildActivities,Reservations,ToConstraints,FromConstraints",
                    string.Join(",", properties.Items.Cast<string>()));
                Assert.Equal("EndTime", properties.SelectedItem);
                Assert.Equal(new[] { "Default" }, formats.Items.Cast<string>());
                _m.CustomActivityProperties.Add("Cost", typeof(int), 0);
                d.GanttModel = _m;
                Assert.Equal("Cost", properties.Items.Cast<string>().Last());
                properties.SelectedItem = "TimeInterval";
                Assert.Equal(new[] { "Default", "Start time", "End time" }, formats.Items.Cast<string>());
                formats.SelectedIndex = 2;
                d.Show();
                d.Controls.OfType<Button>().First().PerformClick();
                Assert.Equal(DialogResult.OK, d.DialogResult);
                Assert.Equal("TimeInterval", column.MappingName);
                Assert.Equal("e", column.Format);
                Assert.Equal("When", column.HeaderText);
            }
            // the column shows the end, the start or the whole interval, as its format says
            using (ActivityTable t = new ActivityTable(_m, false))
            {
                t.Columns.Add(column);
                Assert.Equal(new DateTime(2024, 1, 2).ToString(), column.GetTextValue(0));
                column.Format = "s";
                Assert.Equal(new DateTime(2024, 1, 1).ToString(), column.GetTextValue(0));
                column.Format = "";
                Assert.Equal(a.TimeInterval.ToString(), column.GetTextValue(0));
                // a column of a custom property the dialog listed shows its value
                TableColumn cost = new TableColumn("Cost", "Cost");
                t.Columns.Add(cost);
                ((BaseActivity)a)["Cost"] = 7;
                Assert.Equal("7", cost.GetTextValue(0));
            }
        }

        [Fact]
        public void TheColumnDialogOpensOnTheResourcesColumnOfTheActivityTable()
        {
            using (ActivityTable t = new ActivityTable(_m, false))
            using (GanttTableColumnDialog d = new GanttTableColumnDialog())
            {
                d.TableRowType = typeof(BaseActivity);
                d.TableColumn = t.Columns[5]; // Resources
                Assert.Equal("Reservations", d.Controls.OfType<ListBox>().Single().SelectedItem);
                Assert.Equal(5, d.Controls.OfType<ComboBox>().Single().Items.Count);
                Assert.True(d.Controls.OfType<Button>().First().Enabled);
                d.TableRowType = typeof(BaseResource);
                Assert.Equal("Reservations", d.Controls.OfType<ListBox>().Single().SelectedItem);
                Assert.Contains("ChildResources", d.Controls.OfType<ListBox>().Single().Items.Cast<string>());
            }
        }
    }
}
