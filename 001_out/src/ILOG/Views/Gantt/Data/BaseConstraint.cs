using System;
using System.Collections;
using System.ComponentModel;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// 
    /// Base implementation of <see cref="IConstraint"/>, created by the
    /// <see cref="BaseGanttModel.NewConstraint"/> factory of a model.
    /// 
    /// <para>
    /// Once the constraint is added to its model, each change of one of its
    /// properties is notified to the model, which fires its
    /// <see cref="BaseGanttModel.ConstraintsChanging"/> and
    /// <see cref="BaseGanttModel.ConstraintsChanged"/> events.
    /// </para>
    /// </summary>
    [TypeDescriptionProvider(typeof(GanttTypeDescriptionProvider))]
    public class BaseConstraint : IConstraint, INamedIndexerProvider
    {
        /// <summary>
        /// Creates a constraint of the given type between two activities. The
        /// constraint is not part of the model until it is added to
        /// <see cref="BaseGanttModel.Constraints"/>.
        /// </summary>
        /// <param name="model">the model of the constraint</param>
        /// <param name="fromActivity">the source activity</param>
        /// <param name="toActivity">the destination activity</param>
        /// <param name="type">the type of the constraint</param>
        public BaseConstraint(BaseGanttModel model, IActivity fromActivity, IActivity toActivity, ConstraintType type)
        {
            _model = model;
            _fromActivity = fromActivity;
            _toActivity = toActivity;
            _type = type;
        }

        /// <summary>
        /// Gets the model of the constraint.
        /// </summary>
        [GanttProperty(false)]
        public IGanttModel GanttModel
        {
            get { return _model; }
        }

        /// <summary>
        /// Gets whether the constraint has been added to its model.
        /// </summary>
        [GanttProperty(false)]
        public bool IsInModel
        {
            get { return _inModel; }
        }

        /// <summary>
        /// Gets the source activity of the constraint.
        /// </summary>
        public IActivity FromActivity
        {
            get { return _fromActivity; }
        }

        /// <summary>
        /// Gets the destination activity of the constraint.
        /// </summary>
        public IActivity ToActivity
        {
            get { return _toActivity; }
        }

        /// <summary>
        /// Gets or sets the type of the constraint.
        /// </summary>
        public ConstraintType Type
        {
            get { return _type; }
            set { Change("Type", ref _type, value); }
        }

        /// <summary>
        /// Gets or sets additional information on the constraint.
        /// </summary>
        public string Info
        {
            get { return _info; }
            set { Change("Info", ref _info, value); }
        }

        /// <summary>
        /// Gets or sets the value of a custom property declared in
        /// <see cref="BaseGanttModel.CustomConstraintProperties"/>.
        /// </summary>
        public object this[string name]
        {
            get
            {
                if (_customValues != null && _customValues.ContainsKey(name))
                    return _customValues[name];
                return _model.CustomConstraintProperties.GetDefaultValue(name);
            }
            set
            {
                object old = this[name];
                if (_customValues == null)
                    _customValues = new Hashtable();
                Change(name, ref old, value);
                _customValues[name] = old;
            }
        }

        internal void SetInModel(bool inModel)
        {
            _inModel = inModel;
        }

        internal void SetModelInternal(BaseGanttModel model)
        {
            _model = model;
        }

        // Private methods
        protected void Change<T>(string property, ref T field, T value)
        {
            if (Equals(field, value))
                return;
            ConstraintsChangeEventArgs e = new ConstraintsChangeEventArgs(this, property, value, field);
            if (_inModel)
            {
                _model.OnConstraintsChanging(e);
                if (e.Cancel)
                    return;
            }
            field = (T)e.Value;
            if (_inModel)
                _model.OnConstraintsChanged(e);
        }

        // Attributes
        private BaseGanttModel _model;
        private bool _inModel;
        private IActivity _fromActivity;
        private IActivity _toActivity;
        private ConstraintType _type;
        private string _info;
        private Hashtable _customValues;
    }
}
