using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using ILOG.Views.Gantt;
using ILOG.Views.Gantt.Data;
using ILOG.Views.Internal;
using Xunit;

namespace Gantt.Tests
{
    public class SchedulingTests
    {
        // 2024-01-01 is a Monday; the standard calendar works 8-12 and 13-17 on weekdays.
        static readonly DateTime Mon = new DateTime(2024, 1, 1);
        static DateTime D(int day, int hour) { return Mon.AddDays(day).AddHours(hour); }

        static ProjectSchedulingModel Model()
        {
            return new ProjectSchedulingModel { StartDate = Mon };
        }

        static SchedulingActivity Act(ProjectSchedulingModel m, string id, double hours)
        {
            SchedulingActivity a = (SchedulingActivity)m.NewActivity();
            a.ID = id;
            a.Duration = TimeSpan.FromHours(hours);
            m.Activities.Add(a);
            return a;
        }

        static SchedulingConstraint Link(ProjectSchedulingModel m, IActivity from, IActivity to, ConstraintType type, double lagMinutes = 0)
        {
            SchedulingConstraint c = (SchedulingConstraint)m.NewConstraint(from, to, type);
            c.Lag = lagMinutes;
            m.Constraints.Add(c);
            return c;
        }

        static string Dates(SchedulingActivity a)
        {
            return string.Format("{0:ddd HH} {1:ddd HH} {2:ddd HH} {3:ddd HH} {4}/{5}{6}",
                a.StartTime, a.EndTime, a.LateStart, a.LateFinish, a.TotalSlack.TotalHours, a.FreeSlack.TotalHours, a.Critical ? " critical" : "");
        }

        [Fact]
        public void CriticalPathOverTheFourConstraintTypesWithLags()
        {
            ProjectSchedulingModel m = Model();
            SchedulingActivity a = Act(m, "A", 16), b = Act(m, "B", 8), c = Act(m, "C", 24), d = Act(m, "D", 8), e = Act(m, "E", 4);
            Link(m, a, b, ConstraintType.EndToStart, 8 * 60);
            Link(m, a, c, ConstraintType.StartToStart, 4 * 60);
            Link(m, c, d, ConstraintType.EndToEnd);
            Link(m, c, e, ConstraintType.StartToEnd, 6 * 60);

            Assert.Equal("Mon 08 Tue 17 Mon 08 Tue 17 0/0 critical", Dates(a));
            Assert.Equal("Thu 08 Thu 17 Thu 08 Thu 17 0/0 critical", Dates(b));
            Assert.Equal("Mon 13 Thu 12 Tue 08 Thu 17 4/0", Dates(c));
            Assert.Equal("Wed 13 Thu 12 Thu 08 Thu 17 4/4", Dates(d));
            Assert.Equal("Mon 15 Tue 10 Thu 13 Thu 17 22/22", Dates(e));
            Assert.Equal(D(3, 17), m.EndDate);

            c.Duration = TimeSpan.FromHours(40); // C ends next Monday noon, D with it
            Assert.Equal(D(7, 12), c.EndTime);
            Assert.Equal(D(7, 12), m.EndDate);
            Assert.Equal(new[] { "A", "C", "D" }, m.Activities.Cast<SchedulingActivity>().Where(x => x.Critical).Select(x => x.ID));
        }

        [Fact]
        public void ActivityConstraintsMoveTheDatesAsTheirTypeSays()
        {
            ProjectSchedulingModel m = Model();
            SchedulingActivity x = Act(m, "X", 8), y = Act(m, "Y", 8), z = Act(m, "Z", 8), u = Act(m, "U", 8), w = Act(m, "W", 8);
            x.StartTime = D(2, 10); // setting the start sets a start no earlier than constraint
            Assert.Equal(ActivityConstraintType.StartNoEarlierThan, x.Constraint);
            y.ConstraintDate = D(4, 12);
            y.Constraint = ActivityConstraintType.FinishOn;
            Link(m, x, z, ConstraintType.EndToStart);
            z.ConstraintDate = D(2, 17);
            z.Constraint = ActivityConstraintType.FinishNoLaterThan; // wins over the link from X
            u.ConstraintDate = D(1, 12);
            u.Constraint = ActivityConstraintType.FinishNoEarlierThan;
            w.Constraint = ActivityConstraintType.AsLateAsPossible;

            Func<SchedulingActivity, string> times = a => string.Format("{0:ddd HH}-{1:ddd HH}", a.StartTime, a.EndTime);
            Assert.Equal("Wed 10-Thu 10", times(x));
            Assert.Equal("Thu 13-Fri 12", times(y));
            Assert.True(y.Critical);
            Assert.Equal("Wed 08-Wed 17", times(z));
            Assert.Single(GanttModelUtil.GetViolatedConstraints(z));
            Assert.Equal("Mon 13-Tue 12", times(u));
            Assert.Equal("Thu 13-Fri 12", times(w));
        }

        static SchedulingResource Res(ProjectSchedulingModel m, float maxUnits, params IActivity[] users)
        {
            SchedulingResource r = (SchedulingResource)m.NewResource();
            r.MaxUnits = maxUnits;
            m.Resources.Add(r);
            foreach (IActivity a in users)
                m.Reservations.Add(m.NewReservation(a, r));
            return r;
        }

        [Fact]
        public void LevelingDelaysOverallocatingActivitiesAndClearingRestoresThem()
        {
            ProjectSchedulingModel m = Model();
            SchedulingActivity p = Act(m, "P", 16), q = Act(m, "Q", 8);
            Res(m, 1, p, q);
            List<float> progress = new List<float>();
            m.LevelingProgress += (s, e) => progress.Add(e.PercentComplete);
            Assert.Equal(Mon.AddHours(8), q.StartTime);

            m.LevelResources(); // Q has the more slack: it waits for P
            Assert.Equal(D(0, 8), p.StartTime);
            Assert.Equal(D(2, 8), q.StartTime);
            Assert.Equal(D(2, 17), q.EndTime);
            Assert.Equal(TimeSpan.FromDays(2), q.LevelingDelay);
            Assert.Equal(D(0, 8), q.PreleveledStart);
            Assert.Equal(new[] { 50f, 100f }, progress);

            m.ClearLeveling();
            Assert.Equal(TimeSpan.Zero, q.LevelingDelay);
            Assert.Equal(D(0, 8), q.StartTime);
            Assert.Equal(D(0, 17), q.EndTime);
        }

        [Fact]
        public void LevelingHoldsAnActivityWhosePredecessorIsNotLeveledOnce()
        {
            ProjectSchedulingModel m = Model();
            SchedulingActivity a = Act(m, "A", 16), b = Act(m, "B", 8), c = Act(m, "C", 8), d = Act(m, "D", 8);
            Link(m, d, b, ConstraintType.EndToStart);
            Link(m, b, a, ConstraintType.EndToEnd);
            Res(m, 1, a, c);
            Res(m, 1, b);
            m.LevelResources(); // A waits for C, once
            Assert.Equal(new[] { D(1, 8), D(2, 17), D(0, 8), D(0, 17) }, new[] { a.StartTime, a.EndTime, c.StartTime, c.EndTime });
        }

        [Fact]
        public void DurationsAndLagsParseAndFormat()
        {
            ProjectSchedulingModel m = Model();
            SchedulingActivity a = Act(m, "A", 16), b = Act(m, "B", 8);
            PropertyDescriptor duration = TypeDescriptor.GetProperties(b)["Duration"];
            ITypeDescriptorContext ctx = new EditingContext(null, b, duration);
            CultureInfo inv = CultureInfo.InvariantCulture;
            m.MinutesPerDay = 420;
            Assert.Equal(TimeSpan.FromHours(14), duration.Converter.ConvertFrom(ctx, inv, "2 days"));
            Assert.Equal("1.5 days", duration.Converter.ConvertTo(ctx, inv, TimeSpan.FromHours(10.5), typeof(string)));
            m.MinutesPerDay = 480;
            Assert.Equal(TimeSpan.FromHours(3), duration.Converter.ConvertFrom(ctx, inv, "3h"));
            Assert.Equal(TimeSpan.FromHours(40), duration.Converter.ConvertFrom(ctx, inv, "1w"));
            duration.SetValue(b, duration.Converter.ConvertFrom(ctx, inv, "1 day"));

            SchedulingConstraint c = Link(m, a, b, ConstraintType.EndToStart, 2 * 480);
            Func<string> lag = () => ((IFormattable)b.ToConstraints).ToString("if", null);
            Assert.Equal("AES+2 days", lag());
            Assert.Equal(D(4, 8), b.StartTime); // A ends Tuesday 17:00, two working days later
            c.LagFormat = LagFormat.EllapsedDuration;
            c.Lag = 24 * 60;
            Assert.Equal("AES+1ed", lag());
            Assert.Equal(D(3, 8), b.StartTime);
            c.LagFormat = LagFormat.Percentage;
            c.Lag = -50; // a lead of half the work of A
            Assert.Equal("AES-50%", lag());
            Assert.Equal(D(1, 8), b.StartTime);
            c.LagFormat = LagFormat.EllapsedPercentage;
            c.Lag = 50;
            Assert.Equal("AES+50e%", lag());
            Assert.Equal(D(2, 8), b.StartTime);
        }

        [Fact]
        public void CalendarsAreChosenAmongTheBaseCalendars()
        {
            ProjectSchedulingModel m = Model();
            SchedulingActivity a = Act(m, "A", 16), b = Act(m, "B", 8);
            PropertyDescriptor cal = TypeDescriptor.GetProperties(a)["Calendar"];
            ITypeDescriptorContext ctx = new EditingContext(null, a, cal);
            Assert.Equal(new[] { "Standard", "24 Hours", "Night Shift" },
                cal.Converter.GetStandardValues(ctx).Cast<WorkCalendar>().Select(x => x.CalendarName));
            cal.SetValue(a, cal.Converter.ConvertFrom(ctx, null, "24 Hours"));
            Assert.Equal(D(0, 16), a.EndTime);
            Assert.Throws<ArgumentException>(() => m.BaseCalendars.Remove(WorkCalendar.TwentyFourHours));

            WorkCalendar project = new WorkCalendar("Project", null);
            project.SetNonWorking(Mon, Mon);
            m.BaseCalendars.Add(project);
            PropertyDescriptor mcal = TypeDescriptor.GetProperties(m)["Calendar"];
            mcal.SetValue(m, mcal.Converter.ConvertFrom(new EditingContext(null, m, mcal), null, "Project"));
            Assert.Equal(D(1, 8), b.StartTime);
            project.SetNonWorking(D(1, 0), D(1, 0)); // a change of the calendar reschedules
            Assert.Equal(D(2, 8), b.StartTime);
            Assert.Throws<ArgumentException>(() => m.BaseCalendars.Remove(project));
        }

        [Fact]
        public void RescheduledOnceAfterAnUpdateAndSchedulerChangesAreNotUndone()
        {
            ProjectSchedulingModel m = Model();
            SchedulingActivity a = Act(m, "A", 8), b = Act(m, "B", 8);
            GanttModelUndoManager u = new GanttModelUndoManager(m);
            Link(m, a, b, ConstraintType.EndToStart);
            a.Duration = TimeSpan.FromHours(16);
            Assert.Equal(D(2, 8), b.StartTime);
            u.Undo(); // the duration, not the dates the scheduler set
            Assert.Equal(TimeSpan.FromHours(8), a.Duration);
            Assert.Equal(D(1, 8), b.StartTime);
            u.Undo(); // the link
            Assert.Equal(D(0, 8), b.StartTime);

            m.BeginUpdate();
            a.Duration = TimeSpan.FromHours(24);
            Assert.Equal(D(0, 17), a.EndTime);
            m.EndUpdate();
            Assert.Equal(D(2, 17), a.EndTime);
        }

        [Fact]
        public void SummariesPassTheirLinksOnStartedActivitiesStayAndCyclesFail()
        {
            ProjectSchedulingModel m = Model();
            SchedulingActivity x = Act(m, "X", 16), s = Act(m, "S", 0), p = Act(m, "P", 8), q = Act(m, "Q", 8);
            SchedulingActivity s1 = (SchedulingActivity)m.NewActivity(), s2 = (SchedulingActivity)m.NewActivity();
            s1.Duration = TimeSpan.FromHours(8);
            s2.Duration = TimeSpan.FromHours(4);
            s.ChildActivities.Add(s1);
            s.ChildActivities.Add(s2);
            Link(m, x, s, ConstraintType.EndToStart);
            Assert.Equal(D(2, 8), s2.StartTime);
            Assert.Equal(D(2, 17), s.EndTime);
            Assert.Equal(TimeSpan.FromHours(8), s.Duration);

            Link(m, p, q, ConstraintType.EndToStart);
            q.WorkComplete = 0.5f;
            p.Duration = TimeSpan.FromHours(16);
            Assert.Equal(D(1, 8), q.StartTime);
            q.WorkComplete = 1;
            Assert.False(q.Critical);

            m.EnsureValidConstraints = false;
            Assert.Throws<BadConstraintPathException>(() => Link(m, q, p, ConstraintType.EndToStart));
        }

        [Fact]
        public void CriticalSlackThresholdAndMultipleCriticalPaths()
        {
            ProjectSchedulingModel m = Model();
            SchedulingActivity a = Act(m, "A", 16), b = Act(m, "B", 8);
            Assert.False(b.Critical);
            m.CriticalSlackThreshold = TimeSpan.FromHours(8);
            Assert.True(b.Critical);
            m.CriticalSlackThreshold = TimeSpan.Zero;
            m.MultipleCriticalPath = true; // B ends its own path
            Assert.True(b.Critical);
            Assert.Equal(D(0, 17), b.LateFinish);
        }

        [Fact]
        public void LevelingLeavesMaterialResourcesAndReportsWhatItCannotResolve()
        {
            ProjectSchedulingModel m = Model();
            SchedulingActivity a = Act(m, "A", 8), b = Act(m, "B", 8), c = Act(m, "C", 8);
            Res(m, 1, a, b).Type = ResourceType.Material;
            m.LevelResources();
            Assert.Equal(D(0, 8), b.StartTime);

            SchedulingResource r = Res(m, 1, c);
            ((IReservation)c.Reservations.Cast<object>().Single()).Units = 2;
            Res(m, 1, a, c);
            LevelingProgressEventArgs cannot = null;
            m.LevelingProgress += (s, e) => { if (e.CannotResolve) cannot = e; };
            m.LevelResources();
            Assert.Same(r, cannot.OverallocatedResource);
            Assert.Equal(D(0, 8), cannot.OverallocationDate);
        }
    }
}
