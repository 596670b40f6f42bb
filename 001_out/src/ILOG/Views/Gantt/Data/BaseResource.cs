using System;
using System.Collections;
using System.ComponentModel;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// 
    /// Base implementation of <see cref="IResource"/>, created by the
    /// <see cref="BaseGanttModel.NewResource"/> factory of a model.
    /// 
    /// <para>
    /// Once the resource is added to its model, each change of one of its
    /// properties is notified to the model, which fires its
    /// <see cref="BaseGanttModel.ResourcesChanging"/> and
    /// <see cref="BaseGanttModel.ResourcesChanged"/> events.
    /// </para>
    /// </summary>
    [TypeDescriptionProvider(typeof(GanttTypeDescriptionProvider))]
    public class BaseResource : IResource, INamedIndexerProvider
    {
        /// <summary>
        /// Creates a resource for the given model. The resource is not part of
        /// the model until it is added to one of its resource collections.
        /// </summary>
        /// <param name="model">the model of the resource</param>
        public BaseResource(BaseGanttModel model)
        {
            _model = model;
            _children = new BaseResourceCollection(this);
        }

        /// <summary>
        /// Gets the model of the resource.
        /// </summary>
        [GanttProperty(false)]
        public IGanttModel GanttModel
        {
            get { return _model; }
        }

        /// <summary>
        /// Gets whether the resource has been added to its model.
        /// </summary>
        [GanttProperty(false)]
        public bool IsInModel
        {
            get { return _inModel; }
        }

        /// <summary>
        /// Gets the parent resource, or null for a top-level resource.
        /// </summary>
        [GanttProperty(false)]
        public IResource Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Gets or sets the ID of the resource, unique in its model.
        /// </summary>
        public string ID
        {
            get { return _id; }
            set { Change("ID", ref _id, value); }
        }

        /// <summary>
        /// Gets or sets the name of the resource.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { Change("Name", ref _name, value); }
        }

        /// <summary>
        /// Gets or sets additional information on the resource.
        /// </summary>
        public string Info
        {
            get { return _info; }
            set { Change("Info", ref _info, value); }
        }

        /// <summary>
        /// Gets or sets the maximum units of the resource that
        /// reservations can use (1 is 100%).
        /// </summary>
        [DefaultValue(1f)]
        public float MaxUnits
        {
            get { return _maxUnits; }
            set { Change("MaxUnits", ref _maxUnits, value); }
        }

        /// <summary>
        /// Gets the child resources.
        /// </summary>
        [GanttProperty(true, false)]
        public IResourceCollection ChildResources
        {
            get { return _children; }
        }

        /// <summary>
        /// Gets the reservations of the resource.
        /// </summary>
        [GanttProperty(true, false)]
        public ICollection Reservations
        {
            get { return _reservations; }
        }

        /// <summary>
        /// Returns the reservations of the resource whose activity takes place
        /// in the given time interval.
        /// </summary>
        /// <param name="interval">the time interval</param>
        /// <returns>the reservations of the resource in the interval</returns>
        public ICollection GetReservations(DateTimeInterval interval)
        {
            ArrayList list = new ArrayList();
            foreach (IReservation reservation in _reservations)
            {
                DateTimeInterval itv = reservation.Activity.TimeInterval;
                if (interval.Overlaps(itv) || (itv.Duration == TimeSpan.Zero && interval.Contains(itv.Start)))
                    list.Add(reservation);
            }
            return list;
        }

        /// <summary>
        /// Gets or sets the value of a custom property declared in
        /// <see cref="BaseGanttModel.CustomResourceProperties"/>.
        /// </summary>
        public object this[string name]
        {
            get
            {
                if (_customValues != null && _customValues.ContainsKey(name))
                    return _customValues[name];
                return _model.CustomResourceProperties.GetDefaultValue(name);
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

        /// <summary>
        /// Returns the name of the resource.
        /// </summary>
        public override string ToString()
        {
            return _name != null ? _name : _id;
        }

        internal void SetInModel(bool inModel)
        {
            _inModel = inModel;
        }

        internal void SetParent(BaseResource parent)
        {
            _parent = parent;
        }

        // Moves the resource (not in a model) to another model, keeping its children
        internal void SetModelInternal(BaseGanttModel model)
        {
            BaseResourceCollection children = _children;
            _model = model;
            _children = new BaseResourceCollection(this);
            _children.InnerList.AddRange(children.InnerList);
        }

        // Private methods
        protected void Change<T>(string property, ref T field, T value)
        {
            if (Equals(field, value))
                return;
            ResourcesChangeEventArgs e = new ResourcesChangeEventArgs(this, property, value, field);
            if (_inModel)
            {
                _model.OnResourcesChanging(e);
                if (e.Cancel)
                    return;
            }
            field = (T)e.Value;
            if (_inModel)
                _model.OnResourcesChanged(e);
        }

        // Attributes
        private BaseGanttModel _model;
        private bool _inModel;
        private BaseResource _parent;
        private BaseResourceCollection _children;
        private BaseReadOnlyReservationCollection _reservations = new BaseReadOnlyReservationCollection();
        private string _id;
        private string _name;
        private string _info;
        private float _maxUnits = 1f;
        private Hashtable _customValues;
    }
}
