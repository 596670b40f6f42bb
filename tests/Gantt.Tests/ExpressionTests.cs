using System;
using System.Globalization;
using ILOG.Views.Gantt;
using ILOG.Views.Gantt.Data;
using ILOG.Views.Gantt.Windows.Forms;
using ILOG.Views.Internal.Expressions;
using Xunit;

namespace Gantt.Tests
{
    public class ExpressionTests
    {
        static readonly DateTime D0 = new DateTime(2024, 1, 1);

        static IActivity Activity(SimpleGanttModel m, string id, string name, int days)
        {
            IActivity a = m.NewActivity();
            a.ID = id;
            a.Name = name;
            a.TimeInterval = new DateTimeInterval(D0, TimeSpan.FromDays(days));
            m.Activities.Add(a);
            return a;
        }

        static string Text(string formula, IActivity activity)
        {
            CalendarViewBarStyle style = new CalendarViewBarStyle();
            style.FormatInfo = CultureInfo.InvariantCulture;
            style.DisplayedText = formula;
            return style.GetText(activity);
        }

        [Fact]
        public void BarTextsAreEvaluatedAgainstTheActivity()
        {
            SimpleGanttModel m = new SimpleGanttModel();
            IActivity a = Activity(m, "A1", "Design", 3), unnamed = Activity(m, "A2", "", 1);
            IResource r = m.NewResource();
            r.ID = "R1";
            r.Name = "Ann";
            m.Resources.Add(r);
            m.Reservations.Add(m.NewReservation(a, r));

            Assert.Equal("Design", Text("Name", a));
            Assert.Equal("Design: 01/01/2024", Text("Name + ': ' + {StartTime:MM/dd/yyyy}", a));
            Assert.Equal("A2,1.00:00:00", Text("(Name==\"\"?ID:Name)+\",\"+Duration", unnamed));
            Assert.Equal("7", Text("1 + 2 * 3", a));
            Assert.Equal("9", Text("(1 + 2) * 3", a));
            Assert.Equal("-1", Text("2 - 3 ^ 1", a));
            Assert.Equal("3", Text("SQRT(9)", a));
            Assert.Equal("DESIGN/6", Text("UPPER(Name) + '/' + LEN(Name)", a));
            Assert.Equal("Ann", Text("Resource(0).Name", a));
            Assert.Equal("Activity\n", Text("$activity + '\\n'", a));
        }

        [Fact]
        public void StyleFiltersAreBooleanFormulas()
        {
            SimpleGanttModel m = new SimpleGanttModel();
            IActivity a = Activity(m, "A1", "Design", 3);
            CalendarViewBarStyle style = new CalendarViewBarStyle();
            style.StyleFor = "Normal && LEN(Name) > 2 * 2 && !Milestone";
            Assert.True(style.Accept(a));
            style.StyleFor = "Milestone || Name != 'Design'";
            Assert.False(style.Accept(a));
            a.Milestone = true;
            Assert.True(style.Accept(a));
        }

        [Fact]
        public void MalformedFormulasAreReportedWhenEvaluated()
        {
            SimpleGanttModel m = new SimpleGanttModel();
            IActivity a = Activity(m, "A1", "Design", 3);
            foreach (string bad in new[] { "Name +", "(Name", "'open", "Name Name", "Unknown", "NOFUNC(1)", "{Name" }) {
                Assert.Equal("Bad Format", Text(bad, a));
            }
            CalendarViewBarStyle style = new CalendarViewBarStyle();
            style.StyleFor = "Name ==";
            Assert.False(style.Accept(a));

            Expression e = new Expression("1 +* 2");
            e.Parse();
            FormatException error = Assert.Throws<FormatException>(() => e.EvalString(new DefaultEvaluationContext()));
            Assert.Contains("position 3", error.Message);
        }
    }
}
