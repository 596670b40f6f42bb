namespace ILOG.Views.Gantt.Windows.Forms
{
    using System;
    using System.Drawing;
    using ILOG.Views.Gantt.Data;

    /// <summary>
    /// Provides data for the <see cref="ActivitySheet.DrawConstraintLink"/> event, raised
    /// for each constraint link when <see cref="ActivitySheet.ConstraintsOwnerDraw"/> is true.
    /// </summary>
    public class DrawConstraintLinkEventArgs : EventArgs
    {
        private Graphics _graphics;
        private ActivitySheet _sheet;
        private IConstraint _constraint;
        private Pen _pen;
        private Brush _brush;
        private PointF[] _points;
        private PointF[] _arrow;

        internal DrawConstraintLinkEventArgs()
        {
        }

        internal void Initialize(Graphics g, ActivitySheet sheet, IConstraint constraint, Pen pen, Brush brush,
            PointF[] points, PointF[] arrow)
        {
            _graphics = g;
            _sheet = sheet;
            _constraint = constraint;
            _pen = pen;
            _brush = brush;
            _points = points;
            _arrow = arrow;
        }

        internal void Clean()
        {
            _graphics = null;
            _sheet = null;
            _constraint = null;
            _pen = null;
            _brush = null;
            _points = null;
            _arrow = null;
        }

        /// <summary>
        /// Gets the graphics to draw on.
        /// </summary>
        public Graphics Graphics
        {
            get { return _graphics; }
        }

        /// <summary>
        /// Gets the sheet that draws the link.
        /// </summary>
        public ActivitySheet Sheet
        {
            get { return _sheet; }
        }

        /// <summary>
        /// Gets the constraint whose link is drawn.
        /// </summary>
        public IConstraint Constraint
        {
            get { return _constraint; }
        }

        /// <summary>
        /// Gets the pen of the link line.
        /// </summary>
        public Pen Pen
        {
            get { return _pen; }
        }

        /// <summary>
        /// Gets the brush of the arrow.
        /// </summary>
        public Brush Brush
        {
            get { return _brush; }
        }

        /// <summary>
        /// Gets the points of the link line.
        /// </summary>
        public PointF[] Points
        {
            get { return _points; }
        }

        /// <summary>
        /// Gets the points of the arrow at the end of the link.
        /// </summary>
        public PointF[] Arrow
        {
            get { return _arrow; }
        }
    }
}
