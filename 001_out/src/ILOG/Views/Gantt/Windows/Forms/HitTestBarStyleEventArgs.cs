namespace ILOG.Views.Gantt.Windows.Forms
{
    using System;
    using System.Drawing;

    /// <summary>
    /// Provides data for the <see cref="ActivityBarStyle.HitTestBarStyle"/> event, raised
    /// when a point is tested against the bar of an owner-drawn style.
    /// </summary>
    public class HitTestBarStyleEventArgs : EventArgs
    {
        private ActivityBarStyle _style;
        private GanttSheet _sheet;
        private object _object;
        private int _row;
        private RectangleF _bounds;
        private Point _point;
        private ActivityBarStyle.HitTestType _type;

        internal HitTestBarStyleEventArgs(ActivityBarStyle style, GanttSheet sheet, object obj, int row,
            RectangleF bounds, Point point, ActivityBarStyle.HitTestType type)
        {
            _style = style;
            _sheet = sheet;
            _object = obj;
            _row = row;
            _bounds = bounds;
            _point = point;
            _type = type;
        }

        /// <summary>
        /// Gets the style whose bar is tested.
        /// </summary>
        public ActivityBarStyle Style
        {
            get { return _style; }
        }

        /// <summary>
        /// Gets the sheet.
        /// </summary>
        public GanttSheet Sheet
        {
            get { return _sheet; }
        }

        /// <summary>
        /// Gets the activity or the reservation whose bar is tested.
        /// </summary>
        public object Object
        {
            get { return _object; }
        }

        /// <summary>
        /// Gets the index of the row.
        /// </summary>
        public int Row
        {
            get { return _row; }
        }

        /// <summary>
        /// Gets the rectangle of the bar at its full height.
        /// </summary>
        public RectangleF Bounds
        {
            get { return _bounds; }
        }

        /// <summary>
        /// Gets the tested point.
        /// </summary>
        public Point Point
        {
            get { return _point; }
        }

        /// <summary>
        /// Gets or sets the part of the bar the point lies on; it holds the answer of the
        /// default hit testing when the handlers are called.
        /// </summary>
        public ActivityBarStyle.HitTestType Type
        {
            get { return _type; }
            set { _type = value; }
        }
    }
}
