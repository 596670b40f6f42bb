using System;
using System.Collections.Generic;
using ILOG.Views.Gantt;
using Xunit;

namespace Gantt.Tests
{
    public class TimeLineTests
    {
        static readonly DateTime Start = new DateTime(2024, 1, 1);

        [Fact]
        public void LinearTimeLineConvertsDatesAndPositions()
        {
            LinearTimeLine line = new LinearTimeLine(Start);
            line.SetTimeInterval(Start, Start.AddDays(10), 1000);
            Assert.Equal(1000, line.GetUnits(Start, Start.AddDays(10)), 3);
            Assert.Equal(Start.AddDays(5), line.GetTime(Start, 500));
            Assert.Equal(100, line.GetSizeOf(TimeSpan.FromDays(1)), 3);
        }

        [Fact]
        public void LinearTimeLineRaisesChangeEventsAndHonoursCancel()
        {
            LinearTimeLine line = new LinearTimeLine(Start);
            int changed = 0;
            line.TimeLineChanged += delegate { changed++; };
            line.FirstVisibleTime = Start.AddDays(1);
            Assert.Equal(1, changed);

            line.TimeLineChanging += delegate(object s, TimeLineChangeEventArgs e) { e.Cancel = true; };
            line.FirstVisibleTime = Start.AddDays(2);
            Assert.Equal(Start.AddDays(1), line.FirstVisibleTime);
            Assert.Equal(1, changed);
        }

        [Fact]
        public void TimeSamplerStepsThroughARangeByUnit()
        {
            DefaultTimeSampler days = new DefaultTimeSampler(Start, Start.AddDays(3), TimeUnit.Day);
            List<DateTime> dates = new List<DateTime>();
            foreach (DateTime d in days) {
                dates.Add(d);
            }
            Assert.Equal(new[] { Start, Start.AddDays(1), Start.AddDays(2), Start.AddDays(3) }, dates);

            DefaultTimeIterator months = new DefaultTimeIterator(TimeUnit.Month, 1);
            Assert.Equal(new DateTime(2024, 2, 1), months.GetNextTime(new DateTime(2024, 1, 15)));
            Assert.Equal(new DateTime(2024, 1, 1), months.GetPreviousTime(new DateTime(2024, 1, 15)));
            DefaultTimeIterator weeks = new DefaultTimeIterator(TimeUnit.Hour, 6);
            Assert.Equal(Start.AddHours(12), weeks.GetNextTime(Start.AddHours(7)));
        }

        [Fact]
        public void DateTimeIntervalUnionAndOverlap()
        {
            DateTimeInterval a = new DateTimeInterval(Start.AddDays(2), Start);
            Assert.Equal(Start, a.Start);
            DateTimeInterval b = new DateTimeInterval(Start.AddDays(1), TimeSpan.FromDays(3));
            Assert.True(a.Overlaps(b));
            a.Union(b);
            Assert.Equal(new DateTimeInterval(Start, Start.AddDays(4)), a);
            Assert.False(new DateTimeInterval(Start, Start.AddDays(1)).Overlaps(new DateTimeInterval(Start.AddDays(1), Start.AddDays(2))));
        }
    }
}
