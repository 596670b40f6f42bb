/*
 * An abstract tree-table control that shows an IGanttModel through a tree model built by the
 * subclass's CreateTreeModel. It adds row filtering and sorting, forwarded to TreeModelView, and
 * hierarchy edits (indent, outdent, move up and down) that rely on the subclass's MoveNode.
 * Assigning GanttModel does a fixed sequence: unhook Disposed from the old model, replace null
 * with a new SimpleGanttModel, raise GanttModelChanging, store the model, hook Disposed, rebuild
 * the base TreeModel, then raise GanttModelChanged. If a bound component model is disposed, the
 * control falls back to a fresh default model.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    using ILOG.Views.Gantt.Data;
    using ILOG.Views.Internal;
    using ILOG.Views.Windows.Forms;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Collections.Generic;
    using System.Security;

    [
        DefaultProperty("GanttModel"), 
        Designer("ILOG.Views.Gantt.Windows.Forms.Design.GanttTableDesigner, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(IDesigner))
    ]
    public abstract class GanttTable : TreeTable, IGanttRowController, IRowController
    {
        private IGanttModel _ganttModel;

        protected GanttTable() : this(null)
        {
        }

        protected GanttTable(IGanttModel model) : this(model, true)
        {
        }

        /// <summary>
        /// True when the current model was created here because null was assigned.
        /// ShouldSerializeGanttModel reads it, so the designer writes only models that were
        /// supplied from outside.
        /// </summary>
        private bool _defaultGanttModel = true;
        internal GanttTable(IGanttModel model, bool checkLicense) : base(checkLicense)
        {
            // Going through the setter means a null argument still produces a SimpleGanttModel and
            // a built TreeModel.
            this.GanttModel = model;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_ganttModel is System.ComponentModel.IComponent)
                {
                    ((System.ComponentModel.IComponent)_ganttModel).Disposed -= 
                    new EventHandler(this.DetachGanttModel);
                }
                // On disposal only GanttModelChanging is raised and the field is swapped.
                // TreeModel is not rebuilt and GanttModelChanged is not raised.
                this.OnGanttModelChanging(EventArgs.Empty);
                _ganttModel = new SimpleGanttModel();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hidden and read-only here, so the base TreeModel can change only through the GanttModel
        /// setter.
        /// </summary>
        [
            Browsable(false), 
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public new ITreeModel TreeModel
        {
            get
            {
                return base.TreeModel;
            }
        }

        [
            Category("Data"), 
            Description("The Gantt data model that contains the data to display in the table.")
        ]
        public IGanttModel GanttModel
        {
            get
            {
                return _ganttModel;
            }

            set
            {
                // The null test makes the constructor's first assignment run even for a null
                // value, because null != null alone would be false.
                if ((_ganttModel == null) || (_ganttModel != value))
                {
                    if (_ganttModel is System.ComponentModel.IComponent)
                    {
                        ((System.ComponentModel.IComponent)_ganttModel).Disposed -= 
                        new EventHandler(this.DetachGanttModel);
                    }
                    // The flag comes from the incoming value before the substitution, so a
                    // replacement SimpleGanttModel still counts as the default.
                    this._defaultGanttModel = (value == null);
                    if (_defaultGanttModel)
                    {
                        value = new SimpleGanttModel();
                    }
                    // GanttModelChanging handlers still see the old model, because the field has
                    // not been assigned yet.
                    this.OnGanttModelChanging(EventArgs.Empty);
                    _ganttModel = value;
                    if (_ganttModel is System.ComponentModel.IComponent)
                    {
                        ((System.ComponentModel.IComponent)_ganttModel).Disposed += 
                        new EventHandler(this.DetachGanttModel);
                    }
                    // CreateTreeModel runs after the field is stored, so GanttModelChanged
                    // handlers already see the rebuilt TreeModel.
                    base.TreeModel = this.CreateTreeModel(_ganttModel);
                    this.OnGanttModelChanged(EventArgs.Empty);
                }
            }
        }

        [Description("Occurs when the GanttModel property is changing on the control."), Category("Property Changed")]
        public event EventHandler GanttModelChanging;
        [Description("Occurs when the GanttModel property has changed on the control."), Category("Property Changed")]
        public event EventHandler GanttModelChanged;
        /// <summary>
        /// Wired to the model's Disposed event, so disposing the bound component resets the control
        /// to a new default model.
        /// </summary>
        private void DetachGanttModel(object sender, EventArgs e)
        {
            this.GanttModel = null;
        }

        /// <summary>
        /// Together with ResetGanttModel, this follows the ShouldSerializeX and ResetX naming
        /// pattern that the Windows Forms designer discovers by reflection.
        /// </summary>
        internal bool ShouldSerializeGanttModel()
        {
            return !this._defaultGanttModel;
        }

        internal void ResetGanttModel()
        {
            this.GanttModel = null;
        }

        [
            DefaultValue(""), 
            Category("Data"), 
            Description("A filter expression to show subsets of rows depending on their column values."), 
            Localizable(true)
        ]
        public string RowFilter
        {
            get
            {
                // Any filter that is not a DefaultRowFilter reads as an empty string, including
                // one set through SetRowFilter or no filter at all.
                if (!(TreeModelView.RowFilter is DefaultRowFilter))
                {
                    return string.Empty;
                }
                return ((DefaultRowFilter)TreeModelView.RowFilter).Filter;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("RowFilter");
                }
                else if (value != RowFilter)
                {
                    // An empty expression clears the view through ResetView instead of storing an
                    // empty DefaultRowFilter.
                    if (value.Length == 0)
                    {
                        TreeModelView.ResetView();
                    }
                    else if (TreeModelView.RowFilter is DefaultRowFilter)
                    {
                        ((DefaultRowFilter)TreeModelView.RowFilter).Filter = value;
                    }
                    else
                    {
                        TreeModelView.RowFilter = new DefaultRowFilter(value);
                    }
                }
            }
        }

        public void SetRowFilter(IRowFilter filter)
        {
            TreeModelView.RowFilter = filter;
        }

        public void SetRowGroup(IRowGroup group)
        {
            TreeModelView.RowGroup = group;
        }

        [
            Browsable(false)
        ]
        public bool NeedsMapping
        {
            get
            {
                return this.TreeModelView.NeedsMapping;
            }
        }


        public void ResetView()
        {
            TreeModelView.ResetView();
        }

        public void SortRows(object node, string mappingName, bool ascending, int depth)
        {
            TreeModelView.SortRows(node, mappingName, ascending, depth);
        }

        public void SortRows(string mappingName, bool ascending)
        {
            // Same as the four-argument overload called with a null node and depth -1.
            TreeModelView.SortRows(null, mappingName, ascending, -1);
        }

        public void SortRows(object node, IComparer comparer, int depth)
        {
            TreeModelView.SortRows(node, comparer, depth);
        }

        public void SortRows(IComparer comparer)
        {
            TreeModelView.SortRows(null, comparer, -1);
        }

        protected virtual void OnGanttModelChanged(EventArgs e)
        {
            if (this.GanttModelChanged != null)
            {
                this.GanttModelChanged(this, e);
            }
        }

        protected virtual void OnGanttModelChanging(EventArgs e)
        {
            if (this.GanttModelChanging != null)
            {
                this.GanttModelChanging(this, e);
            }
        }

        /// <summary>
        /// Only defers to the base behaviour.
        /// </summary>
        protected override void OnRowControllerChanged(RowControllerChangeEventArgs e)
        {
            base.OnRowControllerChanged(e);
        }

 
        protected abstract ITreeModel CreateTreeModel(IGanttModel ganttModel);
        protected abstract void MoveNode(object node, object newParent, int index);
        public abstract void RemoveSelectedRows();
        public abstract void CutToClipboard();
        public abstract void CopyToClipboard();
        public abstract void PasteFromClipboard();
    

        /// <summary>
        /// Makes the node the last child of its previous sibling. For example, with parent children
        /// [A, B, C], indenting C appends it to B's children. A first child (index 0) is left
        /// unchanged.
        /// </summary>
        public void IndentNode(object node)
        {
            object parent = GetParent(node);
            int index = GetIndexOfChild(parent, node);
            if (index != 0)
            {
                object newParent = GetChild(parent, index - 1);
                // Selection and current-row state are captured by row index before MoveNode,
                // because the move can change the node's row.
                int row = IndexOfRow(node);
                bool wasSelected = (row != -1) ? IsSelected(row) : false;
                bool wasCurrent = CurrentRow == row;
                MoveNode(node, newParent, GetChildCount(newParent));
                // make sure node is visible
                parent = node;
                // Walks up from the node and expands each ancestor until it reaches a visible row,
                // so the moved node can be shown under its new parent.
                while (!IsRowVisible(parent))
                {
                    parent = GetParent(parent);
                    ExpandRow(parent);
                }
                row = IndexOfRow(node);
                if (row != -1)
                {
                    if (wasCurrent)
                    {
                        CurrentRow = row;
                    }
                    if (wasSelected)
                    {
                        SetSelected(row, true);
                    }
                    EnsureRowVisible(row);
                }
            }
        }

        /// <summary>
        /// Moves the node up one level, directly after its parent. The siblings that followed it
        /// become its children. For example, with P's children [A, B, C, D], outdenting B places B
        /// after P, and C and D move under B. A node with no parent is ignored.
        /// </summary>
        public void OutdentNode(object node)
        {
            object parent = GetParent(node);
            if (parent == null)
            {
                return;
            }
            int index = GetIndexOfChild(parent, node);
            object grandParent = GetParent(parent);
            int parentIndex = GetIndexOfChild(grandParent, parent);
            MoveNode(node, grandParent, parentIndex + 1);
            // Each move removes the sibling at position index, so the next sibling slides into
            // that slot. The loop ends when none remain.
            while (index < GetChildCount(parent))
            {
                MoveNode(GetChild(parent, index), node, GetChildCount(node));
            }
            int row = IndexOfRow(node);
            if (row != -1)
            {
                EnsureRowVisible(row);
            }
        }

        /// <summary>
        /// Swaps the node with its previous sibling under the same parent. A first child is left
        /// unchanged.
        /// </summary>
        public void MoveUp(object node)
        {
            object parent = GetParent(node);
            int index = GetIndexOfChild(parent, node);
            if (index != 0)
            {
                MoveNode(node, parent, index - 1);
                // index is reused to hold the node's row in the table after the move.
                index = IndexOfRow(node);
                if (index != -1)
                {
                    EnsureRowVisible(index);
                }
            }
        }

        public void MoveDown(object node)
        {
            object parent = GetParent(node);
            int index = GetIndexOfChild(parent, node);
            // For three children, index 2 fails 2 < 2, so the last child stays where it is.
            if (index < (GetChildCount(parent) - 1))
            {
                MoveNode(node, parent, index + 1);
                index = IndexOfRow(node);
                if (index != -1)
                {
                    EnsureRowVisible(index);
                }
            }
        }
    }
}
