namespace ILOG.Views.Gantt.Windows.Forms
{
    using System.ComponentModel;
    using ILOG.Views.Gantt.Data;

    /// <summary>
    /// Provides data for the BeforeEditActivity event of the sheets and of the calendar
    /// view: the time interval of an activity is about to change under the mouse pointer.
    /// The handlers can cancel the change, or change the new interval or the action.
    /// </summary>
    public class BeforeEditActivityEventArgs : CancelEventArgs
    {
        private IActivity _activity;
        private DateTimeInterval _oldTimeInterval;
        private DateTimeInterval _newTimeInterval;
        private ActivityBarStyle _style;
        private ActivityBarStyle.EditAction _action;

        /// <summary>
        /// Initializes the arguments of the edition of an activity.
        /// </summary>
        public BeforeEditActivityEventArgs(IActivity activity, DateTimeInterval oldTimeInterval,
            DateTimeInterval newTimeInterval, ActivityBarStyle style, ActivityBarStyle.EditAction action)
        {
            _activity = activity;
            _oldTimeInterval = oldTimeInterval;
            _newTimeInterval = newTimeInterval;
            _style = style;
            _action = action;
        }

        /// <summary>
        /// Gets the edited activity.
        /// </summary>
        public IActivity Activity
        {
            get { return _activity; }
        }

        /// <summary>
        /// Gets the time interval of the bar before the change.
        /// </summary>
        public DateTimeInterval OldTimeInterval
        {
            get { return _oldTimeInterval; }
        }

        /// <summary>
        /// Gets or sets the time interval of the bar after the change.
        /// </summary>
        public DateTimeInterval NewTimeInterval
        {
            get { return _newTimeInterval; }
            set { _newTimeInterval = value; }
        }

        /// <summary>
        /// Gets the bar style whose bar is edited (null in a calendar view).
        /// </summary>
        public ActivityBarStyle Style
        {
            get { return _style; }
        }

        /// <summary>
        /// Gets or sets which properties of the bar the change sets.
        /// </summary>
        public ActivityBarStyle.EditAction Action
        {
            get { return _action; }
            set { _action = value; }
        }
    }
}
