using System;
using System.Collections;
using System.ComponentModel;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// 
    /// Base implementation of <see cref="IReservation"/>, created by the
    /// <see cref="BaseGanttModel.NewReservation"/> factory of a model.
    /// 
    /// <para>
    /// Once the reservation is added to its model, each change of one of its
    /// properties is notified to the model, which fires its
    /// <see cref="BaseGanttModel.ReservationsChanging"/> and
    /// <see cref="BaseGanttModel.ReservationsChanged"/> events.
    /// </para>
    /// </summary>
    [TypeDescriptionProvider(typeof(GanttTypeDescriptionProvider))]
    public class BaseReservation : IReservation, INamedIndexerProvider
    {
        /// <summary>
        /// Creates a reservation of a resource by an activity. The reservation
        /// is not part of the model until it is added to
        /// <see cref="BaseGanttModel.Reservations"/>.
        /// </summary>
        /// <param name="model">the model of the reservation</param>
        /// <param name="activity">the activity</param>
        /// <param name="resource">the reserved resource</param>
        public BaseReservation(BaseGanttModel model, IActivity activity, IResource resource)
        {
            _model = model;
            _activity = activity;
            _resource = resource;
        }

        /// <summary>
        /// Gets the model of the reservation.
        /// </summary>
        [GanttProperty(false)]
        public IGanttModel GanttModel
        {
            get { return _model; }
        }

        /// <summary>
        /// Gets whether the reservation has been added to its model.
        /// </summary>
        [GanttProperty(false)]
        public bool IsInModel
        {
            get { return _inModel; }
        }

        /// <summary>
        /// Gets the activity of the reservation.
        /// </summary>
        public IActivity Activity
        {
            get { return _activity; }
        }

        /// <summary>
        /// Gets or sets the reserved resource.
        /// </summary>
        public IResource Resource
        {
            get { return _resource; }
            set { Change("Resource", ref _resource, value); }
        }

        /// <summary>
        /// Gets or sets the units of the resource used by the reservation (1 is 100%).
        /// </summary>
        [DefaultValue(1f)]
        public float Units
        {
            get { return _units; }
            set { Change("Units", ref _units, value); }
        }

        /// <summary>
        /// Gets or sets additional information on the reservation.
        /// </summary>
        public string Info
        {
            get { return _info; }
            set { Change("Info", ref _info, value); }
        }

        /// <summary>
        /// Gets or sets the value of a custom property declared in
        /// <see cref="BaseGanttModel.CustomReservationProperties"/>.
        /// </summary>
        public object this[string name]
        {
            get
            {
                if (_customValues != null && _customValues.ContainsKey(name))
                    return _customValues[name];
                return _model.CustomReservationProperties.GetDefaultValue(name);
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
        private void Change<T>(string property, ref T field, T value)
        {
            if (Equals(field, value))
                return;
            ReservationsChangeEventArgs e = new ReservationsChangeEventArgs(this, property, value, field);
            if (_inModel)
            {
                _model.OnReservationsChanging(e);
                if (e.Cancel)
                    return;
            }
            field = (T)e.Value;
            if (_inModel)
                _model.OnReservationsChanged(e);
        }

        // Attributes
        private BaseGanttModel _model;
        private bool _inModel;
        private IActivity _activity;
        private IResource _resource;
        private float _units = 1f;
        private string _info;
        private Hashtable _customValues;
    }
}
