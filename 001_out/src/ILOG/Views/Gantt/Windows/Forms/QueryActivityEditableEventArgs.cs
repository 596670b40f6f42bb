namespace ILOG.Views.Gantt.Windows.Forms
{
    using System;
    using ILOG.Views.Gantt.Data;

    /// <summary>
    /// Provides data for the <see cref="GanttSheet.QueryActivityEditable"/> event: the
    /// handlers tell whether an activity may be moved or resized with the mouse.
    /// </summary>
    public class QueryActivityEditableEventArgs : EventArgs
    {
        private IActivity _activity;
        private bool _editable = true;

        internal QueryActivityEditableEventArgs(IActivity activity)
        {
            _activity = activity;
        }

        /// <summary>
        /// Gets the activity.
        /// </summary>
        public IActivity Activity
        {
            get { return _activity; }
        }

        /// <summary>
        /// Gets or sets whether the activity can be edited; true by default.
        /// </summary>
        public bool Editable
        {
            get { return _editable; }
            set { _editable = value; }
        }
    }
}
