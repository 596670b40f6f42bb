using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using ILOG.Views.Internal.Collections;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// 
    /// Base implementation for the <see cref="IGanttModel"/>. Since
    /// <see cref="BaseGanttModel"/> is abstract, you need to subclass it.
    /// 
    /// <para>
    /// The most important method to implement is <see cref="BaseGanttModel.NewActivity"/>
    /// in order to be able to add new activities to the model.
    /// </para>
    /// </summary>
    public abstract class BaseGanttModel : MarshalByValueComponent, IGanttModel, ISupportInitialize, IPropertyDescriptorProvider
    {
        ///<summary>
        /// Creates a new <see cref="IActivity"/> instance.
        ///</summary>
        ///<returns>A new <see cref="IActivity"/> instance</returns>
        public abstract IActivity NewActivity();

        ///<summary>
        /// Creates a new <see cref="IResource"/> instance.
        ///</summary>
        ///<returns>A new <see cref="IResource"/> instance</returns>

        public abstract IResource NewResource();

        ///<summary>
        /// Creates a new <see cref="IConstraint"/> instance.
        ///</summary>
        ///<returns>A new <see cref="IConstraint"/> instance</returns>
        public abstract IConstraint NewConstraint(IActivity fromActivity, IActivity toActivity, ConstraintType type);

        ///<summary>
        /// Creates a new <see cref="Reservation"/> instance.
        ///</summary>
        ///<returns>A new <see cref="Reservation"/> instance</returns>
        public abstract IReservation NewReservation(IActivity activity, IResource resource);

        // Events

        /// <summary>
        /// 
        /// Occurs when activities are changing in the Gantt model.
        /// 
        /// <para>
        /// This event is fired for each modification of the Gantt model
        /// and allows you to check the validity of a change and either
        /// allow it to proceed or to cancel the operation. This event 
        /// is fired while the change has not actually be applied to the
        /// model. Therefore, obtaining the list of activities of the model
        /// would return the previous state, not including the changes which
        /// are about to happen. Use the <see cref="ActivitiesChanged"/> event
        /// to obtain information on the state after a change has been validated.
        /// </para>
        /// </summary>
        [Category("Activities")]
        [Description("Occurs when activities are changing in the Gantt model.")]
        public event ActivitiesChangeEventHandler ActivitiesChanging;

        /// <summary>
        /// 
        /// Occurs when activities have changed in the Gantt model.
        /// 
        /// <para>
        /// This event is fired for each modification of the Gantt model
        /// and allows you to update the UI or perform additional actions 
        /// following a change in the model.
        /// </para>
        /// </summary>
        [Category("Activities")]
        [Description("Occurs when activities have changed in the Gantt model.")]
        public event ActivitiesChangeEventHandler ActivitiesChanged;

        /// <summary>
        /// 
        /// Occurs when resources are changing in the Gantt model.
        /// 
        /// <para>
        /// This event is fired for each modification of the Gantt model
        /// and allows you to check the validity of a change and either
        /// allow it to proceed or to cancel the operation. This event 
        /// is fired while the change has not actually be applied to the
        /// model. Therefore, obtaining the list of resources of the model
        /// would return the previous state, not including the changes which
        /// are about to happen. Use the <see cref="ResourcesChanged"/> event
        /// to obtain information on the state after a change has been validated.
        /// </para>
        /// </summary>
        [Category("Resources")]
        [Description("Occurs when resources are changing in the Gantt model.")]
        public event ResourcesChangeEventHandler ResourcesChanging;

        /// <summary>
        /// 
        /// Occurs when resources have changed in the Gantt model.
        /// 
        /// <para>
        /// This event is fired for each modification of the Gantt model
        /// and allows you to update the UI or perform additional actions 
        /// following a change in the model.
        /// </para>
        /// </summary>
        [Category("Resources")]
        [Description("Occurs when resources have changed in the Gantt model.")]
        public event ResourcesChangeEventHandler ResourcesChanged;

        /// <summary>
        /// 
        /// Occurs when constraints are changing in the Gantt model.
        /// 
        /// <para>
        /// This event is fired for each modification of the Gantt model
        /// and allows you to check the validity of a change and either
        /// allow it to proceed or to cancel the operation. This event 
        /// is fired while the change has not actually be applied to the
        /// model. Therefore, obtaining the list of constraints of the model
        /// would return the previous state, not including the changes which
        /// are about to happen. Use the <see cref="ConstraintsChanged"/> event
        /// to obtain information on the state after a change has been validated.
        /// </para>
        /// </summary>
        [Category("Constraints")]
        [Description("Occurs when constraints are changing in the Gantt model.")]
        public event ConstraintsChangeEventHandler ConstraintsChanging;

        /// <summary>
        /// 
        /// Occurs when constraints have changed in the Gantt model.
        /// 
        /// <para>
        /// This event is fired for each modification of the Gantt model
        /// and allows you to update the UI or perform additional actions 
        /// following a change in the model.
        /// </para>
        /// </summary>
        [Category("Constraints")]
        [Description("Occurs when constraints have changed in the Gantt model.")]
        public event ConstraintsChangeEventHandler ConstraintsChanged;

        /// <summary>
        /// 
        /// Occurs when reservations are changing in the Gantt model.
        /// 
        /// <para>
        /// This event is fired for each modification of the Gantt model
        /// and allows you to check the validity of a change and either
        /// allow it to proceed or to cancel the operation. This event 
        /// is fired while the change has not actually be applied to the
        /// model. Therefore, obtaining the list of reservations of the model
        /// would return the previous state, not including the changes which
        /// are about to happen. Use the <see cref="ReservationsChanged"/> event
        /// to obtain information on the state after a change has been validated.
        /// </para>
        /// </summary>
        [Category("Reservations")]
        [Description("Occurs when reservations are changing in the Gantt model.")]
        public event ReservationsChangeEventHandler ReservationsChanging;

        /// <summary>
        /// 
        /// Occurs when reservations have changed in the Gantt model.
        /// 
        /// <para>
        /// This event is fired for each modification of the Gantt model
        /// and allows you to update the UI or perform additional actions 
        /// following a change in the model.
        /// </para>
        /// </summary>
        [Category("Reservations")]
        [Description("Occurs when reservations have changed in the Gantt model.")]
        public event ReservationsChangeEventHandler ReservationsChanged;

        // Constructor

        /// <summary>
        /// 
        /// 
        /// Constructs an empty Gantt model with no activities or resources.
        /// 
        /// <para>
        /// By default the Gantt model is empty.
        /// </para>
        /// <para>You cannot modify a model as :</para>
        /// <code> 
        /// model.AddActivity(activity);
        /// model.AddResource(resource);
        /// </code>
        /// <para>Please use model.Activities.Add() and model.Resources.Add() instead.</para>
        /// <code>
        /// model.Activities.Add(activity);
        /// model.Resources.Add(resource);
        /// </code>
        /// </summary>
        protected BaseGanttModel()
        {
            _activities = new BaseActivityCollection(this);
            _activityProperties = new CustomPropertyDescriptorCollection(typeof(BaseActivity));
            _activityProperties.CollectionChanged += new EventHandler(ActivityPropertyChanged);
            _resources = new BaseResourceCollection(this);
            _resourceProperties = new CustomPropertyDescriptorCollection(typeof(BaseResource));
            _resourceProperties.CollectionChanged += new EventHandler(ResourcePropertyChanged);
            _constraints = new BaseConstraintCollection(this);
            _constraintProperties = new CustomPropertyDescriptorCollection(typeof(BaseConstraint));
            _constraintProperties.CollectionChanged += new EventHandler(ConstraintPropertyChanged);
            _reservations = new BaseReservationCollection(this);
            _reservationProperties = new CustomPropertyDescriptorCollection(typeof(BaseReservation));
            _reservationProperties.CollectionChanged += new EventHandler(ReservationPropertyChanged);
        }

        /// <summary>
        /// 
        /// Indicates whether the model maintains valid constraints between activities.
        /// 
        /// <para>
        /// Each time an attempt to create an impossible constraint is made in the model
        /// an exception occurs, letting you know that the model is not valid. The following
        /// operations modify the constraints of the model:
        /// </para>
        /// <list type="">
        /// 	<item>
        /// 		<description>
        /// 			Creation of a new constraint between two activities.
        /// 		</description>
        /// 	</item>
        /// 	<item>
        /// 		<description>
        /// 			Moving an activity under a new parent activity.
        /// 		</description>
        /// 	</item>
        /// </list>
        /// <para>
        /// By default, the model just checks for well formed constraints, which means that only
        /// checks for existing end points in the model are performed. Using this property, you
        /// can activate and deactivate advanced checks. Activating the advanced checks may slow
        /// down long sequences of modifications because they are quite CPU demanding.
        /// </para>
        /// <para>
        /// In order to control this however, if you work with large datasets you may want to
        /// deactivate this property while loading the initial constraints, then activate it
        /// after you are done.
        /// </para>
        /// </summary>
        /// <remarks>By default, the model just checks for well formed constraints, which means that only,
        /// because they are quite <b>CPU demanding</b>. In order to control this however, if you work with
        /// large datasets you may want to deactivate this property while loading the initial constraints, 
        /// then activate it after you are done.
        /// </remarks>
        /// <see cref="BaseGanttModel.EnsureValidConstraints"/>
        [DefaultValue(true)]
        [Description("Indicates whether the model maintains valid constraints between activities.")]
        [GanttProperty(false)]
        public bool EnsureValidConstraints
        {
            get { return _ensureValidConstraints; }
            set
            {
                if (_ensureValidConstraints != value)
                {
                    _ensureValidConstraints = value;
                    if (value)
                        CheckCyclicConstraints();
                }
            }
        }

        [GanttProperty(false)]
        public override ISite Site
        {
            get
            {
                return base.Site;
            }
            set
            {
                base.Site = value;
            }
        }


        /// <summary>
        /// 
        /// Returns or sets the prefix to be used for activity ID.
        /// 
        /// <para>
        /// This string is used to name activities that 
        /// are added through <see cref="BaseActivityCollection.NewActivity()"/>
        /// or <see cref="BaseActivityCollection.CloneActivity(IActivity)"/>.
        /// For example, using a prefix of "A" would generate the
        /// following IDs : "A0", "A1", "A2"...
        /// </para>
        /// </summary>
        /// <value>The prefix to use when computing a new activity ID.</value>
        [DefaultValue("A")]
        [Browsable(false)]
        [GanttProperty(false)]
        public string ActivityPrefix
        {
            get { return _activityPrefix; }
            set
            {
                if (value == null)
                    value = "A";
                _activityPrefix = value;
            }
        }

        /// <summary>
        /// 
        /// Returns or sets the prefix to be used for resource ID.
        /// 
        /// <para>
        /// This string is used to name resources that 
        /// are added through <see cref="BaseResourceCollection.NewResource()"/>
        /// or <see cref="BaseResourceCollection.CloneResource(IResource)"/>.
        /// For example, using a prefix of "R" would generate the
        /// following IDs : "R0", "R1", "R2"...
        /// </para>
        /// </summary>
        /// <value>The prefix to use when computing a new resource ID.</value>
        [DefaultValue("R")]
        [GanttProperty(false)]
        [Browsable(false)]
        public string ResourcePrefix
        {
            get { return _resourcePrefix; }
            set
            {
                if (value == null)
                    value = "R";
                _resourcePrefix = value;
            }

        }

        // Properties

        /// <summary>
        /// 
        /// Returns the collection of top-level activities of the model.
        /// 
        /// <para>
        /// Usually one would add its activities to this collection and then
        /// nest some activities in the higher level ones with <see cref="IActivityCollection.CreateParent(string,int,int)"/>.
        /// </para>
        /// </summary>
        /// <see cref="IActivityCollection.CreateParent(string,int,int)"/>
        [ReadOnly(true)]
        [Browsable(false)]
        public IActivityCollection Activities
        {
            get { return _activities; }
        }

        /// <summary>
        /// 
        /// Returns the (flat) list of all activities of the model.
        /// 
        /// <para>
        /// This property iterates over the entire tree of activities, which can be
        /// useful when need to access all activities in the model.
        /// </para>
        /// </summary>
        /// <see cref="Activities"/>
        ///
        [ReadOnly(true)]
        [Browsable(false)]
        public IEnumerable<IActivity> AllActivities
        {
            get { return new ILOG.Views.Internal.Collections.InternalEnumerable<IActivity>(new GanttModelUtil.ActivitiesEnumerator(this)); }
        }

        /// <summary>
        /// 
        /// Returns the collection of top-level resources of the model.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public IResourceCollection Resources
        {
            get { return _resources; }
        }

        /// <summary>
        /// 
        /// Returns the (flat) list of all resources of the model.
        /// 
        /// <para>
        /// This property iterates over the entire tree of resources, which can be
        /// useful when need to access all resources in the model.
        /// </para>
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public IEnumerable<IResource> AllResources
        {
            get { return new ILOG.Views.Internal.Collections.InternalEnumerable<IResource>(new GanttModelUtil.ResourcesEnumerator(this)); }
        }

        /// <summary>
        /// 
        /// Returns the collection of constraints of the model.
        /// 
        /// <para>
        /// Usually, one would define its activities and resources first, and
        /// then instanciate its constraints between activities.
        /// </para>
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public IConstraintCollection Constraints
        {
            get { return _constraints; }
        }

        /// <summary>
        /// 
        /// Returns the collection of reservations of the model.
        /// 
        /// <para>
        /// Usually, one would define its activities and resources first, and
        /// then instanciate its reservations between activities and resources.
        /// </para>
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public IReservationCollection Reservations
        {
            get { return _reservations; }
        }

        /// <summary>
        /// 
        /// The list of custom activity properties.
        /// 
        /// <para>
        /// These properties let you add your own fields 
        /// to activities, and have them automatically appear
        /// in the Gantt editor.
        /// </para>
        /// </summary>
        /// <seealso cref="IActivity.GetCustomProperty(PropertyDescriptor)"/>
        /// <seealso cref="IActivity.SetCustomProperty(PropertyDescriptor,object)"/>
        /// <seealso cref="CustomResourceProperties"/>
        /// <seealso cref="CustomConstraintProperties"/>

        [Description("The list of custom activity properties.")]
        [Editor("ILOG.Views.Gantt.Data.Design.BaseActivityPropertyDescriptorCollectionEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Custom Properties")]
        public CustomPropertyDescriptorCollection CustomActivityProperties
        {
            get { return _activityProperties; }
        }
        private bool ShouldSerializeCustomActivityProperties()
        {
            return CustomActivityProperties.Count != 0;
        }

        private void ResetCustomActivityProperties()
        {
            CustomActivityProperties.Clear();
        }

        /// <summary>
        /// 
        /// The list of custom resource properties.
        /// 
        /// <para>
        /// These properties let you add your own fields 
        /// to resources, and have them automatically appear
        /// in the Gantt editor.
        /// </para>
        /// </summary>
        /// <seealso cref="IResource.GetCustomProperty(PropertyDescriptor)"/>
        /// <seealso cref="IResource.SetCustomProperty(PropertyDescriptor,object)"/>
        /// <seealso cref="CustomActivityProperties"/>
        /// <seealso cref="CustomConstraintProperties"/>
        [Editor("ILOG.Views.Gantt.Data.Design.BaseResourcePropertyDescriptorCollectionEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The list of custom resource properties.")]
        [Category("Custom Properties")]
        public CustomPropertyDescriptorCollection CustomResourceProperties
        {
            get { return _resourceProperties; }
        }
        private bool ShouldSerializeCustomResourceProperties()
        {
            return CustomResourceProperties.Count != 0;
        }

        private void ResetCustomResourceProperties()
        {
            CustomResourceProperties.Clear();
        }

        /// <summary>
        /// 
        /// The list of custom constraint properties.
        /// 
        /// <para>
        /// These properties let you add your own fields 
        /// to constraints, and have them automatically appear
        /// in the Gantt editor.
        /// </para>
        /// </summary>
        /// <seealso cref="IConstraint.GetCustomProperty(PropertyDescriptor)"/>
        /// <seealso cref="IConstraint.SetCustomProperty(PropertyDescriptor,object)"/>
        /// <seealso cref="CustomActivityProperties"/>
        /// <seealso cref="CustomResourceProperties"/>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The list of custom constraint properties.")]
        [Category("Custom Properties")]
        [Editor("ILOG.Views.Gantt.Data.Design.BaseConstraintPropertyDescriptorCollectionEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(UITypeEditor))]
        public CustomPropertyDescriptorCollection CustomConstraintProperties
        {
            get { return _constraintProperties; }
        }

        private bool ShouldSerializeCustomConstraintProperties()
        {
            return CustomConstraintProperties.Count != 0;
        }

        private void ResetCustomConstraintProperties()
        {
            CustomConstraintProperties.Clear();
        }

        /// <summary>
        /// 
        /// The list of custom reservation properties.
        /// 
        /// <para>
        /// These properties let you add your own fields 
        /// to reservations, and have them automatically appear
        /// in the Gantt editor.
        /// </para>
        /// </summary>
        /// <seealso cref="IReservation.GetCustomProperty(PropertyDescriptor)"/>
        /// <seealso cref="IReservation.SetCustomProperty(PropertyDescriptor,object)"/>
        /// <seealso cref="CustomActivityProperties"/>
        /// <seealso cref="CustomResourceProperties"/>
        [Category("Custom Properties")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The list of custom reservation properties.")]
        [Editor("ILOG.Views.Gantt.Data.Design.BaseReservationPropertyDescriptorCollectionEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(UITypeEditor))]
        public CustomPropertyDescriptorCollection CustomReservationProperties
        {
            get { return _reservationProperties; }
        }

        private bool ShouldSerializeCustomReservationProperties()
        {
            return CustomReservationProperties.Count != 0;
        }

        private void ResetCustomReservationProperties()
        {
            CustomReservationProperties.Clear();
        }

        // Private methods
        private string NextActivityID()
        {
            long newIndex = _nextActivityID++;
            return _activityPrefix + newIndex.ToString();
        }

        private string NextResourceID()
        {
            long newIndex = _nextResourceID++;
            return _resourcePrefix + newIndex.ToString();
        }

        private string GetNextAvailableActivityID()
        {
            string id;
            do
            {
                id = NextActivityID();
            }
            while (FindActivity(id) != null);
            return id;
        }

        private string GetNextAvailableResourceID()
        {
            string id;
            do
            {
                id = NextResourceID();
            }
            while (FindResource(id) != null);
            return id;
        }

        // Adds an existing activity to the model
        public void ImportActivity(BaseActivity activity)
        {
            if (activity == null)
            {
                throw new ArgumentException("activity must not be null");
            }
            if (activity.GanttModel == this)
            {
                return;
            }
            if (activity.IsInModel)
            {
                throw new ArgumentException("activity must first be removed from the model");
            }
            // Force generation of a unique ID
            activity.ID = null;

            activity.SetModelInternal(this);

            foreach (BaseActivity child in activity.ChildActivities)
            {
                ImportActivity(child);
            }
        }

        // Adds an existing constraint to the model
        public void ImportConstraint(BaseConstraint constraint)
        {
            if (constraint == null)
            {
                throw new ArgumentException("constraint must not be null");
            }
            if (constraint.GanttModel == this)
            {
                return;
            }
            if (constraint.IsInModel)
            {
                throw new ArgumentException("constraint must first be removed from the model");
            }
            ImportActivity(constraint.FromActivity as BaseActivity);
            ImportActivity(constraint.ToActivity as BaseActivity);

            constraint.SetModelInternal(this);
        }

        // Adds an existing reservation to the model
        public void ImportReservation(BaseReservation reservation)
        {
            if (reservation == null)
            {
                throw new ArgumentException("reservation must not be null");
            }
            if (reservation.GanttModel == this)
            {
                return;
            }
            if (reservation.IsInModel)
            {
                throw new ArgumentException("reservation must first be removed from the model");
            }
            ImportActivity(reservation.Activity as BaseActivity);
            ImportResource(reservation.Resource as BaseResource);

            reservation.SetModelInternal(this);
        }

        // Adds an existing resource to the model
        public void ImportResource(BaseResource resource)
        {
            if (resource == null)
            {
                throw new ArgumentException("resource must not be null");
            }
            if (resource.GanttModel == this)
            {
                return;
            }
            if (resource.IsInModel)
            {
                throw new ArgumentException("resource must first be removed from the model");
            }
            // Force generation of a unique ID
            resource.ID = null;

            resource.SetModelInternal(this);

            foreach (BaseResource child in resource.ChildResources)
            {
                ImportResource(child);
            }
        }

        /// <summary>
        /// 
        /// Find the activity corresponding to the given ID.
        /// 
        /// <para>
        /// If no activity with the given ID
        /// exists in the model, return null.
        /// </para>
        /// </summary>
        /// <param name="id">the ID of the activity to find.</param>
        /// <returns>the activity with the given ID</returns>
        public IActivity FindActivity(string id)
        {
            return _activityIDs[id] as IActivity;
        }

        /// <summary>
        /// 
        /// Find the resource corresponding to the given ID.
        /// 
        /// <para>
        /// If no resource with the given ID
        /// exists in the model, return null.
        /// </para>
        /// </summary>
        ///<param name="id">the ID of the resource to find.</param>
        /// <returns>the resource with the given ID</returns>
        public IResource FindResource(string id)
        {
            return _resourceIDs[id] as IResource;
        }

        /// <summary>
        /// 
        /// Find the constraint corresponding to the given IDs of activities.
        /// 
        /// <para>
        /// If no constraint between the two activities
        /// exists in the model, return null.
        /// </para>
        /// </summary>
        /// <param name="fromActivityID">the ID of the 'from' activity</param>
        /// <param name="toActivityID">the ID of the 'to' activity</param>
        /// <returns>the constraint with the given 'from' and 'to' activities</returns>
        public IConstraint FindConstraint(string fromActivityID, string toActivityID)
        {
            IActivity fromActivity = FindActivity(fromActivityID);
            if (fromActivity == null)
                return null;
            IActivity toActivity = FindActivity(toActivityID);
            if (toActivity == null)
                return null;
            if (fromActivity.FromConstraints.Count <= toActivity.ToConstraints.Count)
            {
                foreach (IConstraint constraint in fromActivity.FromConstraints)
                {
                    if (constraint.ToActivity == toActivity)
                        return constraint;
                }
            }
            else
            {
                foreach (IConstraint constraint in toActivity.ToConstraints)
                {
                    if (constraint.FromActivity == fromActivity)
                        return constraint;
                }
            }
            return null;
        }

        /// <summary>
        /// 
        /// Find the reservation corresponding to the given IDs of the activity and the resource.
        /// 
        /// <para>
        /// If no reservation between the two activities
        /// exists in the model, return null.
        /// </para>
        /// </summary>
        /// <param name="activityID">the ID of the 'from' activity</param>
        /// <param name="resourceID">the ID of the 'to' resource</param>
        /// <returns>the reservation with the given 'from' activity and 'to' resource</returns>
        public IReservation FindReservation(string activityID, string resourceID)
        {
            IActivity activity = FindActivity(activityID);
            if (activity == null)
                return null;
            IResource resource = FindResource(resourceID);
            if (resource == null)
                return null;
            if (activity.Reservations.Count <= resource.Reservations.Count)
            {
                foreach (IReservation reservation in activity.Reservations)
                {
                    if (reservation.Resource == resource)
                        return reservation;
                }
            }
            else
            {
                foreach (IReservation reservation in resource.Reservations)
                {
                    if (reservation.Activity == activity)
                        return reservation;
                }
            }
            return null;
        }

        /// <summary>
        /// 
        /// Move the activity inside the model from one parent to another, well
        /// at a given index.
        /// 
        /// <para>
        /// Moves the activity to the given parent, and inserts it at the given index,
        /// thereby changing the order of children under the parent. If the parent
        /// activity (the third argument) is null, the activity of moved to the top-
        /// level.
        /// </para>
        /// </summary>
        /// <param name="activity">the activity to move</param>
        /// <param name="parent">the new parent</param>
        /// <param name="index">the insertion index</param>
        public void MoveActivity(IActivity activity, IActivity parent, int index)
        {
            if (!((BaseActivity)activity).IsInModel)
            {
                throw new ArgumentException("The activity must be added to the model before being moved");
            }

            // Allow for changing parents
            IActivity oldParent = activity.Parent;
            IActivityCollection col = oldParent == null ? Activities : oldParent.ChildActivities;
            int oldIndex = col.IndexOf(activity);
            if (oldParent == parent)
            {
                // Well really just move it inside the collection
                if (oldIndex != index)
                {
                    ((BaseActivityCollection)col).Move(oldIndex, index);
                }
                return;
            }
            // Create event to send
            ActivitiesChangeEventArgs e = new ActivitiesChangeEventArgs(activity,
                oldParent, oldIndex, parent, index);

            // Check for allowed change, and throw an exception if any rule is not respected
            OnActivitiesChanging(e);
            if (e.Cancel)
                return;

            BaseActivityCollection oldCol = oldParent == null ? _activities : oldParent.ChildActivities as BaseActivityCollection;
            BaseActivityCollection newCol = parent == null ? _activities : parent.ChildActivities as BaseActivityCollection;

            // Move the activity
            if (oldCol != null)
            {
                oldCol.InnerList.Remove(activity);
                ((BaseActivity)activity).SetParent(null);
            }

            if (newCol != null)
            {
                newCol.InnerList.Insert(index, activity);
                ((BaseActivity)activity).SetParent(parent as BaseActivity);
            }

            // Send an event for the move
            OnActivitiesChanged(e);
            if (oldParent != null)
            {
                ((BaseActivity)oldParent).OnActivityCollectionChanged();
            }
            if (parent != null)
            {
                ((BaseActivity)parent).OnActivityCollectionChanged();
            }
        }

        /// <summary>
        /// 
        /// Move the resource inside the model from one parent to another, well
        /// at a given index.
        /// 
        /// <para>
        /// Moves the resource to the given resource, and inserts it at the given index,
        /// thereby changing the order of children under the resource. If the parent
        /// resource (the third argument) is null, the resource is moved to the top-
        /// level.
        /// </para>
        /// </summary>
        /// <param name="resource">the resource to move</param>
        /// <param name="parent">the new parent</param>
        /// <param name="index">the insertion index</param>
        public void MoveResource(IResource resource, IResource parent, int index)
        {
            if (!((BaseResource)resource).IsInModel)
            {
                throw new ArgumentException("The resource must be added to the model before being moved");
            }

            // Allow for changing parents
            IResource oldParent = resource.Parent;
            IResourceCollection col = oldParent == null ? Resources : oldParent.ChildResources;
            int oldIndex = col.IndexOf(resource);
            if (oldParent == parent)
            {
                // Well really just move it inside the collection
                if (oldIndex != index)
                {
                    ((BaseResourceCollection)col).Move(oldIndex, index);
                }
                return;
            }
            // Create event to send
            ResourcesChangeEventArgs e = new ResourcesChangeEventArgs(resource,
                oldParent, oldIndex, parent, index);

            // Check for allowed change, and throw an exception if any rule is not respected
            OnResourcesChanging(e);
            if (e.Cancel)
                return;

            BaseResourceCollection oldCol = oldParent == null ? _resources : oldParent.ChildResources as BaseResourceCollection;
            BaseResourceCollection newCol = parent == null ? _resources : parent.ChildResources as BaseResourceCollection;

            // Move the resource
            if (oldCol != null)
            {
                oldCol.InnerList.Remove(resource);
                ((BaseResource)resource).SetParent(null);
            }

            if (newCol != null)
            {
                newCol.InnerList.Insert(index, resource);
                ((BaseResource)resource).SetParent(parent as BaseResource);
            }

            // Send an event for the move
            OnResourcesChanged(e);

        }

        // Private methods
        private void ActivityPropertyChanged(object sender, EventArgs e)
        {
            OnActivitiesChanged(new ActivitiesChangeEventArgs());
        }

        private void ResourcePropertyChanged(object sender, EventArgs e)
        {
            OnResourcesChanged(new ResourcesChangeEventArgs());
        }

        private void ConstraintPropertyChanged(object sender, EventArgs e)
        {
            OnConstraintsChanged(new ConstraintsChangeEventArgs());
        }

        private void ReservationPropertyChanged(object sender, EventArgs e)
        {
            OnReservationsChanged(new ReservationsChangeEventArgs());
        }

        private CustomPropertyDescriptorCollection GetCustomPropertyDescriptorCollection(Type baseType)
        {
            if (baseType == typeof(IActivity))
            {
                return _activityProperties;
            }
            if (baseType == typeof(IResource))
            {
                return _resourceProperties;
            }
            if (baseType == typeof(IConstraint))
            {
                return _constraintProperties;
            }
            if (baseType == typeof(IReservation))
            {
                return _reservationProperties;
            }
            return null;
        }

        private ICollection<PropertyDescriptor> GetCustomProperties(Type baseType, Attribute[] attrs)
        {
            ICollection<PropertyDescriptor> properties = GetCustomPropertyDescriptorCollection(baseType);
            if (properties != null && attrs != null)
            {
                // filter according to the attributes
                List<PropertyDescriptor> clist = new List<PropertyDescriptor>(properties);
                foreach (PropertyDescriptor d in properties)
                {
                    foreach (Attribute attr in attrs)
                    {
                        Attribute other = d.Attributes[attr.GetType()];
                        if (other == null)
                        {
                            if (!attr.IsDefaultAttribute())
                                clist.Remove(d);
                        }
                        else
                        {
                            if (!attr.Match(other))
                                clist.Remove(d);
                        }
                    }
                }
                if (clist.Count != properties.Count)
                    properties = clist;
            }
            return properties;
        }


        // Implementation of the IPropertyDescriptorProvider interface
        PropertyDescriptorCollection IPropertyDescriptorProvider.GetProperties(Type baseType, Type type, Attribute[] attrs)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(type, attrs);
            ICollection<PropertyDescriptor> customProperties = GetCustomProperties(baseType, attrs);
            if (customProperties != null && customProperties.Count != 0)
            {
                PropertyDescriptor[] all = new PropertyDescriptor[properties.Count + customProperties.Count];
                properties.CopyTo(all, 0);
                customProperties.CopyTo(all, properties.Count);
                properties = new PropertyDescriptorCollection(all);
            }
            return properties;
        }

        // Private methods
        private void OnActivityIDChanging(string oldId, string id)
        {
            if (id == null || id.Length == 0)
            {
                throw new InvalidOperationException("Cannot change activity ID : ID cannot be null !");
            }
            else if (_activityIDs.ContainsKey(id))
            {
                throw new InvalidOperationException(
                    "Cannot change activity ID : An activity with the same ID has already been added to the model (ID = "
                    + id + " )");
            }
        }

        private void OnResourceIDChanging(string oldId, string id)
        {
            if (id == null || id.Length == 0)
            {
                throw new InvalidOperationException("Cannot change resource ID : ID cannot be null !");
            }
            else if (_resourceIDs.ContainsKey(id))
            {
                throw new InvalidOperationException(
                    "Cannot change resource ID : A resource with the same ID has already been added to the model (ID = "
                    + id + " )");
            }
        }

        private void OnActivityIDChanged(IActivity notUsed, string oldId, string id)
        {
            IActivity existing = this.FindActivity(oldId);
            if (existing == null)
            {
                throw new InvalidOperationException("No activity with this ID has been found in the model (ID = "
                    + oldId + " )");
            }
            _activityIDs.Remove(oldId); // Remove id since it's changing
            _activityIDs[id] = existing;
        }

        private void OnResourceIDChanged(IResource notUsed, string oldId, string id)
        {
            IResource existing = this.FindResource(oldId);
            if (existing == null)
            {
                throw new InvalidOperationException("No resource with this ID has been found in the model (ID = "
                    + oldId + " )");
            }
            _resourceIDs.Remove(oldId); // Remove id since it's changing
            _resourceIDs[id] = existing;
        }

        private void OnAddingActivities(ICollection<IActivity> activities)
        {
            string msg = activities.Count > 1 ?
                        "Cannot add activities : " :
                        "Cannot add activity : ";
            foreach (IActivity activity in activities)
            {
                if (activity.IsInModel)
                {
                    throw new InvalidOperationException(msg + "The activity already belongs to a model !");
                }
                if (activity.ID == null || activity.ID.Length == 0)
                {
                    activity.ID = GetNextAvailableActivityID();
                }
                else if (_activityIDs.ContainsKey(activity.ID))
                {
                    throw new InvalidOperationException(
                        msg + "An activity with the same ID has already been added to the model (ID = "
                        + activity.ID + " )");
                }
                if (activity.ChildActivities.Count != 0)
                {
                    OnAddingActivities(activity.ChildActivities);
                }
            }
        }

        private void OnActivitiesAdded(ICollection<IActivity> activities)
        {
            foreach (BaseActivity activity in activities)
            {
                _activityIDs.Add(activity.ID, activity);
                activity.SetInModel(true);
                OnActivityAdded(activity);
                if (activity.ChildActivities.Count != 0)
                {
                    OnActivitiesAdded(activity.ChildActivities);
                }
            }
        }

        private void OnActivitiesDeleted(ICollection<IActivity> activities)
        {
            HashSet constraints = new HashSet(_constraints.Count);
            List<IReservation> reservations = new List<IReservation>(_reservations.Count);
            OnActivitiesDeleted(activities, constraints, reservations);

            if (constraints.Count != 0)
            {
                IConstraint[] c = new IConstraint[constraints.Count];
                constraints.CopyTo(c, 0);
                _constraints.RemoveConstraints(c, false);
            }
            if (reservations.Count != 0)
            {
                _reservations.RemoveReservations(reservations.ToArray(), false);
            }
        }

        private void OnActivitiesDeleted(ICollection<IActivity> activities, HashSet constraints, List<IReservation> reservations)
        {
            foreach (BaseActivity activity in activities)
            {
                _activityIDs.Remove(activity.ID);
                activity.SetInModel(false);
                OnActivityRemoved(activity);
                // add associated constraints for bulk deletion
                foreach (IConstraint constr in activity.FromConstraints)
                {
                    constraints.Add(constr);
                }
                foreach (IConstraint constr in activity.ToConstraints)
                {
                    constraints.Add(constr);
                }
                foreach (IReservation re in activity.Reservations)
                {
                    reservations.Add(re);
                }
                if (activity.ChildActivities.Count != 0)
                {
                    OnActivitiesDeleted(activity.ChildActivities, constraints, reservations);
                }
            }
        }

        private void OnAddingResources(ICollection<IResource> resources)
        {
            string msg = resources.Count > 1 ?
                        "Cannot add resources : " :
                        "Cannot add resource : ";
            foreach (IResource resource in resources)
            {
                if (resource.IsInModel)
                {
                    throw new InvalidOperationException(msg + "The resource already belongs to a model !");
                }
                if (resource.ID == null || resource.ID.Length == 0)
                {
                    resource.ID = GetNextAvailableResourceID();
                }
                else if (_resourceIDs.ContainsKey(resource.ID))
                {
                    throw new InvalidOperationException(
                        msg + "A resource with the same ID has already been added to the model (ID = " + resource.ID
                        + " )");
                }
                if (resource.ChildResources.Count != 0)
                {
                    OnAddingResources(resource.ChildResources);
                }
            }
        }

        private void OnResourcesAdded(ICollection<IResource> resources)
        {
            foreach (BaseResource resource in resources)
            {
                _resourceIDs.Add(resource.ID, resource);

                resource.SetInModel(true);
                OnResourceAdded(resource);
                if (resource.ChildResources.Count != 0)
                {
                    OnResourcesAdded(resource.ChildResources);
                }
            }
        }

        private void OnResourcesDeleted(IResource[] resources)
        {
            List<IReservation> reservations = new List<IReservation>(_reservations.Count);
            OnResourcesDeleted(resources, reservations);
            if (reservations.Count != 0)
            {
                _reservations.RemoveReservations(reservations.ToArray(), false);
            }
        }

        private void OnResourcesDeleted(ICollection<IResource> resources, List<IReservation> reservations)
        {
            foreach (BaseResource resource in resources)
            {
                _resourceIDs.Remove(resource.ID);
                resource.SetInModel(false);
                OnResourceRemoved(resource);
                foreach (IReservation r in resource.Reservations)
                {
                    reservations.Add(r);
                }
                if (resource.ChildResources.Count != 0)
                {
                    OnResourcesDeleted(resource.ChildResources, reservations);
                }
            }
        }

        private void OnConstraintsAdded(IConstraint[] constraints)
        {
            foreach (IConstraint constr in constraints)
            {
                BaseConstraint constraint = (BaseConstraint)constr;
                constraint.SetInModel(true);

                ((BaseReadOnlyConstraintCollection)constraint.FromActivity.FromConstraints).OnConstraintAdded(constraint);
                ((BaseReadOnlyConstraintCollection)constraint.ToActivity.ToConstraints).OnConstraintAdded(constraint);

                OnConstraintAdded(constraint);
            }
        }

        private void OnReservationsAdded(IReservation[] reservations)
        {
            foreach (IReservation reserv in reservations)
            {
                BaseReservation reservation = (BaseReservation)reserv;
                reservation.SetInModel(true);

                ((BaseReadOnlyReservationCollection)reservation.Activity.Reservations).OnReservationAdded(reservation);
                if (reservation.Resource != null)
                {
                    ((BaseReadOnlyReservationCollection)reservation.Resource.Reservations).OnReservationAdded(reservation);
                }
                OnReservationAdded(reservation);
            }
        }

        private void OnConstraintsDeleted(IConstraint[] constraints)
        {
            foreach (IConstraint constr in constraints)
            {
                BaseConstraint constraint = (BaseConstraint)constr;
                constraint.SetInModel(false);
                ((BaseReadOnlyConstraintCollection)constraint.FromActivity.FromConstraints).OnConstraintRemoved(constraint);
                ((BaseReadOnlyConstraintCollection)constraint.ToActivity.ToConstraints).OnConstraintRemoved(constraint);

                OnConstraintRemoved(constraint);
            }
        }

        private void OnReservationsDeleted(IReservation[] reservations)
        {
            foreach (IReservation reserv in reservations)
            {
                BaseReservation reservation = (BaseReservation)reserv;
                reservation.SetInModel(false);
                ((BaseReadOnlyReservationCollection)reservation.Activity.Reservations).OnReservationRemoved(reservation);
                if (reservation.Resource != null)
                {
                    ((BaseReadOnlyReservationCollection)reservation.Resource.Reservations).OnReservationRemoved(reservation);
                }
                OnReservationRemoved(reservation);
            }
        }

        private void OnReservationResourceChanging(IReservation reservation, IResource oldResource, IResource newResource)
        {
            if (newResource != null)
            {
                if (newResource.GanttModel != this || !newResource.IsInModel)
                {
                    throw new InvalidOperationException("Cannot change resource : The new resource for the reservation is not part of the model !");
                }
            }
        }

        private void OnReservationResourceChanged(IReservation reservation, IResource oldResource, IResource newResource)
        {
            if (oldResource != null)
            {
                ((BaseReadOnlyReservationCollection)oldResource.Reservations).OnReservationRemoved(reservation);
            }
            if (newResource != null)
            {
                ((BaseReadOnlyReservationCollection)newResource.Reservations).OnReservationAdded(reservation);
            }
        }

        private void CheckDuplicateReservations()
        {
            foreach (IReservation r1 in _reservations)
            {
                IActivity activity = r1.Activity;
                IResource resource = r1.Resource;
                foreach (IReservation r2 in activity.Reservations)
                {
                    if (r2.Resource.ID == resource.ID)
                    {
                        throw new InvalidOperationException("The same reservation is located twice in the model !");
                    }
                }
            }
        }

        private void OnAddingReservations(IReservation[] reservations)
        {
            string msg = reservations.Length > 1 ?
                        "Cannot add reservations : " :
                        "Cannot add reservation : ";
            foreach (IReservation reservation in reservations)
            {
                if (reservation.IsInModel)
                {
                    throw new InvalidOperationException(msg + "The reservation already belongs to a model !");
                }

                IActivity activity = reservation.Activity;
                if (!activity.IsInModel)
                {
                    throw new InvalidOperationException(msg + "The activity for the reservation is not part of the model !");
                }

                IResource resource = reservation.Resource;
                if (resource != null && !resource.IsInModel)
                {
                    throw new InvalidOperationException(msg + "The resource for the reservation is not part of the model !");
                }

                foreach (IReservation r in activity.Reservations)
                {
                    if (resource != null && r.Resource != null && r.Resource.ID == resource.ID)
                    {
                        throw new InvalidOperationException(msg + "The same reservation already exists in the model !");
                    }
                }
            }
        }

        private static IActivity GetParentActivity(IActivity activity, Hashtable newParents)
        {
            if (newParents != null && newParents.Contains(activity))
            {
                return newParents[activity] as IActivity;
            }
            return activity.Parent;
        }

        private static ICollection<IActivity> GetChildActivities(IActivity activity, Hashtable newChildren)
        {
            if (newChildren != null && newChildren.Contains(activity))
            {
                return newChildren[activity] as ICollection<IActivity>;
            }
            return activity.ChildActivities;
        }

        private void CheckCyclicConstraints()
        {
            HashSet visited = new HashSet();
            HashSet currentPath = new HashSet();
            foreach (IConstraint c in _constraints)
            {
                CheckCyclicConstraints(c.FromActivity, null, null, null, currentPath, visited);
            }
        }

        private void CheckCyclicConstraints(IActivity activity, Hashtable newLinks)
        {
            CheckCyclicConstraints(activity, newLinks, null, null, new HashSet(), new HashSet());
        }

        internal static void CheckCyclicConstraints(IActivity activity, Hashtable newLinks, Hashtable newParents, Hashtable newChildren)
        {
            CheckCyclicConstraints(activity, newLinks, newParents, newChildren, new HashSet(), new HashSet());
        }

        private static void CheckCyclicConstraints(IActivity activity, Hashtable newLinks, Hashtable newParents, Hashtable newChildren, HashSet currentPath, HashSet alreadyVisited)
        {
            if (alreadyVisited.Contains(activity))
            {
                return;
            }
            if (currentPath.Contains(activity))
            {
                throw new BadConstraintPathException("Cyclic constraint detected !");
            }
            currentPath.Add(activity);
            ICollection<IActivity> children = GetChildActivities(activity, newChildren);
            if (children.Count != 0)
            {
                foreach (IActivity sub in children)
                {
                    CheckCyclicConstraints(sub, newLinks, newParents, newChildren, currentPath, alreadyVisited);
                }
            }
            else
            {
                HashSet other = new HashSet();
                HashSet constrained = new HashSet();
                IActivity act = activity;
                while (act != null)
                {
                    foreach (IConstraint c in act.FromConstraints)
                    {
                        constrained.Add(c.ToActivity);
                    }
                    if (newLinks != null)
                    {
                        ICollection col = newLinks[act] as ICollection;
                        if (col != null)
                        {
                            foreach (IActivity a in col)
                            {
                                constrained.Add(a);
                            }
                        }
                    }

                    act = GetParentActivity(act, newParents);
                    if (other.Contains(act))
                    {
                        throw new BadConstraintPathException("Cyclic constraint detected !");
                    }
                    else
                    {
                        other.Add(act);
                    }
                }
                foreach (IActivity a in constrained)
                {
                    CheckCyclicConstraints(a, newLinks, newParents, newChildren, currentPath, alreadyVisited);
                }
            }
            alreadyVisited.Add(activity);
            currentPath.Remove(activity);
        }

        private void OnAddingConstraints(IConstraint[] constraints)
        {
            int count = constraints.Length;
            string msg = count > 1 ?
                        "Cannot add constraints : " :
                        "Cannot add constraint : ";
            Hashtable links = new Hashtable(count);
            for (int i = 0; i < count; i++)
            {
                IConstraint constraint = constraints[i];
                if (constraint.IsInModel)
                {
                    throw new InvalidOperationException(msg + "The constraint already belongs to a model !");
                }

                IActivity fromActivity = constraint.FromActivity;
                IActivity toActivity = constraint.ToActivity;
                if (!fromActivity.IsInModel)
                {
                    throw new InvalidOperationException(msg + "The source activity of the constraint is not part of the model !");
                }
                if (!toActivity.IsInModel)
                {
                    throw new InvalidOperationException(msg + "The destination activity of the constraint is not part of the model !");
                }

                if (EnsureValidConstraints)
                {
                    if (GanttModelUtil.IsAnAncestorActivity(fromActivity, toActivity))
                    {
                        throw new BadConstraintPathException(msg + "The source activity of the constraint cannot be an ancestor of the destination activity !");
                    }
                    if (GanttModelUtil.IsAnAncestorActivity(toActivity, fromActivity))
                    {
                        throw new BadConstraintPathException(msg + "The destination activity of the constraint cannot be an ancestor of the source activity !");
                    }
                    // Check for doublons
                    foreach (IConstraint cc in fromActivity.FromConstraints)
                    {
                        if (cc.ToActivity.ID == toActivity.ID)
                            throw new BadConstraintPathException(msg + "Constraint already present !");
                    }
                    // Will cause lists to be created for each encountered "from" activity
                    ArrayList list = links[constraint.FromActivity] as ArrayList;
                    if (list == null)
                    {
                        list = new ArrayList();
                        links[constraint.FromActivity] = list;
                    }
                    list.Add(constraint.ToActivity);
                }
            }
            // Check for cyclic constraints
            if (EnsureValidConstraints)
            {
                try
                {
                    HashSet visited = new HashSet();
                    HashSet currentPath = new HashSet();
                    for (int j = 0, len = constraints.Length; j < len; j++)
                    {
                        CheckCyclicConstraints(constraints[j].FromActivity, links, null, null,
                            currentPath, visited);
                    }
                }
                catch (Exception ex)
                {
                    throw new BadConstraintPathException(msg + ex.Message);
                }
            }
        }

        private void OnMovingActivities(IActivity activity, IActivity oldParent, IActivity newParent)
        {
            if (EnsureValidConstraints && oldParent != newParent)
            {
                try
                {
                    Hashtable newParents = new Hashtable();
                    newParents[activity] = newParent;
                    Hashtable newChildren = new Hashtable();
                    IActivityCollection col = oldParent != null ? oldParent.ChildActivities :
                        activity.GanttModel.Activities;
                    List<IActivity> list = new List<IActivity>(col);
                    list.Remove(activity);
                    if (oldParent != null)
                    {
                        newChildren[oldParent] = list;
                    }
                    col = newParent != null ? newParent.ChildActivities :
                        activity.GanttModel.Activities;
                    list = new List<IActivity>(col);
                    list.Add(activity);
                    if (newParent != null)
                    {
                        newChildren[newParent] = list;
                    }
                    CheckCyclicConstraints(activity, null, newParents, newChildren);
                }
                catch (Exception ex)
                {
                    throw new BadConstraintPathException("Cannot move activity : " + ex.Message);
                }
            }
        }



        // Methods OnXXXAdded are called when a new item is added to the model,
        // after its initialization. Subclasses can use these methods
        // to receive notification when a new item is added.
        /// <summary>
        /// 
        /// Notifies derived class that an activity has been added to the model.
        /// 
        /// <para>
        /// At this stage, the activity is completely initialized and added to the model.
        /// </para>
        /// </summary>
        /// <param name="activity">the new activity</param> 
        protected virtual void OnActivityAdded(IActivity activity)
        {
        }

        /// <summary>
        /// 
        /// Notifies derived class that a resource has been added to the model.
        /// 
        /// <para>
        /// At this stage, the resource is completely initialized and added to the model.
        /// </para>
        /// </summary>
        /// <param name="resource">the new resource</param> 
        protected virtual void OnResourceAdded(IResource resource)
        {
        }

        /// <summary>
        /// 
        /// Notifies derived class that a constraint has been added to the model.
        /// 
        /// <para>
        /// At this stage, the constraint is completely initialized and added to the model.
        /// </para>
        /// </summary>
        /// <param name="constraint">the new constraint</param> 
        protected virtual void OnConstraintAdded(IConstraint constraint)
        {
        }

        /// <summary>
        /// 
        /// Notifies derived class that a reservation has been added to the model.
        /// 
        /// <para>
        /// At this stage, the reservation is completely initialized and added to the model.
        /// </para>
        /// </summary>
        /// <param name="reservation">the new reservation</param> 
        protected virtual void OnReservationAdded(IReservation reservation)
        {
        }

        /// <summary>
        /// 
        /// Notifies derived class that an activity has been removed from the model.
        /// 
        /// <para>
        /// At this stage, the activity is completely out of the model.
        /// </para>
        /// </summary>
        /// <param name="activity">the deleted activity</param> 
        protected virtual void OnActivityRemoved(IActivity activity)
        {
        }

        /// <summary>
        /// 
        /// Notifies derived class that a resource has been removed from the model.
        /// 
        /// <para>
        /// At this stage, the resource is completely out of the model.
        /// </para>
        /// </summary>
        /// <param name="resource">the deleted resource</param> 
        protected virtual void OnResourceRemoved(IResource resource)
        {
        }

        /// <summary>
        /// 
        /// Notifies derived class that a constraint has been removed from the model.
        /// 
        /// <para>
        /// At this stage, the constraint is completely out of the model.
        /// </para>
        /// </summary>
        /// <param name="constraint">the deleted constraint</param> 
        protected virtual void OnConstraintRemoved(IConstraint constraint)
        {
        }

        /// <summary>
        /// 
        /// Notifies derived class that a reservation has been removed from the model.
        /// 
        /// <para>
        /// At this stage, the reservation is completely out of the model.
        /// </para>
        /// </summary>
        /// <param name="reservation">the deleted reservation</param> 
        protected virtual void OnReservationRemoved(IReservation reservation)
        {
        }

        protected internal virtual void OnActivitiesChanging(ActivitiesChangeEventArgs e)
        {
            if (!IsUpdating && ActivitiesChanging != null)
            {
                ActivitiesChanging(this, e);
                if (e.Cancel)
                    return;
            }
            switch (e.Action)
            {
                // Conditions
                case ActivitiesAction.Move:
                    OnMovingActivities(e.Activity, e.OldParent, e.NewParent);
                    break;
                case ActivitiesAction.Add:
                    OnAddingActivities(e.Children);
                    break;
                case ActivitiesAction.PropertyChange:
                    if (e.Property == "ID")
                        OnActivityIDChanging(e.OldValue as string, e.Value as string);
                    break;
            }
        }

        protected internal virtual void OnActivitiesChanged(ActivitiesChangeEventArgs e)
        {
            switch (e.Action)
            {
                // Conditions
                case ActivitiesAction.Delete:
                    OnActivitiesDeleted(e.Children);
                    break;
                case ActivitiesAction.Add:
                    OnActivitiesAdded(e.Children);
                    break;
                case ActivitiesAction.PropertyChange:
                    if (e.Property == "ID")
                        OnActivityIDChanged(e.Activity, e.OldValue as string, e.Value as string);
                    break;
            }
            if (!IsUpdating && ActivitiesChanged != null)
                ActivitiesChanged(this, e);
        }

        protected internal virtual void OnResourcesChanging(ResourcesChangeEventArgs e)
        {
            if (!IsUpdating && ResourcesChanging != null)
            {
                ResourcesChanging(this, e);
                if (e.Cancel)
                    return;
            }
            switch (e.Action)
            {
                // Conditions
                case ResourcesAction.Add:
                    OnAddingResources(e.Children);
                    break;
                case ResourcesAction.PropertyChange:
                    if (e.Property == "ID")
                        OnResourceIDChanging(e.OldValue as string, e.Value as string);
                    break;
            }
        }

        protected internal virtual void OnResourcesChanged(ResourcesChangeEventArgs e)
        {
            switch (e.Action)
            {
                // Conditions
                case ResourcesAction.Delete:
                    OnResourcesDeleted(e.Children);
                    break;
                case ResourcesAction.Add:
                    OnResourcesAdded(e.Children);
                    break;
                case ResourcesAction.PropertyChange:
                    if (e.Property == "ID")
                        OnResourceIDChanged(e.Resource, e.OldValue as string, e.Value as string);
                    break;
            }
            if (!IsUpdating && ResourcesChanged != null)
                ResourcesChanged(this, e);
        }

        protected internal virtual void OnConstraintsChanging(ConstraintsChangeEventArgs e)
        {
            if (!IsUpdating && ConstraintsChanging != null)
            {
                ConstraintsChanging(this, e);
                if (e.Cancel)
                    return;
            }
            switch (e.Action)
            {
                // Conditions
                case ConstraintsAction.Add:
                    OnAddingConstraints(e.Constraints);
                    break;
            }
        }

        protected internal virtual void OnConstraintsChanged(ConstraintsChangeEventArgs e)
        {
            switch (e.Action)
            {
                // Conditions
                case ConstraintsAction.Delete:
                    OnConstraintsDeleted(e.Constraints);
                    break;
                case ConstraintsAction.Add:
                    OnConstraintsAdded(e.Constraints);
                    break;
            }
            if (!IsUpdating && ConstraintsChanged != null)
                ConstraintsChanged(this, e);
        }

        protected internal virtual void OnReservationsChanging(ReservationsChangeEventArgs e)
        {
            if (!IsUpdating && ReservationsChanging != null)
            {
                ReservationsChanging(this, e);
                if (e.Cancel)
                    return;
            }
            switch (e.Action)
            {
                // Conditions
                case ReservationsAction.Add:
                    OnAddingReservations(e.Reservations);
                    break;
                case ReservationsAction.PropertyChange:
                    if (e.Property == "Resource")
                        OnReservationResourceChanging(e.Reservation, e.OldValue as IResource, e.Value as IResource);
                    break;
            }
        }

        protected internal virtual void OnReservationsChanged(ReservationsChangeEventArgs e)
        {
            switch (e.Action)
            {
                // Conditions
                case ReservationsAction.Delete:
                    OnReservationsDeleted(e.Reservations);
                    break;
                case ReservationsAction.Add:
                    OnReservationsAdded(e.Reservations);
                    break;
                case ReservationsAction.PropertyChange:
                    if (e.Property == "Resource")
                        OnReservationResourceChanged(e.Reservation, e.OldValue as IResource, e.Value as IResource);
                    break;
            }
            if (!IsUpdating && ReservationsChanged != null)
                ReservationsChanged(this, e);
        }

        /// <summary>
        /// 
        /// Ask the model to discard its notifications.
        /// 
        /// <para>
        /// You need to call this method before a chunk of modifications
        /// on the model which you dont want the model to notify
        /// its listeners. By default, the model will invoke all listeners
        /// for each modification performed on it, but after calling 
        /// <see cref="BeginUpdate"/> the model will discard notifications
        /// until <see cref="EndUpdate"/> is called.
        /// </para>
        /// </summary>
        /// <see cref="EndUpdate"/>
        public virtual void BeginUpdate()
        {
            _updating++;
        }

        /// <summary>
        /// 
        /// Check whether a call to <see cref="BeginUpdate"/> has been 
        /// made without a call to <see cref="EndUpdate"/>. 
        /// </summary>
        [Browsable(false)]
        public bool IsUpdating
        {
            get
            {
                return _updating != 0;
            }
        }

        /// <summary>
        /// 
        /// Ask the model to re-start notifying its listeners.
        /// 
        /// <para>
        /// If you performed
        /// a chunk of modifications of your object without wanting the 
        /// model to notify its listeners, the model will from the call 
        /// to this method on and return to standard behaviour.
        /// </para>
        /// </summary>
        /// <see cref="BeginUpdate"/>
        public virtual void EndUpdate()
        {
            if (_updating > 0)
            {
                if (--_updating == 0)
                {
                    OnActivitiesChanged(new ActivitiesChangeEventArgs());
                    OnResourcesChanged(new ResourcesChangeEventArgs());
                    OnConstraintsChanged(new ConstraintsChangeEventArgs());
                    OnReservationsChanged(new ReservationsChangeEventArgs());
                }
            }
        }

        /// <summary>
        /// See <see cref="ISupportInitialize.BeginInit"/>.
        /// </summary>
        public virtual void BeginInit()
        {
            BeginUpdate();
        }

        /// <summary>
        /// See <see cref = "ISupportInitialize.EndInit" />.
        /// </summary>
        public virtual void EndInit()
        {
            EndUpdate();
        }

        // Attributes
        private CustomPropertyDescriptorCollection _activityProperties;
        private string _activityPrefix = "A";
        private Hashtable _activityIDs = new Hashtable();
        private BaseActivityCollection _activities;
        private long _nextActivityID = 0;

        private CustomPropertyDescriptorCollection _resourceProperties;
        private string _resourcePrefix = "R";
        private Hashtable _resourceIDs = new Hashtable();
        private BaseResourceCollection _resources;
        private long _nextResourceID = 0;

        private CustomPropertyDescriptorCollection _constraintProperties;
        private BaseConstraintCollection _constraints;

        private CustomPropertyDescriptorCollection _reservationProperties;
        private BaseReservationCollection _reservations;

        private bool _ensureValidConstraints = true;

        private int _updating;
    }
}
