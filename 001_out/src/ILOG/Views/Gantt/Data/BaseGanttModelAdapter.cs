/*
 * Copies a Gantt data model into the tables of an ADO.NET DataSet, and pushes row edits from those
 * tables back into the model. Fill walks the model's activities, resources, constraints and
 * reservations in that order. It matches each object to an existing row by the IDs a subclass
 * reads from the row, reuses matched rows, deletes rows whose IDs resolve to nothing and adds rows
 * for the rest. Update reads each row's RowState in the same table order and creates, edits, moves
 * or removes model objects, then by default calls AcceptChanges. Subclasses supply the tables, the
 * ID columns and the copying in both directions through virtual hooks, and GanttModel must be set
 * before Fill or Update.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Security;
using ILOG.Views.Internal.Collections;

namespace ILOG.Views.Gantt.Data {

    [ToolboxItem( false )]
    [DefaultProperty( "GanttModel" )]
    [Obsolete("This class is obsolete. Please use the GenericGanttModelAdapter class instead.")]
    public abstract class BaseGanttModelAdapter : Component {
        /// <summary>
        /// The connected model. Set it through GanttModel so that its Disposed subscription stays
        /// paired with it.
        /// </summary>
        private IGanttModel _model;
        /// <summary>
        /// Built once in the constructor and returned by the GetComparerFor hooks, so Update's
        /// placement pass is ordered by the index each row requests.
        /// </summary>
        private ActivityIndexComparer _activityComparer;
        private ResourceIndexComparer _resourceComparer;
        /// <summary>
        /// Starts as true, so Update commits row changes unless a caller turns this off to store or
        /// inspect the changed rows first.
        /// </summary>
        private bool _acceptChangesDuringUpdate = true;

        protected BaseGanttModelAdapter() {
            // Each comparer keeps this adapter so it can call the adapter's overridable index
            // hooks during sorting.
            _activityComparer = new ActivityIndexComparer( this );
            _resourceComparer = new ResourceIndexComparer( this );
        }

        // Gantt model

        [DefaultValue( null )]
        [Description( "The Gantt data model connected to the adapter." )]
        public IGanttModel GanttModel {
            get { return _model; }
            set
            {
                // Unhooks the old model before replacing it, so disposing a former model cannot
                // clear a newer one. The as test skips models that are not components.
                if ( _model as IComponent != null ) {
                    ((IComponent) _model).Disposed -= new EventHandler( DetachModel );
                }
                _model = value;
                // Hooks the new model so that disposing it resets GanttModel to null.
                if ( _model as IComponent != null ) {
                    ((IComponent) _model).Disposed += new EventHandler( DetachModel );
                }
            }
        }

        /// <summary>
        /// Runs when the connected model is disposed. Going through the property also removes this
        /// handler.
        /// </summary>
        private void DetachModel( object sender, EventArgs e )
        {
            GanttModel = null;
        }

        // AcceptChanges

        [Category ( "Update" )]
        [DefaultValue ( true )]
        [Description ( "Whether or not Update will call DataSet.AcceptChanges." )]
        public bool AcceptChangesDuringUpdate
        {
            get { return _acceptChangesDuringUpdate; }
            set { _acceptChangesDuringUpdate = value; }
        }

        // Internal subroutines used for the control flow

        private IActivity FindActivity( string id )
        {
            // Null or empty IDs resolve to null without asking the model, so a row with a blank
            // key counts as having no object.
            if ( ( id == null ) || ( id.Length == 0 ) ) {
                return null;
            }
            return GanttModel.FindActivity( id );
        }

        private IResource FindResource( string id )
        {
            if ( ( id == null ) || ( id.Length == 0 ) ) {
                return null;
            }
            return GanttModel.FindResource( id );
        }

        /// <summary>
        /// These single-argument helpers read the row's Current version. Fill and Update's
        /// placement pass use them, while Deleted and Modified rows are looked up through the
        /// Original overloads.
        /// </summary>
        private IActivity FindActivity( DataRow row )
        {
            return FindActivity( row, DataRowVersion.Current );
        }

        private IResource FindResource( DataRow row )
        {
            return FindResource( row, DataRowVersion.Current );
        }

        private IConstraint FindConstraint( DataRow row )
        {
            return FindConstraint( row, DataRowVersion.Current );
        }

        private IReservation FindReservation( DataRow row )
        {
            return FindReservation( row, DataRowVersion.Current );
        }

        private IActivity FindToActivity( DataRow row )
        {
            return FindToActivity( row, DataRowVersion.Current );
        }

        private IActivity FindFromActivity( DataRow row )
        {
            return FindFromActivity( row, DataRowVersion.Current );
        }

        private IActivity FindReservationActivity( DataRow row )
        {
            return FindReservationActivity( row, DataRowVersion.Current );
        }

        private string GetParentActivityID( DataRow row )
        {
            return GetParentActivityID( row, DataRowVersion.Current );
        }

        private string GetParentResourceID( DataRow row )
        {
            return GetParentResourceID( row, DataRowVersion.Current );
        }

        private int GetActivityIndex( DataRow row )
        {
            return GetActivityIndex( row, DataRowVersion.Current );
        }

        private int GetResourceIndex( DataRow row )
        {
            return GetResourceIndex( row, DataRowVersion.Current );
        }

        /// <summary>
        /// Resolves the row's ID through GetActivityID. The base GetActivityID throws
        /// NotImplementedException, so a subclass that returns an activity table must override it.
        /// </summary>
        protected virtual IActivity FindActivity( DataRow row, DataRowVersion version )
        {
            string id = GetActivityID( row, version );
            return FindActivity( id );
        }

        protected virtual IResource FindResource( DataRow row, DataRowVersion version )
        {
            string id = GetResourceID( row, version );
            return FindResource( id );
        }

        /// <summary>
        /// A reservation row has no ID of its own. It is found by its activity ID, then as the
        /// first reservation of that activity whose resource ID equals the row's resource ID. An
        /// activity that does not resolve yields null.
        /// </summary>
        protected virtual IReservation FindReservation( DataRow row, DataRowVersion version )
        {
            string activityID = GetReservationActivityID( row, version );
            IActivity activity = FindActivity( activityID );
            if ( activity != null ) {
                string resourceID = GetReservationResourceID( row, version );
                foreach ( IReservation reservation in activity.Reservations ) {
                    if ( reservation.Resource.ID == resourceID ) {
                        return reservation;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Constraints use the same scheme: look up the from activity, then take the first of its
        /// FromConstraints whose ToActivity ID equals the row's to ID. For example, a row with from
        /// A and to B returns the first A-to-B constraint listed on A.
        /// </summary>
        protected virtual IConstraint FindConstraint( DataRow row, DataRowVersion version )
        {
            string fromID = GetConstraintFromActivityID( row, version );
            IActivity activity = FindActivity( fromID );
            if ( activity != null ) {
                string toID = GetConstraintToActivityID( row, version );
                foreach ( IConstraint constraint in activity.FromConstraints ) {
                    if ( constraint.ToActivity.ID == toID ) {
                        return constraint;
                    }
                }
            }
            return null;
        }

        protected virtual IActivity FindFromActivity( DataRow row, DataRowVersion version )
        {
            string id = GetConstraintFromActivityID( row, version );
            return FindActivity( id );
        }

        protected virtual IActivity FindToActivity( DataRow row, DataRowVersion version )
        {
            string id = GetConstraintToActivityID( row, version );
            return FindActivity( id );
        }

        protected virtual IActivity FindReservationActivity( DataRow row, DataRowVersion version )
        {
            string id = GetReservationActivityID( row, version );
            return FindActivity( id );
        }

        /// <summary>
        /// Compares the constraint's endpoints with the row's Current IDs. A false result makes
        /// UpdateConstraints rebuild the constraint instead of editing it in place.
        /// </summary>
        protected virtual bool HasSameFromAndToActivities( IConstraint constraint, DataRow row )
        {
            string fromID = GetConstraintFromActivityID( row, DataRowVersion.Current );
            string toID = GetConstraintToActivityID( row, DataRowVersion.Current );
            return ( constraint.FromActivity.ID == fromID ) && ( constraint.ToActivity.ID == toID );
        }

        /// <summary>
        /// Only the activity is compared. A changed resource can be written onto the existing
        /// reservation by UpdateReservation, but a changed activity makes UpdateReservations build
        /// a new reservation.
        /// </summary>
        protected virtual bool HasSameActivity( IReservation reservation, DataRow row )
        {
            string activityID = GetReservationActivityID( row, DataRowVersion.Current );
            return reservation.Activity.ID == activityID;
        }

        /// <summary>
        /// An override that returns null skips sorting, so rows are then placed in table order.
        /// </summary>
        protected virtual IComparer GetComparerForActivities()
        {
            return _activityComparer;
        }

        protected virtual IComparer GetComparerForResources()
        {
            return _resourceComparer;
        }

        // These methods have to be overridden in the derived class

        protected virtual string GetActivityID( DataRow row, DataRowVersion version )
        {
            // Each required hook throws by default, but only the hooks for tables the subclass
            // returns are reached. For example, an adapter that returns no constraint table never
            // calls the constraint ID or copy hooks.
            throw new NotImplementedException( "BaseGanttModelAdapter.GetActivityID method not implemented !" );
        }

        protected virtual string GetResourceID( DataRow row, DataRowVersion version )
        {
            throw new NotImplementedException( "BaseGanttModelAdapter.GetResourceID method not implemented !" );
        }

        protected virtual string GetReservationActivityID( DataRow row, DataRowVersion version )
        {
            throw new NotImplementedException( "BaseGanttModelAdapter.GetReservationActivityID method not implemented !" );
        }

        protected virtual string GetReservationResourceID( DataRow row, DataRowVersion version )
        {
            throw new NotImplementedException( "BaseGanttModelAdapter.GetReservationResourceID method not implemented !" );
        }

        protected virtual string GetConstraintFromActivityID( DataRow row, DataRowVersion version )
        {
            throw new NotImplementedException( "BaseGanttModelAdapter.GetConstraintFromActivityID method not implemented !" );
        }

        protected virtual string GetConstraintToActivityID( DataRow row, DataRowVersion version )
        {
            throw new NotImplementedException( "BaseGanttModelAdapter.GetConstraintToActivityID method not implemented !" );
        }

        /// <summary>
        /// The index passed is the activity's position among its siblings, counted from zero within
        /// each parent's child collection, not across the whole table.
        /// </summary>
        protected virtual void FillActivity( DataRow row, IActivity activity, int index )
        {
            throw new NotImplementedException( "BaseGanttModelAdapter.FillActivity method not implemented !" );
        }

        protected virtual void FillResource( DataRow row, IResource resource, int index )
        {
            throw new NotImplementedException( "BaseGanttModelAdapter.FillResource method not implemented !" );
        }

        protected virtual void FillConstraint( DataRow row, IConstraint constraint )
        {
            throw new NotImplementedException( "BaseGanttModelAdapter.FillConstraint method not implemented !" );
        }

        protected virtual void FillReservation( DataRow row, IReservation reservation )
        {
            throw new NotImplementedException( "BaseGanttModelAdapter.FillReservation method not implemented !" );
        }

        /// <summary>
        /// Copies the row's Current values onto the object. For Added rows the object comes from
        /// NewActivity, and for Modified rows from the lookup by the Original ID.
        /// </summary>
        protected virtual void UpdateActivity( IActivity activity, DataRow row )
        {
            throw new NotImplementedException( "BaseGanttModelAdapter.UpdateActivity method not implemented !" );
        }

        protected virtual void UpdateResource( IResource resource, DataRow row )
        {
            throw new NotImplementedException( "BaseGanttModelAdapter.UpdateResource method not implemented !" );
        }

        protected virtual void UpdateConstraint( IConstraint constraint, DataRow row )
        {
            throw new NotImplementedException( "BaseGanttModelAdapter.UpdateConstraint method not implemented !" );
        }

        protected virtual void UpdateReservation( IReservation reservation, DataRow row )
        {
            throw new NotImplementedException( "BaseGanttModelAdapter.UpdateReservation method not implemented !" );
        }

        // These four methods are optionally overridable

        protected virtual string GetParentActivityID( DataRow row, DataRowVersion version )
        {
            // Null or empty means top level, and Update then places the object in the model's root
            // collection.
            return null;
        }

        protected virtual string GetParentResourceID( DataRow row, DataRowVersion version )
        {
            return null;
        }

        /// <summary>
        /// Update clamps indices larger than the sibling count to that count. The comparers sort
        /// any negative index after all non-negative ones.
        /// </summary>
        protected virtual int GetActivityIndex( DataRow row, DataRowVersion version )
        {
            // This value means "append at the end"
            return -1;
        }

        protected virtual int GetResourceIndex( DataRow row, DataRowVersion version )
        {
            // This value means "append at the end"
            return -1;
        }

        // Table management optional overrides

        protected virtual DataTable GetTableForActivities( DataSet dataset )
        {
            // Returning null for a table skips that kind of object in Fill, in Update and in both
            // Check methods.
            return null;
        }

        protected virtual DataTable GetTableForResources( DataSet dataset )
        {
            return null;
        }

        protected virtual DataTable GetTableForConstraints( DataSet dataset )
        {
            return null;
        }

        protected virtual DataTable GetTableForReservations( DataSet dataset )
        {
            return null;
        }

        // Fill subroutines

        private void FillActivities( IActivityCollection activities, DataTable table,
                                     Hashtable htable )
        {
            // The sibling position restarts at zero in each recursive call, so children are
            // indexed within their parent.
            int index = 0;
            DataRow row;
            foreach ( IActivity activity in activities ) {
                // Reuses the row that the ID scan matched to this object. Removing the entry means
                // a matched row is handed out at most once.
                row = (DataRow) htable[ activity ];
                if ( row == null ) {
                    row = table.NewRow();
                } else {
                    htable.Remove( activity );
                }
                // The row is filled before it is added, so a new row enters the table with its
                // values already set. Rows still Detached afterwards are exactly those created by
                // NewRow just above.
                FillActivity( row, activity, index++ );
                if ( row.RowState == DataRowState.Detached ) {
                    table.Rows.Add( row );
                }
                // Children follow their parent directly, which gives a depth-first,
                // parent-before-child row order.
                if ( activity.ChildActivities.Count != 0 ) {
                    FillActivities( activity.ChildActivities, table, htable );
                }
            }
        }

        private void FillActivities( DataTable table )
        {
            // BeginLoadData suspends notifications, index maintenance and constraint checking
            // until EndLoadData, which runs only after the whole tree has been written.
            table.BeginLoadData();
            Hashtable htable = new Hashtable();
            ArrayList garbage = new ArrayList();
            IActivity activity;
            // Select with no arguments returns an array of the current rows, leaving out Deleted
            // ones. Each row is keyed by the model object its Current ID resolves to, and rows
            // that resolve to nothing are collected for deletion.
            foreach ( DataRow row in table.Select() ) {
                activity = FindActivity( row );
                if ( activity != null ) {
                    htable[ activity ] = row;
                } else {
                    garbage.Add( row );
                }
            }
            // Deletion waits until the scan is over. A row that is still Added vanishes from the
            // table, while any other row is marked Deleted.
            foreach ( DataRow row in garbage ) {
                row.Delete();
            }
            // Starts from the root collection; nested activities are reached by recursion.
            FillActivities( _model.Activities, table, htable );
            table.EndLoadData();
        }

        /// <summary>
        /// Mirrors the activity walk for the resource tree, indexing each resource among its
        /// siblings.
        /// </summary>
        private void FillResources( IResourceCollection resources, DataTable table,
                                    Hashtable htable )
        {
            int index = 0;
            DataRow row;
            foreach ( IResource resource in resources ) {
                row = (DataRow) htable[ resource ];
                if ( row == null ) {
                    row = table.NewRow();
                } else {
                    htable.Remove( resource );
                }
                FillResource( row, resource, index++ );
                if ( row.RowState == DataRowState.Detached ) {
                    table.Rows.Add( row );
                }
                if ( resource.ChildResources.Count != 0 ) {
                    FillResources( resource.ChildResources, table, htable );
                }
            }
        }

        /// <summary>
        /// Same match, delete and refill sequence as for activities, keyed by resource IDs.
        /// </summary>
        private void FillResources( DataTable table )
        {
            table.BeginLoadData();
            Hashtable htable = new Hashtable();
            ArrayList garbage = new ArrayList();
            IResource resource;
            foreach ( DataRow row in table.Select() ) {
                resource = FindResource( row );
                if ( resource != null ) {
                    htable[ resource ] = row;
                } else {
                    garbage.Add( row );
                }
            }
            foreach ( DataRow row in garbage ) {
                row.Delete();
            }
            FillResources( _model.Resources, table, htable );
            table.EndLoadData();
        }

        /// <summary>
        /// Constraints and reservations are flat collections, so this walk has no recursion and no
        /// index argument.
        /// </summary>
        private void FillConstraints( IConstraintCollection constraints, DataTable table,
                                      Hashtable htable )
        {
            DataRow row;
            foreach ( IConstraint constraint in constraints ) {
                row = (DataRow) htable[ constraint ];
                if ( row == null ) {
                    row = table.NewRow();
                } else {
                    htable.Remove( constraint );
                }
                FillConstraint( row, constraint );
                if ( row.RowState == DataRowState.Detached ) {
                    table.Rows.Add( row );
                }
            }
        }

        /// <summary>
        /// Rows are matched by their from and to IDs through FindConstraint. If two rows name the
        /// same pair, both map to one constraint and only the later one stays in the hashtable.
        /// </summary>
        private void FillConstraints( DataTable table )
        {
            table.BeginLoadData();
            Hashtable htable = new Hashtable();
            ArrayList garbage = new ArrayList();
            IConstraint constraint;
            foreach ( DataRow row in table.Select() ) {
                constraint = FindConstraint( row );
                if ( constraint != null ) {
                    htable[ constraint ] = row;
                } else {
                    garbage.Add( row );
                }
            }
            foreach ( DataRow row in garbage ) {
                row.Delete();
            }
            FillConstraints( _model.Constraints, table, htable );
            table.EndLoadData();
        }

        private void FillReservations( IReservationCollection reservations, DataTable table,
                                       Hashtable htable )
        {
            DataRow row;
            foreach ( IReservation reservation in reservations ) {
                row = (DataRow) htable[ reservation ];
                if ( row == null ) {
                    row = table.NewRow();
                } else {
                    htable.Remove( reservation );
                }
                FillReservation( row, reservation );
                if ( row.RowState == DataRowState.Detached ) {
                    table.Rows.Add( row );
                }
            }
        }

        /// <summary>
        /// Rows are matched by activity and resource ID through FindReservation before the refill
        /// from the model's reservation list.
        /// </summary>
        private void FillReservations( DataTable table )
        {
            table.BeginLoadData();
            Hashtable htable = new Hashtable();
            ArrayList garbage = new ArrayList();
            IReservation reservation;
            foreach ( DataRow row in table.Select() ) {
                reservation = FindReservation( row );
                if ( reservation != null ) {
                    htable[ reservation ] = row;
                } else {
                    garbage.Add( row );
                }
            }
            foreach ( DataRow row in garbage ) {
                row.Delete();
            }
            FillReservations( _model.Reservations, table, htable );
            table.EndLoadData();
        }

        // Fill implementation

        public void Fill( DataSet dataset )
        {
            // A missing model is reported as a NullReferenceException before any table is touched.
            if ( _model == null ) {
                throw new NullReferenceException( "GanttModelAdapter.Fill: GanttModel cannot be null !" );
            }

            // Each kind of object is handled only if the subclass returns a table for it.
            DataTable table = GetTableForActivities( dataset );
            if ( table != null ) {
                FillActivities( table );
            }

            table = GetTableForResources( dataset );
            if ( table != null ) {
                FillResources( table );
            }

            table = GetTableForConstraints( dataset );
            if ( table != null ) {
                FillConstraints( table );
            }

            table = GetTableForReservations( dataset );
            if ( table != null ) {
                FillReservations( table );
            }
        }

        // Update subroutines

        private void UpdateActivities( DataTable table )
        {
            // remove collects the objects of Deleted rows. list pairs each Added or Modified row
            // with its object for the placement pass. ht maps the IDs of newly created activities,
            // so new rows can name each other as parents.
            HashSet remove = new HashSet();
            ArrayList list = new ArrayList();
            Hashtable ht = new Hashtable();

            // Rows are visited in table order. Rows in any state other than Added, Deleted or
            // Modified are skipped.
            foreach ( DataRow row in table.Rows ) {
                switch ( row.RowState ) {
                case DataRowState.Added:
                    {
                        // The new activity takes its fields, including its ID, from the row before
                        // the ID is recorded in ht. A blank ID is not recorded.
                        IActivity activity = _model.NewActivity();
                        UpdateActivity( activity, row );
                        list.Add( new DictionaryEntry( row, activity ) );
                        if ( ( activity.ID != null ) && ( activity.ID.Length != 0 ) ) {
                            ht[ activity.ID ] = activity;
                        }
                    }
                    break;

                case DataRowState.Deleted:
                    {
                        // A Deleted row has no Current version, so its Original ID is used to find
                        // the object.
                        IActivity activity = FindActivity( row, DataRowVersion.Original );
                        if ( activity != null ) {
                            remove.Add( activity );
                        }
                    }
                    break;

                case DataRowState.Modified:
                    {
                        // The Original ID is used so that a row whose ID column was edited still
                        // finds its object. UpdateActivity then writes the new values onto it.
                        IActivity activity = FindActivity( row, DataRowVersion.Original );
                        if ( activity != null ) {
                            UpdateActivity( activity, row );
                            list.Add( new DictionaryEntry( row, activity ) );
                        }
                    }
                    break;

                }
            }
            // All deletions run in one call, after the scan and before any insertion or move.
            IActivity[] activities = new IActivity[ remove.Count ];
            remove.CopyTo( activities, 0 );
            GanttModelUtil.RemoveActivities( activities, false, false );

            // Sorting by requested index places lower indices first, and -1 goes last. For
            // example, rows asking for 2, -1 and 0 are placed in the order 0, 2, -1.
            IComparer comparer = GetComparerForActivities();
            if ( comparer != null ) {
                list.Sort( comparer );
            }
            foreach ( DictionaryEntry entry in list ) {
                DataRow row = (DataRow) entry.Key;
                IActivity activity = (IActivity) entry.Value;
                IActivity parent = null;
                // The parent ID is read from the Current version, so editing it on a Modified row
                // moves the activity under another parent.
                string parentID = GetParentActivityID( row );
                if ( ( parentID != null ) && ( parentID.Length != 0 ) ) {
                    parent = _model.FindActivity( parentID );
                    // A new row may name as parent an activity created from another Added row in
                    // this pass. The ht lookup covers that case when the model lookup finds
                    // nothing; Modified rows do not use it.
                    if ( ( parent == null ) && ( row.RowState == DataRowState.Added ) ) {
                        parent = (IActivity) ht[ parentID ];
                    }
                }
                IActivityCollection children = ( parent != null )
                                             ? parent.ChildActivities
                                             : _model.Activities;
                // -1 appends, and any other index is capped at the sibling count. With 3 children,
                // -1 and 7 both give 3, while 1 stays 1.
                int index = GetActivityIndex( row );
                index = ( index == -1 ) ? children.Count
                                        : Math.Min( index, children.Count );
                // New activities are inserted into the chosen collection. Existing ones are moved
                // through the model, which receives the parent, or null for the root.
                if ( row.RowState == DataRowState.Added ) {
                    children.Insert( index, activity );
                } else {
                    _model.MoveActivity( activity, parent, index );
                }
            }
        }

        /// <summary>
        /// Same three phases as UpdateActivities, applied to the resource tree: scan the row
        /// states, remove deleted resources in one call, then sort and place the added or edited
        /// resources.
        /// </summary>
        private void UpdateResources( DataTable table )
        {
            HashSet remove = new HashSet();
            ArrayList list = new ArrayList();
            Hashtable ht = new Hashtable();

            foreach ( DataRow row in table.Rows ) {
                switch ( row.RowState ) {
                case DataRowState.Added:
                    {
                        IResource resource = _model.NewResource();
                        UpdateResource( resource, row );
                        list.Add( new DictionaryEntry( row, resource ) );
                        if ( ( resource.ID != null ) && ( resource.ID.Length != 0 ) ) {
                            ht[ resource.ID ] = resource;
                        }
                    }
                    break;

                case DataRowState.Deleted:
                    {
                        IResource resource = FindResource( row, DataRowVersion.Original );
                        if ( resource != null ) {
                            remove.Add( resource );
                        }
                    }
                    break;

                case DataRowState.Modified:
                    {
                        IResource resource = FindResource( row, DataRowVersion.Original );
                        if ( resource != null ) {
                            UpdateResource( resource, row );
                            list.Add( new DictionaryEntry( row, resource ) );
                        }
                    }
                    break;

                }
            }
            IResource[] resources = new IResource[ remove.Count ];
            remove.CopyTo( resources, 0 );
            GanttModelUtil.RemoveResources( resources, false, false );

            IComparer comparer = GetComparerForResources();
            if ( comparer != null ) {
                list.Sort( comparer );
            }
            foreach ( DictionaryEntry entry in list ) {
                DataRow row = (DataRow) entry.Key;
                IResource resource = (IResource) entry.Value;
                IResource parent = null;
                string parentID = GetParentResourceID( row );
                if ( ( parentID != null ) && ( parentID.Length != 0 ) ) {
                    parent = _model.FindResource( parentID );
                    // As for activities, only Added rows fall back to resources created in this
                    // pass.
                    if ( ( parent == null ) && ( row.RowState == DataRowState.Added ) ) {
                        parent = (IResource) ht[ parentID ];
                    }
                }
                IResourceCollection children = ( parent != null )
                                             ? parent.ChildResources
                                             : _model.Resources;
                // Capped like activity indices, so -1 or an index past the end appends.
                int index = GetResourceIndex( row );
                index = ( index == -1 ) ? children.Count
                                        : Math.Min( index, children.Count );
                if ( row.RowState == DataRowState.Added ) {
                    children.Insert( index, resource );
                } else {
                    _model.MoveResource( resource, parent, index );
                }
            }
        }

        /// <summary>
        /// Update calls this after activities and resources, so constraint rows can refer to
        /// activities added in the same call.
        /// </summary>
        private void UpdateConstraints( DataTable table )
        {
            foreach ( DataRow row in table.Rows ) {
                switch ( row.RowState ) {
                case DataRowState.Added:
                    {
                        // A constraint is created only when both endpoint IDs resolve. Otherwise
                        // the row adds nothing to the model.
                        IActivity fromActivity = FindFromActivity( row );
                        IActivity toActivity = FindToActivity( row );
                        if ( ( fromActivity != null ) && ( toActivity != null ) ) {
                            // EndToStart is only the starting type; UpdateConstraint may overwrite
                            // it from the row before the constraint is added.
                            IConstraint constraint = _model.NewConstraint(
                                fromActivity, toActivity,
                                ConstraintType.EndToStart );
                            UpdateConstraint( constraint, row );
                            _model.Constraints.Add( constraint );
                        }
                    }
                    break;

                case DataRowState.Deleted:
                    {
                        // Deleted rows find their constraint through the Original endpoint IDs.
                        IConstraint constraint = FindConstraint( row, DataRowVersion.Original );
                        if ( constraint != null ) {
                            _model.Constraints.Remove( constraint );
                        }
                    }
                    break;

                case DataRowState.Modified:
                    {
                        IConstraint constraint = FindConstraint( row, DataRowVersion.Original );
                        if ( constraint != null ) {
                            // Endpoints are given only when a constraint is created, so an
                            // endpoint change removes the old constraint and builds a new one. If
                            // the new endpoints do not both resolve, nothing replaces the removed
                            // constraint.
                            if ( !HasSameFromAndToActivities( constraint, row ) ) {
                                _model.Constraints.Remove( constraint );
                                IActivity fromActivity = FindFromActivity( row );
                                IActivity toActivity = FindToActivity( row );
                                if ( ( fromActivity != null ) && ( toActivity != null ) ) {
                                    constraint = _model.NewConstraint(
                                        fromActivity, toActivity,
                                        ConstraintType.EndToStart );
                                    UpdateConstraint( constraint, row );
                                    _model.Constraints.Add( constraint );
                                }
                            } else {
                                UpdateConstraint( constraint, row );
                            }
                        }
                    }
                    break;

                }
            }
        }

        private void UpdateReservations( DataTable table )
        {
            // A dummy resource that flags reservations left without a resource
            IResource dummyResource = _model.NewResource();

            // The same dummy resource serves every row in this call.
            foreach ( DataRow row in table.Rows ) {
                switch ( row.RowState ) {
                case DataRowState.Added:
                    {
                        IActivity activity = FindReservationActivity( row );
                        if ( activity != null ) {
                            // The reservation starts on the dummy resource. It enters the model
                            // only if UpdateReservation replaced the dummy with another resource.
                            IReservation reservation = _model.NewReservation(
                                activity, dummyResource );
                            UpdateReservation( reservation, row );
                            if ( reservation.Resource != dummyResource ) {
                                _model.Reservations.Add( reservation );
                            }
                        }
                    }
                    break;

                case DataRowState.Deleted:
                    {
                        // Deleted rows are matched by their Original activity and resource IDs.
                        IReservation reservation = FindReservation( row, DataRowVersion.Original );
                        if ( reservation != null ) {
                            _model.Reservations.Remove( reservation );
                        }
                    }
                    break;

                case DataRowState.Modified:
                    {
                        IReservation reservation = FindReservation( row, DataRowVersion.Original );
                        if ( reservation != null ) {
                            // A changed activity needs a new reservation. The old one is removed
                            // first and is not restored if the new activity does not resolve or no
                            // resource is assigned.
                            if ( !HasSameActivity( reservation, row ) ) {
                                _model.Reservations.Remove( reservation );
                                IActivity activity = FindReservationActivity( row );
                                if ( activity != null ) {
                                    reservation = _model.NewReservation(
                                        activity, dummyResource );
                                    UpdateReservation( reservation, row );
                                    if ( reservation.Resource != dummyResource ) {
                                        _model.Reservations.Add( reservation );
                                    }
                                }
                            } else {
                                // When the activity is the same, the existing reservation is
                                // updated in place, which also covers a change of resource.
                                UpdateReservation( reservation, row );
                            }
                        }
                    }
                    break;

                }
            }
        }

        // Update implementation

        public void Update( DataSet dataset )
        {
            if ( _model == null ) {
                throw new NullReferenceException( "GanttModelAdapter.Update : GanttModel cannot be null !" );
            }

            // Constraints and reservations come after activities, because their rows look up
            // activities that this same call may have added.
            DataTable table = GetTableForActivities( dataset );
            if ( table != null ) {
                UpdateActivities( table );
            }

            table = GetTableForResources( dataset );
            if ( table != null ) {
                UpdateResources( table );
            }

            table = GetTableForConstraints( dataset );
            if ( table != null ) {
                UpdateConstraints( table );
            }

            table = GetTableForReservations( dataset );
            if ( table != null ) {
                UpdateReservations( table );
            }

            // AcceptChanges marks every remaining row Unchanged and drops Deleted rows, so a
            // second Update with no new edits changes nothing in the model.
            if ( AcceptChangesDuringUpdate ) {
                dataset.AcceptChanges();
            }
        }

        /**
         * <summary>Check whether the given DataSet contains rows that have not changed
         *  and delete them.</summary>
         * <remarks>This method allows for clean insertion algorithms using the following
         * scheme:<code>Fill(dataset);
         * ...insert new rows...
         * CheckUnchangedRows(dataset);
         * Update(dataset);</code>Note that <code>CheckUnchangedRows</code> can be costly.</remarks>
         * <param name="dataset">The DataSet to check.</param>
         **/
        public void CheckUnchangedRows( DataSet dataset )
        {
            // Each table the subclass returns is checked; null tables are skipped.
            DataTable table = GetTableForActivities( dataset );
            if ( table != null ) {
                CheckUnchangedRows( table );
            }

            table = GetTableForResources( dataset );
            if ( table != null ) {
                CheckUnchangedRows( table );
            }

            table = GetTableForConstraints( dataset );
            if ( table != null ) {
                CheckUnchangedRows( table );
            }

            table = GetTableForReservations( dataset );
            if ( table != null ) {
                CheckUnchangedRows( table );
            }
        }

        internal static void CheckUnchangedRows( DataTable table )
        {
            // Only rows whose state is Unchanged are selected. Deleting them makes the next Update
            // remove their objects, since Update finds the objects of Deleted rows by their
            // Original IDs.
            DataRow[] rowarray = table.Select( "", "", DataViewRowState.Unchanged );
            if ( ( rowarray == null ) || ( rowarray.Length == 0 ) ) {
                return;
            }
            foreach ( DataRow row in rowarray ) {
                row.Delete();
            }
        }

        /**
         * <summary>Check whether the given DataSet contains "impostor" rows that are
         * modified even though they have not actually changed, and set them as Unchanged.</summary>
         * <remarks>This method allows for storage driven update algorithms where the calls
         * to <code>AcceptChanges</code> are replaced by calls to <code>CheckModifiedRows</code> :
         * <code>
         * Update(dataset);<br/>
         * ...store or cache the modified rows...<br/>
         * CheckModifiedRows(dataset);
         * </code></remarks>
         * <param name="dataset">The DataSet to check.</param>
         **/
        public void CheckModifiedRows( DataSet dataset )
        {
            DataTable table = GetTableForActivities( dataset );
            if ( table != null ) {
                CheckModifiedRows( table );
            }

            table = GetTableForResources( dataset );
            if ( table != null ) {
                CheckModifiedRows( table );
            }

            table = GetTableForConstraints( dataset );
            if ( table != null ) {
                CheckModifiedRows( table );
            }

            table = GetTableForReservations( dataset );
            if ( table != null ) {
                CheckModifiedRows( table );
            }
        }

        internal static void CheckModifiedRows( DataTable table )
        {
            // Only rows in the Modified state are examined. For each one, every column's Original
            // value is compared with its Current value.
            DataRow[] rowarray = table.Select( "", "", DataViewRowState.ModifiedCurrent );
            if ( ( rowarray == null ) || ( rowarray.Length == 0 ) ) {
                return;
            }
            bool modified;
            object original;
            foreach ( DataRow row in rowarray ) {
                modified = false;
                foreach ( DataColumn column in row.Table.Columns ) {
                    original = row.HasVersion( DataRowVersion.Original )
                             ? row[ column, DataRowVersion.Original ]
                             : null;
                    // A single differing column keeps the row Modified. For example, a column set
                    // from Task to Task again leaves every column equal, so the row is accepted.
                    if ( ( ( original == null ) && ( row[column] != null ) ) ||
                         ( ( original != null ) && ( !original.Equals( row[column] ) ) ) ) {
                        modified = true;
                        break;
                    }
                }
                if ( !modified ) {
                    // AcceptChanges on this row alone makes its Current values the Original ones
                    // and its state Unchanged, and leaves the other rows as they are.
                    row.AcceptChanges();
                }
            }
        }

        #region Comparers

        /// <summary>
        /// Orders the row and object pairs built in Update by the index a subclass reports for each
        /// row.
        /// </summary>
        private abstract class IndexInParentComparer : IComparer {

            /// <summary>
            /// The outer adapter, whose index hooks supply the values being compared.
            /// </summary>
            protected BaseGanttModelAdapter _adapter;

            protected abstract int GetIndex( DataRow row );

            public IndexInParentComparer( BaseGanttModelAdapter adapter )
            {
                _adapter = adapter;
            }

            public int Compare( object o1, object o2 )
            {
                DataRow row1, row2;
                int i1, i2;

                // Entries are DictionaryEntry values with the DataRow as key, as added to the list
                // by UpdateActivities and UpdateResources.
                DictionaryEntry entry1 = (DictionaryEntry) o1;
                row1 = entry1.Key as DataRow;
                row2 = ((DictionaryEntry) o2).Key as DataRow;

                i1 = GetIndex( row1 );
                i2 = GetIndex( row2 );
                // Negative indices, including the -1 append marker, sort after every explicit
                // index.
                if ( i1 < 0 ) {
                    i1 = int.MaxValue;
                }
                if ( i2 < 0 ) {
                    i2 = int.MaxValue;
                }
                // CompareTo gives the order without subtracting, so comparing int.MaxValue with a
                // small index cannot overflow.
                return i1.CompareTo( i2 );
            }
        }

        private class ActivityIndexComparer : IndexInParentComparer {

            public ActivityIndexComparer( BaseGanttModelAdapter adapter )
                : base( adapter ) {}

            protected override int GetIndex( DataRow row )
            {
                // Uses the private overload, which reads the Current version, matching the index
                // used later during placement.
                return _adapter.GetActivityIndex( row );
            }
        }

        private class ResourceIndexComparer : IndexInParentComparer {

            public ResourceIndexComparer( BaseGanttModelAdapter adapter )
                : base( adapter ) {}

            protected override int GetIndex( DataRow row )
            {
                // Reads the Current version, matching UpdateResources' placement index.
                return _adapter.GetResourceIndex( row );
            }
        }

        #endregion

    }
}
