namespace ILOG.Views.Gantt {
    using System;
    using System.Collections;

    /// <summary>
    /// A time range that can be stepped through with a time iterator:
    /// enumerating it yields the successive dates of the range.
    /// </summary>
    /// <seealso cref="DefaultTimeSampler"/>
    public interface ITimeSampler : ITimeRange, ITimeIterator, IEnumerable, IDisposable {
    }
}
