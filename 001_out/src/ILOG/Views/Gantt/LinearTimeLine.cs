using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ILOG.Views.Gantt {
    /// <summary>
    /// Defines a linear time scale, i.e. the width between two dates is proportional to the time difference that lattest.
    /// </summary>
    public class LinearTimeLine : ITimeLine {

        private static double DefaultZoom = 1.0;
        private static double DefaultMinZoom = 0.005f;
        private static double DefaultMaxZoom = 500;
        private static TimeSpan DefaultUnit = new TimeSpan(1, 0, 0);

        private DateTime _time;
        private DateTime _beforeAdjustingTime;
        private bool _adjusting;
        private TimeSpan _unitDuration;
        private long _unitDurationTicks;
        private double _zoom;
        private double _minZoom;
        private double _maxZoom;

        private TimeLineChangeEventHandler _timeLineChanging;
        private TimeLineChangeEventHandler _timeLineChanged;
        /// <summary>
        /// Constructs a LinearTimeLine.
        /// </summary>
        public LinearTimeLine() : this(DateTime.Now) { }
        /// <summary>
        /// Constructs a LinearTimeLine.
        /// </summary>
        /// <param name="time">The default time.</param>
        public LinearTimeLine(DateTime time) {
            _time = time;
            _adjusting = false;
            _unitDuration = DefaultUnit;
            _unitDurationTicks = _unitDuration.Ticks;
            _zoom = DefaultZoom;
            _minZoom = DefaultMinZoom;
            _maxZoom = DefaultMaxZoom;
        }
        /// <include file='doc.xml' path='doc/member[@name="E:ILOG.Views.Gantt.ITimeLine.TimeLineChanging"]/*' />
        public event TimeLineChangeEventHandler TimeLineChanging {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { _timeLineChanging += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { _timeLineChanging -= value; }
        }
        /// <include file='doc.xml' path='doc/member[@name="E:ILOG.Views.Gantt.ITimeLine.TimeLineChanged"]/*' />
        public event TimeLineChangeEventHandler TimeLineChanged {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { _timeLineChanged += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { _timeLineChanged -= value; }
        }
        /// <summary>
        /// Gets or sets the minimum zoom. (zoom > epsilon)
        /// </summary>
        [Category("Conversion"), Description("The minimum zoom factor.")]
        public double MinZoom {
            get { return _minZoom; }
            set {
                _minZoom = Math.Max(Double.Epsilon, value);
                if (_minZoom > _maxZoom) {
                    _minZoom = _maxZoom;
                }
                if (Zoom < _minZoom) {
                    Zoom = _minZoom;
                }
            }
        }
        /// <summary>
        ///  Gets or sets the maximum zoom. (zoom &lt; +inf)
        /// </summary>
        [Category("Conversion"), Description("The maximum zoom factor.")]
        public double MaxZoom {
            get { return _maxZoom; }
            set {
                _maxZoom = Math.Max(Double.Epsilon, value);
                if (_maxZoom < _minZoom) {
                    _maxZoom = _minZoom;
                }
                if (Zoom > _maxZoom) {
                    Zoom = _maxZoom;
                }
            }
        }
        /// <summary>
        /// Gets or sets the zoom. (minZoom &lt;= zoom &lt;= maxZoom) returns the linear scale factor.
        /// </summary>
        [Category("Conversion"), Description("Sets the zoom factor.")]
        public double Zoom {
            get { return _zoom; }
            set {
                if (value < _minZoom) {
                    value = _minZoom;
                } else if (value > _maxZoom) {
                    value = _maxZoom;
                }
                if (_zoom != value) {
                    TimeLineChangeEventArgs arg = new TimeLineChangeEventArgs();
                    OnTimeLineChanging(arg);
                    if (arg.Cancel) {
                        return;
                    }
                    _zoom = ((value == 0) ? 1 : value);
                    OnTimeLineChanged(arg);
                }
            }
        }
        /// <summary>
        /// Gets or sets the time that a time unit represents.
        /// </summary>
        [Description("The unit time for a pixel."), Category("Conversion")]
        public TimeSpan UnitDuration {
            get { return _unitDuration; }
            set {
                if (_unitDuration != value) {
                    TimeLineChangeEventArgs arg = new TimeLineChangeEventArgs();
                    OnTimeLineChanging(arg);
                    if (arg.Cancel) {
                        return;
                    }
                    _unitDuration = value;
                    _unitDurationTicks = _unitDuration.Ticks;
                    OnTimeLineChanged(arg);
                }
            }
        }
        /// <summary>
        ///  Gets or sets the first visible time.
        /// </summary>
        [Description("The first visible time of the time line."), Category("Time")]
        public virtual DateTime FirstVisibleTime {
            get { return _time; }
            set {
                // check if there is a difference
                if (_time != value) {
                    // check if the listener forbids the value
                    TimeLineChangeEventArgs arg = new TimeLineChangeEventArgs(value);
                    OnTimeLineChanging(arg);
                    if (arg.Cancel) {
                        return;
                    }
                    _time = arg.FirstVisibleTime;
                    OnTimeLineChanged(arg);
                }
            }
        }

        /// <summary>
        /// tells if the internal geometry data are being cached - code can often avoid editing views when adjusting is true.
        /// </summary>
        /// <ilog-design>
        /// <browsable>false</browsable>
        /// </ilog-design>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Adjusting {
            get { return _adjusting; }
            set {
                if (_adjusting != value) {
                    _adjusting = value;
                    if (_adjusting) {
                        _beforeAdjustingTime = _time;
                        return;
                    }
                    if (_beforeAdjustingTime != _time) {
                        OnTimeLineChanged(new TimeLineChangeEventArgs(_time));
                    }
                }
            }
        }
        /// <summary>
        /// Returns the number of units between two DateTime.
        /// </summary>
        public virtual double GetUnits(DateTime startTime, DateTime endTime) {
            long time = (endTime.Ticks - startTime.Ticks);
            return time * _zoom / _unitDurationTicks;
        }
        /// <summary>
        /// Returns the DateTime that is the specified number of units from the specified reference.
        /// </summary>
        public virtual DateTime GetTime(DateTime reference, double units) {
            double diff = _unitDurationTicks / _zoom * units;

            // diff is rounded to previous int, decimal part is removed by rounding
            long timeDiff = (long)Math.Floor(diff);

            if (timeDiff < 0) {
                // substracting would be an error !
                if (reference.Ticks + timeDiff > 0) {
                    reference = reference.AddTicks(timeDiff);
                } else {
                    reference = DateTime.MinValue;
                }
            } else {
                if (reference.Ticks + timeDiff < DateTime.MaxValue.Ticks) {
                    // adding would be an error !
                    reference = reference.AddTicks(timeDiff);
                } else {
                    reference = DateTime.MaxValue;
                }
            }
            return reference;
        }
        /// <summary>
        /// Attempts to set the time interval
        /// </summary>
        public virtual void SetTimeInterval(DateTime startTime, DateTime endTime, float width) {
            double units = GetUnits(startTime, endTime);
            if (units == 0) {
                return;
            }

            double newZoom = _zoom * width / units;
            bool zoomLimitSet = false;
            if (newZoom < _minZoom) {
                newZoom = _minZoom;
                zoomLimitSet = true;
            } else if (newZoom > _maxZoom) {
                newZoom = _maxZoom;
                zoomLimitSet = true;
            }

            if (zoomLimitSet && _time != startTime) {
                // ensure that the startTime will not be changed due to
                // a zoom that has been limited and the end time is
                // choosen
                DateTime timeMiddle = startTime + TimeSpan.FromTicks((endTime - startTime).Ticks / 2);
                double savedZoom = _zoom;
                _zoom = newZoom;
                startTime = GetTime(timeMiddle, -width / 2);
                _zoom = savedZoom;
            }

            // zoom has not changed : keep it for lower precision changes
            if (newZoom == _zoom) {
                FirstVisibleTime = startTime;
                return;
            }
            // startTime is already visible : change zoom directly
            if (_time == startTime) {
                Zoom = newZoom;
                return;
            }

            TimeLineChangeEventArgs arg = new TimeLineChangeEventArgs();
            OnTimeLineChanging(arg);
            if (arg.Cancel) {
                return;
            }
            _zoom = newZoom;
            _time = startTime;
            OnTimeLineChanged(arg);
        }
        /// <summary>
        ///
        /// Returns true.
        /// </summary>
        public virtual bool IsLinear {
            get { return true; }
        }

        /// <summary>
        /// performs the returns a duration size in pixels.
        /// </summary>
        public virtual double GetSizeOf(TimeSpan duration) {
            if (duration.Ticks < 0) {
                throw new ArgumentOutOfRangeException("duration", "duration cannot be negavite.");
            }
            long durationTicks = duration.Ticks;
            return durationTicks * _zoom / _unitDurationTicks;
        }

        /// <summary>
        /// Returns time.
        /// </summary>
        /// <param name="time">A DateTime instance.</param>
        /// <returns>time.</returns>
        public virtual DateTime GetNextTime(DateTime time) {
            return time;
        }
        /// <summary>
        /// Returns time.
        /// </summary>
        /// <param name="time">A DateTime instance.</param>
        /// <returns>time.</returns>
        public virtual DateTime GetPreviousTime(DateTime time) {
            return time;
        }
        /// <summary>
        ///
        /// Performs the OnTimeLineChanging notification
        /// </summary>
        protected virtual void OnTimeLineChanging(TimeLineChangeEventArgs arg) {
            if (_timeLineChanging != null) {
                _timeLineChanging(this, arg);
            }
        }
        /// <summary>
        ///
        /// Performs the OnTimeLineChanged notification
        /// </summary>
        protected virtual void OnTimeLineChanged(TimeLineChangeEventArgs arg) {
            if (_timeLineChanged != null) {
                _timeLineChanged(this, arg);
            }
        }
    }
}
