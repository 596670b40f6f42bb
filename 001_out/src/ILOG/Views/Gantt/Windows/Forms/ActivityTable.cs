/*
 * ActivityTable shows the activities of an IGanttModel as rows of a hierarchical table, with the
 * nested ActivityTreeModel as the tree source. In that tree model the null node stands for the
 * model's top-level Activities collection, and each activity's children are its ChildActivities.
 * The tree model listens to the Gantt model's activity, reservation and constraint events and
 * re-raises them as TreeModelChanged notifications for the table. The table builds this adapter in
 * CreateTreeModel and detaches the old one in OnGanttModelChanging. Moves, inserts, removal and
 * clipboard work go through the Gantt model, with a separate path when the view's NeedsMapping is
 * true.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    using ILOG.Views.Gantt.Data;
    using ILOG.Views.Internal;
    using ILOG.Views.Internal.Collections;
    using ILOG.Views.Windows.Forms;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Collections.Generic;

    [LicenseProvider(typeof(ILOG.Views.Internal.ILOGGanttLicenseProvider))]
    [Description("Displays a hierarchical table of activities.")]
    public class ActivityTable : GanttTable, IActivityRowController, IGanttRowController, IRowController
    {
        /// <summary>
        /// These three flags are true when at least one column is mapped to Reservations,
        /// FromConstraints or ToConstraints. UpdateColumnFlags is the only code here that sets
        /// them.
        /// </summary>
        private bool _hasReservationsColumn;
        private bool _hasFromConstraintsColumn;
        private bool _hasToConstraintsColumn;

        public ActivityTable() : this(null)
        {
        }

        public ActivityTable(IGanttModel model) : this(model, true)
        {
        }

        /// <summary>
        /// The handler is attached before the first UpdateColumnFlags call. The call covers the
        /// columns present once the base constructor has run, and the handler keeps the flags
        /// current for later additions and removals.
        /// </summary>
        internal ActivityTable(IGanttModel model, bool checkLicense) : base(model, checkLicense)
        {
            this.Columns.CollectionChanged += new TableColumnsChangeEventHandler(this.ColumnCollectionChanged);
            this.UpdateColumnFlags();
        }

        /// <summary>
        /// The old ActivityTreeModel is still reachable through TreeModel at this point.
        /// Disconnecting it unhooks its handlers from the old Gantt model, so that model no longer
        /// raises TreeModelChanged through the old adapter.
        /// </summary>
        protected override void OnGanttModelChanging(EventArgs e)
        {
            if (this.TreeModel is ActivityTreeModel)
            {
                (this.TreeModel as ActivityTreeModel).Disconnect();
            }
            base.OnGanttModelChanging(e);
        }

        /// <summary>
        /// Each call returns a fresh adapter already subscribed to the events of the given model.
        /// </summary>
        protected override ITreeModel CreateTreeModel(IGanttModel ganttModel)
        {
            return new ActivityTreeModel(ganttModel);
        }

        /// <summary>
        /// The default layout has six columns in this order: info, name tree column, duration,
        /// start, end, and resources (mapped to "Reservations"). All widths come from the resource
        /// manager. The name column wraps text and shows tooltips, and the three time columns are
        /// far-aligned.
        /// </summary>
        protected override TableColumn[] CreateDefaultColumns()
        {
            TableColumn infoColumn = new InfoColumn();
            TreeColumn nameColumn = new TreeColumn(GanttResourceManager.GetString(GanttResourceManager.ActivityNameColumnHeader), "Name");
            TableColumn durationColumn = new TableColumn(GanttResourceManager.GetString(GanttResourceManager.DurationColumnHeader), "Duration");
            TableColumn startTimeColumn = new TableColumn(GanttResourceManager.GetString(GanttResourceManager.StartTimeColumnHeader), "StartTime");
            TableColumn endTimeColumn = new TableColumn(GanttResourceManager.GetString(GanttResourceManager.EndTimeColumnHeader), "EndTime");
            TableColumn reservationsColumn = new TableColumn(GanttResourceManager.GetString(GanttResourceManager.ResourcesColumnHeader), "Reservations");
            nameColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.ActivityNameColumnSize);
            nameColumn.WordWrapping = true;
            nameColumn.ShowToolTip = true;
            durationColumn.HorizontalTextAlignment = StringAlignment.Far;
            durationColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.DurationColumnSize);
            startTimeColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.StartTimeColumnSize);
            startTimeColumn.HorizontalTextAlignment = StringAlignment.Far;
            endTimeColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.EndTimeColumnSize);
            endTimeColumn.HorizontalTextAlignment = StringAlignment.Far;
            reservationsColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.ResourcesColumnSize);
            return new TableColumn[] { infoColumn, nameColumn, durationColumn, startTimeColumn, endTimeColumn, reservationsColumn };
        }

        /// <summary>
        /// Without mapping, a single model move to the requested index is enough. With mapping and
        /// a row group set, only reordering under the same parent is allowed; any parent change
        /// throws. In that mapped case the activity is first moved in the model to index 0 of the
        /// new parent, and its view position is then set separately.
        /// </summary>
        protected override void MoveNode(object node, object newParent, int index)
        {
            if (this.TreeModelView.NeedsMapping)
            {
                if (this.TreeModelView.RowGroup != null)
                {
                    object parent = this.TreeModelView.GetParent(node);
                    if (parent != newParent)
                    {
                        throw new InvalidOperationException("Cannot change hierarchy of nodes when a row group is used !");
                    }
                }
                if (node is IActivity)
                {
                    if ((newParent == null) || (newParent is IActivity))
                    {
                        this.GanttModel.MoveActivity(node as IActivity, newParent as IActivity, 0);
                    }
                }
                // The count is taken after the model move, so it includes the moved node. For
                // example, a parent with 2 children that receives the node has 3, and a requested
                // index of 10 is clamped to 2, the last position.
                int childCount = this.TreeModelView.GetChildCount(newParent);
                this.TreeModelView.MoveNode(node, Math.Min(childCount - 1, index));
            }
            else
            {
                this.GanttModel.MoveActivity(node as IActivity, newParent as IActivity, index);
            }
        }

        protected override void NodesChanged(TreeModelChangeEventArgs e)
        {
            base.NodesChanged(e);
        }

        public IActivity GetActivityAt(int rowIndex)
        {
            // The value is read with "as", so a row whose value is not an IActivity yields null
            // instead of throwing.
            return (this.GetValueAt(rowIndex) as IActivity);
        }

        public IActivity[] GetSelectedActivities()
        {
            // Rows without an activity are skipped, so the result can be shorter than the
            // selection.
            int[] selection = this.GetSelection();
            List<IActivity> list = new List<IActivity>(selection.Length);
            for (int i = 0; i < selection.Length; i++)
            {
                IActivity activity = this.GetActivityAt(selection[i]);
                if (activity != null)
                {
                    list.Add(activity);
                }
            }
            return list.ToArray();
        }

        public IActivity GetCurrentActivity()
        {
            // An empty table has no valid CurrentRow, so this returns null instead of reading a
            // row.
            if (this.RowCount == 0)
            {
                return null;
            }
            return this.GetActivityAt(this.CurrentRow);
        }

        public override void RemoveSelectedRows()
        {
            // The last flag depends on NeedsMapping, the same condition CutToClipboard passes on.
            GanttModelUtil.RemoveActivities(
                this.GetSelectedActivities(),
                true,
                !(this.NeedsMapping));
        }

        public override void CutToClipboard()
        {
            GanttClipboard.CutToClipboard(this, !(this.NeedsMapping));
        }

        public override void CopyToClipboard()
        {
            GanttClipboard.CopyToClipboard(this);
        }

        public override void PasteFromClipboard()
        {
            GanttClipboard.PasteActivitiesFromClipboard(this);
        }

        /// <summary>
        /// The new activity is placed as the next sibling of the current row's value, or appended
        /// to the top level when the table is empty. ID and Name are only overwritten when given,
        /// so the model's defaults survive for null arguments. The return value is the new row
        /// index, or -1 when the activity has no row.
        /// </summary>
        public int NewActivity(string id, string name, DateTimeInterval interval)
        {
            IActivity item = base.GanttModel.NewActivity();
            if (id != null)
            {
                item.ID = id;
            }
            if (name != null)
            {
                item.Name = name;
            }
            item.TimeInterval = interval;
            if (this.RowCount == 0)
            {
                base.GanttModel.Activities.Add(item);
            }
            else
            {
                object current = this.GetValueAt(this.CurrentRow);
                object parent = base.GetParent(current);
                int indexOfChild = base.GetIndexOfChild(parent, current);
                // A null parent or a non-activity parent means the current value is at the top
                // level, so the model's root Activities collection is the target.
                IActivityCollection childActivities = (parent == null) || !(parent is IActivity) ?
                    base.GanttModel.Activities : (parent as IActivity).ChildActivities;
                // With mapping, the view position is set to follow the current node and the model
                // insert is at index 0. Without mapping, the model index alone decides. For
                // example, a current node at child index 1 puts the new activity at index 2.
                if (base.TreeModelView.NeedsMapping)
                {
                    base.TreeModelView.MoveNode(item, indexOfChild + 1);
                    childActivities.Insert(0, item);
                }
                else
                {
                    childActivities.Insert(indexOfChild + 1, item);
                }
            }
            int row = this.IndexOfRow(item);
            if (row != -1)
            {
                // The new row becomes current and the only selection.
                this.CurrentRow = row;
                this.SetSelectionInterval(row, row);
                // When no name was supplied, editing starts in the first column mapped to "Name",
                // if there is one, so the user can type it right away.
                if (name == null)
                {
                    TableColumn[] columnsByMappingName =
                        this.Columns.FindColumnsByMappingName("Name");
                    if (columnsByMappingName.Length != 0)
                    {
                        int index = this.Columns.IndexOf(columnsByMappingName[0]);
                        this.CurrentColumn = index;
                        this.EditCell(row, index);
                    }
                }
            }
            return row;
        }

        protected internal override void ColumnChanged(TableColumn column, bool size)
        {
            // Column property changes, not only collection changes, trigger a recount of the
            // mapped columns.
            base.ColumnChanged(column, size);
            this.UpdateColumnFlags();
        }

        private void UpdateColumnFlags()
        {
            TableColumn[] columnsByMappingName =
                Columns.FindColumnsByMappingName("FromConstraints");
            _hasFromConstraintsColumn = (columnsByMappingName.Length != 0);
            columnsByMappingName = Columns.FindColumnsByMappingName("ToConstraints");
            _hasToConstraintsColumn = (columnsByMappingName.Length != 0);
            columnsByMappingName = Columns.FindColumnsByMappingName("Reservations");
            _hasReservationsColumn = (columnsByMappingName.Length != 0);
        }

        private void ColumnCollectionChanged(object sender, TableColumnsChangeEventArgs e)
        {
            this.UpdateColumnFlags();
        }

        /// <summary>
        /// This adapter must not be queried after Disconnect. The root-level lookups and the change
        /// handlers dereference _ganttModel, which is then null.
        /// </summary>
        internal class ActivityTreeModel : ITreeModel
        {
            private IGanttModel _ganttModel;

            public event TreeModelChangeEventHandler TreeModelChanged;

            internal ActivityTreeModel(IGanttModel ganttModel)
            {
                this._ganttModel = ganttModel;
                this._ganttModel.ActivitiesChanged +=
                    new ActivitiesChangeEventHandler(this.ActivitiesChanged);
                this._ganttModel.ReservationsChanged +=
                    new ReservationsChangeEventHandler(this.ReservationsChanged);
                this._ganttModel.ConstraintsChanged +=
                    new ConstraintsChangeEventHandler(this.ConstraintsChanged);
            }

            /// <summary>
            /// Removal with new delegate instances works because delegates with the same target and
            /// method compare equal.
            /// </summary>
            internal void Disconnect()
            {
                this._ganttModel.ActivitiesChanged -=
                    new ActivitiesChangeEventHandler(this.ActivitiesChanged);
                this._ganttModel.ReservationsChanged -=
                    new ReservationsChangeEventHandler(this.ReservationsChanged);
                this._ganttModel.ConstraintsChanged -=
                    new ConstraintsChangeEventHandler(this.ConstraintsChanged);
                this._ganttModel = null;
            }

            public object GetChild(object node, int index)
            {
                // The cast throws for a non-null node that is not an IActivity, while null selects
                // the root collection.
                IActivity activity = (IActivity)node;
                IActivityCollection activityCollection = activity == null ?
                    _ganttModel.Activities : activity.ChildActivities;
                return activityCollection[index];
            }

            public int GetChildCount(object node)
            {
                IActivity activity = (IActivity)node;
                IActivityCollection activityCollection = activity == null ?
                    _ganttModel.Activities : activity.ChildActivities;
                return activityCollection.Count;
            }

            public bool IsLeaf(object node)
            {
                // A node counts as a leaf exactly when its collection is empty. This includes the
                // null root of a model without activities.
                return (this.GetChildCount(node) == 0);
            }

            public int GetIndexOfChild(object node, object child)
            {
                IActivity activity = (IActivity)node;
                IActivityCollection activityCollection = activity == null ?
                    _ganttModel.Activities : activity.ChildActivities;
                // A child that is not an IActivity is looked up as null.
                return activityCollection.IndexOf(child as IActivity);
            }

            public object GetParent(object node)
            {
                // The cast throws for a non-activity node, and a null node throws a
                // NullReferenceException.
                return ((IActivity)node).Parent;
            }

            public bool Contains(object node)
            {
                // Only activities can be contained. Membership is decided by IsInModel, not by
                // walking the tree.
                IActivity activity = node as IActivity;
                if (activity == null)
                {
                    return false;
                }
                return activity.IsInModel;
            }

            private void ReservationsChanged(object sender, ReservationsChangeEventArgs e)
            {
                // No notification is raised while the model has no top-level activities, since
                // there are no rows to refresh.
                if (this.GetChildCount(null) != 0)
                {
                    // A reset sends one notification naming the Reservations property with no
                    // nodes attached. Other actions name only the affected activities.
                    if (e.Action == ReservationsAction.Reset)
                    {
                        this.OnTreeModelChanged(new TreeModelChangeEventArgs("Reservations"));
                    }
                    else
                    {
                        // The set removes duplicate owners. For example, three changed
                        // reservations on two activities produce a two-element array, so each
                        // activity is notified once.
                        HashSet activities = new HashSet();
                        foreach (IReservation reservation in e.Reservations)
                        {
                            activities.Add(reservation.Activity);
                        }
                        object[] children = new object[activities.Count];
                        activities.CopyTo(children, 0);
                        this.OnTreeModelChanged(new TreeModelChangeEventArgs(children, "Reservations"));
                    }
                }
            }

            private void ConstraintsChanged(object sender, ConstraintsChangeEventArgs e)
            {
                if (this.GetChildCount(null) != 0)
                {
                    // Both constraint properties are notified, since either column may be
                    // affected.
                    if (e.Action == ConstraintsAction.Reset)
                    {
                        this.OnTreeModelChanged(new TreeModelChangeEventArgs("FromConstraints"));
                        this.OnTreeModelChanged(new TreeModelChangeEventArgs("ToConstraints"));
                    }
                    else
                    {
                        System.Collections.Generic.ICollection<ILOG.Views.Gantt.Data.IConstraint> collection = 
                            (e.Action != ConstraintsAction.Reset) ? e.Constraints : this._ganttModel.Constraints;
                        HashSet fromActivities = new HashSet();
                        HashSet toActivities = new HashSet();
                        // Each constraint adds its source to one set and its target to the other.
                        // For example, constraints A→B and A→C give from {A} and to {B, C}, and
                        // each set goes out under its own property name.
                        foreach (IConstraint constraint in collection)
                        {
                            fromActivities.Add(constraint.FromActivity);
                            toActivities.Add(constraint.ToActivity);
                        }
                        object[] fromChildren = new object[fromActivities.Count];
                        fromActivities.CopyTo(fromChildren, 0);
                        object[] toChildren = new object[toActivities.Count];
                        toActivities.CopyTo(toChildren, 0);
                        this.OnTreeModelChanged(new TreeModelChangeEventArgs(fromChildren, "FromConstraints"));
                        this.OnTreeModelChanged(new TreeModelChangeEventArgs(toChildren, "ToConstraints"));
                    }
                }
            }

            /// <summary>
            /// Each model action becomes the matching tree action. Add and Delete carry the
            /// activity, index and children, Move carries the old and new parent and index,
            /// PropertyChange carries the property and value, and Reset carries the activity. Any
            /// other action leaves args null, so nothing is raised.
            /// </summary>
            private void ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
            {
                TreeModelChangeEventArgs args = null;
                switch (e.Action)
                {
                    case ActivitiesAction.Add:
                        args = new TreeModelChangeEventArgs(TreeModelAction.Add, e.Activity, e.Index, e.Children);
                        break;

                    case ActivitiesAction.Delete:
                        args = new TreeModelChangeEventArgs(TreeModelAction.Delete, e.Activity, e.Index, e.Children);
                        break;

                    case ActivitiesAction.Move:
                        args = new TreeModelChangeEventArgs(e.Activity, e.OldParent, e.OldIndex, e.NewParent, e.Index);
                        break;

                    case ActivitiesAction.PropertyChange:
                        args = new TreeModelChangeEventArgs(e.Activity, e.Property, e.Value);
                        break;

                    case ActivitiesAction.Reset:
                        args = new TreeModelChangeEventArgs(e.Activity);
                        break;
                }
                if (args != null)
                {
                    this.OnTreeModelChanged(args);
                }
            }

            protected void OnTreeModelChanged(TreeModelChangeEventArgs e)
            {
                // The event is raised only when at least one handler is attached.
                if (this.TreeModelChanged != null)
                {
                    this.TreeModelChanged(this, e);
                }
            }
        }
    }
}
