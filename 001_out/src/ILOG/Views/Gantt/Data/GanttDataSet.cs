using System;
using System.Data;

namespace ILOG.Views.Gantt.Data {

    /// <summary>
    /// Typed DataSet holding a Gantt model in four tables: Activities,
    /// Resources, Constraints and Reservations. It is read and written by
    /// <see cref="GanttModelAdapter"/>.
    /// </summary>
    public class GanttDataSet : DataSet {
        private ActivitiesDataTable _activities;
        private ResourcesDataTable _resources;
        private ConstraintsDataTable _constraints;
        private ReservationsDataTable _reservations;

        /// <summary>
        /// Creates a GanttDataSet with its four empty tables.
        /// </summary>
        public GanttDataSet() {
            DataSetName = "GanttDataSet";
            _activities = new ActivitiesDataTable();
            _resources = new ResourcesDataTable();
            _constraints = new ConstraintsDataTable();
            _reservations = new ReservationsDataTable();
            Tables.Add(_activities);
            Tables.Add(_resources);
            Tables.Add(_constraints);
            Tables.Add(_reservations);
        }

        /// <summary>Gets the table of activities.</summary>
        public ActivitiesDataTable Activities {
            get { return _activities; }
        }

        /// <summary>Gets the table of resources.</summary>
        public ResourcesDataTable Resources {
            get { return _resources; }
        }

        /// <summary>Gets the table of constraints.</summary>
        public ConstraintsDataTable Constraints {
            get { return _constraints; }
        }

        /// <summary>Gets the table of reservations.</summary>
        public ReservationsDataTable Reservations {
            get { return _reservations; }
        }

        /// <summary>
        /// The table of activities; its rows are <see cref="ActivitiesRow"/> objects.
        /// </summary>
        public class ActivitiesDataTable : DataTable {
            internal DataColumn columnID, columnName, columnStartTime, columnEndTime,
                columnDuration, columnInfo, columnMilestone, columnWorkComplete,
                columnIndexInParent, columnParentID, columnAllowSummary;

            /// <summary>Creates the table with its columns.</summary>
            public ActivitiesDataTable() : base("Activities") {
                columnID = Columns.Add("ID", typeof(string));
                columnName = Columns.Add("Name", typeof(string));
                columnStartTime = Columns.Add("StartTime", typeof(DateTime));
                columnEndTime = Columns.Add("EndTime", typeof(DateTime));
                columnDuration = Columns.Add("Duration", typeof(long));
                columnInfo = Columns.Add("Info", typeof(string));
                columnMilestone = Columns.Add("Milestone", typeof(bool));
                columnWorkComplete = Columns.Add("WorkComplete", typeof(float));
                columnIndexInParent = Columns.Add("IndexInParent", typeof(int));
                columnParentID = Columns.Add("ParentID", typeof(string));
                columnAllowSummary = Columns.Add("AllowSummary", typeof(bool));
                columnDuration.DefaultValue = 0L;
                columnMilestone.DefaultValue = false;
                columnWorkComplete.DefaultValue = 0f;
                columnAllowSummary.DefaultValue = true;
            }

            /// <summary>Gets the ID column.</summary>
            public DataColumn IDColumn { get { return columnID; } }
            /// <summary>Gets the column of the index of the activity in its parent.</summary>
            public DataColumn IndexInParentColumn { get { return columnIndexInParent; } }
            /// <summary>Gets the column of the ID of the parent activity.</summary>
            public DataColumn ParentIDColumn { get { return columnParentID; } }

            /// <summary>Returns the type of the rows.</summary>
            protected override Type GetRowType() {
                return typeof(ActivitiesRow);
            }

            /// <summary>Creates a typed row.</summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new ActivitiesRow(builder);
            }
        }

        /// <summary>
        /// A row of the <see cref="ActivitiesDataTable"/>.
        /// </summary>
        public class ActivitiesRow : DataRow {
            private ActivitiesDataTable _table;

            internal ActivitiesRow(DataRowBuilder builder) : base(builder) {
                _table = (ActivitiesDataTable)Table;
            }

            /// <summary>Gets or sets the ID of the activity.</summary>
            public string ID {
                get { return this[_table.columnID] as string; }
                set { this[_table.columnID] = Value(value); }
            }
            /// <summary>Gets or sets the name of the activity.</summary>
            public string Name {
                get { return this[_table.columnName] as string; }
                set { this[_table.columnName] = Value(value); }
            }
            /// <summary>Gets or sets the start time of the activity.</summary>
            public DateTime StartTime {
                get { return (DateTime)this[_table.columnStartTime]; }
                set { this[_table.columnStartTime] = value; }
            }
            /// <summary>Gets or sets the end time of the activity.</summary>
            public DateTime EndTime {
                get { return (DateTime)this[_table.columnEndTime]; }
                set { this[_table.columnEndTime] = value; }
            }
            /// <summary>Gets or sets the duration of the activity, in ticks.</summary>
            public long Duration {
                get { return (long)this[_table.columnDuration]; }
                set { this[_table.columnDuration] = value; }
            }
            /// <summary>Gets or sets additional information on the activity.</summary>
            public string Info {
                get { return this[_table.columnInfo] as string; }
                set { this[_table.columnInfo] = Value(value); }
            }
            /// <summary>Gets or sets whether the activity is a milestone.</summary>
            public bool Milestone {
                get { return (bool)this[_table.columnMilestone]; }
                set { this[_table.columnMilestone] = value; }
            }
            /// <summary>Gets or sets the completion of the activity.</summary>
            public float WorkComplete {
                get { return (float)this[_table.columnWorkComplete]; }
                set { this[_table.columnWorkComplete] = value; }
            }
            /// <summary>Gets or sets the index of the activity in its parent.</summary>
            public int IndexInParent {
                get { return (int)this[_table.columnIndexInParent]; }
                set { this[_table.columnIndexInParent] = value; }
            }
            /// <summary>Gets or sets the ID of the parent activity ("" for none).</summary>
            public string ParentID {
                get { return this[_table.columnParentID] as string; }
                set { this[_table.columnParentID] = Value(value); }
            }
            /// <summary>Gets or sets whether the activity can be a summary activity.</summary>
            public bool AllowSummary {
                get { return (bool)this[_table.columnAllowSummary]; }
                set { this[_table.columnAllowSummary] = value; }
            }
        }

        /// <summary>
        /// The table of resources; its rows are <see cref="ResourcesRow"/> objects.
        /// </summary>
        public class ResourcesDataTable : DataTable {
            internal DataColumn columnID, columnName, columnInfo, columnMaxUnits,
                columnIndexInParent, columnParentID;

            /// <summary>Creates the table with its columns.</summary>
            public ResourcesDataTable() : base("Resources") {
                columnID = Columns.Add("ID", typeof(string));
                columnName = Columns.Add("Name", typeof(string));
                columnInfo = Columns.Add("Info", typeof(string));
                columnMaxUnits = Columns.Add("MaxUnits", typeof(float));
                columnIndexInParent = Columns.Add("IndexInParent", typeof(int));
                columnParentID = Columns.Add("ParentID", typeof(string));
                columnMaxUnits.DefaultValue = 1f;
            }

            /// <summary>Gets the ID column.</summary>
            public DataColumn IDColumn { get { return columnID; } }
            /// <summary>Gets the column of the index of the resource in its parent.</summary>
            public DataColumn IndexInParentColumn { get { return columnIndexInParent; } }
            /// <summary>Gets the column of the ID of the parent resource.</summary>
            public DataColumn ParentIDColumn { get { return columnParentID; } }

            /// <summary>Returns the type of the rows.</summary>
            protected override Type GetRowType() {
                return typeof(ResourcesRow);
            }

            /// <summary>Creates a typed row.</summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new ResourcesRow(builder);
            }
        }

        /// <summary>
        /// A row of the <see cref="ResourcesDataTable"/>.
        /// </summary>
        public class ResourcesRow : DataRow {
            private ResourcesDataTable _table;

            internal ResourcesRow(DataRowBuilder builder) : base(builder) {
                _table = (ResourcesDataTable)Table;
            }

            /// <summary>Gets or sets the ID of the resource.</summary>
            public string ID {
                get { return this[_table.columnID] as string; }
                set { this[_table.columnID] = Value(value); }
            }
            /// <summary>Gets or sets the name of the resource.</summary>
            public string Name {
                get { return this[_table.columnName] as string; }
                set { this[_table.columnName] = Value(value); }
            }
            /// <summary>Gets or sets additional information on the resource.</summary>
            public string Info {
                get { return this[_table.columnInfo] as string; }
                set { this[_table.columnInfo] = Value(value); }
            }
            /// <summary>Gets or sets the maximum units of the resource.</summary>
            public float MaxUnits {
                get { return (float)this[_table.columnMaxUnits]; }
                set { this[_table.columnMaxUnits] = value; }
            }
            /// <summary>Gets or sets the index of the resource in its parent.</summary>
            public int IndexInParent {
                get { return (int)this[_table.columnIndexInParent]; }
                set { this[_table.columnIndexInParent] = value; }
            }
            /// <summary>Gets or sets the ID of the parent resource ("" for none).</summary>
            public string ParentID {
                get { return this[_table.columnParentID] as string; }
                set { this[_table.columnParentID] = Value(value); }
            }
        }

        /// <summary>
        /// The table of constraints; its rows are <see cref="ConstraintsRow"/> objects.
        /// </summary>
        public class ConstraintsDataTable : DataTable {
            internal DataColumn columnFromActivityID, columnToActivityID, columnType, columnInfo;

            /// <summary>Creates the table with its columns.</summary>
            public ConstraintsDataTable() : base("Constraints") {
                columnFromActivityID = Columns.Add("FromActivityID", typeof(string));
                columnToActivityID = Columns.Add("ToActivityID", typeof(string));
                columnType = Columns.Add("Type", typeof(string));
                columnInfo = Columns.Add("Info", typeof(string));
                columnType.DefaultValue = ConstraintType.EndToStart.ToString();
            }

            /// <summary>Gets the column of the ID of the source activity.</summary>
            public DataColumn FromActivityIDColumn { get { return columnFromActivityID; } }
            /// <summary>Gets the column of the ID of the destination activity.</summary>
            public DataColumn ToActivityIDColumn { get { return columnToActivityID; } }

            /// <summary>Returns the type of the rows.</summary>
            protected override Type GetRowType() {
                return typeof(ConstraintsRow);
            }

            /// <summary>Creates a typed row.</summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new ConstraintsRow(builder);
            }
        }

        /// <summary>
        /// A row of the <see cref="ConstraintsDataTable"/>.
        /// </summary>
        public class ConstraintsRow : DataRow {
            private ConstraintsDataTable _table;

            internal ConstraintsRow(DataRowBuilder builder) : base(builder) {
                _table = (ConstraintsDataTable)Table;
            }

            /// <summary>Gets or sets the ID of the source activity.</summary>
            public string FromActivityID {
                get { return this[_table.columnFromActivityID] as string; }
                set { this[_table.columnFromActivityID] = Value(value); }
            }
            /// <summary>Gets or sets the ID of the destination activity.</summary>
            public string ToActivityID {
                get { return this[_table.columnToActivityID] as string; }
                set { this[_table.columnToActivityID] = Value(value); }
            }
            /// <summary>Gets or sets the name of the <see cref="ConstraintType"/> of the constraint.</summary>
            public string Type {
                get { return this[_table.columnType] as string; }
                set { this[_table.columnType] = Value(value); }
            }
            /// <summary>Gets or sets additional information on the constraint.</summary>
            public string Info {
                get { return this[_table.columnInfo] as string; }
                set { this[_table.columnInfo] = Value(value); }
            }
        }

        /// <summary>
        /// The table of reservations; its rows are <see cref="ReservationsRow"/> objects.
        /// </summary>
        public class ReservationsDataTable : DataTable {
            internal DataColumn columnActivityID, columnResourceID, columnUnits, columnInfo;

            /// <summary>Creates the table with its columns.</summary>
            public ReservationsDataTable() : base("Reservations") {
                columnActivityID = Columns.Add("ActivityID", typeof(string));
                columnResourceID = Columns.Add("ResourceID", typeof(string));
                columnUnits = Columns.Add("Units", typeof(float));
                columnInfo = Columns.Add("Info", typeof(string));
                columnUnits.DefaultValue = 1f;
            }

            /// <summary>Gets the column of the ID of the activity.</summary>
            public DataColumn ActivityIDColumn { get { return columnActivityID; } }
            /// <summary>Gets the column of the ID of the resource.</summary>
            public DataColumn ResourceIDColumn { get { return columnResourceID; } }

            /// <summary>Returns the type of the rows.</summary>
            protected override Type GetRowType() {
                return typeof(ReservationsRow);
            }

            /// <summary>Creates a typed row.</summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new ReservationsRow(builder);
            }
        }

        /// <summary>
        /// A row of the <see cref="ReservationsDataTable"/>.
        /// </summary>
        public class ReservationsRow : DataRow {
            private ReservationsDataTable _table;

            internal ReservationsRow(DataRowBuilder builder) : base(builder) {
                _table = (ReservationsDataTable)Table;
            }

            /// <summary>Gets or sets the ID of the activity.</summary>
            public string ActivityID {
                get { return this[_table.columnActivityID] as string; }
                set { this[_table.columnActivityID] = Value(value); }
            }
            /// <summary>Gets or sets the ID of the resource.</summary>
            public string ResourceID {
                get { return this[_table.columnResourceID] as string; }
                set { this[_table.columnResourceID] = Value(value); }
            }
            /// <summary>Gets or sets the units of the resource used by the reservation.</summary>
            public float Units {
                get { return (float)this[_table.columnUnits]; }
                set { this[_table.columnUnits] = value; }
            }
            /// <summary>Gets or sets additional information on the reservation.</summary>
            public string Info {
                get { return this[_table.columnInfo] as string; }
                set { this[_table.columnInfo] = Value(value); }
            }
        }

        // A null string is stored as DBNull
        private static object Value(string value) {
            return value != null ? (object)value : DBNull.Value;
        }
    }
}
