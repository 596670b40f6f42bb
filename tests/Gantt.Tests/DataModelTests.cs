using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ILOG.Views.Gantt;
using ILOG.Views.Gantt.Data;
using Xunit;

namespace Gantt.Tests
{
#pragma warning disable 618 // GanttModelAdapter is obsolete
    public class DataModelTests
    {
        static readonly DateTime D0 = new DateTime(2024, 1, 1);

        static IActivity Act(IGanttModel m, string id, int startDay, int days, IActivityCollection into = null)
        {
            IActivity a = m.NewActivity();
            a.ID = id;
            a.Name = id;
            a.TimeInterval = new DateTimeInterval(D0.AddDays(startDay), TimeSpan.FromDays(days));
            (into ?? m.Activities).Add(a);
            return a;
        }

        static IResource Res(IGanttModel m, string id, IResourceCollection into = null)
        {
            IResource r = m.NewResource();
            r.ID = id;
            (into ?? m.Resources).Add(r);
            return r;
        }

        static string Ids(IEnumerable<IActivity> acts) { return string.Join(",", acts.Select(a => a.ID)); }

        [Fact]
        public void SimpleGanttModelIsBuiltEditedAndNotifies()
        {
            SimpleGanttModel m = new SimpleGanttModel();
            List<string> log = new List<string>();
            m.ActivitiesChanged += (s, e) => log.Add(e.Action + ":" + (e.Property ?? Ids(e.Children ?? new IActivity[0])) + ":" + e.NewParent);
            m.ResourcesChanged += (s, e) => log.Add("S" + e.Action);
            m.ConstraintsChanged += (s, e) => log.Add("C" + e.Action);
            m.ReservationsChanged += (s, e) => log.Add("R" + e.Action);

            IActivity a = Act(m, "A", 0, 2), b = Act(m, "B", 1, 2), c = Act(m, "C", 3, 1);
            IActivity auto = m.NewActivity();
            m.Activities.Add(auto);
            Assert.Equal("A0", auto.ID);
            Assert.Same(b, m.FindActivity("B"));
            IResource r = Res(m, "R"), r2 = Res(m, "R2", m.Resources);
            m.MoveResource(r2, r, 0); // indent R2 under R
            Assert.Same(r, r2.Parent);
            Assert.Equal(new[] { "R", "R2" }, GanttModelUtil.GetResources(m).Select(x => x.ID));

            m.Constraints.Add(m.NewConstraint(a, c, ConstraintType.EndToStart));
            m.Reservations.Add(m.NewReservation(b, r2));
            Assert.Same(m.FindConstraint("A", "C"), a.FromConstraints.Cast<IConstraint>().Single());
            Assert.Same(b, m.FindReservation("B", "R2").Activity);
            Assert.Empty(GanttModelUtil.GetViolatedConstraints(c));
            c.StartTime = D0.AddDays(1);
            Assert.Same(m.FindConstraint("A", "C"), GanttModelUtil.GetViolatedConstraints(c).Single());

            log.Clear();
            m.MoveActivity(b, a, 0); // indent B under A: A becomes a summary over B
            Assert.True(a.IsSummary);
            Assert.Equal(b.TimeInterval, a.TimeInterval);
            m.MoveActivity(c, null, 0);
            Assert.Equal("C,A,A0", Ids(m.Activities));
            Assert.Equal(new[] { "Move:B:A", "PropertyChange:TimeInterval:", "Move:C:" }, log);

            log.Clear();
            m.Activities.Remove(c); // takes its constraint along
            Assert.Null(m.FindActivity("C"));
            Assert.False(c.IsInModel);
            Assert.Empty(m.Constraints);
            Assert.Equal(new[] { "CDelete", "Delete:C:" }, log);

            log.Clear();
            m.BeginUpdate();
            b.Name = "b";
            r.Name = "r";
            m.Reservations.Clear();
            Assert.Empty(log);
            m.EndUpdate();
            Assert.Equal(new[] { "Reset::", "SReset", "CReset", "RReset" }, log);
            Assert.Empty(r2.Reservations);
            Assert.Equal("b", b.Name);

            m.CustomActivityProperties.Add("Cost", typeof(int), 0);
            ((BaseActivity)auto)["Cost"] = 5;
            GanttModelUtil.SortActivities(m.Activities, "Cost", false, 0);
            Assert.Equal("A0,A", Ids(m.Activities));
        }

        [Fact]
        public void UndoManagerUndoesRedoesAndGroupsMacros()
        {
            SimpleGanttModel m = new SimpleGanttModel();
            GanttModelUndoManager u = new GanttModelUndoManager(m);
            int notified = 0;
            u.UndoRedoChanged += delegate { notified++; };
            IActivity a = Act(m, "A", 0, 2);
            a.Name = "x";
            Assert.True(u.CanUndo);
            u.Undo();
            Assert.Equal("A", a.Name);
            Assert.True(u.CanRedo);
            u.Redo();
            Assert.Equal("x", a.Name);

            u.BeginMacro();
            a.Duration = TimeSpan.FromDays(5);
            IActivity b = Act(m, "B", 1, 1);
            m.MoveActivity(b, a, 0);
            u.EndMacro();
            u.Undo(); // the whole macro at once
            Assert.Equal(TimeSpan.FromDays(2), a.Duration);
            Assert.False(b.IsInModel);
            Assert.Equal("x", a.Name);
            u.Redo();
            Assert.Same(a, b.Parent);
            Assert.Same(b, m.FindActivity("B"));

            u.BeginMacro();
            a.Info = "i";
            m.Activities.Remove(a);
            u.RollbackMacro();
            Assert.True(a.IsInModel);
            Assert.Null(a.Info);
            Assert.False(u.IsInMacro);

            while (u.CanUndo)
                u.Undo();
            Assert.Empty(m.Activities);
            Assert.False(u.CanUndo);
            Assert.True(u.CanRedo);
            Assert.True(notified > 6);
        }

        [Fact]
        public void UndoManagerUndoesAndRedoesCustomProperties()
        {
            SimpleGanttModel m = new SimpleGanttModel();
            m.CustomActivityProperties.Add("Cost", typeof(double), 0.0);
            BaseActivity a = (BaseActivity)Act(m, "A", 0, 2);
            GanttModelUndoManager u = new GanttModelUndoManager(m);
            a["Cost"] = 12.5;
            a["Cost"] = 20.0;
            while (u.CanUndo)
                u.Undo();
            Assert.Equal(0.0, a["Cost"]);
            while (u.CanRedo)
                u.Redo();
            Assert.Equal(20.0, a["Cost"]);
        }

        [Fact]
        public void GenericAdapterFillsModelFromColumnMappingsAndWritesBack()
        {
            DataSet ds = new DataSet();
            DataTable t = ds.Tables.Add("Tasks");
            t.Columns.Add("Id");
            t.Columns.Add("Parent");
            t.Columns.Add("Title");
            t.Columns.Add("Start", typeof(DateTime));
            t.Columns.Add("End", typeof(DateTime));
            t.Rows.Add("T2", "T1", "child", D0.AddDays(1), D0.AddDays(2));
            t.Rows.Add("T1", "", "top", D0.AddDays(1), D0.AddDays(2));
            t.Rows.Add("T3", null, "next", D0.AddDays(3), D0.AddDays(4));
            DataTable l = ds.Tables.Add("Links");
            l.Columns.Add("From");
            l.Columns.Add("To");
            l.Columns.Add("Kind");
            l.Rows.Add("T1", "T9", "StartToStart"); // T9 unknown: skipped
            ds.AcceptChanges();

            SimpleGanttModel m = new SimpleGanttModel();
            GenericGanttModelAdapter ad = new GenericGanttModelAdapter();
            ad.GanttModel = m;
            ad.ActivitiesTableName = "Tasks";
            ad.ActivityIDColumnName = "Id";
            ad.ActivityParentIDColumnName = "Parent";
            ad.ActivityProperties.Add(new GenericGanttModelAdapter.ColumnMapping("Title", "Name"));
            ad.ActivityProperties.Add(new GenericGanttModelAdapter.ColumnMapping("Start", "StartTime"));
            ad.ActivityProperties.Add(new GenericGanttModelAdapter.ColumnMapping("End", "EndTime"));
            ad.ConstraintsTableName = "Links";
            ad.ConstraintFromActivityIDColumnName = "From";
            ad.ConstraintToActivityIDColumnName = "To";
            ad.ConstraintProperties.Add(new GenericGanttModelAdapter.ColumnMapping("Kind", "Type"));
            l.Rows.Add("T2", "T3", "EndToEnd");
            ad.Update(ds);

            IActivity t1 = m.FindActivity("T1"), t2 = m.FindActivity("T2");
            Assert.Equal("T1,T3", Ids(m.Activities));
            Assert.Same(t1, t2.Parent);
            Assert.Equal("child", t2.Name);
            Assert.Equal(D0.AddDays(2), t2.EndTime);
            Assert.Equal(ConstraintType.EndToEnd, m.Constraints.Single().Type);

            t2.Name = "renamed";
            Act(m, "T4", 5, 1);
            ad.Fill(ds);
            Assert.Equal("renamed", t.Select("Id = 'T2'")[0]["Title"]);
            Assert.Equal(DataRowState.Modified, t.Select("Id = 'T2'")[0].RowState);
            Assert.Equal(D0.AddDays(6), t.Select("Id = 'T4'")[0]["End"]);
            Assert.Equal(DataRowState.Unchanged, t.Select("Id = 'T1'")[0].RowState);
        }

        [Fact]
        public void GanttModelAdapterRoundTripsAModelThroughAGanttDataSet()
        {
            SimpleGanttModel m = new SimpleGanttModel();
            IActivity a = Act(m, "A", 0, 4), b = Act(m, "B", 1, 2, null), c = Act(m, "C", 5, 1);
            m.MoveActivity(b, a, 0);
            IResource r = Res(m, "R");
            IResource r2 = Res(m, "R2", r.ChildResources);
            m.Constraints.Add(m.NewConstraint(b, c, ConstraintType.EndToStart));
            IReservation res = m.NewReservation(c, r2);
            res.Units = 0.5f;
            m.Reservations.Add(res);

            GanttDataSet ds = new GanttDataSet();
            GanttModelAdapter ad = new GanttModelAdapter();
            ad.GanttModel = m;
            ad.Fill(ds);
            Assert.Equal(3, ds.Activities.Rows.Count);
            Assert.Equal("A", ((GanttDataSet.ActivitiesRow)ds.Activities.Select("ID = 'B'")[0]).ParentID);

            SimpleGanttModel m2 = new SimpleGanttModel();
            GanttModelAdapter ad2 = new GanttModelAdapter();
            ad2.GanttModel = m2;
            ad2.Update(ds);
            Assert.Equal("A,C", Ids(m2.Activities));
            Assert.Equal("B", Ids(m2.FindActivity("A").ChildActivities));
            Assert.Equal(b.TimeInterval, m2.FindActivity("B").TimeInterval);
            Assert.Same(m2.FindResource("R"), m2.FindResource("R2").Parent);
            Assert.Equal(ConstraintType.EndToStart, m2.FindConstraint("B", "C").Type);
            Assert.Equal(0.5f, m2.FindReservation("C", "R2").Units);

            GanttDataSet.ActivitiesRow row = (GanttDataSet.ActivitiesRow)ds.Activities.Select("ID = 'C'")[0];
            row.Name = "c";
            row.Delete();
            ds.Activities.Select("ID = 'B'")[0]["Name"] = "b";
            ad2.Update(ds);
            Assert.Null(m2.FindActivity("C"));
            Assert.Empty(m2.Reservations);
            Assert.Equal("b", m2.FindActivity("B").Name);
            Assert.Same(m2.FindActivity("A"), m2.FindActivity("B").Parent);
            m2.FindResource("R2").Name = "two";
            ad2.Fill(ds);
            Assert.Equal("two", ((GanttDataSet.ResourcesRow)ds.Resources.Select("ID = 'R2'")[0]).Name);
        }

        [Fact]
        public void ModelRefusesInvalidStructures()
        {
            SimpleGanttModel m = new SimpleGanttModel();
            IActivity a = Act(m, "A", 0, 2), b = Act(m, "B", 0, 2), c = Act(m, "C", 0, 2);
            m.MoveActivity(b, a, 0);
            // Moving a parent under its own child would make a cycle
            Assert.Throws<BadConstraintPathException>(() => m.MoveActivity(a, b, 0));
            Assert.Null(a.Parent);
            Assert.Same(a, b.Parent);
            // Constraints: not between ancestor and descendant, no duplicate, no cycle
            Assert.Throws<BadConstraintPathException>(() => m.Constraints.Add(m.NewConstraint(a, b, ConstraintType.EndToStart)));
            m.Constraints.Add(m.NewConstraint(b, c, ConstraintType.EndToStart));
            Assert.Throws<BadConstraintPathException>(() => m.Constraints.Add(m.NewConstraint(b, c, ConstraintType.StartToStart)));
            Assert.Throws<BadConstraintPathException>(() => m.Constraints.Add(m.NewConstraint(c, a, ConstraintType.EndToStart)));
            // A move that closes a cycle through a parent: C -> D -> E, C under E
            IActivity d = Act(m, "D", 0, 1), e = Act(m, "E", 0, 1);
            m.Constraints.Add(m.NewConstraint(c, d, ConstraintType.EndToStart));
            m.Constraints.Add(m.NewConstraint(d, e, ConstraintType.EndToStart));
            Assert.Throws<BadConstraintPathException>(() => m.MoveActivity(c, e, 0));
            Assert.Null(c.Parent);
            // IDs stay unique; a reservation needs a resource of the model
            Assert.Throws<InvalidOperationException>(() => Act(m, "B", 0, 1));
            Assert.Throws<InvalidOperationException>(() => c.ID = "A");
            Assert.Equal("C", c.ID);
            Assert.Throws<InvalidOperationException>(() => m.Reservations.Add(m.NewReservation(a, m.NewResource())));
            // A cancelled change does not happen
            m.ActivitiesChanging += (s, e) => e.Cancel = e.Property == "Name";
            a.Name = "no";
            Assert.Equal("A", a.Name);
        }

        [Fact]
        public void RemovalsAndReassignmentsKeepLinksConsistent()
        {
            SimpleGanttModel m = new SimpleGanttModel();
            IActivity a = Act(m, "A", 0, 2), b = Act(m, "B", 2, 2);
            IResource r = Res(m, "R"), s = Res(m, "S");
            IReservation ra = m.NewReservation(a, r), rb = m.NewReservation(b, r);
            m.Reservations.AddRange(new[] { ra, rb });
            Assert.Single(r.GetReservations(new DateTimeInterval(D0, D0.AddDays(1))));
            rb.Resource = s; // moves between the resources' reservations
            Assert.Same(ra, r.Reservations.Cast<IReservation>().Single());
            Assert.Same(rb, s.Reservations.Cast<IReservation>().Single());
            m.Resources.Remove(s);
            Assert.Same(ra, m.Reservations.Single());
            Assert.Empty(b.Reservations);

            // A removed activity comes back with its ID, undo brings back its reservation
            GanttModelUndoManager u = new GanttModelUndoManager(m);
            m.Activities.Remove(a);
            Assert.Empty(m.Reservations);
            u.Undo();
            u.Undo();
            Assert.Same(a, m.FindActivity("A"));
            Assert.Same(ra, m.FindReservation("A", "R"));
        }

        [Fact]
        public void AdaptersSkipDeletedRows()
        {
            SimpleGanttModel m = new SimpleGanttModel();
            IActivity a = Act(m, "A", 0, 1), b = Act(m, "B", 1, 1), c = Act(m, "C", 2, 1);
            IResource r = Res(m, "R"), s = Res(m, "S");
            m.Constraints.AddRange(new[] { m.NewConstraint(a, b, ConstraintType.EndToStart), m.NewConstraint(b, c, ConstraintType.EndToStart) });
            m.Reservations.AddRange(new[] { m.NewReservation(b, r), m.NewReservation(c, r) });
            GanttDataSet ds = new GanttDataSet();
            GenericGanttModelAdapter ad = new GenericGanttModelAdapter { GanttModel = m, ActivitiesTableName = "Activities", ActivityIDColumnName = "ID",
                ResourcesTableName = "Resources", ResourceIDColumnName = "ID", ConstraintsTableName = "Constraints",
                ConstraintFromActivityIDColumnName = "FromActivityID", ConstraintToActivityIDColumnName = "ToActivityID",
                ReservationsTableName = "Reservations", ReservationActivityIDColumnName = "ActivityID", ReservationResourceIDColumnName = "ResourceID" };
            ad.Fill(ds);
            ds.AcceptChanges();
            ds.Activities.Select("ID = 'A'")[0].Delete();
            ds.Resources.Select("ID = 'S'")[0].Delete();
            ds.Constraints.Select("FromActivityID = 'A'")[0].Delete();
            ds.Reservations.Select("ActivityID = 'C'")[0].Delete();
            ad.Update(ds);
            Assert.Equal("B,C", Ids(m.Activities));
            Assert.Equal("R", m.Resources.Single().ID);
            Assert.Equal("C", m.Constraints.Single().ToActivity.ID);
            Assert.Equal("B", m.Reservations.Single().Activity.ID);
            ad.Fill(ds); // the deletions are still pending: neither adapter reads them
            new GanttModelAdapter { GanttModel = m }.Fill(ds);
            Assert.Equal(2, ds.Activities.Select().Length);
            Assert.Single(ds.Reservations.Select());
        }
    }
}
