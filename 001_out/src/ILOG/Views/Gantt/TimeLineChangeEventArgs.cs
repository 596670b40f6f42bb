using System;

namespace ILOG.Views.Gantt {
    /// <summary>
    /// Event arguments class for events that are sent by sources that implement ITimeLine.
    /// </summary>
    public class TimeLineChangeEventArgs : EventArgs {
        private DateTime _time;
        /// <summary>
        /// Cancel starts false in both constructors. The chosen constructor fixes EventType, but
        /// FirstVisibleTime and Cancel remain writable by anyone holding the args.
        /// </summary>
        private bool _cancel;
        private TimeLineEventType _type;

        /// <summary>
        /// Constructor called when the current time is changing.
        /// </summary>
        public TimeLineChangeEventArgs(DateTime time) {
            _time = time;
            _type = TimeLineEventType.FirstVisibleTimeChanged;
        }
        /// <summary>
        /// Constructor called when the conversion has changed.
        /// </summary>
        public TimeLineChangeEventArgs() {
            // FirstVisibleTime stays at default(DateTime), which is DateTime.MinValue. It
            // therefore holds a meaningful value only when EventType is FirstVisibleTimeChanged.
            _type = TimeLineEventType.ConversionChanged;
        }
        /// <summary>
        /// Retrieves the event type.
        /// </summary>
        public TimeLineEventType EventType {
            get { return _type; }
        }
        /// <summary>
        /// Gets or sets the first visible time.
        /// </summary>
        public DateTime FirstVisibleTime {
            get { return _time; }
            set { _time = value; }
        }
        /// <summary>
        /// Gets or sets whether to cancel the action or the event.
        /// </summary>
        public bool Cancel {
            get { return _cancel; }
            set { _cancel = value; }
        }
    }
}
