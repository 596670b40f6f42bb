/*
 * Keeps the table's flat list of rows in step with a tree model, and provides the control's
 * current-cell, column and color properties. Tree model notifications enter through TreeChanged,
 * which sends each action to a handler that turns node changes into row inserts, removals or
 * repaints. ComputeVisibleRows supplies those rows by flattening the expanded part of the tree
 * depth first. The handlers share _rows, _expandedCollapsedRows, _tableRowsCache and the current
 * cell. The move and refresh handlers save the current row, selection and first visible row by
 * value before rebuilding, then restore them by looking each value up again. Color and column
 * setters repaint the control and raise their change events through FireEvent.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using ILOG.Views.Internal;
using ILOG.Views.Internal.Collections;
using System.Security;
using System.Security.Permissions;
using System.Collections.Generic;

namespace ILOG.Views.Windows.Forms
{
   public partial class TreeTable : System.Windows.Forms.Control,
   	ILOG.Views.Windows.Forms.IRowController, ISupportInitialize
   {
      /// <summary>
      /// Converts a row index to its vertical offset. An index equal to the row count gives the
      /// bottom edge of the last row, so callers can ask for the position just past the end. An
      /// empty table gives 0. Example: three rows of height 20 at positions 0, 20 and 40 give 60
      /// for index 3.
      /// </summary>
      private int PositionFromRowIndex(int rowIndex)
      {
         int rowCount = _rows.Count;
         if (rowCount == 0)
            return 0;
         else if (rowIndex == rowCount)
         {
            TableRow row = GetRow(rowCount - 1);
            return row.position + row.height;
         }
         else
            return GetRow(rowIndex).position;
      }

      /// <summary>
      /// Binary search for the row that contains a vertical offset, relying on row positions being
      /// ascending. Example with rows at 0, 20 and 40, each of height 20, and position 45: mid 1
      /// ends at 40, so lo becomes 2; mid 2 ends at 60, so hi becomes 2 and 2 is returned. A
      /// position at or past the bottom returns the row count. Anything before the first row's end
      /// returns 0.
      /// </summary>
      internal int RowIndexFromPosition(int position)
      {
         int rowCount = _rows.Count;
         if (rowCount == 0)
            return 0;
         int lo = 0;
         int hi = rowCount;
         while (hi > lo)
         {
            int mid = (lo + hi) / 2;
            // The end of row mid is the next row's start, or its own position plus height when mid
            // is the last row.
            int nextPos = (mid + 1 >= rowCount)
               ? GetRow(mid).position + GetRow(mid).height
               : GetRow(mid + 1).position;
            if (position < nextPos)
               hi = mid;
            else
               lo = mid + 1;
         }
         return lo;
      }

      private TableRow GetRow(int rowIndex)
      {
         return _rows[rowIndex];
      }

      /// <summary>
      /// Returns the displayed descendants of node in display order. The 2048 capacity only
      /// presizes the list. Passing null flattens from the model root, as RefreshFromModel and
      /// RefreshNode do.
      /// </summary>
      private ArrayList GetVisibleRows(object node)
      {
         ArrayList list = new ArrayList(2048);
         ComputeVisibleRows(node, list);
         return list;
      }

      /// <summary>
      /// Walks the children of node depth first and returns how many rows the subtree yields,
      /// appending each displayed node to list when a list is given; a null list only counts.
      /// Normally a child comes before its expanded descendants. With _hideExpandedParents, an
      /// expanded non-leaf child is left out and only its descendants appear, so an expanded
      /// non-leaf with no children yields no row at all. Example: A expanded with a1 and a2,
      /// followed by B, gives A, a1, a2, B (4 rows) normally and a1, a2, B (3 rows) when hiding.
      /// </summary>
      private int ComputeVisibleRows(object node, ArrayList list)
      {
         int childCount = _view.GetChildCount(node);
         int rowCount = 0;
         for (int i = 0; i < childCount; i++)
         {
            object child = _view.GetChild(node, i);

            if (!_hideExpandedParents)
            {
               if (list != null)
                  list.Add(child);
               rowCount++;
            }

            // Expansion is read once and used both for the recursion and for the hiding test
            // below.
            bool expanded = IsRowExpanded(child);

            if (expanded)
            {
               rowCount += ComputeVisibleRows(child, list);
            }

            // A collapsed child added here had nothing appended by the recursion, so it still
            // lands at its own place in the order.
            if (_hideExpandedParents && (_view.IsLeaf(child) || !expanded))
            {
               if (list != null)
                  list.Add(child);
               rowCount++;
            }
         }
         return rowCount;
      }

      /// <summary>
      /// Counts the rows under node without building a list.
      /// </summary>
      private int GetVisibleRowCount(object node)
      {
         return ComputeVisibleRows(node, null);
      }

      /// <summary>
      /// Builds the rows for newly added children and inserts them as one block starting at row
      /// index. It mirrors ComputeVisibleRows, but it treats each new child as expanded exactly
      /// when AutoExpand is on instead of asking IsRowExpanded. With _hideExpandedParents, a
      /// non-leaf child gets its own row only when AutoExpand is off.
      /// </summary>
      private void AddNodesInternal(object node, int index, object[] children)
      {
         ArrayList list = new ArrayList(2048);
         for (int i = 0; i < children.Length; i++)
         {
            if (!_hideExpandedParents)
               list.Add(children[i]);
            if (AutoExpand)
               list.AddRange(GetVisibleRows(children[i]));
            if (_hideExpandedParents && (_view.IsLeaf(children[i]) || !AutoExpand))
               list.Add(children[i]);
         }
         InsertRows(index, list, false);
      }

      /// <summary>
      /// Removes, in a single RemoveRows call, the rows of a block of deleted children of node that
      /// begins at child position index. The first row is the row of children[0] when that entry is
      /// non-null. Otherwise it is the row after the last descendant of the preceding sibling, or
      /// the row after node itself when index is 0. The last row is the one before the next visible
      /// node after the block, or the table's last row when no node follows.
      /// </summary>
      private void RemoveNodesInternal(object node, int index, object[] children)
      {
         if (children.Length == 0)
            return;

         int firstRow;
         if (children[0] != null)
            firstRow = IndexOfRow(children[0]);
         else
         {
            object prev;

            if (index == 0)
               prev = node;
            else
            {
                   // target tree node:
                prev = GetChild(node, index - 1); // previous node
                object lastChild = GetLastDescendant(prev);
                if (lastChild != null)
                   prev = lastChild;
               }
               // A null prev, as for index 0 under the root, starts the block at row 0.
               firstRow = (prev != null) ? (IndexOfRow(prev) + 1) : 0;
         }

         object next;
         // If node still has a child at index, that child's row bounds the block from below.
         if (index < GetChildCount(node))
            next = GetChild(node, index);
         else if (node != null)
         {
            // target tree node:
            bool nodeExpanded = IsRowExpanded(node); // collapse temporarily to get next node after "node"
            // Membership in _expandedCollapsedRows inverts the AutoExpand default, so adding under
            // AutoExpand and removing otherwise collapses node. While node is collapsed,
            // GetNextVisible skips node's own descendants and returns the node after its subtree.
            // The block after the call puts the previous state back.
            if (nodeExpanded)
            {
               if (AutoExpand)
                   _expandedCollapsedRows.Add(node);
               else
                   _expandedCollapsedRows.Remove(node);
            }
            next = GetNextVisible(node);
            if (nodeExpanded)
            {
               if (AutoExpand)
                   _expandedCollapsedRows.Remove(node);
               else
                   _expandedCollapsedRows.Add(node);
            }
         }
         else
            next = null;
         // Example: the block starts at row 4 and the next node is at row 9, so lastRow is 8 and 5
         // rows are removed. With no next node, rows are removed to the end of the table.
         int lastRow = (next != null) ? (IndexOfRow(next) - 1) : (RowCount - 1);

         RemoveRows(firstRow, lastRow - firstRow + 1, false);
      }

      #region Current cell

      /// <summary>
      /// Gets or sets the index of the current column.
      /// </summary>
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public int CurrentColumn
      {
         get
         {
            return _currentCol;
         }
         set
         {
            // Only a real change goes through SetCurrentCell, which also range-checks the column
            // and may throw.
            if (_currentCol != value)
               SetCurrentCell(_currentRow, value);
         }
      }

      /// <summary>
      /// Occurs when the current cell is changed on the control.
      /// </summary>
      [Category("Property Changed")]
      [Description("Occurs when the current cell is changed on the control.")]
      public event EventHandler CurrentCellChanged
      {
         add
         {
            this.Events.AddHandler(EventCurrentCellChanged, value);
         }
         remove
         {
            this.Events.RemoveHandler(EventCurrentCellChanged, value);
         }
      }

      /// <summary>
      /// Sets the current cell.
      /// </summary>
      /// <param name="row">The index of the current row.</param>
      /// <param name="column">The index of the current column.</param>
      public void SetCurrentCell(int row, int column)
      {
         int rowCount = RowCount;
         int columnCount = this.Columns.Count;

         // With no rows, only row 0 is accepted, and with no columns, only column 0; otherwise
         // both indices must lie inside the table. Example: with 5 rows, row 5 throws, while with
         // 0 rows and 0 columns the cell (0, 0) is accepted.
         if (rowCount == 0 && row != 0 ||
             columnCount == 0 && column != 0 ||
             rowCount != 0 && (row < 0 || row >= rowCount) ||
             columnCount != 0 && (column < 0 || column >= columnCount))
            throw new IndexOutOfRangeException("row or column is out of range");

         bool changeRow = _currentRow != row;
         if (changeRow || _currentCol != column)
         {
            // Any pending edit is validated before the cell moves, so it applies to the old cell.
            InternalValidateEditing();
            // The old row is repainted before the indices change and the new row after, so both
            // are redrawn. With no rows neither call is made, because row 0 does not exist.
            if (rowCount != 0)
               this.InvalidateRow(_currentRow);
            _currentRow = row;
            _currentCol = column;
            if (rowCount != 0)
            {
               this.InvalidateRow(_currentRow);
               // Row controllers hear only about row changes; a move within the same row raises
               // CurrentCellChanged alone.
               if (changeRow)
                  this.OnRowControllerChanged(new RowControllerChangeEventArgs(
                     RowControllerAction.CurrentRow, _currentRow));
            }
            this.OnCurrentCellChanged(EventArgs.Empty);
         }
      }

      /// <summary>
      /// Raises the <see cref='CurrentCellChanged'/> event.
      /// </summary>
      /// <param name='e'>An <see cref='System.EventArgs'/> containing the event data.</param>
      protected virtual void OnCurrentCellChanged(EventArgs e)
      {
         this.FireEvent(EventCurrentCellChanged, e);
      }


      #endregion

      #region TreeModelView

      /// <summary>
      /// Gets the tree model view.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Browsable(false)]
      public TreeModelView TreeModelView
      {
         get
         {
            return _view;
         }
      }

      #endregion

      #region TreeModel

      /// <summary>
      /// Gets or sets the tree model.
      /// </summary>
      [Category("Data")]
      [Description("The Tree Model object that contains the data to display in the table.")]
      public ITreeModel TreeModel
      {
         get
         {
            return _view.TreeModel;
         }
         set
         {
            // Only a different model triggers a rebuild. Rows are rebuilt and the current cell
            // reset before TreeModelChanged fires, so handlers already see the new rows.
            if (_view.TreeModel != value)
            {
               _view.TreeModel = value;
               RefreshFromModel();
               this.OnTreeModelChanged(EventArgs.Empty);
            }
         }
      }

      /// <summary>
      /// Occurs when the TreeModel property is changed on the control.
      /// </summary>
      [Category("Property Changed")]
      [Description("Occurs when the TreeModel property is changed on the control.")]
      public event EventHandler TreeModelChanged
      {
         add
         {
            this.Events.AddHandler(EventTreeModelChanged, value);
         }
         remove
         {
            this.Events.RemoveHandler(EventTreeModelChanged, value);
         }
      }

      /// <summary>
      /// Routes each tree model notification to the handler for its action. Actions not listed are
      /// ignored.
      /// </summary>
      private void TreeChanged(object sender, TreeModelChangeEventArgs e)
      {
         switch (e.Action)
         {
            case TreeModelAction.Reset:
               this.NodesReset(e);
               break;
            case TreeModelAction.PropertyChange:
               this.NodesChanged(e);
               break;
            case TreeModelAction.Add:
               this.NodesAdded(e);
               break;
            case TreeModelAction.Delete:
               this.NodesDeleted(e);
               break;
            case TreeModelAction.Move:
               this.NodesMoved(e);
               break;
         }
      }

      /// <summary>
      /// Raises the <see cref='TreeModelChanged'/> event.
      /// </summary>
      /// <param name='e'>An <see cref='System.EventArgs'/> containing the event data.</param>
      protected virtual void OnTreeModelChanged(EventArgs e)
      {
         this.FireEvent(EventTreeModelChanged, e);
      }

      #endregion

      /// <summary>
      /// Called when a node is moved.
      /// </summary>
      /// <param name="e">Event arguments.</param>
      protected virtual void NodesMoved(TreeModelChangeEventArgs e)
      {
         // A null node, or a move back to the same parent and index, changes no rows.
         if (e.Node == null || (e.NewParent == e.OldParent && e.Index == e.OldIndex))
            return;
         // A null parent stands for the root and maps to 0 here. -1 means that parent has no row,
         // so when neither the old nor the new parent is displayed the table is left alone.
         int oldParentRow = e.OldParent != null ? IndexOfRow(e.OldParent) : 0;
         int newParentRow = e.NewParent != null ? IndexOfRow(e.NewParent) : 0;
         if (oldParentRow == -1 && newParentRow == -1)
            return;

         // The moved node travels together with its displayed subtree, if it is expanded, as one
         // block of rows.
         ArrayList list = new ArrayList();
         list.Add(e.Node);
         if (this.IsRowExpanded(e.Node))
            list.AddRange(this.GetVisibleRows(e.Node));

         // Making the current cell & selection stable might
         // require to fire events to the proper receivers.
         // So we must make a copy of the current state.
         object currentValue = (this.RowCount > 0) ? this.GetValueAt(this.CurrentRow) : null;
         int currentCol = this.CurrentColumn;
         // The selection is copied as TableRow objects and later restored by their values, because
         // row indices shift during the move.
         HashSet selectedRows = (HashSet)_selectedRows.Clone();
         object firstVisibleRow = (RowCount > 0) ? GetValueAt(FirstVisibleRow) : null;

         // Under an expanded old parent the block is removed from where it sits now. Under a
         // collapsed one, only the parent row is repainted and reported as changed.
         if (oldParentRow != -1)
         {
            if (IsRowExpanded(e.OldParent))
            {
               int index = IndexOfRow(e.Node);
               this.RemoveRows(index, list.Count, true);
            }
            else
            {
               if (this.CanInvalidate)
                  this.InvalidateRow(oldParentRow);
               this.OnRowControllerChanged(new RowControllerChangeEventArgs(
                  RowControllerAction.Change, oldParentRow));
            }
         }
         if (newParentRow != -1)
         {
            if (IsRowExpanded(e.NewParent))
            {
               // The block is inserted after the node that now precedes the moved node. Example: a
               // previous node at row 6 puts the block at row 7. No previous node puts it first.
               object previous = GetPreviousVisible(e.Node);
               int index = (previous != null) ? (IndexOfRow(previous) + 1) : 0;
               this.InsertRows(index, list, true);
            }
            else
            {
               if (this.CanInvalidate)
                  this.InvalidateRow(newParentRow);
               this.OnRowControllerChanged(new RowControllerChangeEventArgs(
                  RowControllerAction.Change, newParentRow));
            }
         }

         // Each saved value is looked up again; values that are no longer displayed are dropped
         // silently.
         if (currentValue != null)
         {
            int row = IndexOfRow(currentValue);
            if (row != -1)
               this.SetCurrentCell(row, currentCol);
         }
         foreach (TableRow tableRow in selectedRows)
         {
            int row = IndexOfRow(tableRow.value);
            if (row != -1)
               this.SetSelected(row, true);
         }
         if (firstVisibleRow != null)
         {
             int row = this.IndexOfRow(firstVisibleRow);
             if (row != -1)
                 this.FirstVisibleRow = row;
         }

      }

      /// <summary>
      /// Resets the descriptor of every column that maps a non-empty property name and already
      /// holds a descriptor.
      /// </summary>
      private void ResetTableColumnDescriptors()
      {
         foreach (TableColumn column in this.Columns)
         {
            if (column.MappingName != null &&
               column.MappingName.Length > 0 &&
               column.PropertyDescriptor != null)
            {
               column.ResetPropertyDescriptor();
            }
         }
      }

      /// <summary>
      /// Called when nodes of the model are reset.
      /// </summary>
      /// <param name="e">Event arguments.</param>
      protected virtual void NodesReset(TreeModelChangeEventArgs e)
      {
         // A null node means the whole model was reset, so mapped column descriptors are reset
         // before all rows are rebuilt from the root.
         if (e.Node == null)
         {
            ResetTableColumnDescriptors();
            RefreshNode(null);
         }
         else if (e.Children == null)
         {
            // Without a children list, the node's own subtree is refreshed; with one, each listed
            // node is refreshed separately.
            RefreshNode(e.Node);
         }
         else
         {
            foreach (object node in e.Children)
               RefreshNode(node);
         }
      }

      /// <summary>
      /// Called when a set of nodes is deleted.
      /// </summary>
      /// <param name="e">Event arguments.</param>
      protected virtual void NodesDeleted(TreeModelChangeEventArgs e)
      {
         // Rows change only when the parent row is displayed and expanded; a displayed but
         // collapsed parent is only repainted. The pruning below runs in every case, so expansion
         // state and the row cache drop deleted nodes even when they were hidden.
         if (this.IsRowVisible(e.Node))
         {
            bool expanded = this.IsRowExpanded(e.Node);
            if (expanded)
               RemoveNodesInternal(e.Node, e.Index, e.Children);
            else if (this.CanInvalidate)
               InvalidateRow(IndexOfRow(e.Node));
         }
         UpdateExpandedCollapsedRows();
         UpdateTableRowsCache();
      }

      /// <summary>
      /// Called when a set of nodes is added to a tree.
      /// </summary>
      /// <param name="e">Event arguments.</param>
      protected virtual void NodesAdded(TreeModelChangeEventArgs e)
      {
         // Mirrors NodesDeleted for insertions. It expects at least one entry in e.Children, and
         // the new block goes right after the visible node that precedes the first new child.
         if (this.IsRowVisible(e.Node))
         {
            bool expanded = this.IsRowExpanded(e.Node);
            if (expanded)
            {
               object prev = GetPreviousVisible(e.Children[0]);
               int index = (prev != null) ? (IndexOfRow(prev) + 1) : 0;
               AddNodesInternal(e.Node, index, e.Children);
            }
            else if (this.CanInvalidate)
               InvalidateRow(IndexOfRow(e.Node));
         }
      }

      /// <summary>
      /// Decides whether a property change repaints whole rows (true) or only the columns that
      /// depend on the property (false). A null name, an empty table, or rows whose values are all
      /// null give true. Otherwise the property is looked up on the first non-null row value, and
      /// true is returned only when its RefreshProperties attribute asks for something other than
      /// None. A property that is not found gives false.
      /// </summary>
      protected virtual bool ShouldInvalidateRow(string propertyName)
      {
         if (propertyName == null || RowCount == 0)
            return true;

         // Get first non-null value
         object obj = null;
         int index = 0;
         obj = GetValueAt(index++);
         while (obj == null && index < RowCount)
            obj = GetValueAt(index++);

         if (obj == null)
            return true;

         PropertyDescriptorCollection coll = TypeDescriptor.GetProperties(obj);
         if (coll != null)
         {
            PropertyDescriptor desc = coll.Find(propertyName, false);
            if (desc != null)
            {
               RefreshPropertiesAttribute attr =
                  (RefreshPropertiesAttribute)desc.Attributes[typeof(RefreshPropertiesAttribute)];
               if (attr == null || attr.RefreshProperties == RefreshProperties.None)
                  return false;
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Called when data from the model is modified.
      /// </summary>
      /// <param name="e">Event arguments.</param>
      protected virtual void NodesChanged(TreeModelChangeEventArgs e)
      {
         // An empty table has nothing to repaint.
         if (RowCount == 0)
            return;

         int[] rows;
         // Each changed node is mapped to its row. Nodes without a row get -1 and are filtered out
         // below.
         if (e.Nodes != null)
         {
            rows = new int[e.Nodes.Length];
            int k = 0;
            foreach (object obj in e.Nodes)
               rows[k++] = IndexOfRow(obj);
         }
         else
         {
            rows = null;
         }

         // Columns receive the property name only when a partial refresh will do; null tells them
         // that any property may have changed.
         bool invalidateRow = this.ShouldInvalidateRow(e.Property);
         foreach (TableColumn col in Columns)
            col.RowsChanged(e.Nodes, rows, (invalidateRow ? null : e.Property));

         // A null node list means every row may have changed. The whole control, or every affected
         // column, is repainted, and one change without a row index is reported.
         if (e.Nodes == null)
         {
            if (this.CanInvalidate)
            {
               if (invalidateRow)
               {
                  StopEditing();
                  InternalInvalidate();
               }
               else
               {
                  // Invalidate all columns for which the modified
                  // property in RowsChanged should invalidate a cell.
                  for (int j = 0; j < Columns.Count; j++)
                  {
                     TableColumn col = Columns[j];
                     if (col.ShouldInvalidateColumn(e.Property))
                     {
                        // An edit in that column is ended before the repaint, except while
                        // _settingValueWithEditor is set.
                        if (_editingColumn == j && !_settingValueWithEditor)
                           StopEditing();
                        InvalidateColumn(col);
                     }
                  }
               }
            }
            this.OnRowControllerChanged(new RowControllerChangeEventArgs(
               RowControllerAction.Change));
         }
         else
         {
            // Only the rows actually displayed are kept.
            List<int> rowList = new List<int>(e.Nodes.Length);
            foreach (int i in rows)
            {
               if (i != -1)
                  rowList.Add(i);
            }
            int[] vrows = rowList.ToArray();
            if (invalidateRow)
            {
               // Under 50 displayed rows, each row is repainted and reported on its own. From 50
               // on, one full repaint and one global change notification replace them. Example: 10
               // changed rows raise 10 events, while 80 raise one.
               if (vrows.Length < 50)
               {
                  foreach (int i in vrows)
                  {
                     if (_editingRow == i && !_settingValueWithEditor)
                        this.StopEditing();
                     this.InvalidateRow(i);
                     this.OnRowControllerChanged(new RowControllerChangeEventArgs(
                        RowControllerAction.Change, i));
                  }
               }
               else
               {
                  this.StopEditing();
                  this.InternalInvalidate();
                  this.OnRowControllerChanged(new RowControllerChangeEventArgs(
                     RowControllerAction.Change));
               }
            }
            else
            {
               // Invalidate all columns for which the modified
               // property in RowsChanged should invalidate a cell.
               for (int j = 0; j < Columns.Count; j++)
               {
                  TableColumn col = Columns[j];
                  if (col.ShouldInvalidateColumn(e.Property))
                  {
                     if (vrows.Length < 50)
                     {
                        foreach (int i in vrows)
                        {
                           // Here editing ends only when the edited cell itself is in the
                           // repainted set, not just its row.
                           if (this.IsEditing() && this._editingRow == i && this._editingColumn == j && !_settingValueWithEditor)
                              this.StopEditing();
                           this.InvalidateCell(i, j);
                           this.OnRowControllerChanged(new RowControllerChangeEventArgs(
                              RowControllerAction.Change, i));
                        }
                     }
                     else
                     {
                        if (_editingColumn == j && !_settingValueWithEditor)
                           StopEditing();
                        InvalidateColumn(j);
                        this.OnRowControllerChanged(new RowControllerChangeEventArgs(
                           RowControllerAction.Change));
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Drops cache entries whose values have left the model or are displayed again. It iterates
      /// over a copy because the Hashtable itself is modified inside the loop.
      /// </summary>
      private void UpdateTableRowsCache()
      {
         // Remove deleted keys or keys whose rows are displayed again
         Hashtable cache = (Hashtable)_tableRowsCache.Clone();
         foreach (object key in cache.Keys)
         {
            if (!_view.Contains(key))
               _tableRowsCache.Remove(key);
            else
            {
               if (this.IndexOfRow(key) != -1)
                  _tableRowsCache.Remove(key);
            }
         }
      }

      /// <summary>
      /// Forgets the expansion state of nodes removed from the model, iterating over a copy for the
      /// same reason.
      /// </summary>
      private void UpdateExpandedCollapsedRows()
      {
         // Remove rows that are no longer in the model
         HashSet expandedRowsToNotIgnore = (HashSet)_expandedCollapsedRows.Clone();
         foreach (object key in expandedRowsToNotIgnore)
         {
            if (!_view.Contains(key))
            {
               this._expandedCollapsedRows.Remove(key);
            }
         }
      }

      /// <summary>
      /// Rebuilds the rows of node's subtree, or every row for null, while keeping the current
      /// cell, the selection and the first visible row pinned to their values.
      /// </summary>
      private void RefreshNode(object node)
      {
         object currentValue = (this.RowCount > 0) ? this.GetValueAt(this.CurrentRow) : null;
         int currentCol = this.CurrentColumn;
         HashSet selectedRows = (HashSet)_selectedRows.Clone();
         object firstVisibleRow = (RowCount > 0) ? GetValueAt(FirstVisibleRow) : null;

         if (node == null)
         {
            // Before all rows are replaced, each existing TableRow is stored in _tableRowsCache
            // under its value. UpdateTableRowsCache at the end drops the entries whose values are
            // displayed again or gone.
            IList visibleRows = GetVisibleRows(null);
            for (int i = 0; i < RowCount; i++)
            {
               _tableRowsCache[GetValueAt(i)] = GetRow(i);
            }
            SetRows(visibleRows, true);

         }
         else if (this.IsRowVisible(node))
         {
            bool expanded = IsRowExpanded(node);
            int index = IndexOfRow(node);
            if (expanded)
            {
               // The subtree spans rows index + 1 up to the row before the next visible node,
               // which is found while node is temporarily collapsed. Example: node at row 3 and
               // next node at row 8 remove rows 4 through 7.
               int first = index + 1;
               if (AutoExpand)
                   _expandedCollapsedRows.Add(node);
               else
                   _expandedCollapsedRows.Remove(node);
               object next = GetNextVisible(node);
               int last = (next != null) ? (IndexOfRow(next) - 1) : (RowCount - 1);
               RemoveRows(first, last - first + 1, true);
               // If node now has no children it is left collapsed. Otherwise its expansion is
               // restored and the subtree is recomputed and reinserted at the same place.
               if (GetChildCount(node) != 0)
               {
                   if (AutoExpand)
                      _expandedCollapsedRows.Remove(node);
                   else
                      _expandedCollapsedRows.Add(node);
                  IList list = GetVisibleRows(node); // insert subtree
                  InsertRows(first, list, true);
               }
            }
            else
            {
               // A collapsed node needs only its own row repainted.
               InvalidateRow(index);
            }
         }
         if (currentValue != null)
         {
            int row = IndexOfRow(currentValue);
            if (row != -1)
               this.SetCurrentCell(row, currentCol);
         }
         foreach (TableRow tableRow in selectedRows)
         {
            int row = IndexOfRow(tableRow.value);
            if (row != -1)
               this.SetSelected(row, true);
         }
         if (firstVisibleRow != null)
         {
             int row = this.IndexOfRow(firstVisibleRow);
             if (row != -1)
                 this.FirstVisibleRow = row;
         }
         // Pruning runs after the restore, so values displayed again leave the cache.
         UpdateTableRowsCache();
         UpdateExpandedCollapsedRows();
      }

      /// <summary>
      /// Rebuilds every row from the root of the model, discarding expansion state and cached rows.
      /// It sets the current cell to (0, 0) directly, without validating editing or raising
      /// CurrentCellChanged.
      /// </summary>
      private void RefreshFromModel()
      {
         _expandedCollapsedRows.Clear();
         _tableRowsCache.Clear();
         IList visibleRows = GetVisibleRows(null);
         this.SetRows(visibleRows, false);
         _currentRow = 0;
         _currentCol = 0;
      }

      /// <summary>
      /// Sets or clears the bits of flag in the 64-bit _flags. Example: flag 4 with true ORs in bit
      /// 2; with false, _flags is ANDed with the complement of 4.
      /// </summary>
      private void SetFlag(ulong flag, bool value)
      {
         if (value)
            _flags |= flag;
         else
            _flags &= (~flag);
      }

      /// <summary>
      /// True when any bit of flag is set.
      /// </summary>
      private bool GetFlag(ulong flag)
      {
         return (_flags & flag) != 0;
      }
      /// <summary>
      /// True when the control itself is in design mode, or when the site of the host given to
      /// SetDesignHost is.
      /// </summary>
      private bool InternalDesignMode {
         get {
            if (DesignMode ||
                 (_designHost != null && _designHost.Site != null && _designHost.Site.DesignMode)) {
               return true;
            }
            return false;
         }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      internal void SetDesignHost(IComponent host) {
         _designHost = host;
      }
      #region Columns

      /// <summary>
      /// Gets the collection of columns.
/// </summary>
      [Category("Appearance")]
      [Description("The collection of columns.")]
      [Editor("ILOG.Views.Windows.Forms.Design.TableColumnCollectionEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(System.Drawing.Design.UITypeEditor))]
      [MergableProperty(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
      public TableColumnCollection Columns
      {
         get
         {
            return _columns;
         }
      }

      /// <summary>
      /// Creates a default set of columns.
      /// </summary>
      protected virtual TableColumn[] CreateDefaultColumns()
      {
         return new TableColumn[0];
      }

      /// <summary>
      /// Columns are serialized only after the collection has changed since the last reset.
      /// </summary>
      internal bool ShouldSerializeColumns()
      {
         return _columnsModified;
      }

      internal void ResetColumns()
      {
         ResetColumns(this, "Columns");
      }

      /// <summary>
      /// Replaces the columns with CreateDefaultColumns. Without a designer host on the component's
      /// site, the list is just cleared and refilled. In a designer, clearing happens inside a
      /// designer transaction between changing and changed notifications, and removed columns that
      /// are sited components are destroyed through the host before the commit; the defaults are
      /// added after the transaction. _columnsModified is cleared last, so the defaults count as
      /// unmodified.
      /// </summary>
      internal void ResetColumns(IComponent component, string propertyName)
      {
         IDesignerHost host = (component != null && component.Site != null)
            ? component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost
            : null;
         if (host == null)
         {
            Columns.Clear();
            Columns.AddRange(CreateDefaultColumns());
         }
         else
         {
            PropertyDescriptor prop = TypeDescriptor.GetProperties(component)[propertyName];
            using (DesignerTransaction transaction = host.CreateTransaction("Reset Columns"))
            {
               IComponentChangeService service =
                  host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
               if (service != null)
               {
                  service.OnComponentChanging(component, prop);
               }
               // The columns are copied before Clear so the removed ones can still be destroyed
               // afterwards.
               TableColumn[] removed = this.Columns.ToArray();
               Columns.Clear();
               if (service != null)
               {
                  service.OnComponentChanged(component, prop, null, null);
               }
               foreach (TableColumn col in removed)
               {
                  if (col.Site != null)
                  {
                     host.DestroyComponent(col);
                  }
               }
               transaction.Commit();
            }
            Columns.AddRange(CreateDefaultColumns());
         }
         _columnsModified = false;
      }

      /// <summary>
      /// Must be called when the properties of a column have changed.
      /// </summary>
      /// <param name="column">The modified column.</param>
      /// <param name="size">Set to true if the change modifies the layout.</param>
      protected internal virtual void ColumnChanged(TableColumn column, bool size)
      {
         // Nothing happens during initialization. A layout change updates scrolling and repaints
         // everything; any other change repaints only that column.
         if (!IsInitializing())
         {
            if (size)
            {
               UpdateScroll();
               InternalInvalidate();
            }
            else
               InvalidateColumn(column);
         }
      }

      /// <summary>
      /// Before the collection changes, editing stops and the current column is set to 0 directly,
      /// without raising CurrentCellChanged, so it cannot point past a removed column.
      /// </summary>
      internal void ColumnCollectionChanging(TableColumnsChangeEventArgs e)
      {
         StopEditing();
         _currentCol = 0;
      }

      /// <summary>
      /// Attaches added columns to this table and detaches removed, cleared or replaced ones. It
      /// then marks the columns as modified, which turns on their serialization.
      /// </summary>
      internal void ColumnCollectionChanged(TableColumnsChangeEventArgs e)
      {
         TableColumnsChangeAction action = e.Action;
         if (action == TableColumnsChangeAction.ColumnsAdded)
         {
            foreach (TableColumn column in e.Columns)
               column.SetTable(this);
         }
         else if (action == TableColumnsChangeAction.ColumnsRemoved)
         {
            foreach (TableColumn column in e.Columns)
               column.SetTable(null);
         }
         else if (action == TableColumnsChangeAction.ColumnsCleared)
         {
            foreach (TableColumn column in e.Columns)
               column.SetTable(null);
         }
         else if (action == TableColumnsChangeAction.ColumnReplaced)
         {
            ((TableColumn)e.OldColumn).SetTable(null);
            ((TableColumn)e.NewColumn).SetTable(this);
         }

         _columnsModified = true;
         // Don't update and invalidate columns when the user is
         // changing the column layout interactively. Wait until
         // OnMouseUp to adjust the layout. See OnMouseUp for more
         // information.
         if (!GetFlag(FlagMovingColumn))
         {
            UpdateScroll();
            InternalInvalidate();
         }
      }

      /// <summary>
      /// Sum of all column widths; 0 when there are no columns.
      /// </summary>
      private int GetColumnsWidth()
      {
         int width = 0;
         foreach(TableColumn column in Columns)
         {
            width += column.Width;
         }
		 return width;
      }

      #endregion


      /// <summary>
      /// Sets the default colors. Empty for the alternating and group colors means that their
      /// getters follow BackColor.
      /// </summary>
      private void InitColors()
      {
         _backgroundColor = SystemColors.AppWorkspace;
         _alternatingBackColor = Color.Empty;
         _groupBackColor = Color.Empty;
         _gridLineColor = System.Drawing.SystemColors.Control;
         _selectionBackColor = SystemColors.Highlight;
         _selectionForeColor = SystemColors.HighlightText;
         _headerBackColor = System.Drawing.SystemColors.Control;
         _headerForeColor = System.Drawing.SystemColors.ControlText;
         BackColor = SystemColors.Window;
         ForeColor = SystemColors.WindowText;
      }

      /// <summary>
      /// Gets or sets the background color of the table.
/// </summary>
      [Category("Colors")]
      [Description("The background color.")]
      [Localizable(true)]
      [DefaultValue(typeof(System.Drawing.Color), "Window")]
      [RefreshProperties(RefreshProperties.All)]
      public override Color BackColor
      {
         get
         {
            return base.BackColor;
         }
         set
         {
            base.BackColor = value;
         }
      }
      /// <summary>
      /// Resets to the same color as the DefaultValue attribute.
      /// </summary>
      public override void ResetBackColor()
      {
         this.BackColor = SystemColors.Window;
      }

      /// <summary>
      /// While AlternatingBackColor and GroupBackColor are unset they return BackColor, so a
      /// BackColor change also changes each unset one. Their events are raised and the control
      /// repainted for that reason.
      /// </summary>
      protected override void OnBackColorChanged(EventArgs e)
      {
         base.OnBackColorChanged(e);
         if(_alternatingBackColor == Color.Empty)
         {
            InternalInvalidate();
            this.OnAlternatingBackColorChanged(EventArgs.Empty);
         }
         if(_groupBackColor == Color.Empty)
         {
            InternalInvalidate();
            this.OnGroupBackColorChanged(EventArgs.Empty);
         }
      }

      /// <summary>
      /// Looks up the delegate stored under key in the control's event list and calls it with this
      /// control as sender. With no subscribers nothing happens.
      /// </summary>
      private void FireEvent(object key, EventArgs e)
      {
         EventHandler handler = (EventHandler)this.Events[key];
         if (handler != null)
            handler(this, e);
      }

      /// <summary>
      /// Gets or sets the alternating background color of the table.
/// </summary>
      [Category("Colors")]
      [Localizable(true)]
      [AmbientValue(typeof(Color), "")]
      [Description("The alternating background color.")]
      public Color AlternatingBackColor
      {
         get
         {
            if (_alternatingBackColor == Color.Empty)
                return this.BackColor;
            return _alternatingBackColor;
         }
         set
         {
            // Assigning Color.Empty makes the property follow BackColor again. Only a real change
            // repaints and raises the event.
            if (_alternatingBackColor != value)
            {
               _alternatingBackColor = value;
               this.InternalInvalidate();
               this.OnAlternatingBackColorChanged(EventArgs.Empty);
            }
         }
      }


      /// <summary>
      /// Occurs when the AlternatingBackColor property is changed on the control.
/// </summary>
      [Category("Property Changed")]
      [Description("Occurs when the AlternatingBackColor property is changed on the control.")]
      public event EventHandler AlternatingBackColorChanged
      {
         add
         {
            this.Events.AddHandler(EventAlternatingBackColorChanged, value);
         }
         remove
         {
            this.Events.RemoveHandler(EventAlternatingBackColorChanged, value);
         }
      }

      /// <summary>
      /// Raises the <see cref='AlternatingBackColorChanged'/> event.
      /// </summary>
      /// <param name='e'>An <see cref='System.EventArgs'/> containing the event data.</param>
      protected virtual void OnAlternatingBackColorChanged(EventArgs e)
      {
         this.FireEvent(EventAlternatingBackColorChanged, e);
      }

      /// <summary>
      /// Serialized only when set explicitly, so a value that follows BackColor is not stored.
      /// </summary>
      private bool ShouldSerializeAlternatingBackColor()
      {
         return _alternatingBackColor != Color.Empty;
      }

      /// <summary>
      /// Gets or sets the alternating background color of groups of rows.
/// </summary>
      [Category("Colors")]
      [Localizable(true)]
      [AmbientValue(typeof(Color), "")]
      [Description("The background color for rows groups.")]
      public Color GroupBackColor
      {
         get
         {
            if (_groupBackColor == Color.Empty)
                return this.BackColor;
            return _groupBackColor;
         }
         // Same rules as AlternatingBackColor: Empty follows BackColor, and only a real change
         // repaints and notifies.
         set
         {
            if (_groupBackColor != value)
            {
               _groupBackColor = value;
               InternalInvalidate();
               OnGroupBackColorChanged(EventArgs.Empty);
            }
         }
      }

      /// <summary>
      /// Occurs when the GroupBackColor property is changed on the control.
/// </summary>
      [Category("Property Changed")]
      [Description("Occurs when the GroupBackColor property is changed on the control.")]
      public event EventHandler GroupBackColorChanged
      {
         add
         {
            this.Events.AddHandler(EventGroupBackColorChanged, value);
         }
         remove
         {
            this.Events.RemoveHandler(EventGroupBackColorChanged, value);
         }
      }

      /// <summary>
      /// Raises the <see cref='GroupBackColorChanged'/> event.
      /// </summary>
      /// <param name='e'>An <see cref='System.EventArgs'/> containing the event data.</param>
      protected virtual void OnGroupBackColorChanged(EventArgs e)
      {
         this.FireEvent(EventGroupBackColorChanged, e);
      }

      /// <summary>
      /// Serialized only when set explicitly, as for AlternatingBackColor.
      /// </summary>
      private bool ShouldSerializeGroupBackColor()
      {
         return _groupBackColor != Color.Empty;
      }
      /// <summary>
      /// Gets or sets the foreground color of the table.
/// </summary>
      [Category("Colors")]
      [Description("The foreground color.")]
      [Localizable(true)]
      [DefaultValue(typeof(System.Drawing.Color), "WindowText")]
      public override Color ForeColor
      {
         get
         {
            return base.ForeColor;
         }
         set
         {
            base.ForeColor = value;
         }
      }
      public override void ResetForeColor()
      {
         // Resets to the same color as the DefaultValue attribute.
         this.ForeColor = SystemColors.WindowText;
      }

      /// <summary>
      /// Gets or sets the background color of the non-row area of the grid.
/// </summary>
      [Category("Colors")]
      [Description("The color of the non-row area of the grid.")]
      [Localizable(true)]
      [DefaultValue(typeof(System.Drawing.Color), "AppWorkspace")]
      public Color BackgroundColor
      {
         get
         {
            return _backgroundColor;
         }
         set
         {
            // Repaints and raises the event only on a real change; the grid line and header colors
            // below follow the same pattern.
            if (_backgroundColor != value)
            {
               _backgroundColor = value;
               InternalInvalidate();
               this.OnBackgroundColorChanged(EventArgs.Empty);
            }
         }
      }

      /// <summary>
      /// Occurs when the BackgroundColor property is changed on the control.
/// </summary>
      [Category("Property Changed")]
      [Description("Occurs when the BackgroundColor property is changed on the control.")]
      public event EventHandler BackgroundColorChanged
      {
         add
         {
            this.Events.AddHandler(EventBackgroundColorChanged, value);
         }
         remove
         {
            this.Events.RemoveHandler(EventBackgroundColorChanged, value);
         }
      }

      /// <summary>
      /// Raises the <see cref='BackgroundColorChanged'/> event.
      /// </summary>
      /// <param name='e'>An <see cref='System.EventArgs'/> containing the event data.</param>
      protected virtual void OnBackgroundColorChanged(EventArgs e)
      {
         this.FireEvent(EventBackgroundColorChanged, e);
      }

      /// <summary>
      /// Gets or sets the color of the grid lines.
/// </summary>
      [Category("Colors")]
      [Description("The color of grid lines.")]
      [Localizable(true)]
      [DefaultValue(typeof(System.Drawing.Color), "Control")]
      public Color GridLineColor
      {
         get
         {
            return _gridLineColor;
         }
         set
         {
            if (_gridLineColor != value)
            {
               _gridLineColor = value;
               InternalInvalidate();
               OnGridLineColorChanged(EventArgs.Empty);
            }
         }
      }

      /// <summary>
      /// Occurs when the GridLineColor property is changed on the control.
/// </summary>
      [Category("Property Changed")]
      [Description("Occurs when the GridLineColor property is changed on the control.")]
      public event EventHandler GridLineColorChanged
      {
         add
         {
            this.Events.AddHandler(EventGridLineColorChanged, value);
         }
         remove
         {
            this.Events.RemoveHandler(EventGridLineColorChanged, value);
         }
      }

      /// <summary>
      /// Raises the <see cref='GridLineColorChanged'/> event.
      /// </summary>
      /// <param name='e'>An <see cref='System.EventArgs'/> containing the event data.</param>
      protected virtual void OnGridLineColorChanged(EventArgs e)
      {
         this.FireEvent(EventGridLineColorChanged, e);
      }

      /// <summary>
      /// Gets or sets the header background color of the table.
/// </summary>
      [Category("Colors")]
      [Description("The background color of row and column headers.")]
      [Localizable(true)]
      [DefaultValue(typeof(System.Drawing.Color), "Control")]
      public Color HeaderBackColor
      {
         get
         {
            return _headerBackColor;
         }
         set
         {
            if (_headerBackColor != value)
            {
               _headerBackColor = value;
               this.InternalInvalidate();
               this.OnHeaderBackColorChanged(EventArgs.Empty);
            }
         }
      }

      /// <summary>
      /// Occurs when the HeaderBackColor property is changed on the control.
/// </summary>
      [Category("Property Changed")]
      [Description("Occurs when the HeaderBackColor property is changed on the control.")]
      public event EventHandler HeaderBackColorChanged
      {
         add
         {
            this.Events.AddHandler(EventHeaderBackColorChanged, value);
         }
         remove
         {
            this.Events.RemoveHandler(EventHeaderBackColorChanged, value);
         }
      }

      /// <summary>
      /// Raises the <see cref='HeaderBackColorChanged'/> event.
      /// </summary>
      /// <param name='e'>An <see cref='System.EventArgs'/> containing the event data.</param>
      protected virtual void OnHeaderBackColorChanged(EventArgs e)
      {
         this.FireEvent(EventHeaderBackColorChanged, e);
      }
   }
}
