namespace ILOG.Views.Gantt.Windows.Forms
{
    using System;
    using System.Drawing;
    using ILOG.Views.Gantt.Data;

    /// <summary>
    /// Provides data for the <see cref="ActivitySheet.HitTestConstraintLink"/> event, raised
    /// for each constraint link when <see cref="ActivitySheet.ConstraintsOwnerDraw"/> is true:
    /// the handlers tell whether the point lies on the link.
    /// </summary>
    public class HitTestConstraintLinkEventArgs : EventArgs
    {
        private ActivitySheet _sheet;
        private IConstraint _constraint;
        private PointF[] _points;
        private PointF[] _arrow;
        private Point _point;
        private bool _hitTest;

        internal HitTestConstraintLinkEventArgs()
        {
        }

        internal void Initialize(ActivitySheet sheet, IConstraint constraint, PointF[] points, PointF[] arrow, Point point)
        {
            _sheet = sheet;
            _constraint = constraint;
            _points = points;
            _arrow = arrow;
            _point = point;
            _hitTest = false;
        }

        internal void Clean()
        {
            _sheet = null;
            _constraint = null;
            _points = null;
            _arrow = null;
        }

        /// <summary>
        /// Gets the sheet that hit tests the link.
        /// </summary>
        public ActivitySheet Sheet
        {
            get { return _sheet; }
        }

        /// <summary>
        /// Gets the constraint whose link is tested.
        /// </summary>
        public IConstraint Constraint
        {
            get { return _constraint; }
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

        /// <summary>
        /// Gets the tested point.
        /// </summary>
        public Point Point
        {
            get { return _point; }
        }

        /// <summary>
        /// Gets or sets whether the point lies on the link; false by default.
        /// </summary>
        public bool HitTest
        {
            get { return _hitTest; }
            set { _hitTest = value; }
        }
    }
}
