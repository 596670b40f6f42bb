namespace ILOG.Views.Gantt.Windows.Forms
{
    using System;
    using System.Drawing;

    /// <summary>
    /// Provides data for the <see cref="ActivityBarStyle.DrawBarStyle"/> event, raised when
    /// the bar of an owner-drawn style is painted.
    /// </summary>
    public class DrawBarStyleEventArgs : EventArgs
    {
        private Graphics _graphics;
        private ActivityBarStyle _style;
        private ActivityBarStyle.ActivityBarStylePaintContext _context;

        internal DrawBarStyleEventArgs(Graphics g, ActivityBarStyle style, ActivityBarStyle.ActivityBarStylePaintContext context)
        {
            _graphics = g;
            _style = style;
            _context = context;
        }

        /// <summary>
        /// Gets the graphics to draw on.
        /// </summary>
        public Graphics Graphics
        {
            get { return _graphics; }
        }

        /// <summary>
        /// Gets the style whose bar is drawn.
        /// </summary>
        public ActivityBarStyle Style
        {
            get { return _style; }
        }

        /// <summary>
        /// Gets the sheet that draws the bar.
        /// </summary>
        public GanttSheet Sheet
        {
            get { return _context.sheet; }
        }

        /// <summary>
        /// Gets the activity or the reservation whose bar is drawn.
        /// </summary>
        public object Object
        {
            get { return _context.Object; }
        }

        /// <summary>
        /// Gets the index of the row.
        /// </summary>
        public int Row
        {
            get { return _context.rowIndex; }
        }

        /// <summary>
        /// Gets the rectangle of the bar at its full height.
        /// </summary>
        public RectangleF Bounds
        {
            get { return _context.barBounds; }
        }

        /// <summary>
        /// Gets the font of the texts.
        /// </summary>
        public Font Font
        {
            get { return _context.font; }
        }

        /// <summary>
        /// Gets the brush of the texts.
        /// </summary>
        public Brush ForeBrush
        {
            get { return _context.fore; }
        }

        /// <summary>
        /// Gets the brush of the background of the row.
        /// </summary>
        public Brush BackBrush
        {
            get { return _context.back; }
        }
    }
}
