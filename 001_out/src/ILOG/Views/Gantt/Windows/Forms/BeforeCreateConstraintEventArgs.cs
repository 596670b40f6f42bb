namespace ILOG.Views.Gantt.Windows.Forms
{
    using System.ComponentModel;
    using ILOG.Views.Gantt.Data;

    /// <summary>
    /// Provides data for the <see cref="ActivitySheet.BeforeCreateConstraint"/> event: a
    /// constraint is about to be created with the mouse between two activities. The handlers
    /// can cancel the creation or choose the type of the constraint.
    /// </summary>
    public class BeforeCreateConstraintEventArgs : CancelEventArgs
    {
        private IActivity _fromActivity;
        private IActivity _toActivity;
        private ConstraintType _constraintType;

        /// <summary>
        /// Initializes the arguments of the creation of a constraint.
        /// </summary>
        public BeforeCreateConstraintEventArgs(IActivity fromActivity, IActivity toActivity, ConstraintType constraintType)
        {
            _fromActivity = fromActivity;
            _toActivity = toActivity;
            _constraintType = constraintType;
        }

        /// <summary>
        /// Gets the activity the constraint starts from.
        /// </summary>
        public IActivity FromActivity
        {
            get { return _fromActivity; }
        }

        /// <summary>
        /// Gets the activity the constraint goes to.
        /// </summary>
        public IActivity ToActivity
        {
            get { return _toActivity; }
        }

        /// <summary>
        /// Gets or sets the type of the constraint to create.
        /// </summary>
        public ConstraintType ConstraintType
        {
            get { return _constraintType; }
            set { _constraintType = value; }
        }
    }
}
