using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ILOG.Views.Gantt.Data {

    /// <summary>
    /// Enables to connect a DataSet and a Gantt data model.
    /// </summary>
    [DesignerAttribute("ILOG.Views.Gantt.Data.Design.GenericGanttModelAdapterDesigner, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(IDesigner))]
    [DefaultPropertyAttribute("GanttModel")]
    [Description("Enables to connect a DataSet and a Gantt data model.")]
    public class GenericGanttModelAdapter : Component
    {
        private IGanttModel _model;

        // used to sort activities objects hashtable according to index in parent
        // the activities are added to the activities collection in the adapter Update method
        private ActivityIndexComparer _activityComparer;
        // same for resources
        private ResourceIndexComparer _resourceComparer;

        private bool _autoMilestone;

        /// <summary>
        /// Occurs when a data row is being filled.
        /// </summary>
        [Category("Fill"), Description("Occurs when a data row is being filled.")]
        public event GanttModelAdapterEventHandler RowFilled;

        /// <summary>
        /// Occurs when the Gantt model has been updated using a table row.
        /// </summary>
        [Category("Update"), Description("Occurs when the Gantt model has been updated using a table row.")]
        public event GanttModelAdapterEventHandler RowUpdated;

        /// <summary>
        /// Raises the <see cref="RowFilled"/> event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected virtual void OnRowFilled(GanttModelAdapterEventArgs e)
        {
            if (RowFilled != null)
            {
                RowFilled(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="RowUpdated"/> event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected virtual void OnRowUpdated(GanttModelAdapterEventArgs e)
        {
            if (RowUpdated != null)
            {
                RowUpdated(this, e);
            }
        }

        /// <summary>
        /// The ColumnMapping class defines a mapping
        /// between a DataSet column and a Gantt property.
        /// </summary>
        [TypeConverterAttribute(typeof(ColumnMappingConverter))]
        public class ColumnMapping
        {
            private string _columnName;
            private string _propertyName;

            internal ColumnMapping()
            {
                _columnName = "ColumnName";
                _propertyName = "PropertyName";
            }

            /// <summary>
            /// The default constructor for the ColumnMapping class.
            /// </summary>
            /// <param name="columnName">The name of the DataSet column.</param>
            /// <param name="propertyName">The name of the Gantt property.</param>
            public ColumnMapping(string columnName, string propertyName)
            {
                _columnName = columnName;
                _propertyName = propertyName;
            }

            /// <summary>
            /// The column name.
            /// </summary>
            public string ColumnName
            {
                get { return _columnName; }
                set { _columnName = value; }
            }

            /// <summary>
            /// The property name.
            /// </summary>
            public string PropertyName
            {
                get { return _propertyName; }
                set { _propertyName = value; }
            }

            /// <summary>
            /// Displays the column mapping as a string.
            /// </summary>
            /// <returns>The column mapping to string.</returns>
            public override string ToString()
            {
                return "(" + _columnName + " <-> " + _propertyName + ")";
            }
        }

        internal class ColumnMappingConverter : TypeConverter
        {
            public ColumnMappingConverter()
            {
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);
            }

            public override object ConvertTo(ITypeDescriptorContext context,
                                             CultureInfo culture,
                                             object value,
                                             Type destinationType)
            {
                if (value is ColumnMapping)
                {
                    ColumnMapping mapping = (ColumnMapping)value;
                    if (destinationType == typeof(string))
                    {
                        return mapping.ToString();
                    }
                    if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                    {
                        Type[] types = new Type[] { typeof(string), typeof(string) };
                        ConstructorInfo constructor = typeof(ColumnMapping).GetConstructor(types);
                        if (constructor != null)
                        {
                            object[] args = new object[] { mapping.ColumnName, mapping.PropertyName };
                            return new System.ComponentModel.Design.Serialization.InstanceDescriptor(constructor, args);
                        }
                    }
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

        }

        /// <summary>
        /// The default constructor for GenericGanttModelAdapter.
        /// </summary>
        public GenericGanttModelAdapter()
        {
            _activityComparer = new ActivityIndexComparer(this);
            _resourceComparer = new ResourceIndexComparer(this);
        }

        /// <summary>
        /// Releases all the resources used by the GenericGanttModelAdapter.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            GanttModel = null;
        }

        private string _activitiesTableName = "";
        private string _activityIDColumnName = "";
        private string _activityParentIDColumnName = "";
        private string _activityIndexColumnName = "";
        private string _resourcesTableName = "";
        private string _resourceIDColumnName = "";
        private string _resourceParentIDColumnName = "";
        private string _resourceIndexColumnName = "";
        private string _constraintsTableName = "";
        private string _constraintFromActivityIDColumnName = "";
        private string _constraintToActivityIDColumnName = "";
        private string _reservationsTableName = "";
        private string _reservationActivityIDColumnName = "";
        private string _reservationResourceIDColumnName = "";
        private List<ColumnMapping> _activityProperties = new List<ColumnMapping>();
        private List<ColumnMapping> _resourceProperties = new List<ColumnMapping>();
        private List<ColumnMapping> _constraintProperties = new List<ColumnMapping>();
        private List<ColumnMapping> _reservationProperties = new List<ColumnMapping>();

        /// <summary>
        /// The name for the activities table.
        /// </summary>
        [DefaultValue("")]
        [Description("The name for the activities table.")]
        [Category("Activities Mapping")]
        public string ActivitiesTableName
        {
            get { return _activitiesTableName; }
            set { _activitiesTableName = value; }
        }

        /// <summary>
        /// The name for the activity ID column.
        /// </summary>
        [DefaultValue("")]
        [Description("The name for the activity ID column.")]
        [Category("Activities Mapping")]
        public string ActivityIDColumnName
        {
            get { return _activityIDColumnName; }
            set { _activityIDColumnName = value; }
        }

        /// <summary>
        /// The name for the activity parent ID column.
        /// </summary>
        [DefaultValue("")]
        [Description("The name for the activity parent ID column.")]
        [Category("Activities Mapping")]
        public string ActivityParentIDColumnName
        {
            get { return _activityParentIDColumnName; }
            set { _activityParentIDColumnName = value; }
        }

        /// <summary>
        /// The name for the activity index column.
        /// </summary>
        [DefaultValue("")]
        [Description("The name for the activity index column.")]
        [Category("Activities Mapping")]
        public string ActivityIndexColumnName
        {
            get { return _activityIndexColumnName; }
            set { _activityIndexColumnName = value; }
        }

        /// <summary>
        /// The mapping between activity properties and table columns.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The mapping between activity properties and table columns.")]
        [Category("Activities Mapping")]
        public List<ColumnMapping> ActivityProperties
        {
            get { return _activityProperties; }
        }


        private bool ShouldSerializeActivityProperties()
        {
            return _activityProperties.Count != 0;
        }

        /// <summary>
        /// The name for the resources table.
        /// </summary>
        [DefaultValue("")]
        [Description("The name for the resources table.")]
        [Category("Resources Mapping")]
        public string ResourcesTableName
        {
            get { return _resourcesTableName; }
            set { _resourcesTableName = value; }
        }

        /// <summary>
        /// The name for the resource ID column.
        /// </summary>
        [DefaultValue("")]
        [Description("The name for the resource ID column.")]
        [Category("Resources Mapping")]
        public string ResourceIDColumnName
        {
            get { return _resourceIDColumnName; }
            set { _resourceIDColumnName = value; }
        }

        /// <summary>
        /// The name for the resource parent ID column.
        /// </summary>
        [DefaultValue("")]
        [Description("The name for the resource parent ID column.")]
        [Category("Resources Mapping")]
        public string ResourceParentIDColumnName
        {
            get { return _resourceParentIDColumnName; }
            set { _resourceParentIDColumnName = value; }
        }

        /// <summary>
        /// The name for the resource index column.
        /// </summary>
        [DefaultValue("")]
        [Description("The name for the resource index column.")]
        [Category("Resources Mapping")]
        public string ResourceIndexColumnName
        {
            get { return _resourceIndexColumnName; }
            set { _resourceIndexColumnName = value; }
        }

        /// <summary>
        /// The mapping between resource properties and table columns.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The mapping between resource properties and table columns.")]
        [Category("Resources Mapping")]
        public List<ColumnMapping> ResourceProperties
        {
            get { return _resourceProperties; }
        }

        private bool ShouldSerializeResourceProperties()
        {
            return _resourceProperties.Count != 0;
        }

        /// <summary>
        /// The name for the constraints table.
        /// </summary>
        [DefaultValue("")]
        [Description("The name for the constraints table.")]
        [Category("Constraints Mapping")]
        public string ConstraintsTableName
        {
            get { return _constraintsTableName; }
            set { _constraintsTableName = value; }
        }

        /// <summary>
        /// The name for the constraint from activity ID column.
        /// </summary>
        [DefaultValue("")]
        [Description("The name for the constraint from activity ID column.")]
        [Category("Constraints Mapping")]
        public string ConstraintFromActivityIDColumnName
        {
            get { return _constraintFromActivityIDColumnName; }
            set { _constraintFromActivityIDColumnName = value; }
        }

        /// <summary>
        /// The name for the constraint to activity ID column.
        /// </summary>
        [DefaultValue("")]
        [Description("The name for the constraint to activity ID column.")]
        [Category("Constraints Mapping")]
        public string ConstraintToActivityIDColumnName
        {
            get { return _constraintToActivityIDColumnName; }
            set { _constraintToActivityIDColumnName = value; }
        }

        /// <summary>
        /// The mapping between constraint properties and table columns.
        /// </summary>        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The mapping between constraint properties and table columns.")]
        [Category("Constraints Mapping")]
        public List<ColumnMapping> ConstraintProperties
        {
            get { return _constraintProperties; }
        }

        private bool ShouldSerializeConstraintProperties()
        {
            return _constraintProperties.Count != 0;
        }

        /// <summary>
        /// The name for the reservations table.
        /// </summary>
        [DefaultValue("")]
        [Description("The name for the reservations table.")]
        [Category("Reservations Mapping")]
        public string ReservationsTableName
        {
            get { return _reservationsTableName; }
            set { _reservationsTableName = value; }
        }

        /// <summary>
        /// The name for the reservation activity ID column.
        /// </summary>
        [DefaultValue("")]
        [Description("The name for the reservation activity ID column.")]
        [Category("Reservations Mapping")]
        public string ReservationActivityIDColumnName
        {
            get { return _reservationActivityIDColumnName; }
            set { _reservationActivityIDColumnName = value; }
        }

        /// <summary>
        /// The name for the reservation resource ID column.
        /// </summary>
        [DefaultValue("")]
        [Description("The name for the reservation resource ID column.")]
        [Category("Reservations Mapping")]
        public string ReservationResourceIDColumnName
        {
            get { return _reservationResourceIDColumnName; }
            set { _reservationResourceIDColumnName = value; }
        }

        /// <summary>
        /// The mapping between reservation properties and table columns.
        /// </summary>       
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The mapping between reservation properties and table columns.")]
        [Category("Reservations Mapping")]
        public List<ColumnMapping> ReservationProperties
        {
            get { return _reservationProperties; }
        }

        private bool ShouldSerializeReservationProperties()
        {
            return _reservationProperties.Count != 0;
        }

        /// <summary>
        /// The Gantt data model connected to the adapter.
        /// </summary>
        [DefaultValue(null)]
        [Description("The Gantt data model connected to the adapter.")]
        [Category("Data")]
        public IGanttModel GanttModel
        {
            get { return _model; }
            set
            {
                if (_model is IComponent)
                {
                    ((IComponent)_model).Disposed -= new EventHandler(DetachModel);
                }
                _model = value;
                if (_model is IComponent)
                {
                    ((IComponent)_model).Disposed += new EventHandler(DetachModel);
                }
            }
        }

        private void DetachModel(object sender, EventArgs e)
        {
            GanttModel = null;
        }

        /// <summary>
        /// Indicates whether activities with a zero duration should be interpreted as milestones.
        /// </summary>
        [DefaultValue(false)]
        [Description("Indicates whether activities with a zero duration should be interpreted as milestones.")]
        [Category("Data")]
        public bool AutoMilestone
        {
            get { return _autoMilestone; }
            set { _autoMilestone = value; }
        }

        private IActivity FindActivity(string id)
        {
            if (id == null || id.Length == 0)
            {
                return null;
            }
            return GanttModel.FindActivity(id);
        }

        private IResource FindResource(string id)
        {
            if (id == null || id.Length == 0)
            {
                return null;
            }
            return GanttModel.FindResource(id);
        }

        private IConstraint FindConstraint(string fromId,
                                           string toId)
        {
            if (fromId == null || fromId.Length == 0
                || toId == null || toId.Length == 0)
            {
                return null;
            }
            return GanttModel.FindConstraint(fromId, toId);
        }

        private IReservation FindReservation(string activityID, string resourceID)
        {
            if (activityID == null || activityID.Length == 0
                || resourceID == null || resourceID.Length == 0)
            {
                return null;
            }
            return GanttModel.FindReservation(activityID, resourceID);
        }

        private IActivity FindActivity(DataRow row)
        {
            return FindActivity(row, DataRowVersion.Current);
        }

        private IResource FindResource(DataRow row)
        {
            return FindResource(row, DataRowVersion.Current);
        }

        private IConstraint FindConstraint(DataRow row)
        {
            return FindConstraint(row, DataRowVersion.Current);
        }

        private IReservation FindReservation(DataRow row)
        {
            return FindReservation(row, DataRowVersion.Current);
        }

        private IActivity FindToActivity(DataRow row)
        {
            return FindToActivity(row, DataRowVersion.Current);
        }

        private IActivity FindFromActivity(DataRow row)
        {
            return FindFromActivity(row, DataRowVersion.Current);
        }

        private IActivity FindReservationActivity(DataRow row)
        {
            return FindReservationActivity(row, DataRowVersion.Current);
        }

        private IResource FindReservationResource(DataRow row)
        {
            return FindReservationResource(row, DataRowVersion.Current);
        }

        private string GetParentActivityID(DataRow row)
        {
            return GetParentActivityID(row, DataRowVersion.Current);
        }

        private string GetParentResourceID(DataRow row)
        {
            return GetParentResourceID(row, DataRowVersion.Current);
        }

        private int GetActivityIndex(DataRow row)
        {
            return GetActivityIndex(row, DataRowVersion.Current);
        }

        private int GetResourceIndex(DataRow row)
        {
            return GetResourceIndex(row, DataRowVersion.Current);
        }

        /// <summary>
        /// Sets the Gantt property value from the value provided by the table column.
        /// </summary> 
        /// <param name="obj">The object with the property to set.</param>
        /// <param name="pd">The PropertyDescriptor of object.</param>
        /// <param name="value">The value from the column.</param>
        /// <param name="column">The column that provided the value.</param>
        protected virtual void SetValueFromColumn(object obj, PropertyDescriptor pd, object value, DataColumn column)
        {
            if (value == DBNull.Value)
            {
                pd.SetValue(obj, null);
                return;
            }

            if (!pd.PropertyType.IsAssignableFrom(column.DataType)
                && pd != null
                && pd.Converter != null
                && pd.Converter.CanConvertFrom(column.DataType))
            {
                value = pd.Converter.ConvertFrom(value);
            }

            if (value == null || pd.PropertyType.IsAssignableFrom(value.GetType()))
            {
                pd.SetValue(obj, value);
            }
        }

        /// <summary>
        /// Sets the column value from the value provided by the Gantt object property.
        /// </summary>
        /// <param name="column">The DataColumn object.</param>
        /// <param name="value">The value from the Gantt object property.</param>
        /// <param name="pd">The PropertyDescriptor of property.</param>
        protected virtual object ConvertValueToColumn(DataColumn column, object value, PropertyDescriptor pd)
        {
            if (value == null)
            {
                return DBNull.Value;
            }

            if (!column.DataType.IsAssignableFrom(value.GetType())
                && pd != null
                && pd.Converter != null
                && pd.Converter.CanConvertTo(column.DataType))
            {
                value = pd.Converter.ConvertTo(value, column.DataType);
            }

            if (column.DataType.IsAssignableFrom(value.GetType()))
            {
                return value;
            }

            throw new InvalidCastException("DataColumn and Property types differs for column.");
        }

        /// <summary>
        /// Finds a activity in the model from a data row.
        /// </summary>
        /// <param name="row">The data row.</param>
        /// <param name="version">The version of the row data.</param>
        /// <returns>The next corresponding activity or null if not found.</returns>
        protected virtual IActivity FindActivity(DataRow row, DataRowVersion version)
        {
            string id = GetActivityID(row, version);
            return FindActivity(id);
        }

        /// <summary>
        /// Finds a resource in the model from a data row.
        /// </summary>
        /// <param name="row">The data row.</param>
        /// <param name="version">The version of the row data.</param>
        /// <returns>The next corresponding resource or null if not found.</returns>
        protected virtual IResource FindResource(DataRow row, DataRowVersion version)
        {
            string id = GetResourceID(row, version);
            return FindResource(id);
        }

        /// <summary>
        /// Finds a reservation in the model from a data row.
        /// </summary>
        /// <param name="row">The data row.</param>
        /// <param name="version">The version of the row data.</param>
        /// <returns>The next corresponding reservation or null if not found.</returns>
        protected virtual IReservation FindReservation(DataRow row, DataRowVersion version)
        {
            string activityID, resourceID;

            activityID = GetReservationActivityID(row, version);
            resourceID = GetReservationResourceID(row, version);

            return FindReservation(activityID, resourceID);
        }

        /// <summary>
        /// Finds a constraint in the model from a data row.
        /// </summary>
        /// <param name="row">The data row.</param>
        /// <param name="version">The version of the row data.</param>
        /// <returns>The next corresponding constraint or null if not found.</returns>
        protected virtual IConstraint FindConstraint(DataRow row, DataRowVersion version)
        {
            string fromId, toId;

            fromId = GetConstraintFromActivityID(row, version);
            toId = GetConstraintToActivityID(row, version);

            return FindConstraint(fromId, toId);
        }

        /// <summary>
        /// Finds the "from" activity of a constraint in the model from a data row.
        /// </summary>
        /// <param name="row">The data row.</param>
        /// <param name="version">The version of the row data.</param>
        /// <returns>The next corresponding from activity or null if not found.</returns>
        protected virtual IActivity FindFromActivity(DataRow row, DataRowVersion version)
        {
            string id = GetConstraintFromActivityID(row, version);

            return FindActivity(id);
        }

        /// <summary>
        /// Finds the "to" activity of a constraint in the model from a data row.
        /// </summary>
        /// <param name="row">The data row.</param>
        /// <param name="version">The version of the row data.</param>
        /// <returns>The next corresponding to activity or null if not found.</returns>
        protected virtual IActivity FindToActivity(DataRow row, DataRowVersion version)
        {
            string id = GetConstraintToActivityID(row, version);

            return FindActivity(id);
        }

        /// <summary>
        /// Finds the activity of a reservation in the model from a data row.
        /// </summary>
        /// <param name="row">The data row.</param>
        /// <param name="version">The version of the row data.</param>
        /// <returns>The corresponding reservation activity or null if not found.</returns>
        protected virtual IActivity FindReservationActivity(DataRow row, DataRowVersion version)
        {
            string id = GetReservationActivityID(row, version);

            return FindActivity(id);
        }

        /// <summary>
        /// Finds the resource of a reservation in the model from a data row.
        /// </summary>
        /// <param name="row">The data row.</param>
        /// <param name="version">The version of the row data.</param>
        /// <returns>The corresponding reservation resource or null if not found.</returns>
        protected virtual IResource FindReservationResource(DataRow row, DataRowVersion version)
        {
            string id = GetReservationResourceID(row, version);

            return FindResource(id);
        }

        /// <summary>
        /// Returns the comparer used to sort activities before insert.
        /// </summary>
        /// <returns>The comparer for activities.</returns>
        protected virtual System.Collections.IComparer GetComparerForActivities()
        {
            return _activityComparer;
        }

        /// <summary>
        /// Returns the comparer used to sort resources before insert.
        /// </summary>
        /// <returns>The comparer for resources.</returns>
        protected virtual System.Collections.IComparer GetComparerForResources()
        {
            return _resourceComparer;
        }

        private void FillActivities(DataTable table)
        {
            table.BeginLoadData();

            Dictionary<IActivity, DataRow> htable = new Dictionary<IActivity, DataRow>();
            List<DataRow> rows = new List<DataRow>();
            IActivity activity;
            foreach (DataRow row in table.Select())
            {
                activity = FindActivity(row);
                if (activity != null)
                {
                    htable[activity] = row;
                }
                else
                {
                    rows.Add(row);
                }
            }
            foreach (DataRow row in rows)
            {
                row.Delete();
            }

            FillActivities(_model.Activities, table, htable);
            table.EndLoadData();
        }

        private void FillActivities(IActivityCollection activities, DataTable table,
                              Dictionary<IActivity, DataRow> htable)
        {
            int i = 0;
            DataRow row;

            foreach (IActivity activity in activities)
            {
                if (!htable.TryGetValue(activity, out row))
                {
                    row = table.NewRow();
                }

                FillActivity(row, activity, i++);

                if (row.RowState == DataRowState.Detached)
                {
                    table.Rows.Add(row);
                }
                else if (row.RowState == DataRowState.Modified)
                {
                    CheckModifiedRow(row);
                }

                if (activity.ChildActivities.Count != 0)
                {
                    FillActivities(activity.ChildActivities, table, htable);
                }
            }
        }

        private void FillResources(DataTable table)
        {
            table.BeginLoadData();

            Dictionary<IResource, DataRow> htable = new Dictionary<IResource, DataRow>();
            List<DataRow> rows = new List<DataRow>();
            IResource resource;
            foreach (DataRow row in table.Select())
            {
                resource = FindResource(row);
                if (resource != null)
                {
                    htable[resource] = row;
                }
                else
                {
                    rows.Add(row);
                }
            }
            foreach (DataRow row in rows)
            {
                row.Delete();
            }

            FillResources(_model.Resources, table, htable);
            table.EndLoadData();
        }

        private void FillResources(IResourceCollection resources, DataTable table,
                                   Dictionary<IResource, DataRow> htable)
        {
            int i = 0;
            DataRow row;

            foreach (IResource resource in resources)
            {
                if (!htable.TryGetValue(resource, out row))
                {
                    row = table.NewRow();
                }

                FillResource(row, resource, i++);

                if (row.RowState == DataRowState.Detached)
                {
                    table.Rows.Add(row);
                }
                else if (row.RowState == DataRowState.Modified)
                {
                    CheckModifiedRow(row);
                }

                if (resource.ChildResources.Count != 0)
                {
                    FillResources(resource.ChildResources, table, htable);
                }
            }
        }

        private void FillConstraints(DataTable table)
        {
            table.BeginLoadData();

            Dictionary<IConstraint, DataRow> htable = new Dictionary<IConstraint, DataRow>();
            List<DataRow> rows = new List<DataRow>();
            IConstraint constraint;
            foreach (DataRow row in table.Select())
            {
                constraint = FindConstraint(row);
                if (constraint != null)
                {
                    htable[constraint] = row;
                }
                else
                {
                    rows.Add(row);
                }
            }
            foreach (DataRow row in rows)
            {
                row.Delete();
            }

            FillConstraints(_model.Constraints, table, htable);
            table.EndLoadData();
        }

        private void FillConstraints(IConstraintCollection constraints, DataTable table,
                                     Dictionary<IConstraint, DataRow> htable)
        {
            DataRow row;

            foreach (IConstraint constraint in constraints)
            {
                if (!htable.TryGetValue(constraint, out row))
                {
                    row = table.NewRow();
                }

                FillConstraint(row, constraint);

                if (row.RowState == DataRowState.Detached)
                {
                    table.Rows.Add(row);
                }
                else if (row.RowState == DataRowState.Modified)
                {
                    CheckModifiedRow(row);
                }
            }
        }

        private void FillReservations(DataTable table)
        {
            table.BeginLoadData();

            Dictionary<IReservation, DataRow> htable = new Dictionary<IReservation, DataRow>();
            List<DataRow> rows = new List<DataRow>();
            IReservation reservation;
            foreach (DataRow row in table.Select())
            {
                reservation = FindReservation(row);
                if (reservation != null)
                {
                    htable[reservation] = row;
                }
                else
                {
                    rows.Add(row);
                }
            }
            foreach (DataRow row in rows)
            {
                row.Delete();
            }

            FillReservations(_model.Reservations, table, htable);
            table.EndLoadData();
        }

        private void FillReservations(IReservationCollection reservations, DataTable table,
                                      Dictionary<IReservation, DataRow> htable)
        {
            DataRow row;
            foreach (IReservation reservation in reservations)
            {
                if (!htable.TryGetValue(reservation, out row))
                {
                    row = table.NewRow();
                }

                FillReservation(row, reservation);

                if (row.RowState == DataRowState.Detached)
                {
                    table.Rows.Add(row);
                }
                else if (row.RowState == DataRowState.Modified)
                {
                    CheckModifiedRow(row);
                }
            }
        }

        /// <summary>
        /// Fills the DataSet filtering the Gantt model with the mapping defined in the adapter.
        /// </summary>
        public void Fill(DataSet dataset)
        {
            if (_model == null)
            {
                throw new NullReferenceException("GanttModelAdapter.Fill: GanttModel cannot be null !");
            }

            DataTable table;

            table = GetTableForActivities(dataset);
            if (table != null)
            {
                FillActivities(table);
            }

            table = GetTableForResources(dataset);
            if (table != null)
            {
                FillResources(table);
            }

            table = GetTableForConstraints(dataset);
            if (table != null)
            {
                FillConstraints(table);
            }
            table = GetTableForReservations(dataset);
            if (table != null)
            {
                FillReservations(table);
            }
        }

        private void UpdateActivities(DataTable table)
        {
            _model.Activities.Clear();

            ArrayList l = new ArrayList();
            Dictionary<string, IActivity> htable = new Dictionary<string, IActivity>();
            IActivity activity;
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                activity = _model.NewActivity();
                UpdateActivity(activity, row);
                l.Add(new DictionaryEntry(row, activity));
                if (activity.ID != null && activity.ID.Length != 0)
                {
                    htable[activity.ID] = activity;
                }
            }

            IComparer c = GetComparerForActivities();
            if (c != null)
            {
                l.Sort(c);
            }

            DataRow row2;
            IActivity activity2, parent;
            string parentId;
            IActivityCollection activities;
            foreach (DictionaryEntry entry in l)
            {
                row2 = entry.Key as DataRow;
                activity2 = entry.Value as IActivity;
                parent = null;
                parentId = GetParentActivityID(row2);
                if (parentId != null && parentId.Length != 0)
                {
                    htable.TryGetValue(parentId, out parent);
                }
                activities = (parent != null) ? parent.ChildActivities : _model.Activities;
                int index = GetActivityIndex(row2);
                index = (index == -1) ? activities.Count : Math.Min(index, activities.Count);
                activities.Insert(index, activity2);
            }
        }

        private void UpdateResources(DataTable table)
        {
            _model.Resources.Clear();

            ArrayList l = new ArrayList();
            Dictionary<string, IResource> htable = new Dictionary<string, IResource>();
            IResource resource;
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                resource = _model.NewResource();
                UpdateResource(resource, row);
                l.Add(new DictionaryEntry(row, resource));
                if (resource.ID != null && resource.ID.Length != 0)
                {
                    htable[resource.ID] = resource;
                }
            }

            IComparer c = GetComparerForResources();
            if (c != null)
            {
                l.Sort(c);
            }

            DataRow row2;
            IResource resource2, parent;
            string parentId;
            IResourceCollection resources;
            foreach (DictionaryEntry entry in l)
            {
                row2 = entry.Key as DataRow;
                resource2 = entry.Value as IResource;
                parent = null;
                parentId = GetParentResourceID(row2);
                if (parentId != null && parentId.Length != 0)
                {
                    htable.TryGetValue(parentId, out parent);
                }
                resources = (parent != null) ? parent.ChildResources : _model.Resources;
                int index = GetResourceIndex(row2);
                index = (index == -1) ? resources.Count : Math.Min(index, resources.Count);
                resources.Insert(index, resource2);
            }
        }

        private void UpdateConstraints(DataTable table)
        {
            _model.Constraints.Clear();

            List<IConstraint> l = new List<IConstraint>();
            IActivity from, to;
            IConstraint constraint;
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                from = FindFromActivity(row);
                to = FindToActivity(row);
                if (from != null && to != null)
                {
                    constraint = _model.NewConstraint(from, to, ConstraintType.EndToStart);
                    UpdateConstraint(constraint, row);
                    l.Add(constraint);
                }
            }
            _model.Constraints.AddRange(l.ToArray());
        }

        private void UpdateReservations(DataTable table)
        {
            _model.Reservations.Clear();

            List<IReservation> l = new List<IReservation>();
            IActivity activity;
            IResource resource;
            IReservation reservation;
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                activity = FindReservationActivity(row);
                resource = FindReservationResource(row);
                if (activity != null && resource != null)
                {
                    reservation = _model.NewReservation(activity, resource);
                    UpdateReservation(reservation, row);
                    l.Add(reservation);
                }
            }
            _model.Reservations.AddRange(l.ToArray());
        }

        /// <summary>
        /// Updates the Gantt model with the content of the DataSet and the mapping defined in the adapter.
        /// </summary>
        public void Update(DataSet dataset)
        {
            if (_model == null)
            {
                throw new NullReferenceException("GanttModelAdapter.Update : GanttModel cannot be null !");
            }
            _model.BeginUpdate();
            try
            {
                DataTable table = GetTableForActivities(dataset);

                if (table != null)
                {
                    UpdateActivities(table);
                }

                table = GetTableForResources(dataset);
                if (table != null)
                {
                    UpdateResources(table);
                }

                table = GetTableForConstraints(dataset);
                if (table != null)
                {
                    UpdateConstraints(table);
                }

                table = GetTableForReservations(dataset);
                if (table != null)
                {
                    UpdateReservations(table);
                }
            }
            finally
            {
                _model.EndUpdate();
            }
        }

        // get the value of a String column
        private string GetDataRowString(DataRow row,
                                        DataColumn column,
                                        DataRowVersion version)
        {
            object o = row[column, version];
            if (o == null)
            {
                return null;
            }
            return o.ToString();
        }

        internal static void CheckModifiedRow(DataRow row)
        {
            bool modified = false;
            foreach (DataColumn column in row.Table.Columns)
            {
                object v = (row.HasVersion(DataRowVersion.Original)) ? row[column, DataRowVersion.Original] : null;
                if (v == null || !v.Equals(row[column]))
                {
                    modified = true;
                    break;
                }
            }

            if (!modified)
            {
                row.AcceptChanges();
            }
        }

        // sets the object property value from the row column value
        // if an exception occurs it is ignored
        private void SetPropertyValue(object obj,
                                      string propertyName,
                                      DataRow row,
                                      string columnName)
        {
            SetPropertyValue(obj, propertyName, row, columnName, false);
        }

        // sets the object property value from the row column value
        // if mandatory is true an exception is thrown if the column is missing
        // or if a value cannot be assigned to the property
        private void SetPropertyValue(object obj,
                                      string propertyName,
                                      DataRow row,
                                      string columnName,
                                      bool mandatory)
        {
            DataColumn column = row.Table.Columns[columnName];
            if (column == null)
            {
                if (mandatory)
                {
                    throw new ArgumentException("Column " + columnName + " not found !");
                }
                return;
            }
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(obj);
            PropertyDescriptor pd = pdc[propertyName];
            if (pd == null)
            {
                if (mandatory)
                {
                    throw new MissingMemberException("Property " + propertyName + " not found !");
                }
                return;
            }
            object value = row[column];
            try
            {
                SetValueFromColumn(obj, pd, value, column);
            }
            catch (Exception)
            {
                if (mandatory)
                {
                    throw;
                }
            }
        }

        // sets the column value from the value provided in parameter
        // if mandatory is true an exception is thrown if the column is missing
        // or if a value cannot be assigned to the column
        private void SetColumnValue(DataRow row,
                                    string columnName,
                                    object value,
                                    bool mandatory)
        {
            DataColumn column = row.Table.Columns[columnName];
            if (column != null)
            {
                try
                {
                    row[column] = ConvertValueToColumn(column, value, null);
                }
                catch (Exception)
                {
                    if (mandatory)
                    {
                        throw;
                    }
                }
            }
            else if (mandatory)
            {
                throw new ArgumentException("Column " + columnName + " not found !");
            }
        }

        // sets the columns value from the value provided in parameter
        // if the column is missing or if a value cannot be assigned
        // to the column, the exception is ignored
        private void SetColumnValue(DataRow row,
                                    string columnName,
                                    object value)
        {
            SetColumnValue(row, columnName, value, false);
        }

        // sets the column value from the object property value
        // if the conversion fails the exception is ignored
        private void SetColumnValue(DataRow row,
                                    string columnName,
                                    object obj,
                                    string property)
        {
            DataColumn column = row.Table.Columns[columnName];
            if (column == null)
            {
                throw new ArgumentException("Column " + columnName + " not found !");
            }
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(obj);
            PropertyDescriptor pd = pdc[property];
            if (pd == null)
            {
                throw new MissingMemberException("Property " + property + " not found !");
            }
            object value = pd.GetValue(obj);
            try
            {
                row[column] = ConvertValueToColumn(column, value, pd);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets the activity ID from a data row.
        /// </summary>       
        /// <param name="row">The data row.</param>
        /// <param name="version">The version for a changed row.</param>
        /// <returns>The activity ID.</returns>
        protected virtual string GetActivityID(DataRow row, DataRowVersion version)
        {
            DataColumn column = row.Table.Columns[ActivityIDColumnName];
            if (column == null)
            {
                throw new ArgumentException("Column " + ActivityIDColumnName + " not found !");
            }
            return GetDataRowString(row, column, version);
        }

        /// <summary>
        /// Gets the resource ID from a data row.
        /// </summary>       
        /// <param name="row">The data row.</param>
        /// <param name="version">The version for a changed row.</param>
        /// <returns>The resource ID.</returns>
        protected virtual string GetResourceID(DataRow row, DataRowVersion version)
        {
            DataColumn column = row.Table.Columns[ResourceIDColumnName];
            if (column == null)
            {
                throw new ArgumentException("Column " + ResourceIDColumnName + " not found !");
            }
            return GetDataRowString(row, column, version);
        }

        /// <summary>
        /// Gets the reservation activity ID from a data row.
        /// </summary>       
        /// <param name="row">The data row.</param>
        /// <param name="version">The version for a changed row.</param>
        /// <returns>The activity ID used by the reservation.</returns>
        protected virtual string GetReservationActivityID(DataRow row, DataRowVersion version)
        {
            DataColumn column = row.Table.Columns[ReservationActivityIDColumnName];
            if (column == null)
            {
                throw new ArgumentException("Column " + ReservationActivityIDColumnName + " not found !");
            }
            return GetDataRowString(row, column, version);
        }

        /// <summary>
        /// Gets the reservation resource ID from a data row.
        /// </summary>       
        /// <param name="row">The data row.</param>
        /// <param name="version">The version for a changed row.</param>
        /// <returns>The resource ID used by the reservation.</returns>
        protected virtual string GetReservationResourceID(DataRow row, DataRowVersion version)
        {
            DataColumn column = row.Table.Columns[ReservationResourceIDColumnName];
            if (column == null)
            {
                throw new ArgumentException("Column " + ReservationResourceIDColumnName + " not found !");
            }
            return GetDataRowString(row, column, version);
        }

        /// <summary>
        /// Gets the constraint "from" activity ID from a data row.
        /// </summary>       
        /// <param name="row">The data row.</param>
        /// <param name="version">The version for a changed row.</param>
        /// <returns>The "from" activity ID used by the constraint.</returns>
        protected virtual string GetConstraintFromActivityID(DataRow row, DataRowVersion version)
        {
            DataColumn column = row.Table.Columns[ConstraintFromActivityIDColumnName];
            if (column == null)
            {
                throw new ArgumentException("Column " + ConstraintFromActivityIDColumnName + " not found !");
            }
            return GetDataRowString(row, column, version);
        }

        /// <summary>
        /// Gets the constraint "to" activity ID from a data row.
        /// </summary>       
        /// <param name="row">The data row.</param>
        /// <param name="version">The version for a changed row.</param>
        /// <returns>The "to" activity ID used by the constraint.</returns>
        protected virtual string GetConstraintToActivityID(DataRow row, DataRowVersion version)
        {
            DataColumn column = row.Table.Columns[ConstraintToActivityIDColumnName];
            if (column == null)
            {
                throw new ArgumentException("Column " + ConstraintToActivityIDColumnName + " not found !");
            }
            return GetDataRowString(row, column, version);
        }

        /// <summary>
        /// Gets the parent activity ID from a data row.
        /// </summary>       
        /// <param name="row">The data row.</param>
        /// <param name="version">The version for a changed row.</param>
        /// <returns>The parent activity ID.</returns>
        protected virtual string GetParentActivityID(DataRow row, DataRowVersion version)
        {
            DataColumn column = row.Table.Columns[ActivityParentIDColumnName];

            if (column == null)
            {
                return String.Empty;
            }

            return GetDataRowString(row, column, version);
        }

        /// <summary>
        /// Gets the parent resource ID from a data row.
        /// </summary>       
        /// <param name="row">The data row.</param>
        /// <param name="version">The version for a changed row.</param>
        /// <returns>The parent resource ID.</returns>
        protected virtual string GetParentResourceID(DataRow row, DataRowVersion version)
        {
            DataColumn column = row.Table.Columns[ResourceParentIDColumnName];

            if (column == null)
            {
                return String.Empty;
            }
            return GetDataRowString(row, column, version);
        }

        /// <summary>
        /// Gets the index in the parent activity list from a data row.
        /// </summary>       
        /// <param name="row">The data row.</param>
        /// <param name="version">The version for a changed row.</param>
        /// <returns>The index in the parent activity list for the corresponding activity.</returns>
        protected virtual int GetActivityIndex(DataRow row, DataRowVersion version)
        {
            DataColumn column = row.Table.Columns[ActivityIndexColumnName];
            if (column == null)
            {
                return -1;
            }
            if (row.IsNull(column, version))
            {
                return -1;
            }
            return (int)row[column, version];
        }

        /// <summary>
        /// Gets the index in the parent resource list from a data row.
        /// </summary>       
        /// <param name="row">The data row.</param>
        /// <param name="version">The version for a changed row.</param>
        /// <returns>The index in the parent resource list for the corresponding resource.</returns>
        protected virtual int GetResourceIndex(DataRow row, DataRowVersion version)
        {
            DataColumn column = row.Table.Columns[ResourceIndexColumnName];
            if (column == null)
            {
                return -1;
            }
            if (row.IsNull(column, version))
            {
                return -1;
            }
            return (int)row[column, version];
        }

        /// <summary>
        /// Gets the DataTable containing the activities from a DataSet.
        /// </summary>
        /// <param name="dataset">The DataSet containing a DataTable with the activities.</param>
        protected virtual DataTable GetTableForActivities(DataSet dataset)
        {
            return dataset.Tables[ActivitiesTableName];
        }

        /// <summary>
        /// Gets the DataTable containing the resources from a DataSet.
        /// </summary>
        /// <param name="dataset">The DataSet containing a DataTable with the resources.</param>
        protected virtual DataTable GetTableForResources(DataSet dataset)
        {
            return dataset.Tables[ResourcesTableName];
        }

        /// <summary>
        /// Gets the DataTable containing the Constraints from a DataSet.
        /// </summary>
        /// <param name="dataset">The DataSet containing a DataTable with the constraints.</param>
        protected virtual DataTable GetTableForConstraints(DataSet dataset)
        {
            return dataset.Tables[ConstraintsTableName];
        }

        /// <summary>
        /// Gets the DataTable containing the reservations from a DataSet.
        /// </summary>
        /// <param name="dataset">The DataSet containing a DataTable with the reservations.</param>
        protected virtual DataTable GetTableForReservations(DataSet dataset)
        {
            return dataset.Tables[ReservationsTableName];
        }

        /// <summary>
        /// Called when a table row is about to be filled by an activity object.
        /// </summary>      
        /// <param name="row">The table row.</param>
        /// <param name="activity">The activity to fill from.</param>
        /// <param name="index">The index in the parent activity collection.</param>
        protected virtual void FillActivity(DataRow row, IActivity activity, int index)
        {
            //Setting the data table columns
            SetColumnValue(row, ActivityIDColumnName, activity.ID, true);
            SetColumnValue(row, ActivityIndexColumnName, index);

            string parentId = (activity.Parent != null) ? activity.Parent.ID : "";

            SetColumnValue(row, ActivityParentIDColumnName, parentId);

            //Setting mapped columns
            foreach (ColumnMapping column in _activityProperties)
            {
                SetColumnValue(row, column.ColumnName, activity, column.PropertyName);
            }

            //Raising the event
            GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, activity);
            OnRowFilled(e);
        }

        /// <summary>
        /// Called when a table row is about to be filled by a resource object.
        /// </summary>   
        /// <param name="row">The table row.</param>
        /// <param name="resource">The resource to fill from.</param>       
        /// <param name="index">The index in the parent resource collection.</param>
        protected virtual void FillResource(DataRow row, IResource resource, int index)
        {
            //Setting the data table columns
            SetColumnValue(row, ResourceIDColumnName, resource.ID, true);
            SetColumnValue(row, ResourceIndexColumnName, index);

            string parentId = (resource.Parent != null) ? resource.Parent.ID : "";

            SetColumnValue(row, ResourceParentIDColumnName, parentId);

            //Setting mapped columns
            foreach (ColumnMapping column in _resourceProperties)
            {
                SetColumnValue(row, column.ColumnName, resource, column.PropertyName);
            }

            //Raising the event
            GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, resource);
            OnRowFilled(e);
        }

        /// <summary>
        /// Called when a table row is about to be filled by a constraint object.   
        /// </summary>     
        /// <param name="row">The table row.</param>
        /// <param name="constraint">The constraint to fill from.</param>
        protected virtual void FillConstraint(DataRow row, IConstraint constraint)
        {
            // Setting the data table columns
            SetColumnValue(row, ConstraintFromActivityIDColumnName, constraint.FromActivity.ID, true);
            SetColumnValue(row, ConstraintToActivityIDColumnName, constraint.ToActivity.ID, true);

            //Setting mapped columns
            foreach (ColumnMapping column in _constraintProperties)
            {
                SetColumnValue(row, column.ColumnName, constraint, column.PropertyName);
            }

            //Raising the event
            GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, constraint);
            OnRowFilled(e);
        }

        /// <summary>
        /// Called when a table row is about to be filled by a reservation object. 
        /// </summary>        
        /// <param name="row">The table row.</param>
        /// <param name="reservation">The reservation to fill from.</param>
        protected virtual void FillReservation(DataRow row, IReservation reservation)
        {
            //Setting the data table columns
            SetColumnValue(row, ReservationActivityIDColumnName, reservation.Activity.ID, true);
            SetColumnValue(row, ReservationResourceIDColumnName, reservation.Resource.ID, true);

            //Setting mapped columns
            foreach (ColumnMapping column in _reservationProperties)
            {
                SetColumnValue(row, column.ColumnName, reservation, column.PropertyName);
            }

            //Raising the event
            GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, reservation);
            OnRowFilled(e);
        }

        /// <summary>
        /// Called when a table row is about to be used to create a new activity
        /// during a update.
        /// </summary>
        /// <param name="activity">The activity to be updated.</param>
        /// <param name="row">The table row.</param>
        protected virtual void UpdateActivity(IActivity activity, DataRow row)
        {
            //Setting mapped properties
            SetPropertyValue(activity, "ID", row, ActivityIDColumnName, true);

            foreach (ColumnMapping column in _activityProperties)
            {
                SetPropertyValue(activity, column.PropertyName, row, column.ColumnName);
            }

            //setting activity type
            if (AutoMilestone)
            {
                activity.Milestone = (activity.Duration.Ticks == 0);
            }

            //Raising the event
            GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, activity);
            OnRowUpdated(e);
        }

        /// <summary>
        /// Called when a table row is about to be used to create a new resource
        /// during a update.
        /// </summary>
        /// <param name="resource">The resource to be updated.</param>
        /// <param name="row">The table row.</param>
        protected virtual void UpdateResource(IResource resource, DataRow row)
        {
            //Setting mapped properties
            SetPropertyValue(resource, "ID", row, ResourceIDColumnName, true);

            foreach (ColumnMapping column in _resourceProperties)
            {
                SetPropertyValue(resource, column.PropertyName, row, column.ColumnName);
            }

            //Raising the event
            GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, resource);
            OnRowUpdated(e);
        }

        /// <summary>
        /// Called when a table row is about to be used to create a new constraint
        /// during a update.
        /// </summary>
        /// <param name="constraint">The constraint to be updated.</param>
        /// <param name="row">The table row.</param>
        protected virtual void UpdateConstraint(IConstraint constraint, DataRow row)
        {
            //Setting mapped properties
            foreach (ColumnMapping column in _constraintProperties)
            {
                SetPropertyValue(constraint, column.PropertyName, row, column.ColumnName);
            }

            //Raising the event
            GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, constraint);
            OnRowUpdated(e);
        }

        /// <summary>
        /// Called when a table row is about to be used to create a new reservation
        /// during a update.
        /// </summary>
        /// <param name="reservation">The reservation to be updated.</param>
        /// <param name="row">The table row.</param>
        protected virtual void UpdateReservation(IReservation reservation, DataRow row)
        {
            //Setting mapped properties
            foreach (ColumnMapping column in _reservationProperties)
            {
                SetPropertyValue(reservation, column.PropertyName, row, column.ColumnName);
            }

            //Raising the event
            GanttModelAdapterEventArgs e = new GanttModelAdapterEventArgs(row, reservation);
            OnRowUpdated(e);
        }

        // comparer used to sort rows according to index in parent
        private abstract class IndexInParentComparer : IComparer
        {
            protected GenericGanttModelAdapter _adapter;
            protected abstract int GetIndex(DataRow row);

            public IndexInParentComparer(GenericGanttModelAdapter adapter)
            {
                _adapter = adapter;
            }

            public int Compare(object o1, object o2)
            {
                DataRow row1, row2;
                int index1, index2;

                DictionaryEntry e1 = (DictionaryEntry)o1;
                row1 = e1.Key as DataRow;
                row2 = ((DictionaryEntry)o2).Key as DataRow;
                index1 = GetIndex(row1);
                index2 = GetIndex(row2);
                if (index1 < 0)
                {
                    index1 = int.MaxValue;
                }
                if (index2 < 0)
                {
                    index2 = int.MaxValue;
                }
                return index1.CompareTo(index2);
            }
        }

        private class ActivityIndexComparer : IndexInParentComparer
        {
            public ActivityIndexComparer(GenericGanttModelAdapter adapter)
                : base(adapter)
            {
            }

            protected override int GetIndex(DataRow row)
            {
                return _adapter.GetActivityIndex(row);
            }
        }

        private class ResourceIndexComparer : IndexInParentComparer
        {
            public ResourceIndexComparer(GenericGanttModelAdapter adapter)
                : base(adapter)
            {
            }

            protected override int GetIndex(DataRow row)
            {
                return _adapter.GetResourceIndex(row);
            }
        }
    }
}
