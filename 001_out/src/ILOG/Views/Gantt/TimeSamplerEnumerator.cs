/*
 * Walks a time sampler's sample points, starting at the first one not before its StartTime and
 * advancing one iterator step per MoveNext until EndTime is passed. The first MoveNext records
 * EndTime and subscribes to the sampler's iterator-change and range-change events. Either event
 * sets a flag, and the next MoveNext then throws. The subscriptions are dropped when iteration
 * ends, on Reset while still running, or on Dispose.
 */
namespace ILOG.Views.Gantt
{
    using System;
    using System.Collections;

    /// <summary>
    /// TimeSampler enumerator class, provides also accessors for its TimeSampler and
    /// its internal Time.
    /// </summary>
    public class TimeSamplerEnumerator: IEnumerator, IDisposable 
    {
        /// <summary>
        /// Create a new TimeSamplerEnumerator providing a TimeSampler.
        /// </summary>
        /// <param name="timeSampler">A class implementing ITimeSampler.</param>
        public TimeSamplerEnumerator(ITimeSampler timeSampler) {
            _timeSampler = timeSampler;
        }

        /// <summary>
        /// Returns the TimeSampler attached to the enumerator.
        /// </summary>
        public ITimeSampler TimeSampler	
        {
            get 
            {
                return _timeSampler;
            }
        }
		
        /// <summary>
        /// Returns the current element in the collection.
        /// </summary>
        public object Current {
            get {
                // Current is readable only between a successful first MoveNext and the call that
                // returns false.
                if (! _started) {
                    throw new InvalidOperationException("TimeSamplerEnumerator not started !");
                }
                if (_finished) {
                    throw new InvalidOperationException("TimeSamplerEnumerator is over !");
                }
                return _time;
            }
        }

        /// <summary>
        /// Moves to the next element in the collection.
        /// </summary>
        /// <returns>True if succeeds.</returns>
        public bool MoveNext() {
            // Once the end has been reached, MoveNext throws instead of returning false again;
            // call Reset to restart.
            if (_finished) {
                throw new InvalidOperationException("TimeSamplerEnumerator is over !");
            }
            if (! _started) {
                _started = true;
                // The end bound is read once here. Later range changes do not move it; they mark
                // the enumeration as modified instead.
                _endTime = _timeSampler.EndTime;
                // The start is trimmed down to a step boundary. If the trimmed value is earlier
                // than StartTime, it is advanced one step so the first sample lies inside the
                // range. If it equals StartTime, it is kept.
                _time = _timeSampler.GetPreviousTime(_timeSampler.StartTime);
                if (_time < _timeSampler.StartTime) {
                    _time = _timeSampler.GetNextTime(_time);
                }
                _timeSampler.TimeIteratorChanged += 
                        new EventHandler(this.TimeIteratorChanged);
                _timeSampler.TimeRangeChanged +=
                        new TimeRangeChangeEventHandler(this.TimeRangeChanged);
            }
            else {
                // The flag can only be set after the first call, because the handlers are attached
                // at that point.
                if (_modifiedDuringEnumeration) {
                    throw new InvalidOperationException(
                              "TimeSampler was modified during its enumeration !");
                }
                _time = _timeSampler.GetNextTime(_time);
            }
            // The MaxValue test ends the enumeration even when EndTime is DateTime.MaxValue, as
            // with a sampler built by its default constructor. In that case _time can never exceed
            // _endTime.
            if (_time > _endTime || _time == DateTime.MaxValue) {
                _finished = true;
                _timeSampler.TimeIteratorChanged -= 
                        new EventHandler(this.TimeIteratorChanged);
                _timeSampler.TimeRangeChanged -=
                        new TimeRangeChangeEventHandler(this.TimeRangeChanged);
                return false;
            }
            return true;
        }

        private void TimeIteratorChanged(Object sender, EventArgs args) {
            _modifiedDuringEnumeration = true;
        }

        private void TimeRangeChanged(Object sender, TimeRangeChangeEventArgs args) {
            _modifiedDuringEnumeration = true;
        }
        
        /// <summary>
        /// Resets the enumerator to its starting position.
        /// </summary>
        public void Reset() {
            // A finished enumeration has already unsubscribed in MoveNext, so handlers are removed
            // here only when it is still running. Clearing the flag lets the next pass start over.
            if (_started) {
                _started = false;
                if (! _finished) {
                    _timeSampler.TimeIteratorChanged -= 
                            new EventHandler(this.TimeIteratorChanged);
                    _timeSampler.TimeRangeChanged -= 
                            new TimeRangeChangeEventHandler(this.TimeRangeChanged);
                }
                else {
                    _finished = false;
                }
                _modifiedDuringEnumeration = false;
            }
        }

        public void Dispose() {
            // This only unsubscribes if MoveNext attached handlers and has not yet removed them.
            if (_started && ! _finished) {
                _timeSampler.TimeIteratorChanged -= 
                        new EventHandler(this.TimeIteratorChanged);
                _timeSampler.TimeRangeChanged -= 
                        new TimeRangeChangeEventHandler(this.TimeRangeChanged);
            }
            _timeSampler = null;
        }
        
	    private ITimeSampler _timeSampler;
        private DateTime _time;
        private DateTime _endTime;
        private bool _started;
        private bool _finished;
        private bool _modifiedDuringEnumeration;
	}
}
