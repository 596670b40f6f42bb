/*
 * Keeps a flat list of displayed rows (_rows) that mirrors the expanded part of a tree held by a
 * TreeModelView. Expanding a node inserts its visible descendants right after it, and collapsing
 * removes the rows through its last visible descendant. Each TableRow carries its index, its
 * cumulative y position and its height, and _rowIndexes maps a node to its row for lookups. Rows
 * taken off screen can be parked in _tableRowsCache so their heights survive a collapse. Every
 * insert or remove also shifts the current row, the editing row and the selection bounds, then
 * notifies listeners, updates scrolling and repaints, unless FlagLargeExpandCollapse is set; the
 * bulk operations set that flag and notify once at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using ILOG.Views.Internal;
using ILOG.Views.Internal.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ILOG.Views.Windows.Forms
{
	/// <summary>
	/// Displays a hierarchical table of data.
	/// </summary>
	[Description("Displays a hierarchical table of data.")]
	[DefaultProperty("Columns")]
	[Designer("ILOG.Views.Windows.Forms.Design.TreeTableDesigner, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(System.ComponentModel.Design.IDesigner))]
	[LicenseProvider(typeof(ILOG.Views.Internal.ILOGGanttLicenseProvider))]
	public partial class TreeTable : System.Windows.Forms.Control, IRowController,
		ISupportInitialize
	{
		internal const int defaultRowHeaderWidth = 35;
		internal const int defaultPreferredColumnWidth = 75;
		internal const int xmargin = 2;
		internal const int ymargin = 1;

		/// <summary>
		/// Bit masks combined into _flags through SetFlag and GetFlag; each constant uses its own
		/// bit, so the flags are independent.
		/// </summary>
		private const ulong FlagMultiSelect = 1UL << 0;
		private const ulong FlagReadOnly = 1UL << 1;
		private const ulong FlagUpdatingScroll = 1UL << 2;
		private const ulong FlagInitializing = 1UL << 3;
		private const ulong FlagInMultipleSelection = 1UL << 4;
		private const ulong FlagResizingRow = 1UL << 5;
		private const ulong FlagResizingColumn = 1UL << 6;
		private const ulong FlagCanResizeRow = 1UL << 7;
		private const ulong FlagCanResizeColumn = 1UL << 8;
		private const ulong FlagSettingVerticalScrollbarValues = 1UL << 9;
		private const ulong FlagScrollingHorizontally = 1UL << 10;
		private const ulong FlagMovingColumn = 1UL << 11;
		private const ulong FlagCanMoveColumn = 1UL << 12;
		private const ulong FlagLargeExpandCollapse = 1UL << 13;
		private const ulong FlagVScrollBarVisible = 1UL << 14;
		private const ulong FlagHScrollBarVisible = 1UL << 15;
		private const ulong FlagAutoExpand = 1UL << 16;

		const int MIN = -1;
		const int MAX = Int32.MaxValue;

		private License _license;
		private IComponent _designHost;
		private TreeTable.PrintingContext _printingContext;

		private TreeModelView		_view;

		// Line style

		private GridLineStyle		_gridLineStyle;

		// Displayed columns
		private TableColumnCollection _columns;

		// Layout

		private BorderStyle _borderStyle = BorderStyle.Fixed3D;

		private int			_columnHeaderHeight = -1;

		private int			_preferredRowHeight = - 1;

		// Drawing surface
		private int			_rowHeaderWidth;
		private bool		_rowHeaderVisible;
		private bool		_columnHeaderVisible;

		// Cache containing TableRow instance indexed by its value.
		private Hashtable	_tableRowsCache = new Hashtable();
		/// <summary>
		/// Maps a node value to its TableRow in _rows; IndexOfRow reads row.index from here, so
		/// that index must be kept current by RecomputeRowIndexesAndPositions after any insert or
		/// remove.
		/// </summary>
		private Hashtable	_rowIndexes = new Hashtable();
		// current row and column
		private int			_currentRow;
		private int			_currentCol;

		// shared properties across columns
		private int			_preferredColumnWidth;

		// LAF
		private System.Drawing.StringAlignment _verticalAlignment;
		private bool		_adjusting;
		private bool		_oldAdjusting;

		// prevent multiple updating
		private int			_updating;

		// Fonts
		private System.Drawing.Font	_headerFont;

		// header text properties
		private System.Drawing.Color _headerBackColor;
		private System.Drawing.Color _headerForeColor;

		// colors
		private System.Drawing.Color _alternatingBackColor;
		private System.Drawing.Color _backgroundColor;
		private System.Drawing.Color _selectionBackColor;
		private System.Drawing.Color _selectionForeColor;
		private System.Drawing.Color _groupBackColor;
		private System.Drawing.Color _gridLineColor;

		// scrolling support
		private int			_horizontalOffset = 0;// scrolling offset
		private int			_verticalOffset = 0; // scrolling offset

		// scroll bars
		private System.Windows.Forms.HScrollBar _hScrollBar;
		private System.Windows.Forms.VScrollBar _vScrollBar;

		// scroll bars visibility
		private ScrollBarVisibility _vScrollBarVisibility;
		private ScrollBarVisibility _hScrollBarVisibility;

		// resizing support
		int					_resizeRowPos;
		int					_resizedRow;
		int					_resizeColumnPos;

		//  moving support
		int					_movedColumnPos;
		int					_destinationColumnIndex;
		int					_initialMoveColumnPos;

		// selection support
		int					_selectionAnchor = -1;
		bool				_selectionAdjusting;

		Point				_lastMouseDown;

		// popup message support
		int					_resizedColumn;
		int					_movedColumn;
		Cursor				_restoreCursor;

		// editing support
		int					_editingRow = -1;
		int					_editingColumn = -1;
		Timer				_editTimer;
		bool				_allowEditOnButtonUp;
		ITreeTableCellEditor _defaultEditor;
		ITreeTableCellEditor _defaultTimeSpanEditor;
		ITreeTableCellEditor _cellEditor;
		Control				_editorComp;
		bool				_editingNavigation = true;
		bool				_cancelInteraction;

		// tooltips
		internal Rectangle	_tooltipObject = new Rectangle(-1, -1, -1, -1);
		internal ToolTip _tooltip;

		// rows
		private List<TableRow> _rows = new List<TableRow>();

		// selection management
		private HashSet _selectedRows = new HashSet();

		/// <summary>
		/// Meaning depends on AutoExpand: when it is true this set holds the collapsed nodes, and
		/// when it is false it holds the expanded nodes, so an empty set means every node is in the
		/// default state.
		/// </summary>
		private HashSet _expandedCollapsedRows = new HashSet();

		// misc stuff
		private ulong _flags;
		private FlatStyle _flatStyle = FlatStyle.Standard;

		// Fast operations
		private int _lastDragPosition = -1;
		private int _fontHeight;
		private bool _ownerDraw = false;
		/// <summary>
		/// The sentinels int.MaxValue and -1 stand for an empty selection range; InsertRows and
		/// RemoveRows shift these bounds as rows move.
		/// </summary>
		private int _minSelectedIndex = int.MaxValue;
		private int _maxSelectedIndex = -1;
		private int _firstChangedIndex = int.MaxValue;
		private int _lastChangedIndex = -1;
		private int _firstAdjustedIndex = int.MaxValue;
		private int _lastAdjustedIndex = -1;
		private DrawTableCellEventArgs _ownerDrawArgs = new DrawTableCellEventArgs();

		// displayed value
		private int _useCompatibleTextRendering = -1;

		private bool _columnsModified = false;
		private bool _hideExpandedParents = false;
		private bool _settingValueWithEditor = false;

		// event handlers
		private DrawTableCellEventHandler drawCell;
		private TableSelectionChangedEventHandler selectionChanged;
		private UnhandledExceptionEventHandler unhandledException;

		public TreeTable() : this(true)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal TreeTable(bool checkLicense)
		{
			// Passing false skips license validation, so _license stays null and Dispose has no
			// license to release.
			if (checkLicense)
				ValidateLicense(typeof(TreeTable), this);

			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
				ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint |
				ControlStyles.DoubleBuffer, 
				true);

			// Clears the initializing bit explicitly so IsInitializing reads false until BeginInit
			// is called.
			SetFlag(FlagInitializing, false);

			_columns = new TableColumnCollection(this);

			CreateScrollBars();

			// This method must be called *AFTER* the scroll bars have been created.
			_fontHeight = ComputePreferredFontHeight();

			InitColors();
			_gridLineStyle = GridLineStyle.Solid;

			_rowHeaderVisible = true;
			_columnHeaderVisible = true;
			_rowHeaderWidth = defaultRowHeaderWidth;
			_preferredColumnWidth = defaultPreferredColumnWidth;

			_tooltip = new ToolTip();

			SetFlag(FlagMultiSelect, true);
			SetFlag(FlagCanResizeColumn, true);
			SetFlag(FlagCanMoveColumn, true);
			SetFlag(FlagCanResizeRow, true);
			SetFlag(FlagAutoExpand, true);

			// Starts with an empty DefaultTreeModel; TreeChanged stays subscribed until Dispose
			// removes it.
			_view = new TreeModelView(new DefaultTreeModel());
			_view.TreeModelChanged += new TreeModelChangeEventHandler(TreeChanged);

			Columns.AddRange(CreateDefaultColumns());
			// Cleared after the default columns are added, so the flag reads false right after
			// construction.
			_columnsModified = false;
			UpdateScroll();
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ValidateLicense(System.Type type, object instance)
		{
			// LicenseManager.Validate throws a LicenseException when no valid license is found; a
			// license of any other type is rejected as well.
			_license = LicenseManager.Validate(type, instance);
			if (_license.GetType() != typeof(ILOG.Views.Internal.ILOGLicense))
 				throw new LicenseException(type, instance, "Invalid License");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Release the reference to the tree model when the tree table is
				// disposed to avoid memory leaks.
				this._view.TreeModelChanged -= new TreeModelChangeEventHandler(TreeChanged);
				this._view.TreeModel = null;
				if (this._vScrollBar != null)
					_vScrollBar.Dispose();
				if (this._hScrollBar != null)
					_hScrollBar.Dispose();
				// Each column is disposed along with the table.
				foreach (TableColumn col in Columns)
				{
					col.Dispose();
				}
				if (this._license != null)
				{
					_license.Dispose();
					_license = null;
				}
			}
			base.Dispose(disposing);
		}

		// Shortcuts for Model and view

		internal bool IsGroup(int index)
		{
			// A displayed row counts as a group when its value is not contained in TreeModel;
			// GetValueAt throws for an index outside 0..RowCount-1.
			object node = GetValueAt(index);
			return !TreeModel.Contains(node);
		}

		// implementation of ITreeModel

		public object GetChild(object node, int index)
		{
			return _view.GetChild(node, index);
		}

		public int GetChildCount(object node)
		{
			return _view.GetChildCount(node);
		}

		public bool IsLeaf(object node)
		{
			return _view.IsLeaf(node);
		}

		public int GetIndexOfChild(object node, object child)
		{
			return _view.GetIndexOfChild(node, child);
		}

		public object GetParent(object node)
		{
			return _view.GetParent(node);
		}

		private NodeStateChangeEventHandler nodeStateChanging;
		[Description("Occurs when a node is being expanded or collapsed.")]
		[Category("Behavior")]
		public event NodeStateChangeEventHandler NodeStateChanging
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { nodeStateChanging += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { nodeStateChanging -= value; }
		}

		protected virtual void OnNodeStateChanging(NodeStateChangeEventArgs e)
		{
			if (nodeStateChanging != null)
				nodeStateChanging(this, e);
		}

		private NodeStateChangeEventHandler nodeStateChanged;
		[Category("Behavior")]
		[Description("Event fired after a node has been expanded or collapsed.")]
		public event NodeStateChangeEventHandler NodeStateChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { nodeStateChanged += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { nodeStateChanged -= value; }
		}

		protected virtual void OnNodeStateChanged(NodeStateChangeEventArgs e)
		{
			if (nodeStateChanged != null)
				nodeStateChanged(this, e);
		}

		public bool IsLeaf(int row)
		{
			object node = GetValueAt(row);
			return _view.IsLeaf(node);
		}

		public bool IsRowExpanded(int row)
		{
			object node = GetValueAt(row);
			if (!AutoExpand)
				return (_expandedCollapsedRows.Contains(node));
			else
				return (!_expandedCollapsedRows.Contains(node));

		}

		public bool IsRowExpanded(object node)
		{
			if (node == null) /* root is expanded */
				return true;

			if (!AutoExpand)
				return (_expandedCollapsedRows.Contains(node));
			else
				return (!_expandedCollapsedRows.Contains(node));
		}

		[Category("Behavior")]
		[Description("Indicates the default expand/collapse state of tree nodes.")]
		[DefaultValue(true)]
		public bool AutoExpand
		{
			get
			{
				return GetFlag(FlagAutoExpand);
			}
			set
			{
				// In design mode the rows are rebuilt from the model; otherwise the state set is
				// converted so each node already shown keeps its current expanded or collapsed
				// state under the new default.
				if (AutoExpand != value)
				{
					SetFlag(FlagAutoExpand, value);
					if (DesignMode)
					{
						RefreshFromModel();
					}
					else
					{
						RecomputeExpandedCollapsedRows();										
					}
					OnAutoExpandChanged(EventArgs.Empty);
					InternalInvalidate();
				}
			}
		}

		private void RecomputeExpandedCollapsedRow(object node, HashSet expandedCollapsedRows)
		{
			// AutoExpand has just changed, so the old set holds the expanded nodes where the new one holds
			// the collapsed ones, or the other way round
			bool inOldSet = _expandedCollapsedRows.Contains(node);
			if(!inOldSet && !IsLeaf(node))
				expandedCollapsedRows.Add(node);
		}

		private void RecomputeExpandedCollapsedRows()
		{
			HashSet newCollapsedRows = new HashSet();
			foreach (TableRow row in _rows)
			{
				RecomputeExpandedCollapsedRow(row.value, newCollapsedRows);
			}
			foreach (TableRow row in _tableRowsCache.Values)
			{
				RecomputeExpandedCollapsedRow(row.value, newCollapsedRows);
			}
			_expandedCollapsedRows = newCollapsedRows;
		}

		[Description("Occurs when the AutoExpand property is changed on the control.")]
		[Category("Property Changed")]
		public event EventHandler AutoExpandChanged
		{
			add { this.Events.AddHandler (EventAutoExpandChanged, value); }
			remove { this.Events.RemoveHandler (EventAutoExpandChanged, value); }
		}

		protected virtual void OnAutoExpandChanged(EventArgs e)
		{
			FireEvent(EventAutoExpandChanged, e);
		}

		[Browsable(false)]
		internal bool HideExpandedParent
		{
			get
			{
				return _hideExpandedParents;
			}
			set
			{
				// Rows are rebuilt from the model right away, so the change shows at once.
				_hideExpandedParents = value;
				RefreshFromModel();
			}
		}

		// IRowController implementation

		public void ExpandRow(object node)
		{
			// Acts only on a collapsed non-leaf node, and NodeStateChanging may cancel it. The
			// state is recorded first; if the node is displayed, its visible descendants are then
			// inserted directly after it, and if it is not displayed only the state changes.
			if (!IsRowExpanded(node) && !IsLeaf(node))
			{
				NodeStateChangeEventArgs e = new NodeStateChangeEventArgs(node, true);
				OnNodeStateChanging(e);
				if (e.Cancel)
					return;
				if (AutoExpand)
					_expandedCollapsedRows.Remove(node);
				else
					_expandedCollapsedRows.Add(node);
				int index = IndexOfRow(node);
				if (index != -1)
				{
					System.Collections.IList newrows = GetVisibleRows(node);
					InsertRows(index + 1, newrows, true);

					// With hidden parents, the parent row is removed after its children are
					// inserted, so its first child takes over the parent's index.
					if (HideExpandedParent)
						RemoveRows(index, 1, true);
				}
				OnNodeStateChanged(e);
			}
		}

		public void ExpandRow(int row)
		{
			ExpandRow(GetValueAt(row));
		}

		public void CollapseRow(object node)
		{
			// The rows removed run from index+1 through the last visible descendant. Example: node
			// at 4 whose last visible descendant is at 9 gives count 5, so rows 5 to 9 go.
			// GetLastDescendant needs the node still marked expanded, which is why the state set
			// is updated only at the end.
			if (IsRowExpanded(node) )
			{
				NodeStateChangeEventArgs e = new NodeStateChangeEventArgs(node, false);
				OnNodeStateChanging(e);
				if (e.Cancel)
					return;
				int index = IndexOfRow(node);
				if (index != -1)
				{
					int count;
					object last = GetLastDescendant(node);
					if (last == null)
						last = node;
					int lastIndex = IndexOfRow(last);
					if (lastIndex == -1)
						throw new System.IndexOutOfRangeException("CollapseRow: lastIndex == -1 !");
					count = IndexOfRow(last) - index;
					if (count > 0)
					{
						RemoveRows(index + 1, count, true);
					}
				}
				else if (HideExpandedParent)
				{
					int childCount = GetChildCount(node);
					if (childCount != 0)
					{
						// "Hide" the row by deleting it and its descendants.
						int firstIndex = IndexOfFirstDescendant(node);
						int lastIndex = IndexOfLastDescendant(node);
						if (firstIndex == -1 || lastIndex == -1)
							return;
						RemoveRows(firstIndex, lastIndex - firstIndex + 1, true);
						InsertRows(firstIndex, new object[] {node}, true);
					}
				}
				
				if (AutoExpand)
					_expandedCollapsedRows.Add(node);
				else
					_expandedCollapsedRows.Remove(node);
				OnNodeStateChanged(e);
			}
		}

		public int IndexOfFirstDescendant(object node)
		{
			object firstChild = TreeModelUtil.GetFirstChild(_view, node);
			while (firstChild != null)
			{
				int index = IndexOfRow(firstChild);
				if (index != -1)
				{
					return index;
				}
				firstChild = TreeModelUtil.GetFirstChild(_view, firstChild);
			}
			return -1;
		}

		public int IndexOfLastDescendant(object node)
		{
			object last = GetLastDescendant(node);
			if (last == null)
				return -1;
			return IndexOfRow(last);
		}

		public void CollapseRow(int row)
		{
			CollapseRow(GetValueAt(row));
		}

		public bool IsRowVisible(object node)
		{
			return node == null || _rowIndexes.Contains(node);
		}

		private object GetPreviousVisible(object node)
		{
			object up = TreeModelUtil.GetUpSibling(_view, node);
			if (up == null)
			{
				return GetParent(node);
			}
			else
			{
				object last = GetLastDescendant(up);
				return last != null ? last : up;
			}
		}

		private object GetNextVisible(object node)
		{
			if (_view.GetChildCount(node) != 0 && IsRowExpanded(node))
			{
				return TreeModelUtil.GetFirstChild(_view, node);
			}
			else
			{
				object r = TreeModelUtil.GetSibling(_view, node);
				if (r != null)
					return r;
				else
				{
					object parent = _view.GetParent(node);
					while (parent != null)
					{
						r = TreeModelUtil.GetSibling(_view, parent);
						if (r != null)
							return r;
						parent = _view.GetParent(parent);
					}
				}
				return null;
			}
		}

		public void ExpandAll(object node)
		{
			int count = GetChildCount(node);
			for (int i = 0; i < count; i++)
			{
				ExpandAll(GetChild(node, i));
			}
			if (node != null && !this.IsRowExpanded(node))
				this.ExpandRow(node);
		}

		public void ExpandAll(int row)
		{
			ExpandAll(GetValueAt(row));
		}

		public void ExpandAll()
		{
			// The flag suppresses the per-call notifications in InsertRows and RemoveRows, so only
			// one change event, scroll update and repaint follow; finally clears it even if an
			// expansion throws.
			SetFlag(FlagLargeExpandCollapse, true);
			try
			{
				ExpandAll(null);
				OnRowControllerChanged(new RowControllerChangeEventArgs());
				UpdateScroll();
				InternalInvalidate();
			}
			finally
			{
				SetFlag(FlagLargeExpandCollapse, false);
			}
		}

		public void ShowOutlineLevel(int level)
		{
			// Level 1 shows only the top-level nodes, collapsed. One is added because the null
			// root takes the first level: ShowOutlineLevel(1) calls the helper with (null, 2),
			// which collapses each top-level child at level 1.
			if (level < 1)
				throw new ArgumentOutOfRangeException("level must be greater or equal to 1");
			SetFlag(FlagLargeExpandCollapse, true);
			try
			{
				if (ShowOutlineLevel(null, level+1))
				{
					OnRowControllerChanged(new RowControllerChangeEventArgs());
					UpdateScroll();
					InternalInvalidate();
				}
			}
			finally
			{
				SetFlag(FlagLargeExpandCollapse, false);
			}
		}

		private bool ShowOutlineLevel(object node, int level)
		{
			bool refresh = false;
			if (level > 1)
			{
				int count = GetChildCount(node);
				if (level == 2)
				{
					// At level 2 the children are visited from last to first and each is
					// collapsed, since a call at level 1 collapses an expanded node.
					for (int i = 0; i < count; i++)
						refresh = ShowOutlineLevel(GetChild(node, count-i-1), level - 1) ? true : refresh;
				}
				else
				{
					for (int i = 0; i < count; i++)
						refresh = ShowOutlineLevel(GetChild(node, i), level - 1) ? true : refresh;
				}
				// The node is expanded only after its children have been brought to their target
				// states.
				if (node != null && !this.IsLeaf(node) && !this.IsRowExpanded(node))
				{
					ExpandRow(node);
					refresh = true;
				}
			}
			else
				if (node != null && this.IsRowExpanded(node))
				{
					CollapseRow(node);
					refresh = true;
				}
			return refresh;
		}

		public void CollapseAll(object node)
		{
			// For the root, every top-level node is collapsed first, last to first, which removes
			// all their descendant rows; the recursion that follows then changes only the state of
			// nodes that are no longer displayed.
			if (node == null)
			{
				int count = GetChildCount(null);
				for (int i = 0; i < count; i++)
				{
					CollapseRow(GetChild(null, count - 1 - i));
				}
				for (int i = 0; i < count; i++)
				{
					CollapseAll(GetChild(null, count - 1 - i));
				}
			}
			else
			{
				// The node is collapsed before its descendants, so collapsing the descendants
				// finds no displayed rows and only updates the state set.
				if (IsRowExpanded(node))
					CollapseRow(node);
				int count = GetChildCount(node);
				for (int i = 0; i < count; i++)
				{
					CollapseAll(GetChild(node, count - 1 - i));
				}
			}
		}

		public void CollapseAll(int row)
		{
			CollapseAll(GetValueAt(row));
		}

		public void CollapseAll()
		{
			SetFlag(FlagLargeExpandCollapse, true);
			try
			{
				CollapseAll(null);
				OnRowControllerChanged(new RowControllerChangeEventArgs());
				UpdateScroll();
				InternalInvalidate();
			}
			finally
			{
				SetFlag(FlagLargeExpandCollapse, false);
			}
		}

		internal void ToggleExpandRow(int row)
		{
			if (this.IsLeaf(row))
				return;
			if (this.IsRowExpanded(row))
				this.CollapseRow(row);
			else
			{
				object nextRow = (row + 1) < RowCount ? GetValueAt(row + 1) : null;
				this.ExpandRow(row);
				// Disable auto-scroll feature when the tree node is already fully displayed
				if (!this.IsRowExpanded(row))
					return;
				// With no following node, the last row of the table ends the range.
				int nextRowIndex = (nextRow != null ? this.IndexOfRow(nextRow) : this.RowCount) - 1;
				if (nextRowIndex >= 0)
					this.EnsureRowVisible(row, nextRowIndex);
			}
		}

		private object GetLastDescendant(object node)
		{
			object last = node;
			while (_view.GetChildCount(last) != 0 && IsRowExpanded(last))
				last = TreeModelUtil.GetLastChild(_view, last);
			if (last != node)
				return last;
			else
				return null;
		}

		private object GetLastChild(object node)
		{
			return TreeModelUtil.GetLastChild(_view, node);
		}

		private object GetFirstChild(object node)
		{
			return TreeModelUtil.GetFirstChild(_view, node);
		}

		public void BeginInit()
		{
			if (IsInitializing())
				return;
			SetFlag(FlagInitializing, true);
		}

		public void EndInit()
		{
			if (!IsInitializing())
				return;
			SetFlag(FlagInitializing, false);
			foreach (TableColumn col in Columns)
			{
				col.EndInitTable();
			}
		}

		public bool IsInitializing()
		{
			return GetFlag(FlagInitializing);
		}

		// IRowController Overriden methods
		private RowControllerChangeEventHandler rowControllerChanged;
		[Browsable(false)]
		public event RowControllerChangeEventHandler RowControllerChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { rowControllerChanged += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { rowControllerChanged -= value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FirstVisibleRowAdjusting
		{
			get
			{
				return _adjusting;
			}
			set
			{
				// Listeners are told the first visible row only when adjusting ends.
				if (_adjusting != value)
				{
					_adjusting = value;
					if (!_adjusting)
						OnRowControllerChanged(
							new RowControllerChangeEventArgs(FirstVisibleRow));
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int FirstVisibleRow
		{
			get
			{
				return RowIndexFromPosition(VerticalOffset);
			}
			set
			{
				// An empty table accepts 0. The offset is clamped to Maximum - LargeChange + 1,
				// the highest value a scroll bar can reach by scrolling. Example: Maximum 999 and
				// LargeChange 200 cap the offset at 800. Any edit in progress is validated before
				// the view scrolls.
				if (value < 0 || (RowCount != 0 && value >= RowCount))
					throw new IndexOutOfRangeException("FirstVisibleRow must be  between 0 and the row count-1");
				int newOffset = PositionFromRowIndex(value);
				newOffset = Math.Min(newOffset, _vScrollBar.Maximum - _vScrollBar.LargeChange + 1);
				if (newOffset != VerticalOffset)
				{
					InternalValidateEditing();
					VerticalScrollTo(newOffset);
				}
			}
		}

		// Access to the current indexes

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CurrentRow
		{
			get
			{
				return _currentRow;
			}
			set
			{
				if (_currentRow != value)
				{
					// Moves through SetCurrentCell and keeps the current column.
					SetCurrentCell(value, _currentCol);
				}
			}
		}

		public int GetRowPosition(int row)
		{
			// Converts a row to a client y coordinate. Example: header 20, row position 150 and
			// vertical offset 100 give 70; a negative result means the row is scrolled above the
			// header.
			return VisibleColumnHeaderHeight + PositionFromRowIndex(row) -
				VerticalOffset;
		}

		// Row height management

		public int GetRowHeight(int rowIndex)
		{
			if (rowIndex < 0 || rowIndex >= _rows.Count)
				throw new IndexOutOfRangeException("The value must be between 0 and RowCount-1");
			return GetRow(rowIndex).height;
		}

		private bool InternalSetRowHeight(int rowIndex, int newHeight)
		{
			int oldHeight = GetRowHeight(rowIndex);
			if (oldHeight != newHeight)
			{
				TableRow row = GetRow(rowIndex);
				row.height = newHeight;
				return true;
			}
			return false;
		}

		public int GetRowHeight(object node)
		{
			if (!_view.Contains(node))
				throw new System.ArgumentException("The node is not part of the tree table", "node");
			int index = IndexOfRow(node);
			if (index != -1)
			{
				return GetRowHeight(index);
			}
			else
			{
				TableRow row = _tableRowsCache[node] as TableRow;
				return row != null ? row.height : PreferredRowHeight;
			}
		}

		public void SetRowHeight(object node, int height)
		{
			if (!_view.Contains(node))
				throw new System.ArgumentException("The node is not part of the tree table", "node");
			int index = IndexOfRow(node);
			if (index != -1)
			{
				SetRowHeight(index, height);
			}
			else
			{
				// For a node that is not displayed, the height is stored in a cached TableRow,
				// which FindOrCreateRow reuses when the node is shown.
				TableRow row = _tableRowsCache[node] as TableRow;
				if (row == null)
					_tableRowsCache[node] = new TableRow(this, node, height);
				else
					row.height = height;
			}
		}

		public void SetRowHeight(int rowIndex, int newHeight)
		{
			if (rowIndex < 0 || rowIndex >= _rows.Count)
				throw new IndexOutOfRangeException("rowIndex must be between 0 and RowCount-1");
			if (newHeight < 0)
				throw new System.ArgumentOutOfRangeException("row height must be a positive integer");
			// Positions are recomputed from rowIndex+1, because the resized row's own position
			// does not change; only the rows below it move.
			if (InternalSetRowHeight(rowIndex, newHeight))
			{
				RecomputeRowIndexesAndPositions(rowIndex + 1);
				OnRowControllerChanged(
					new RowControllerChangeEventArgs(rowIndex, newHeight));
				UpdateScroll();
				InternalInvalidate();
			}
		}

		public void SetRowHeights(int height)
		{
			if (height < 0)
				throw new System.ArgumentOutOfRangeException("row height must be a positive integer");
			// Applies to both displayed and cached rows, and the stored preferred height is
			// updated as well, then all positions are recomputed from row 0.
			foreach (TableRow row in _rows)
			{
				row.height = height;
			}
			foreach (TableRow row in _tableRowsCache.Values)
			{
				row.height = height;
			}
			if (PreferredRowHeight != height)
				_preferredRowHeight = height;
			RecomputeRowIndexesAndPositions(0);
			OnRowControllerChanged(new RowControllerChangeEventArgs());
			UpdateScroll();
			InternalInvalidate();
		}

		// from the interface

		[Browsable(false)]
		public int RowCount
		{
			get
			{
				return _rows.Count;
			}
		}

		public object GetValueAt(int rowIndex)
		{
			if (rowIndex < 0 || rowIndex >= _rows.Count)
				throw new IndexOutOfRangeException("rowIndex must be between 0 and RowCount-1");
			return _rows[rowIndex].value;
		}

		// Enhanced from the interface

		public int IndexOfRow(object node)
		{
			// A Hashtable returns null for a missing key, so a node that is not displayed gives
			// -1.
			TableRow row = (TableRow)_rowIndexes[node];
			if (row != null)
				return row.index;
			else
				return -1;
		}

		// row management

		private void RemoveAllRows()
		{
			// Clears everything without caching: the dropped TableRows are discarded, so their
			// custom heights are lost, unlike rows removed by RemoveRows with cacheRows set.
			if (RowCount == 0)
				return;
			StopEditing();
			ClearSelection();
			_currentRow = 0;
			_selectionAnchor = -1;
			_rows.Clear();
			_rowIndexes.Clear();
			_selectedRows.Clear();
			OnRowControllerChanged(new RowControllerChangeEventArgs());
			UpdateScroll();
			InternalInvalidate();
		}

		protected void RemoveRows(int index, int count, bool cacheRows)
		{
			if (count == 0)
				return;
			//  clear the selection range 
			RemoveSelectionInterval(index, index + count - 1, false);
			_selectionAnchor = -1;
			// Shortcut to remove rows, which minimizes the number of OnRowControllerChanged calls,
			// thereby minimizing the number of recomputing of the scrollbar state and repaints.
			if (_cellEditor != null)
			{
				if (EditingRow >= index && EditingRow <= index + count - 1)
					StopEditing();
				else if (EditingRow > index + count - 1)
					_editingRow = _editingRow - count;
			}

			// remove rows in node range and reset indices.
			int i;
			for (i = 0; i < count; i++)
			{
				TableRow tableRow = _rows[index + i];
				_rowIndexes.Remove(tableRow.value);
				if (cacheRows)
					_tableRowsCache[tableRow.value] = tableRow;
			}
			_rows.RemoveRange(index, count);

			// Example: removing rows 5 to 7 (index 5, count 3) moves a current row of 10 to 7. A
			// current row of 6, inside the range, keeps the value 6, which now points at what was
			// row 9, unless the clamp below pulls it back to the last row.
			if (_currentRow > index + count - 1)
				_currentRow = Math.Max(0, _currentRow - count);

			int rowCount = _rows.Count;
			if (_currentRow >= rowCount)
				_currentRow = Math.Max(rowCount - 1, 0);

			if (_selectedRows.Count > 0)
			{
				if (index + count - 1 < _minSelectedIndex)
				{
					_minSelectedIndex -= count;
					_maxSelectedIndex -= count;
				}
				else if (index + count - 1 < _maxSelectedIndex)
				{
					_maxSelectedIndex -= count;
				}
			}

			// Every row from index onward has moved, so its index and position must be rebuilt
			// before IndexOfRow or GetRowPosition can be used again.
			RecomputeRowIndexesAndPositions(index);
			if (!GetFlag(FlagLargeExpandCollapse))
			{
				OnRowControllerChanged(new RowControllerChangeEventArgs(
					RowControllerAction.Delete, index, count));
				UpdateScroll();
				InternalInvalidate();
			}
		}

		private void SetRows(IList rows, bool useCache)
		{
			RemoveAllRows();
			// Capacity is trimmed only when it exceeds both three times the new row count and 1000
			// entries.
			if (_rows.Capacity > (3 * rows.Count) && _rows.Capacity > 1000)
			{
				// Free memory by shrinking down the capacity.
				_rows.TrimExcess();
			}
			InsertRows(0, rows, useCache);
		}

		private void EnsureRowCapacity(int count)
		{
			int n = this._rows.Count + count;
			if (this._rows.Capacity < n)
				this._rows.Capacity = n;
		}

		protected void InsertRows(int index, IList objects, bool useCache)
		{
			int count = objects.Count;
			if (count == 0)
				return;
			// Example: inserting 2 rows at index 3 moves an editing or current row at 3 to 5; rows
			// above index 3 keep their numbers, and the selection bounds shift by the same rule.
			if (IsEditing() && (EditingRow >= index))
				_editingRow += count;

			if (_currentRow >= index)
				_currentRow += count;
			if (!this.IsSelectionEmpty())
			{
				if (_minSelectedIndex >= index)
				{
					_minSelectedIndex += count;
					_maxSelectedIndex += count;
				}
				else if (_maxSelectedIndex >= index)
				{
					_maxSelectedIndex += count;
				}
			}
			_selectionAnchor = -1;

			// Keeps the current row within the new range 0 to the new row count minus 1.
			if (_currentRow < 0)
				_currentRow = 0;
			else if (_currentRow > _rows.Count + count - 1)
				_currentRow = _rows.Count + count - 1;
			// Positions are chained from the row just before the insertion point. Example: a
			// previous row at position 40 with height 20 places the first new row at 60.
			TableRow last = (index == 0) ? null : _rows[index - 1];
			TableRow[] newRows = new TableRow[count];
			for (int i = 0; i < count; i++)
			{
				object value = objects[i];
				TableRow row = FindOrCreateRow(value, useCache);
				row.index = index + i;
				newRows[i] = row;
				_rowIndexes[value] = row;
				row.position = (last == null) ? 0 : last.position + last.height;
				last = row;
			}
			_rows.InsertRange(index, newRows);
			// Rows after the inserted block still hold their old indexes and positions until this
			// recompute.
			RecomputeRowIndexesAndPositions(index + count);
			if (!GetFlag(FlagLargeExpandCollapse))
			{
				OnRowControllerChanged(new RowControllerChangeEventArgs(
					RowControllerAction.Add, index, count));
				UpdateScroll();
				InternalInvalidate();
			}
		}

		private TableRow FindOrCreateRow(object value, bool useCache)
		{
			TableRow row = useCache ? _tableRowsCache[value] as TableRow : null;
			if (row != null)
			{
				row.value = value;
				_tableRowsCache.Remove(value);
			}
			if (row == null)
				row = new TableRow(this, value, PreferredRowHeight);
			return row;
		}

		private void RecomputeRowIndexesAndPositions(int index)
		{
			TableRow last = (index == 0) ? null : _rows[index - 1];
			for (int i = index, count = RowCount; i < count; i++)
			{
				TableRow row = _rows[i];
				row.index = i;
				row.position = (last == null) ? 0 : last.position + last.height;
				last = row;
			}
		}
	}
}
