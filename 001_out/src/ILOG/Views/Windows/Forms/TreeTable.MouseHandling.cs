// File: com/ilog/views/windows/treetable/TreeTable.cs
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using ILOG.Views.Internal;
using ILOG.Views.Internal.Drawing;

namespace ILOG.Views.Windows.Forms {
    /// <summary>
    ///   Represents a Windows control that displays hierarchical
    ///   data in a grid of rows and columns.
    /// </summary>
    public partial class TreeTable : Control,   IRowController, 
                                        ISupportInitialize {
        
        #region private classes (PrintingContext, TableRow, EditTreeTimer)

	    /// <summary>
        ///   This structure defines the mapping for printing the TreeTable
        ///   It allows to have a different offset defined for printing.
        /// </summary>
	    private class PrintingContext {
		    /// <summary>
		    /// Client area to use when printing; it is fixed at construction and exposed read-only.
		    /// </summary>
		    private Rectangle _clientRect;
		    public PrintingContext(Rectangle clientRect) {
			    _clientRect = clientRect;
		    }
		    public Rectangle ClientRect {
			    get {
				    return _clientRect;
			    }
		    }
		    /// <summary>
		    /// Both offsets are always zero, so printing starts at the top-left row and column,
		    /// with no scroll offset applied.
		    /// </summary>
		    public int HorizontalOffset {
			    get {
				    return 0;
			    }
		    }
		    public int VerticalOffset {
			    get {
				    return 0;
			    }
		    }
	    }

	    /// <summary>
	    /// Holds one row's value and height, plus an index and a position. Ordering looks only at
	    /// index, so sorting TableRow objects puts them in ascending index order, and two rows with
	    /// the same index compare equal whatever their values.
	    /// </summary>
	    private class TableRow : IComparable {
		    public Object value;
		    public int height;
		    public int index;
		    public int position;
		    public TableRow(TreeTable table, Object value, int height) {
			    this.value=value;
			    this.height=height;
		    }
		    /// <summary>
		    /// The cast is unconditional, so an argument that is not a TableRow throws
		    /// InvalidCastException, and a null argument throws NullReferenceException when its
		    /// index is read.
		    /// </summary>
		    public int CompareTo(Object obj) {
			    TableRow tr=(TableRow) obj;
			    if (index==tr.index)
				    return 0;
			    if (index<tr.index)
				    return -1;
			    return 1;
		    }
	    }

	    /// <summary>
        ///   The values of this enumerator define the possible results of hit testing.
        /// </summary>	
        ///
	    public enum HitTestType {
		    /// <summary>
            ///   The mouse pointer is on a column header.
            /// </summary>
            ColumnHeader,
		    /// <summary>
            ///   The mouse pointer is on a border used for column resizing.
            /// </summary>
		    ColumnResize,
		    /// <summary>
            ///   The mouse pointer is on a border used for row resizing.
            /// </summary>
		    RowResize,
		    /// <summary>
            ///   The mouse pointer is over a cell.
            /// </summary>
		    Cell,
		    /// <summary>
            ///   The mouse pointer is over a row header.
            /// </summary>
		    RowHeader,
		    /// <summary>
            ///   The result of hit testing does not match any of the above values.
            /// </summary>
		    None
	    }
	    /// <summary>
	    /// The fields are internal so that code inside the control can change a result after
	    /// HitTest, as OnMouseDown does when it forces type to None.
	    /// </summary>
	    public struct HitTestInfo {
		    internal int column;
		    internal int row;
		    internal HitTestType type;

		    /// <summary>
            ///   Get the type of this hit test result.
            /// </summary>
            ///
            /// <remarks>
            ///   A result may be a HitTestType.Cell, a HitTestType.ColumnHeader, etc
            /// </remarks>
            ///
            /// <seealso cref="HitTestType"/>
            public HitTestType Type { get { return type; } }

		    /// <summary>
            ///   Get the row of this hit test result.
            /// </summary>
            ///
            /// <remarks>
            ///   If the result is not a cell, this index will be -1.
            /// </remarks>
            public int Row { get { return row; } }

		    /// <summary>
            ///   Get the column of this hit test result.
            /// </summary>
            ///
            /// <remarks>
            ///   If the result is not a cell, this index will be -1.
            /// </remarks>
            public int Column { get { return column; } }

            /// <summary>
            ///   Get a string representation for this object.
            /// </summary>
            ///
            /// <returns>
            ///   A string representation
            /// </returns>
		    public override string ToString() {
			    // For example, a cell hit at row 3, column 1 prints as "Cell(3x1)".
			    return type + "(" + row + "x" + column + ")";
		    }
	    }

	    /// <summary>
	    /// One-shot timer that starts editing a given cell when it fires. The table holds the
	    /// pending instance in _editTimer.
	    /// </summary>
	    private sealed class EditTreeTimer : Timer {
		    TreeTable table;
		    int row, column;

		    public EditTreeTimer(TreeTable table, int row, int col) {
			    this.table=table;
			    this.row=row;
			    this.column=col;
		    }

		    /// <summary>
		    /// The timer stops at once so it acts a single time. The identity check ignores a tick
		    /// from a timer the table no longer holds. The field is disposed and cleared before
		    /// EditCell runs, so the table never keeps a disposed timer, and any drag selection
		    /// ends before editing begins.
		    /// </summary>
		    protected override void OnTick(EventArgs e) {
			    Stop();
			    if (table._editTimer == this) {
				    table._editTimer.Dispose();
				    table._editTimer = null;
				    table.InMultipleSelection=false;
				    table.EditCell(row, column);
			    }
		    }
	    }

	    #endregion

	    #region instance variables

	    /// <summary>
	    /// Each event key is its own object instance, so keys differ by reference identity alone.
	    /// </summary>
	    static Object EventQueryNewRow     = new Object();
	    static Object EventEditingNavigationChanged = new Object();
	    static Object EventEditingValidated     = new Object();
        static Object EventBeginEdit = new Object();
        static Object EventEndEdit = new Object();
	    static Object EventTreeModelChanged     = new Object();
	    static Object EventOwnerDrawChanged     = new Object();
	    static Object EventAlternatingBackColorChanged = new Object();
	    static Object EventSelectionForeColorChanged = new Object();
	    static Object EventSelectionBackColorChanged = new Object();
	    static Object EventRowHeaderWidthChanged = new Object();
	    static Object EventPreferredRowHeightChanged = new Object();
	    static Object EventRowHeadersVisibleChanged = new Object();
	    static Object EventPreferredColumnWidthChanged = new Object();
	    static Object EventHeaderForeColorChanged = new Object();
	    static Object EventGroupBackColorChanged = new Object();
	    static Object EventBackgroundColorChanged = new Object();
	    static Object EventBorderStyleChanged = new Object();
	    static Object EventCanResizeColumnsChanged = new Object();
        static Object EventReadOnlyChanged = new Object();
        static Object EventAutoExpandChanged = new Object();
	    static Object EventMultiSelectChanged = new Object();
	    static Object EventCanMoveColumnsChanged = new Object();
	    static Object EventCanResizeRowsChanged = new Object();
	    static Object EventColumnHeaderHeightChanged = new Object();
	    static Object EventColumnHeaderVisibleChanged = new Object();
	    static Object EventFlatStyleChanged = new Object();
	    static Object EventGridLineColorChanged = new Object();
	    static Object EventGridLineStyleChanged = new Object();
	    static Object EventHeaderBackColorChanged = new Object();
	    static Object EventHeaderFontChanged = new Object();
	    static Object EventCurrentCellChanged = new Object();
	    static Object EventScrollbarVisibilityChanged = new Object();
	    static Object EventVerticalTextAlignChanged = new Object();

	    #endregion

	    #region Paint

	    /// <summary>
	    /// The old reversible line is erased by drawing it again at the same spot, then redrawn at
	    /// the clamped position. In left-to-right layout the line cannot pass the row header plus
	    /// 2, nor move left of the press point by more than the column width. Example: width 50,
	    /// press at x=200, drag to x=120. Because 80 is more than 50, the position becomes 150,
	    /// which ColumnResizeUp turns into Max(4, 50-50)=4.
	    /// </summary>
	    private void ColumnResizeMove(MouseEventArgs e) {
		    ColumnResizeDrawLine();
		    _resizeColumnPos=e.X;
            int width = _columns[_resizedColumn].Width;
		    if (IsRightToLeft()) {
			    // Right-to-left mirrors the clamp: the line is capped near the row header on the
			    // right and cannot move right of the press point by more than the column width.
			    _resizeColumnPos=Math.Min(_resizeColumnPos, ClientSize.Width-VisibleRowHeaderWidth+2);
			    if (_resizeColumnPos-_lastMouseDown.X > width) {
				    _resizeColumnPos=_lastMouseDown.X+width;
			    }
		    } else {
			    _resizeColumnPos=Math.Max(_resizeColumnPos, VisibleRowHeaderWidth+2);
			    if (_lastMouseDown.X-_resizeColumnPos > width) {
				    _resizeColumnPos=_lastMouseDown.X-width;
			    }
		    }
		    ColumnResizeDrawLine();
	    }

	    /// <summary>
	    /// The final line is erased and resize mode ends. The new width is the old width plus the
	    /// drag distance, with the sign flipped in right-to-left layout, and never less than 4.
	    /// Example: width 80, press at 300, release at 330 gives 110 left-to-right or 50
	    /// right-to-left.
	    /// </summary>
	    private void ColumnResizeUp(MouseEventArgs e) {
		    ColumnResizeDrawLine();
		    SetFlag(FlagResizingColumn, false);
		    int width;
		    if (IsRightToLeft()) {
			    width=Math.Max(4, _columns[_resizedColumn].Width-
					    (_resizeColumnPos-_lastMouseDown.X));
		    } else {
			    width=Math.Max(4, _columns[_resizedColumn].Width+
					    (_resizeColumnPos-_lastMouseDown.X));
		    }
		    _columns[_resizedColumn].Width=width;
	    }

	    /// <summary>
	    /// Pending painting is flushed first so a repaint does not land between drawing and erasing
	    /// the XOR line. The line is skipped when its x lies outside the client area. Because the
	    /// same check applies to drawing and erasing at one position, the pairs stay balanced. The
	    /// line stops above the horizontal scroll bar.
	    /// </summary>
	    private void ColumnResizeDrawLine() {
		    InternalUpdate();
		    if (! ClientRectangle.Contains(new Point(_resizeColumnPos, 0))) {
			    return;
		    }
		    ControlPaint.DrawReversibleLine(PointToScreen(new Point(_resizeColumnPos, 0)),
				    PointToScreen(new Point(_resizeColumnPos, ClientSize.Height-HScrollBarHeight)),
				    Color.Black);
	    }

	    /// <summary>
	    /// Enters row-resize mode and draws the first guide line. RowResizeMove and RowResizeUp
	    /// erase it by drawing it again at the stored position.
	    /// </summary>
	    private void RowResizeDown(MouseEventArgs e, int row) {
		    SetFlag(FlagResizingRow, true);
		    _resizedRow=row;
		    _resizeRowPos=e.Y;
		    RowResizeDrawLine();
	    }

	    /// <summary>
	    /// The line cannot rise above the column header plus 2, nor rise above the press point by
	    /// more than the row height. Example: height 20, press at y=100, drag to y=60. Because 40
	    /// is more than 20, the position becomes 80, and RowResizeUp sets the height to Max(4,
	    /// 20-20)=4.
	    /// </summary>
	    private void RowResizeMove(MouseEventArgs e) {
		    RowResizeDrawLine();
		    _resizeRowPos=e.Y;
		    _resizeRowPos=Math.Max(_resizeRowPos, VisibleColumnHeaderHeight+2);
		    if (_lastMouseDown.Y-_resizeRowPos > GetRowHeight(_resizedRow)) {
			    _resizeRowPos=_lastMouseDown.Y-GetRowHeight(_resizedRow);
		    }
		    RowResizeDrawLine();
	    }

	    private void RowResizeUp(MouseEventArgs e) {
		    RowResizeDrawLine();
		    SetFlag(FlagResizingRow, false);
		    int height=Math.Max(4, GetRowHeight(_resizedRow)+
				    (_resizeRowPos-_lastMouseDown.Y));
		    SetRowHeight(_resizedRow, height);
	    }

	    /// <summary>
	    /// The horizontal guide line stops before the vertical scroll bar.
	    /// </summary>
	    private void RowResizeDrawLine() {
		    InternalUpdate();
		    if (! ClientRectangle.Contains(new Point(0, _resizeRowPos))) {
			    return;
		    }
		    ControlPaint.DrawReversibleLine(PointToScreen(new Point(0, _resizeRowPos)),
				    PointToScreen(new Point(ClientSize.Width-VScrollBarWidth, _resizeRowPos)),
				    Color.Black);
	    }

	    /// <summary>
	    /// Handlers are tried in a fixed order: drag selection, then row resize, column resize and
	    /// column move. Only when none is active does the pointer get hit-tested to choose the
	    /// cursor and tooltip.
	    /// </summary>
	    protected override void OnMouseMove(MouseEventArgs e) {
		    try {
			    if (InMultipleSelection) {
				    // Drag selection grows only after the pointer has moved more than the system
				    // drag height since the last growth. Growing it cancels any pending edit on
				    // release, stops current editing, and selects from the anchor to the row
				    // nearest the pointer.
				    int dragSize=SystemInformation.DragSize.Height;
				    int newRow=ClosestRowFromPosition(e.Y);
				    if (Math.Abs(_lastDragPosition-e.Y) > dragSize && ValidSelectionAnchor()) {
					    _allowEditOnButtonUp=false;
					    StopEditing();
					    SetSelectionInterval(newRow, _selectionAnchor);
					    // The adjusting flag is restored to its saved value, not simply cleared,
					    // so a caller that had already set it keeps its state.
					    bool saved=FirstVisibleRowAdjusting;
					    FirstVisibleRowAdjusting=true;
					    EnsureRowVisible(newRow);
					    FirstVisibleRowAdjusting=saved;
					    _lastDragPosition=e.Y;
				    }
			    } else if (GetFlag(FlagResizingRow)) {
				    RowResizeMove(e);
			    } else if (GetFlag(FlagResizingColumn)) {
				    ColumnResizeMove(e);
			    } else if (GetFlag(FlagMovingColumn)) {
				    ColumnMovingMove(e);
			    } else {
				    HitTestInfo hti=HitTest(new Point(e.X, e.Y));
				    // The cursor in use is remembered before switching to a resize cursor. Away
				    // from any resize border, the remembered cursor is put back and forgotten.
				    if (CanResizeColumns && hti.Type==HitTestType.ColumnResize) {
					    _restoreCursor=Cursor;
					    Cursor=Cursors.SizeWE;
				    } else if (CanResizeRows && hti.Type==HitTestType.RowResize) {
					    _restoreCursor=Cursor;
					    Cursor=Cursors.SizeNS;
				    } else {
					    Cursor=_restoreCursor;
					    _restoreCursor=null;
				    }
				    // Tooltips appear only over cells while no cell is being edited.
				    // _tooltipObject caches the area of the current tip so it is not recomputed
				    // while the pointer stays inside it. A width of -1 marks that no area is
				    // cached.
				    if (hti.Type==HitTestType.Cell && !IsEditing()) {
					    TableColumn col=Columns[hti.Column];
					    if (col.ShowToolTip) {
						    Point mousePos=new Point(e.X, e.Y);
						    if (_tooltipObject.Width==-1 || !_tooltipObject.Contains(mousePos)) {
							    _tooltip.Active = false;
							    Rectangle cellBounds=GetCellBounds(hti.Row, hti.Column);
							    // The column works in cell-relative coordinates. Its tip area is
							    // moved back into control coordinates and clipped to the cell, and
							    // an empty result means no tip.
							    Point offset=new Point(mousePos.X-cellBounds.X,
									    mousePos.Y-cellBounds.Y);
							    Rectangle toolTipRect=col.GetToolTipArea(hti.Row, offset);
							    toolTipRect.Offset(cellBounds.Location);
							    toolTipRect.Intersect(cellBounds);
							    String tipstring;
							    if (toolTipRect.Width==0 || toolTipRect.Height==0) {
								    tipstring=null;
							    } else if (col.ShouldShowToolTip(hti.Row, offset)) {
								    tipstring=col.GetToolTipValue(hti.Row, offset);
							    } else {
								    tipstring=null;
							    }
							    _tooltip.SetToolTip(this, tipstring);
							    // The tooltip was deactivated above, so a null or empty text
							    // leaves it inactive.
							    if (tipstring!=null && tipstring.Length!=0) {
								    _tooltip.Active=true;
							    }
							    _tooltipObject=toolTipRect;
						    }
					    } else {
						    _tooltip.SetToolTip(this, null);
						    _tooltipObject.Width=-1;
					    }
				    } else {
					    _tooltip.SetToolTip(this, null);
					    _tooltipObject.Width=-1;
				    }
			    }
			    // Any exception raised while handling the move goes to OnInteractionException as
			    // non-terminating instead of leaving this method.
			    InternalUpdate();
			    base.OnMouseMove(e);
		    } catch (Exception ex) {
			    UnhandledExceptionEventArgs args
			    = new UnhandledExceptionEventArgs(ex, false);
			    OnInteractionException(args);
		    }
	    }

	    /// <summary>
	    /// Release ends whichever drag mode is active. Otherwise, a left release ends drag
	    /// selection and then either starts the delayed edit or, if the press was on a column
	    /// header, makes that column current, but only when the release lands on the same header.
	    /// </summary>
	    protected override void OnMouseUp(MouseEventArgs e) {
		    try {
			    base.OnMouseUp(e);
			    if (GetFlag(FlagMovingColumn)) {
				    ColumnMoveUp(e);
			    } else if (GetFlag(FlagResizingRow)) {
				    RowResizeUp(e);
			    } else if (GetFlag(FlagResizingColumn)) {
				    ColumnResizeUp(e);
			    } else if (e.Button==MouseButtons.Left) {
				    if (InMultipleSelection) {
					    InMultipleSelection=false;
				    }
				    // The hit test uses the press point rather than the release point, so the
				    // delayed edit targets the cell that was originally clicked.
				    HitTestInfo info=HitTest(_lastMouseDown);
				    if (_allowEditOnButtonUp) {
					    StartTreeEditTimer(info.Row, info.Column);
				    } else if (info.Type==HitTestType.ColumnHeader) {
					    int column=info.Column;
					    info=HitTest(new Point(e.X, e.Y));
					    if (info.Type==HitTestType.ColumnHeader && info.column==column) {
						    CurrentColumn=info.Column;
					    }
				    }
			    }
			    InternalUpdate();
		    } catch (Exception ex) {
			    UnhandledExceptionEventArgs args
			    = new UnhandledExceptionEventArgs(ex, false);
			    OnInteractionException(args);
		    }
	    }
        #endregion

	    #region Selection

	    /// <summary>
	    /// Callers check this before using the anchor as one end of a range, since the anchor must
	    /// be between 0 and RowCount-1.
	    /// </summary>
	    private bool ValidSelectionAnchor() {
		    return _selectionAnchor>=0 && _selectionAnchor<RowCount;
	    }

	    /// <summary>
	    /// Only single clicks on a real row are handled. A right click makes the row current and
	    /// the anchor, and keeps an existing selection if it already includes the row. On a left
	    /// click, Shift works only under MultiSelect and needs a valid anchor. The anchor stays
	    /// fixed on Shift-clicks, so repeated Shift-clicks extend from the same row.
	    /// </summary>
	    private void RowMouseDown(MouseEventArgs e, HitTestInfo hti) {
		    int row=hti.Row;
		    if (e.Clicks!=1 || row==-1) {
			    return;
		    }
		    if (e.Button==MouseButtons.Right) {
			    CurrentRow=row;
			    _selectionAnchor=row;
			    if (!IsSelected(row)) {
				    SetSelectionInterval(row, row);
			    }
			    return;
		    }
		    if (e.Button==MouseButtons.Left) {
			    bool withShift=MultiSelect &&
					    (Control.ModifierKeys & Keys.Shift)!=0;
			    bool withControl=(Control.ModifierKeys & Keys.Control)!=0;
			    // A click outside a cell, such as on the row header, makes column 0 current.
			    if (hti.Type==HitTestType.Cell) {
				    SetCurrentCell(row, hti.Column);
			    } else {
				    SetCurrentCell(row, 0);
			    }
			    if (withShift && ValidSelectionAnchor()) {
				    if (withControl) {
					    AddSelectionInterval(_selectionAnchor, row);
				    } else {
					    SetSelectionInterval(_selectionAnchor, row);
				    }
				    return;
			    }
			    // Control is not gated by MultiSelect. With MultiSelect off, Control-clicking a
			    // selected row deselects it, while Control-clicking another row makes it the only
			    // selection. A plain click selects the row and, under MultiSelect, starts drag
			    // selection from the press Y.
			    _selectionAnchor=row;
			    if (withControl) {
				    if (IsSelected(row)) {
					    RemoveSelectionInterval(row, row);
				    } else if (MultiSelect) {
					    AddSelectionInterval(row, row);
				    } else {
					    SetSelectionInterval(row, row);
				    }
			    } else {
				    InMultipleSelection=MultiSelect;
				    _lastDragPosition=e.Y;
				    SetSelectionInterval(row, row);
			    }
		    }
	    }

	    /// <summary>
	    /// The setter acts only on a change, so SelectionAdjusting is switched on once when drag
	    /// selection starts and off once when it ends.
	    /// </summary>
	    private bool InMultipleSelection {
		    get {
			    return GetFlag(FlagInMultipleSelection);
		    }
		    set {
			    if (GetFlag(FlagInMultipleSelection) != value) {
				    SetFlag(FlagInMultipleSelection, value);
				    SelectionAdjusting=value;
			    }
		    }
	    }

	    #endregion

        #region Operations

        /// <summary>
        ///  Simulate image click onto image button at specified point
        /// </summary>
        ///
        /// <param name="pt">
        ///   the point on image button where to click
        /// </param>
        public void OnImageClick(Point pt) {
            // The point is in control coordinates. If it lies on a visible scroll bar, it is
            // shifted into that bar's coordinates and sent to the bar. On the vertical bar, arrow
            // hits step through GetNewScrollBarValue, where a negative result leaves the value
            // unchanged.
            if (_hScrollBar!=null && GetFlag(FlagHScrollBarVisible)) {
                Rectangle hScrollRect=_hScrollBar.Bounds;
                if (hScrollRect.Contains(pt)) {
                    using (ScrollBarWrapper sb=new ScrollBarWrapper(_hScrollBar)) {
                        pt.Offset(-_hScrollBar.Left, -_hScrollBar.Top);
                        sb.OnClick(pt);
                    }
                    return;
                }
            }
            if (_vScrollBar!=null && GetFlag(FlagVScrollBarVisible)) {
                if (_vScrollBar.Bounds.Contains(pt)) {
                    using (ScrollBarWrapper sb=new ScrollBarWrapper(_vScrollBar)) {
                        pt.Offset(-_vScrollBar.Left, -_vScrollBar.Top);
                        ScrollEventType scrollEvent=sb.HitTest(pt);
                        switch (scrollEvent) {
                        case ScrollEventType.SmallDecrement:
                        case ScrollEventType.SmallIncrement:
                            int val=GetNewScrollBarValue(scrollEvent);
                            if (val >= 0) {
                                _vScrollBar.Value = val;
                            }
                            break;
                        default:
                            sb.OnClick(pt);
                            break;
                    }
                    }
                    return;
                }
            }
            // Elsewhere, the click is simulated as one left press and release with zero wheel
            // delta, passed through the normal mouse handlers.
            MouseEventArgs mouseEvent=new MouseEventArgs(MouseButtons.Left,
                    1, pt.X, pt.Y, 0);
            OnMouseDown(mouseEvent);
            OnMouseUp(mouseEvent);
        }
        
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand,Flags=System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m) {
            // For this message, under visual styles with a Fixed3D border, the border is drawn by
            // DrawUtil and base processing is skipped. On cancel mode, every drag state and any
            // pending edit is dropped, _cancelInteraction is set for OnMouseDown to see, the
            // tooltip is hidden, the cursor is restored, and the control repaints before base
            // processing.
            if (m.Msg==0x85 && Application.RenderWithVisualStyles && _borderStyle==BorderStyle.Fixed3D) {
                DrawUtil.DrawFlatVisualStyleBorder(ref m);
                return;
            } else if (m.Msg==(int)Msg.WM_CANCELMODE) {
                SetFlag(FlagMovingColumn, false);
        	    SetFlag(FlagResizingRow, false);
        	    SetFlag(FlagResizingColumn, false);
        	    SetFlag(FlagInMultipleSelection, false);
        	    _allowEditOnButtonUp=false;
        	    _cancelInteraction=true;
        	    if (_tooltip!=null) {
        		    _tooltip.SetToolTip(this, null);
        		    _tooltipObject.Width=-1;
        		    _tooltip.Active = false;
        	    }
                Cursor=_restoreCursor;
                _restoreCursor=null;
                InternalInvalidate();
            } else if ((m.Msg==(int)Msg.WM_CONTEXTMENU) &&
                    (GetFlag(FlagMovingColumn) || GetFlag(FlagResizingRow) ||
                    GetFlag(FlagResizingColumn) || InMultipleSelection ||
                    _allowEditOnButtonUp)) {
			    return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// When the control sits in a form, editing is validated and focus is taken first. The
        /// press is ignored if focus was not gained or if a cancel-mode message arrived during
        /// those calls.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) {
            try {
		        if (TopLevelControl!=null) {
			        _cancelInteraction=false;
			        InternalValidateEditing();
			        Focus();
			        if (!Focused || _cancelInteraction) {
				        return;
			        }
		        }
                _lastMouseDown=new Point(e.X, e.Y);
                _allowEditOnButtonUp=false;
                HitTestInfo hti=HitTest(_lastMouseDown);
                // A press in the area between the two scroll bars is treated as hitting nothing.
                if (GetRectangleBetweenScrollBars().Contains(_lastMouseDown)) {
                    hti.type=HitTestType.None;
                }
                switch (hti.Type) {
			        case HitTestType.RowHeader:
				        RowMouseDown(e, hti);
				        break;
			        case HitTestType.Cell:
			 	        Rectangle cellBounds=GetCellBounds(hti.Row, hti.Column);
                        TableColumn tableColumn=Columns[hti.Column];
				        bool tree=tableColumn is TreeColumn;
				        bool toggleExpand=false;
				        StopTreeEditTimer();
				        // Odd click counts (1 or 3) take the single-click path, and even counts
				        // are double clicks. A double click reaches only tree columns through
				        // OnDoubleClick. On a triple click, RowMouseDown returns at once because
				        // it accepts only Clicks==1.
				        if (e.Clicks%2==1) { // simple or triple click
					        bool sel=IsSelected(hti.Row);
					        bool withShift=MultiSelect &&
							        ((Control.ModifierKeys & Keys.Shift)!=0);
					        bool withControl=MultiSelect &&
							        ((Control.ModifierKeys & Keys.Control)!=0);
					        if (e.Button==MouseButtons.Left) {
						        if (tree && ((TreeColumn) tableColumn).HitTestExpandButton(
								    new Point(e.X, e.Y),
								    hti.Row,
								    cellBounds,
								    IsRightToLeft())) {
							        toggleExpand=true;
							        ((TreeColumn) tableColumn).OnExpandButtonClicked(hti.Row);
							        // Handling stops if the row index is no longer below RowCount
							        // after the expand toggle.
							        if (hti.Row>=RowCount) {
								        return;
							        }
						        }
					        }
					        RowMouseDown(e, hti);
					        // A plain left click on an editable cell edits non-tree columns at
					        // once. In a tree column, editing is deferred until release, and only
					        // if the row was already selected before this press and the expand
					        // button was not hit. So the first click on a tree row only selects
					        // it.
					        if (e.Button==MouseButtons.Left && ! withShift && !withControl && CanEditCell(hti.Row, hti.Column)) {
						        if (! tree) {
							        EditCell(hti.Row, hti.Column, e);
						        } else if (sel && ! toggleExpand) {
							        _allowEditOnButtonUp=true;
						        }
					        }
				        } else if (tree) {
                            (tableColumn as TreeColumn).OnDoubleClick(hti.Row);
				        }
				        break;
			        case HitTestType.ColumnResize:
				        if (e.Button==MouseButtons.Left && CanResizeColumns) {
					        // A double click on a border auto-sizes the column and returns early,
					        // skipping base.OnMouseDown.
					        if (e.Clicks==2) {
						        AutoResizeColumn(hti.Column);
						        InternalUpdate();
						        return;
					        } else {
						        ColumnResizeDown(e, hti.Column);
					        }
				        }
				        break;
			        case HitTestType.RowResize:
				        if (e.Button==MouseButtons.Left && CanResizeRows) {
					        if (e.Clicks==2) {
						        AutoResizeRow(hti.Row);
						        InternalUpdate();
						        return;
					        } else {
						        RowResizeDown(e, hti.Row);
					        }
				        }
				        break;
			        case HitTestType.ColumnHeader:
				        // Column moving starts only on a single left click with CanMoveColumns
				        // enabled.
				        if (e.Button==MouseButtons.Left && CanMoveColumns && e.Clicks==1) {
					        ColumnMoveDown(e, hti.Column);
				        }
				        break;
		        }
		        InternalUpdate();
                base.OnMouseDown(e);
            } catch (Exception ex) {
                UnhandledExceptionEventArgs args
                    = new UnhandledExceptionEventArgs(ex, false);
                OnInteractionException(args);
            }
        }

	    #region Scrolling

	    /*
	     * Scrolling methods
	     */

	    public void ScrollUp() {
		    // Scrolling up stops at row 0. ScrollDown has no upper check here.
		    if (FirstVisibleRow>0) {
			    FirstVisibleRow--;
		    }
	    }

	    public void ScrollDown() {
		    FirstVisibleRow++;
	    }

	    /// <summary>
	    /// Paging moves from VerticalOffset by the vertical scroll bar's LargeChange, so
	    /// _vScrollBar must exist.
	    /// </summary>
	    public void PageUp() {
		    VerticalScrollTo(VerticalOffset-_vScrollBar.LargeChange);
	    }

	    public void PageDown() {
		    VerticalScrollTo(VerticalOffset+_vScrollBar.LargeChange);
	    }

	    #endregion Scrolling

        /// <summary>
        ///   Get or set the use of compatible rendering.
        /// </summary>
        /// <remarks>
        /// <para>
        ///   If set to <b>true</b>, then the rendering is identical to the
        ///   rendering used in the previous version of Gantt for .NET.
        /// </para>
        /// <para>
        ///   Default is <b>false</b>.
        /// </para>
        /// </remarks>
        [ DefaultValue( false ) ]
        [ Description( "Specifies if the text rendering should be " +
         "compatible with old version of Gantt for .NET" ) ]
        [ Category( "Behavior" ) ]
        public bool UseCompatibleTextRendering {
            // The backing field is tri-state: -1 follows DrawUtil's default, 1 means true, and 0
            // means false. While printing, the getter always returns true.
            get {
                if (IsPrinting()) {
                    return true;
                }
                if (_useCompatibleTextRendering==-1) {
                    return DrawUtil.UseCompatibleTextRenderingDefault;
                }
                return (_useCompatibleTextRendering==1);
            }

            set {
                // The setter compares against the effective value. Setting a value equal to the
                // default while unset leaves the field at -1, still following the default. While
                // printing, setting true is ignored.
                if (UseCompatibleTextRendering != value) {
                    _useCompatibleTextRendering=value ? 1 : 0;
                    Invalidate();
                }
            }
        }
        #endregion
    }
}
