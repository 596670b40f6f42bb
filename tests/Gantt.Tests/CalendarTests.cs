using System;
using ILOG.Views.Gantt;
using Xunit;

namespace Gantt.Tests
{
    public class CalendarTests
    {
        // 2024-01-01 is a Monday.
        static readonly DateTime Monday = new DateTime(2024, 1, 1);

        [Fact]
        public void StandardCalendarWorksWeekdaysEightToFive()
        {
            WorkCalendar cal = WorkCalendar.Standard;
            Assert.True(cal.IsWorkingDay(Monday));
            Assert.False(cal.IsWorkingDay(DayOfWeek.Saturday));
            Assert.Equal(TimeSpan.FromHours(8), cal.WorkBetween(Monday, Monday.AddDays(1)));
            Assert.Equal(TimeSpan.FromHours(40), cal.WorkBetween(Monday, Monday.AddDays(7)));
            Assert.Equal(TimeSpan.FromHours(24 * 7), WorkCalendar.TwentyFourHours.WorkBetween(Monday, Monday.AddDays(7)));
        }

        [Fact]
        public void NextAndPreviousWorkingTimeSkipNights()
        {
            WorkCalendar cal = WorkCalendar.Standard;
            DateTime friday = Monday.AddDays(4);
            DateTime next = cal.NextWorkingTime(friday.AddHours(18));
            Assert.Equal(Monday.AddDays(7).AddHours(8), next);
            Assert.Equal(friday.AddHours(17), cal.PreviousWorkingTime(Monday.AddDays(7).AddHours(6)));
        }

        [Fact]
        public void AddingAndRemovingWorkFollowsWorkingTimes()
        {
            WorkCalendar cal = WorkCalendar.Standard;
            // 10 hours of work from Monday 8:00 ends Tuesday 10:00 (8 to 12, 13 to 17).
            DateTime end = cal.Add(Monday.AddHours(8), TimeSpan.FromHours(10));
            Assert.Equal(Monday.AddDays(1).AddHours(10), end);
            Assert.Equal(Monday.AddHours(8), cal.Remove(end, TimeSpan.FromHours(10)));
        }

        [Fact]
        public void NonWorkingDaysAndPeriodsOfADerivedCalendar()
        {
            WorkCalendar cal = new WorkCalendar("Project", WorkCalendar.Standard);
            cal.SetNonWorking(Monday.AddDays(2), Monday.AddDays(2));
            Assert.False(cal.IsWorkingDay(Monday.AddDays(2)));
            Assert.True(cal.IsModifiedFromBaseCalendar());
            Assert.Equal(TimeSpan.FromHours(32), cal.WorkBetween(Monday, Monday.AddDays(7)));

            cal.SetWorkingTimes(DayOfWeek.Saturday, new WorkingTime[] {
                new WorkingTime(TimeSpan.FromHours(9), TimeSpan.FromHours(12)) });
            Assert.True(cal.IsWorkingDay(DayOfWeek.Saturday));
            Assert.Equal(TimeSpan.FromHours(35), cal.WorkBetween(Monday, Monday.AddDays(7)));
        }
    }
}
