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
    }
}
