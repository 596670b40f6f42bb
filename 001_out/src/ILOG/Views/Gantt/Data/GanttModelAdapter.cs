/*
 * Maps the four typed tables of a GanttDataSet (activities, resources, constraints, reservations)
 * to Gantt model objects in both directions by overriding BaseGanttModelAdapter hooks. Table
 * getters pick the table for each object kind. ID and index getters read key columns at a given
 * DataRowVersion. Fill methods copy a model object into a row and then raise RowFilled, and Update
 * methods copy a row back into the model object and then raise RowUpdated, so handlers of either
 * event see the standard columns already written and can copy extra columns. Every override casts
 * the untyped DataSet, DataTable or DataRow to the matching GanttDataSet type, so a table or row
 * of another kind throws InvalidCastException.
 */
using System;
using System.ComponentModel;
using System.Data;

namespace ILOG.Views.Gantt.Data {

    /// <include file='doc.xml' path='doc/GanttModelAdapter_Class/*'/>
    [Obsolete("This class is obsolete. Please use the GenericGanttModelAdapter class instead.")]
    [ToolboxItem(false)]
    [Description("Enables to connect a GanttDataSet and a Gantt data model.")]
    // CATEGOTY{Data}
    public class GanttModelAdapter : BaseGanttModelAdapter {

        /// <include file='doc.xml' path='doc/UseDurationColumn/*'/>
        [Category("Update")]
        [DefaultValue(true)]
        [Description("Indicates which column of the GanttDataSet must be used to compute time interval.")]
        public bool UseDurationColumn {
            // Read only by UpdateActivity; FillActivity always writes both the Duration and
            // EndTime columns whatever this is set to.
            get { return _useDuration; }
            set { _useDuration = value; }
        }
        /// <summary>
        /// Defaults to true, matching the DefaultValue attribute, so the Duration column drives the
        /// interval unless this is turned off.
        /// </summary>
        private bool _useDuration = true;

        /// <include file='doc.xml' path='doc/RowFilled/*'/>
        [Category("Fill")]
        [Description("Occurs when a data row is being filled.")]
        public event GanttModelAdapterEventHandler RowFilled;

        /// <include file='doc.xml' path='doc/OnRowFilled/*'/>
        protected virtual void OnRowFilled(GanttModelAdapterEventArgs e) {
            // Raises the event only when at least one handler is attached.
            if (RowFilled!=null) {
                RowFilled(this, e);
            }
        }

        /// <include file='doc.xml' path='doc/RowUpdated/*'/>
        [Category("Update")]
        [Description("Occurs when the Gantt model has been updated using a table row.")]
        public event GanttModelAdapterEventHandler RowUpdated;

        /// <include file='doc.xml' path='doc/OnRowUpdated/*'/>
        protected virtual void OnRowUpdated(GanttModelAdapterEventArgs e) {
            // Raises the event only when at least one handler is attached.
            if (RowUpdated!=null) {
                RowUpdated(this, e);
            }
        }

        /// <include file='doc.xml' path='doc/GetActivityID/*'/>
        protected override string GetActivityID(DataRow row,
                                               DataRowVersion version) {
            // The version argument chooses which stored copy of the cell is read, such as the
            // current or the original value of an edited row.
            DataColumn c = ((GanttDataSet.ActivitiesDataTable)row.Table).IDColumn;
            return GetDataRowString(row, c, version);
        }

        /// <include file='doc.xml' path='doc/GetResourceID/*'/>
        protected override string GetResourceID(DataRow row,
                                               DataRowVersion version) {
            DataColumn c = ((GanttDataSet.ResourcesDataTable)row.Table).IDColumn;
            return GetDataRowString(row, c, version);
        }

        /// <include file='doc.xml' path='doc/GetReservationActivityID/*'/>
        protected override string GetReservationActivityID(DataRow row,
                                                          DataRowVersion version) {
            DataColumn c = ((GanttDataSet.ReservationsDataTable)row.Table).ActivityIDColumn;
            return GetDataRowString(row, c, version);
        }

        /// <include file='doc.xml' path='doc/GetReservationResourceID/*'/>
        protected override string GetReservationResourceID(DataRow row,
                                                          DataRowVersion version) {
            DataColumn c = ((GanttDataSet.ReservationsDataTable)row.Table).ResourceIDColumn;
            return GetDataRowString(row, c, version);
        }

        /// <include file='doc.xml' path='doc/GetConstraintFromActivityID/*'/>
        protected override string GetConstraintFromActivityID(DataRow row,
                                                             DataRowVersion version) {
            DataColumn c = ((GanttDataSet.ConstraintsDataTable)row.Table).FromActivityIDColumn;
            return GetDataRowString(row, c, version);
        }

        /// <include file='doc.xml' path='doc/GetConstraintToActivityID/*'/>
        protected override string GetConstraintToActivityID(DataRow row,
                                                           DataRowVersion version) {
            DataColumn c = ((GanttDataSet.ConstraintsDataTable)row.Table).ToActivityIDColumn;
            return GetDataRowString(row, c, version);
        }

        /// <include file='doc.xml' path='doc/GetParentActivityID/*'/>
        protected override string GetParentActivityID(DataRow row,
                                                     DataRowVersion version) {
            DataColumn c = ((GanttDataSet.ActivitiesDataTable)row.Table).ParentIDColumn;
            return GetDataRowString(row, c, version);
        }

        /// <include file='doc.xml' path='doc/GetParentResourceID/*'/>
        protected override string GetParentResourceID(DataRow row,
                                                     DataRowVersion version) {
            DataColumn c = ((GanttDataSet.ResourcesDataTable)row.Table).ParentIDColumn;
            return GetDataRowString(row, c, version);
        }

        /// <include file='doc.xml' path='doc/GetActivityIndex/*'/>
        protected override int GetActivityIndex(DataRow row,
                                               DataRowVersion version) {
            DataColumn c = ((GanttDataSet.ActivitiesDataTable)row.Table).IndexInParentColumn;
            // A null cell yields -1 instead of a position.
            if (row.IsNull(c, version)) {
                return -1;
            } else {
                // Unboxes directly, so the stored value must be an Int32 or the cast throws
                // InvalidCastException.
                return (int)row[c, version];
            }
        }

        /// <include file='doc.xml' path='doc/GetResourceIndex/*'/>
        protected override int GetResourceIndex(DataRow row,
                                               DataRowVersion version) {
            DataColumn c = ((GanttDataSet.ResourcesDataTable)row.Table).IndexInParentColumn;
            if (row.IsNull(c, version)) {
                return -1;
            } else {
                return (int)row[c, version];
            }
        }

        /// <summary>
        /// Shared by all the ID getters to turn a cell at the requested version into a string.
        /// </summary>
        private string GetDataRowString(DataRow row, DataColumn column,
                                        DataRowVersion version) {
            // Asking for a version the row does not have, such as Original on a newly added row,
            // makes the indexer throw VersionNotFoundException.
            object v = row[column, version];
            // A null database cell comes back as DBNull.Value rather than null, and its ToString
            // gives an empty string, so such a cell reaches callers as "".
            if (v==null) {
                return null;
            } else {
                return v.ToString();
            }

        }

        /// <include file='doc.xml' path='doc/GetTableForActivities/*'/>
        protected override DataTable GetTableForActivities(DataSet dataset) {
            // The dataset passed in must be a GanttDataSet, or the cast throws.
            return ((GanttDataSet)dataset).Activities;
        }

        /// <include file='doc.xml' path='doc/GetTableForResources/*'/>
        protected override DataTable GetTableForResources(DataSet dataset) {
            return ((GanttDataSet)dataset).Resources;
        }

        /// <include file='doc.xml' path='doc/GetTableForConstraints/*'/>
        protected override DataTable GetTableForConstraints(DataSet dataset) {
            return ((GanttDataSet)dataset).Constraints;
        }

        /// <include file='doc.xml' path='doc/GetTableForReservations/*'/>
        protected override DataTable GetTableForReservations(DataSet dataset) {
            return ((GanttDataSet)dataset).Reservations;
        }

        /// <include file='doc.xml' path='doc/FillActivity/*'/>
        protected override void FillActivity(DataRow row, IActivity activity, int index) {
            GanttDataSet.ActivitiesRow r = (GanttDataSet.ActivitiesRow)row;
            // Writes every activity column and only then raises RowFilled.
            r.ID = activity.ID;
            r.Name = activity.Name;
            r.StartTime = activity.StartTime;
            // Duration is stored as a tick count (100 ns units): a one-hour activity is stored as
            // 36,000,000,000.
            r.Duration = activity.Duration.Ticks;
            r.EndTime = activity.EndTime;
            r.Info = activity.Info;
            r.Milestone = activity.Milestone;
            r.WorkComplete = activity.WorkComplete;
            r.IndexInParent = index;
            // A top-level activity gets an empty ParentID rather than a null cell.
            r.ParentID = (activity.Parent!=null) ? activity.Parent.ID : "";
            // Only BaseActivity exposes AllowSummary; for any other IActivity implementation that
            // column is left as it was.
            if (activity is BaseActivity) {
                r.AllowSummary = ((BaseActivity)activity).AllowSummary;
            }
            GanttModelAdapterEventArgs e =
                new GanttModelAdapterEventArgs(row, activity);
            OnRowFilled(e);
        }

        /// <include file='doc.xml' path='doc/FillResource/*'/>
        protected override void FillResource(DataRow row, IResource resource,
                                               int index) {
            GanttDataSet.ResourcesRow r = (GanttDataSet.ResourcesRow)row;
            r.ID = resource.ID;
            r.Name = resource.Name;
            r.Info = resource.Info;
            r.MaxUnits = resource.MaxUnits;
            r.IndexInParent = index;
            // A top-level resource gets an empty ParentID rather than a null cell.
            r.ParentID = (resource.Parent!=null) ? resource.Parent.ID : "";
            GanttModelAdapterEventArgs e =
                new GanttModelAdapterEventArgs(row, resource);
            OnRowFilled(e);
        }

        /// <include file='doc.xml' path='doc/FillConstraint/*'/>
        protected override void FillConstraint(DataRow row, IConstraint constraint) {
            GanttDataSet.ConstraintsRow r = (GanttDataSet.ConstraintsRow)row;
            // The constraint row stores only the endpoint IDs, so both FromActivity and ToActivity
            // must be set when this runs.
            r.FromActivityID = constraint.FromActivity.ID;
            r.ToActivityID = constraint.ToActivity.ID;
            // The constraint type is stored by enum name; UpdateConstraint parses that name back.
            r.Type = constraint.Type.ToString();
            r.Info = constraint.Info;
            GanttModelAdapterEventArgs e =
                new GanttModelAdapterEventArgs(row, constraint);
            OnRowFilled(e);
        }

        /// <include file='doc.xml' path='doc/FillReservation/*'/>
        protected override void FillReservation(DataRow row,
                                             IReservation reservation) {
            GanttDataSet.ReservationsRow r = (GanttDataSet.ReservationsRow)row;
            // Links are stored by ID only, so Activity and Resource must both be set.
            r.ActivityID = reservation.Activity.ID;
            r.ResourceID = reservation.Resource.ID;
            r.Units = reservation.Units;
            r.Info = reservation.Info;
            GanttModelAdapterEventArgs e =
                new GanttModelAdapterEventArgs(row, reservation);
            OnRowFilled(e);
        }

        /// <include file='doc.xml' path='doc/UpdateActivity/*'/>
        protected override void UpdateActivity(IActivity activity, DataRow row) {
            GanttDataSet.ActivitiesRow r = (GanttDataSet.ActivitiesRow)row;
            // Copies ID, name, time interval and flags; ParentID and IndexInParent are not applied
            // here.
            activity.ID = r.ID;
            activity.Name = r.Name;

            // With the duration column in use, StartTime 09:00 and Duration 36,000,000,000 ticks
            // give the interval 09:00 to 10:00 and EndTime is ignored; otherwise Duration is
            // ignored and the interval runs from StartTime to EndTime.
            if (UseDurationColumn) {
                activity.TimeInterval = new DateTimeInterval(r.StartTime, new System.TimeSpan(r.Duration));
            } else {
                activity.TimeInterval = new DateTimeInterval(r.StartTime, r.EndTime);
            }
            activity.Info = r.Info;
            activity.Milestone = r.Milestone;
            activity.WorkComplete = r.WorkComplete;
            if (activity is BaseActivity) {
                ((BaseActivity)activity).AllowSummary = r.AllowSummary;
            }
            // Raised after the activity has taken every value, so handlers see the updated object.
            GanttModelAdapterEventArgs e =
                new GanttModelAdapterEventArgs(row, activity);
            OnRowUpdated(e);
        }

        /// <include file='doc.xml' path='doc/UpdateResource/*'/>
        protected override void UpdateResource(IResource resource, DataRow row) {
            GanttDataSet.ResourcesRow r = (GanttDataSet.ResourcesRow)row;
            // Copies ID, name, info and capacity; ParentID and IndexInParent are not applied here.
            resource.ID = r.ID;
            resource.Name = r.Name;
            resource.Info = r.Info;
            resource.MaxUnits = r.MaxUnits;
            GanttModelAdapterEventArgs e =
                new GanttModelAdapterEventArgs(row, resource);
            OnRowUpdated(e);
        }

        /// <include file='doc.xml' path='doc/UpdateConstraint/*'/>
        protected override void UpdateConstraint(IConstraint constraint,
                                              DataRow row) {
            // Only Type and Info are applied; the endpoint activity IDs in the row are not read
            // here.
            GanttDataSet.ConstraintsRow r = (GanttDataSet.ConstraintsRow)row;
            // Enum.Parse is case-sensitive here, and a name that is not a ConstraintType member
            // throws ArgumentException.
            constraint.Type =
                (ConstraintType)System.Enum.Parse(typeof(ConstraintType),
                                           r.Type);
            constraint.Info = r.Info;
            GanttModelAdapterEventArgs e =
                new GanttModelAdapterEventArgs(row, constraint);
            OnRowUpdated(e);
        }

        /// <include file='doc.xml' path='doc/UpdateReservation/*'/>
        protected override void UpdateReservation(IReservation reservation,
                                              DataRow row) {
            GanttDataSet.ReservationsRow r = (GanttDataSet.ReservationsRow)row;
            // The resource is looked up by ID in the model, so that resource should already be
            // present; the reservation's activity is not changed.
            reservation.Resource = GanttModel.FindResource(r.ResourceID);
            reservation.Units = r.Units;
            reservation.Info = r.Info;
            GanttModelAdapterEventArgs e =
                new GanttModelAdapterEventArgs(row, reservation);
            OnRowUpdated(e);
        }
        
        /// <include file='doc.xml' path='doc/ValidateGanttDataSet/*'/>
        public static void CheckUnchangedRows(GanttDataSet dataset) {
            // Checks the four tables through the per-table overload, in the order activities,
            // resources, constraints, reservations.
            CheckUnchangedRows(dataset.Activities);
            CheckUnchangedRows(dataset.Resources);
            CheckUnchangedRows(dataset.Constraints);
            CheckUnchangedRows(dataset.Reservations);
        }

        /// <include file='doc.xml' path='doc/ValidateGanttDataSet/*'/>
        public static void CheckModifiedRows(GanttDataSet dataset) {
            // Checks the four tables through the per-table overload, in the same order as
            // CheckUnchangedRows.
            CheckModifiedRows(dataset.Activities);
            CheckModifiedRows(dataset.Resources);
            CheckModifiedRows(dataset.Constraints);
            CheckModifiedRows(dataset.Reservations);
        }

    }

}
