/*
 * Shows the Gantt model's resources as rows of a hierarchical table. CreateTreeModel supplies a
 * ResourceTreeModel that reads children from the model's resource collections, using the model's
 * top-level Resources when the node is null. That tree model turns the model's resource and
 * reservation events into TreeModelChanged events, and OnGanttModelChanging detaches it before the
 * model is replaced. Row operations such as moving, creating, removing and the clipboard write to
 * the Gantt model, and they take different paths depending on whether TreeModelView needs mapping.
 * A flag records whether any column is mapped to "Reservations" and is recomputed whenever columns
 * change.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using System.ComponentModel;

using ILOG.Views;
using ILOG.Views.Gantt.Data;
using ILOG.Views.Gantt.Windows.Forms;

using ILOG.Views.Windows.Forms;
using ILOG.Views.Internal;
using ILOG.Views.Internal.Collections;

namespace ILOG.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// Displays a hierarchical table of resources.
    /// </summary>
    [Description("Displays a hierarchical table of resources.")]
    [LicenseProvider(typeof(ILOG.Views.Internal.ILOGGanttLicenseProvider))]
    public class ResourceTable : GanttTable, IResourceRowController, IGanttRowController, IRowController
    {
        // 
        // PUBLIC CONSTRUCTORS
        //

        public ResourceTable()
            : this(null)
        {
        }

        public ResourceTable(IGanttModel model)
            : this(model, true)
        {
        }

        internal ResourceTable(IGanttModel model, bool checkLicense)
            : base(model, checkLicense)
        {
            // Keeps the reservations-column flag current as columns are added to or removed from
            // the collection.
            Columns.CollectionChanged += new TableColumnsChangeEventHandler(ColumnCollectionChanged);
            // Computes the flag once for whatever columns exist after base construction.
            UpdateColumnFlags();
        }


        // 
        // PROTECTED METHODS
        //

        protected override void OnGanttModelChanging(EventArgs e)
        {
            // Unsubscribes the current tree model from its Gantt model before the base class
            // switches models, so the old model stops raising events into a tree model that is
            // being replaced.
            if (TreeModel is ResourceTreeModel)
            {
                (TreeModel as ResourceTreeModel).Disconnect();
            }
            base.OnGanttModelChanging(e);
        }

        protected override ITreeModel CreateTreeModel(IGanttModel ganttModel)
        {
            return new ResourceTreeModel(ganttModel);
        }

        /// <summary>
        /// Builds the default layout of an info column followed by a word-wrapping tree column
        /// bound to "Name", whose header text and width come from GanttResourceManager.
        /// </summary>
        protected override TableColumn[] CreateDefaultColumns()
        {
            TableColumn infoColumn = new InfoColumn();
            TreeColumn nameColumn = new TreeColumn(GanttResourceManager.GetString(GanttResourceManager.ResourceNameColumnHeader),
                                                  "Name");
            nameColumn.WordWrapping = true;
            nameColumn.ShowToolTip = true;
            nameColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.ResourceNameColumnSize);
            return new TableColumn[] { infoColumn, nameColumn };
        }

        /// <summary>
        /// With a mapped view, the model move always inserts at index 0 under the new parent, and
        /// the visible position is then set separately through TreeModelView. Without mapping, the
        /// requested index goes straight to the model.
        /// </summary>
        protected override void MoveNode(object node, object newParent, int index)
        {
            if (TreeModelView.NeedsMapping)
            {
                // When a row group is active, a node may only be reordered among its current
                // siblings, so any change of parent throws.
                if (TreeModelView.RowGroup != null)
                {
                    object parent = TreeModelView.GetParent(node);
                    // Check that the new parent is the same
                    if (parent != newParent)
                    {
                        throw new InvalidOperationException(
                            "Cannot change hierarchy of nodes when a row group is used !");
                    }
                }
                if (node is IResource)
                {
                    // The model move is skipped when the new parent is a non-null object that is
                    // not a resource.
                    if (newParent == null || newParent is IResource)
                    {
                        GanttModel.MoveResource(node as IResource, newParent as IResource, 0);
                    }
                }
                // Clamps the view position to the last child slot; for example, with 3 children
                // and index 5 the node goes to position 2.
                int childCount = TreeModelView.GetChildCount(newParent);
                TreeModelView.MoveNode(node, Math.Min(childCount - 1, index));
            }
            else
            {
                GanttModel.MoveResource(node as IResource, newParent as IResource, index);
            }
        }

        protected override void NodesChanged(TreeModelChangeEventArgs e)
        {
            base.NodesChanged(e); 
        }

        public IResource GetResourceAt(int rowIndex)
        {
            return GetValueAt(rowIndex) as IResource;
        }

        /// <summary>
        /// Rows whose value is not an IResource are skipped, so the result can be shorter than the
        /// selection, and an empty selection gives an empty array.
        /// </summary>
        public IResource[] GetSelectedResources()
        {
            int[] l_SelectedIndices = GetSelection();
            List<IResource> l_ResourceList = new List<IResource>(l_SelectedIndices.Length);
            for (int i = 0; i < l_SelectedIndices.Length; i++)
            {
                IResource l_NextResource = GetResourceAt(l_SelectedIndices[i]);
                if (l_NextResource != null)
                {
                    l_ResourceList.Add(l_NextResource);
                }
            }
            return l_ResourceList.ToArray();
        }

        public IResource GetCurrentResource()
        {
            // With no rows there is no current row to read, so null is returned.
            if (RowCount == 0)
            {
                return null;
            }
            else
            {
                return GetResourceAt(CurrentRow);
            }
        }

        public override void RemoveSelectedRows()
        {
            // Reservations of the removed resources are always removed, but sub-resources are
            // removed with them only when the view needs no mapping.
            GanttModelUtil.RemoveResources(GetSelectedResources(), /* removeReservations = */ true, /* removeSubResources = */ !NeedsMapping);
        }

        public override void CutToClipboard()
        {
            // Sub-resources are cut along with their parents only when NeedsMapping is false, as
            // in RemoveSelectedRows.
            GanttClipboard.CutToClipboard((IResourceRowController)this, /* removeSubResources = */ !NeedsMapping);
        }

        public override void CopyToClipboard()
        {
            GanttClipboard.CopyToClipboard((IResourceRowController)this);
        }

        public override void PasteFromClipboard()
        {
            GanttClipboard.PasteResourcesFromClipboard(this);
        }

        /// <summary>
        /// Creates a resource, inserts it as the next sibling of the current row, or at top level
        /// when the table is empty, and then selects it. It returns the new row index, or -1 if the
        /// resource got no row. A null id or name leaves the value set by GanttModel.NewResource.
        /// </summary>
        public int NewResource(string id, string name)
        {
            // Create the new resource
            IResource l_Resource = GanttModel.NewResource();
            if (id != null)
            {
                l_Resource.ID = id;
            }
            if (name != null)
            {
                l_Resource.Name = name;
            }

            // Insert into the current selection
            if (RowCount == 0)
            {
                // Insert at top level
                GanttModel.Resources.Add(l_Resource);
            }
            else
            {
                object l_Current = GetValueAt(CurrentRow);
                object l_Parent = GetParent(l_Current);
                // For example, if the current row is the child at index 1 of its parent, the new
                // resource becomes the child at index 2.
                int l_Index = GetIndexOfChild(l_Parent, l_Current);
                // The top-level Resources collection is used when the current node has no parent
                // or its parent is not a resource.
                IResourceCollection l_Children = (l_Parent == null
                    || !(l_Parent is IResource)) ? GanttModel.Resources
                    : ((IResource)l_Parent).ChildResources;

                // We need to reorder the nodes right away to avoid an inconsistent state
                // when the model change event is received.
                if (TreeModelView.NeedsMapping)
                {
                    TreeModelView.MoveNode(l_Resource, l_Index + 1);
                    l_Children.Insert(0, l_Resource);
                }
                else
                {
                    l_Children.Insert(l_Index + 1, l_Resource);
                }
            }

            // IndexOfRow gives -1 if the new resource has no visible row; in that case no row is
            // selected or edited and -1 is returned.
            int row = IndexOfRow(l_Resource);

            if (row != -1)
            {
                CurrentRow = row;
                SetSelectionInterval(row, row);

                // A resource created without a name has its name cell opened for editing at once,
                // in the first column mapped to "Name".
                if (name == null)
                {
                    // Edit name
                    TableColumn[] columns = Columns.FindColumnsByMappingName("Name");
                    if (columns.Length > 0)
                    {
                        int columnIndex = Columns.IndexOf(columns[0]);
                        CurrentColumn = columnIndex;
                        EditCell(row, columnIndex);
                    }
                }
            }

            return row;
        }

        /// <summary>
        /// A column change can alter its mapping name, so the flag is recomputed after the base
        /// handling.
        /// </summary>
        protected internal override void ColumnChanged(TableColumn column, bool size)
        {
            base.ColumnChanged(column, size);
            UpdateColumnFlags();
        }

        private void UpdateColumnFlags()
        {
            TableColumn[] columns = Columns.FindColumnsByMappingName("Reservations");
            _hasReservationsColumn = columns.Length != 0;
        }

        private void ColumnCollectionChanged(Object sender, TableColumnsChangeEventArgs e)
        {
            UpdateColumnFlags();
        }

        /// <summary>
        /// True when at least one column has the mapping name "Reservations"; it is set only by
        /// UpdateColumnFlags.
        /// </summary>
        private bool _hasReservationsColumn = false;

        //
        // PRIVATE CLASSES
        //
        internal class ResourceTreeModel : ITreeModel
        {
            /// <summary>
            /// Set to null by Disconnect; the tree queries read it whenever the requested node is
            /// null.
            /// </summary>
            private IGanttModel _ganttModel;

            internal ResourceTreeModel(IGanttModel ganttModel)
            {
                _ganttModel = ganttModel;
                // The handlers registered here stay attached until Disconnect removes them.
                _ganttModel.ResourcesChanged += new ResourcesChangeEventHandler(ResourcesChanged);
                _ganttModel.ReservationsChanged += new ReservationsChangeEventHandler(ReservationsChanged);
            }

            internal void Disconnect()
            {
                // A new delegate instance still unsubscribes, because delegates compare equal when
                // they have the same target and method.
                _ganttModel.ResourcesChanged -= new ResourcesChangeEventHandler(ResourcesChanged);
                _ganttModel.ReservationsChanged -= new ReservationsChangeEventHandler(ReservationsChanged);
                _ganttModel = null;
            }

            #region ITreeModel members

            public object GetChild(object node, int index)
            {
                // A null node stands for the invisible root, whose children are the model's
                // top-level resources; a non-null node that is not an IResource throws
                // InvalidCastException at this cast.
                IResource l_Resource = (IResource) node;
                IResourceCollection l_Children = (l_Resource == null) ? _ganttModel.Resources :
                                                                            l_Resource.ChildResources;
                return l_Children[index];
            }

            public int GetChildCount(object node)
            {
                IResource l_Resource = (IResource) node;
                IResourceCollection l_Children = (l_Resource == null) ? _ganttModel.Resources :
                                                                            l_Resource.ChildResources;
                return l_Children.Count;
            }

            public bool IsLeaf(object node)
            {
                return GetChildCount(node) == 0;
            }

            public int GetIndexOfChild(object node, object child)
            {
                IResource l_Resource = (IResource)node;
                IResourceCollection l_Children = (l_Resource == null) ? _ganttModel.Resources :
                                                                            l_Resource.ChildResources;
                // Returns -1 when the child is not in the parent's collection, including when it
                // is not an IResource.
                return l_Children.IndexOf(child as IResource);
            }

            public object GetParent(object node)
            {
                IResource l_Resource = (IResource) node;
                return l_Resource.Parent; 
            }

            public bool Contains(object node)
            {
                // Returns false for null and for non-resource objects; otherwise it reports
                // whether the resource still belongs to a model.
                IResource l_TableNode = node as IResource;
                if (l_TableNode == null)
                {
                    return false;
                }
                else
                {
                    return l_TableNode.IsInModel;
                }
            }

            public event TreeModelChangeEventHandler TreeModelChanged;

            /// <summary>
            /// Turns reservation changes into "Reservations" change events on the affected
            /// resources. When the model has no top-level resources, no event is raised at all.
            /// </summary>
            private void ReservationsChanged(object sender, ReservationsChangeEventArgs e)
            {
                if (GetChildCount(null) == 0)
                {       // Empty model
                    return;
                }
                // When a reservation is reassigned, both its new resource and the previous one
                // held in OldValue are reported, so both rows refresh.
                if (e.Action == ReservationsAction.PropertyChange &&
                    e.Property == "Resource")
                {
                    object[] changedNodes = new object[] { e.Reservation.Resource, e.OldValue };
                    OnTreeModelChanged(new TreeModelChangeEventArgs(changedNodes, "Reservations"));
                }
                else if (e.Action == ReservationsAction.Reset)
                {
                    // A reset names no nodes, so every row is refreshed.
                    OnTreeModelChanged(new TreeModelChangeEventArgs("Reservations"));
                }
                else
                {
                    // Update resources for these reservations
                    HashSet resourceSet = new HashSet();
                    foreach (IReservation reservation in e.Reservations)
                    {
                        resourceSet.Add(reservation.Resource);
                    }
                    object[] changedNodes = new object[resourceSet.Count];
                    resourceSet.CopyTo(changedNodes, 0);
                    OnTreeModelChanged(new TreeModelChangeEventArgs(changedNodes,
                                                                    "Reservations"));
                }
            }

            /// <summary>
            /// Maps each resource action to the matching tree event, carrying index, children or
            /// old and new parents as each kind of event needs them. An action not covered by the
            /// switch leaves the event null, and nothing is raised.
            /// </summary>
            private void ResourcesChanged(object sender, ResourcesChangeEventArgs e)
            {
                TreeModelChangeEventArgs l_Event = null;
                switch (e.Action)
                {
                    case ResourcesAction.Reset:
                        l_Event = new TreeModelChangeEventArgs(e.Resource);
                        break;
                    case ResourcesAction.PropertyChange:
                        l_Event = new TreeModelChangeEventArgs(e.Resource, e.Property, e.Value);
                        break;
                    case ResourcesAction.Add:
                        l_Event = new TreeModelChangeEventArgs(TreeModelAction.Add, e.Resource, e.Index,
                                                                    e.Children);
                        break;
                    case ResourcesAction.Delete:
                        l_Event = new TreeModelChangeEventArgs(TreeModelAction.Delete, e.Resource, e.Index,
                                                                e.Children);
                        break;
                    case ResourcesAction.Move:
                        l_Event = new TreeModelChangeEventArgs(e.Resource, e.OldParent, e.OldIndex, e.NewParent, e.Index);
                        break;
                }
                if (l_Event != null)
                {
                    OnTreeModelChanged(l_Event);
                }
            }

            protected void OnTreeModelChanged(TreeModelChangeEventArgs e)
            {
                // Raises the event only when at least one handler is attached.
                if (TreeModelChanged != null)
                {
                    TreeModelChanged(this, e);
                }
            }

            #endregion
        }
    }
}
