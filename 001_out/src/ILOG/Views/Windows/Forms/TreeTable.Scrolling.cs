/*
 * Implements the scrolling, printing, repaint-suspension, row-selection and painting side of the
 * table control. Scroll bar events and the Ensure*Visible methods all end in ScrollTo, which
 * clamps the offsets, snaps the vertical offset to the top of a row, syncs both scroll bars while
 * guard flags stop the change handlers from re-entering, then shifts the drawn pixels or
 * invalidates and raises RowControllerChanged. The public selection methods check their indexes
 * and call ChangeSelectionInterval, which updates each row through SetSelectedState and then sends
 * one notification for the rows that really changed. While SelectionAdjusting is on, those changes
 * are also collected and sent again as one final event when it turns off. Every repaint request
 * goes through the BeginUpdate counter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Windows.Forms;
using ILOG.Views.Internal;
using ILOG.Views.Internal.Drawing;
using ILOG.Views.Internal.Collections;

namespace ILOG.Views.Windows.Forms
{
    /// <summary>
    /// Displays a table of data.
    /// </summary>
    public partial class TreeTable : Control, IRowController, ISupportInitialize
    {
        //-------------------Table printing

        /// <summary>
        /// Prints the grid in the specified bounds.
        /// </summary>
        /// <param name="pe">The page to print and the settings of 
        /// the document to print.</param>
        /// <param name="bounds">The bounds of the grid.</param>
        public virtual void PrintGrid(PrintPageEventArgs pe, RectangleF bounds)
        {
            // The grid is printed when the table has any rows or any columns; a table with neither
            // leaves the page untouched.
            if (RowCount != 0 || Columns.Count != 0)
            {
                try
                {
                    // While the printing context is set, IsPrinting returns true, so PaintGrid
                    // runs against the given bounds instead of the window; Rectangle.Round rounds
                    // each coordinate, e.g. (10.6, 20.4, 100.4, 50) becomes (11, 20, 100, 50).
                    InitPrintingContext(Rectangle.Round(bounds));
                    PaintGrid(pe.Graphics);
                }
                finally
                {
                    // Reset in finally so IsPrinting is false again even if painting throws;
                    // otherwise later screen paints would still use the page bounds.
                    ResetPrintingContext();
                }
            }
        }
        /// <summary>
        /// Prints the column headers in the specified bounds.
        /// </summary>
        /// <param name="pe">The page to print and the settings of 
        /// the document to print.</param>
        /// <param name="bounds">The bounds of the headers.</param>
        public virtual void PrintColumnsHeaders(PrintPageEventArgs pe,
            RectangleF bounds)
        {
            // Headers are only printed when at least one column exists.
            if (Columns.Count != 0)
            {
                try
                {
                    InitPrintingContext(Rectangle.Round(bounds));
                    PaintColumnHeaders(pe.Graphics);
                }
                finally
                {
                    ResetPrintingContext();
                }
            }
        }

        /// <summary>
        /// The context's lifetime is exactly one print call; it is created here and cleared by
        /// ResetPrintingContext.
        /// </summary>
        private void InitPrintingContext(Rectangle clientRect)
        {
            _printingContext = new PrintingContext(clientRect);
        }

        private void ResetPrintingContext()
        {
            _printingContext = null;
        }

        /// <summary>
        /// A non-null context is the only marker of an active print call.
        /// </summary>
        internal bool IsPrinting()
        {
            return _printingContext != null;
        }

        //-------------------Updating control

        internal void InternalInvalidate(Rectangle rect)
        {
            // Requests made between BeginUpdate and EndUpdate are dropped rather than queued;
            // EndUpdate repaints the whole control when the counter reaches zero, so nothing is
            // lost.
            if (CanInvalidate)
            {
                Invalidate(rect);
            }
        }
        internal void InternalInvalidate()
        {
            if (CanInvalidate)
            {
                Invalidate();
            }
        }
        /// <summary>
        /// Control.Update paints any pending invalid area at once instead of waiting for the next
        /// paint message; it is skipped while updates are suspended.
        /// </summary>
        internal void InternalUpdate()
        {
            if (CanInvalidate)
            {
                this.Update();
            }
        }

        /// <summary>
        /// True only when every BeginUpdate has been matched by an EndUpdate.
        /// </summary>
        private bool CanInvalidate
        {
            get
            {
              return _updating == 0;
            }
        }

        /// <summary>
        /// Suspends the painting of the table until
        /// <see cref="EndUpdate"/> is called.
        /// </summary>
        public void BeginUpdate()
        {
            // Calls nest as a counter: two BeginUpdate calls need two EndUpdate calls before
            // painting resumes.
            _updating++;
        }

        /// <summary>
        /// Resumes the painting of the table suspended by
        /// <see cref="BeginUpdate"/>.
        /// </summary>
        public void EndUpdate()
        {
            // Extra EndUpdate calls made while the counter is zero are ignored, so the counter
            // never goes negative.
            if (_updating > 0)
            {
                _updating--;
                if (_updating == 0)
                {
                    // Invalidate(true) also invalidates child controls such as the scroll bars,
                    // because their own repaints were dropped too.
                    Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Sets the horizontal range to the total column width and LargeChange to the visible
        /// width. Example: columns totalling 500, client width 300, row header 50 and vertical bar
        /// 17 give layoutWidth 233, so the offset is limited to 0..268. With columns totalling 100,
        /// layoutWidth is capped at 101, the only offset is 0 and the bar is disabled.
        /// </summary>
        private void UpdateHorizontalScroll()
        {
            int min = 0;
            int max = GetColumnsWidth();
            // Visible width for columns is the client width minus the row header and vertical
            // scroll bar, floored at zero for very narrow controls.
            int layoutWidth = Math.Max(0, ClientSize.Width
                - VisibleRowHeaderWidth
                - VScrollBarWidth);
            // Capping at max + 1 makes LargeChange cover the whole range when all columns fit; the
            // Enabled test below relies on this equality.
            if (layoutWidth > max + 1)
                layoutWidth = max + 1;
            // The field is clamped directly instead of going through ScrollTo, so no pixel scroll
            // happens; the InternalInvalidate at the end repaints with the corrected offset.
            if (HorizontalOffset < min)
            {
                _horizontalOffset = min;
            }
            if (HorizontalOffset > max - layoutWidth + 1)
            {
                _horizontalOffset = max - layoutWidth + 1;
            }

            // Minimum, Maximum and LargeChange are set before Value, so the clamped offset always
            // lies inside the new range when it is assigned.
            _hScrollBar.Minimum = min;
            _hScrollBar.Maximum = max;
            _hScrollBar.LargeChange = layoutWidth;
            _hScrollBar.Value = HorizontalOffset;
            // Each arrow click moves 10 pixels horizontally, unlike the vertical bar, which steps
            // by row heights.
            _hScrollBar.SmallChange = 10;
            _hScrollBar.Enabled = (layoutWidth != max + 1);
            InternalInvalidate();
        }

        /// <summary>
        /// Returns the sum of the heights of all the rows.
        /// </summary>
        /// <returns>
        /// The sum of the heights of the rows.
        /// The result absolute value can be larger than the view height.
        /// </returns>
        public int GetRowHeightSum()
        {
            // Derived from the top of the last row plus its height rather than by summing every
            // row; an empty table gives 0. Example: if the last row starts at 40 and is 20 high,
            // the sum is 60.
            int columnHeight = 0;
            int count = RowCount;
            if (count != 0)
            {
                columnHeight = PositionFromRowIndex(count - 1)
                    + GetRowHeight(count - 1);
            }
            return columnHeight;
        }

        /// <summary>
        /// Returns the cells rectangle.
        /// </summary>
        [Browsable(false)]
        public Rectangle CellsRectangle
        {
            get
            {
                // Starts from the client area and removes the column header band at the top, the
                // horizontal bar at the bottom, and the row header and vertical bar widths.
                // Example: a 300x200 client with header height 25, bars 17 and row headers 40
                // gives (40, 25, 243, 158) left to right.
                Rectangle rect = ClientRectangle;

                int columnHeaderHeight = VisibleColumnHeaderHeight;
                rect.Y += columnHeaderHeight;
                rect.Height -= columnHeaderHeight;

                rect.Height -= HScrollBarHeight;

                int rowHeaderWidth = VisibleRowHeaderWidth;
                int vScrollBarWidth = VScrollBarWidth;
                // In right-to-left layout the vertical bar is on the left and the row headers on
                // the right, so the cells start after the scroll bar instead of after the headers.
                if (!IsRightToLeft())
                    rect.X += rowHeaderWidth;
                else
                    rect.X += vScrollBarWidth;
                rect.Width -= rowHeaderWidth;
                rect.Width -= vScrollBarWidth;
                return (rect);
            }
        }

        /// <summary>
        /// x and y are pixel deltas (old offset minus new offset) by which the drawn content is
        /// shifted. Only one axis at a time is moved natively.
        /// </summary>
        private void ScrollWindow(int x, int y)
        {
            // No movement needs no repaint.
            if (x == 0 && y == 0)
                return;
            // Without a window handle there are no pixels to move, and a diagonal move cannot keep
            // both header bands fixed with one rectangle, so the whole control is repainted
            // instead.
            if (!IsHandleCreated || (x != 0 && y != 0))
            {
                InternalInvalidate();
                return;
            }

            Rectangle rect = ClientRectangle;
            // For a vertical move the column header band is excluded so the headers stay in place
            // while rows move.
            if (y != 0)
            {
                rect.Y += VisibleColumnHeaderHeight;
                rect.Height -= VisibleColumnHeaderHeight;
            }
            // The horizontal scroll bar strip is never moved.
            rect.Height -= HScrollBarHeight;
            // For a horizontal move the row header band is excluded. In right-to-left layout the
            // headers are on the right, so X stays at 0 and the delta is negated because content
            // moves the opposite way on screen.
            if (x != 0)
            {
                rect.Width -= VisibleRowHeaderWidth;
                if (!IsRightToLeft())
                    rect.X += VisibleRowHeaderWidth;
                else
                    x = -x;
            }
            // The native ScrollWindow call moves the pixels inside r, using it as both the scroll
            // and clip rectangle, and invalidates the strip that was uncovered.
            if (rect.Height > 0 && rect.Width > 0)
            {
                RECT r = new RECT(rect);
                UnsafeNativeMethods.ScrollWindow(
                    Handle, x, y, ref r, ref r);
            }
            // The tiled background is aligned to the horizontal offset in OnPaintBackground, so
            // after a horizontal move the row header strip, which was not moved, must be repainted
            // to match the new tile position.
            if (x != 0 && BackgroundImage != null &&
                VisibleRowHeaderWidth != 0)
            {
                rect = this.ClientRectangle;
                if (IsRightToLeft())
                    rect.X = rect.Right - VisibleRowHeaderWidth;
                rect.Width = VisibleRowHeaderWidth;
                rect.Y = VisibleColumnHeaderHeight;
                InternalInvalidate(rect);
            }
        }

        /// <summary>
        /// Gets or sets the horizontal scroll to a specific position.
        /// </summary>
        [DesignerSerializationVisibility(
            DesignerSerializationVisibility.Hidden)]
        [ReadOnly(true)]
        [Browsable(false)]
        public int HorizontalOffset
        {
            // Setting this goes through ScrollTo, so the value is clamped and the view is scrolled
            // and repainted, not just stored.
            get { return _horizontalOffset; }
            set { HorizontalScrollTo(value); }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(
            DesignerSerializationVisibility.Hidden)]
        internal int VerticalOffset
        {
            // Read-only; the vertical offset changes only through ScrollTo, which keeps it on a
            // row boundary.
            get { return _verticalOffset; }
        }

        private void HorizontalScrollTo(int value)
        {
            ScrollTo(value, VerticalOffset);
        }
        private void VerticalScrollTo(int value)
        {
            ScrollTo(HorizontalOffset, value);
        }

        /// <summary>
        /// Central scroll routine. x is clamped to the reachable range of the horizontal bar,
        /// Maximum - LargeChange + 1. y is first snapped to the top of the row containing it and
        /// then clamped the same way. Example: with 20-pixel rows, y = 55 lies in row 2 and becomes
        /// 40.
        /// </summary>
        private void ScrollTo(int x, int y)
        {
            x = Math.Max(_hScrollBar.Minimum, x);
            x = Math.Min(_hScrollBar.Maximum - _hScrollBar.LargeChange + 1, x);

            // Clamping the row index keeps positions past the last row, or a negative index,
            // inside 0..RowCount-1.
            int fr = Math.Max(0, Math.Min(RowIndexFromPosition(y),
                RowCount - 1));
            y = PositionFromRowIndex(fr);
            y = Math.Max(_vScrollBar.Minimum, y);
            y = Math.Min(_vScrollBar.Maximum - _vScrollBar.LargeChange + 1, y);

            // Both flags are raised while the scroll bar values are written, so
            // HandleHorizontalScroll and HandleVerticalScroll, which return early when they see
            // them, do not re-enter ScrollTo.
            SetFlag(FlagScrollingHorizontally, true);
            SetFlag(FlagSettingVerticalScrollbarValues, true);
            if (x != _hScrollBar.Value)
            {
                _hScrollBar.Value = x;
            }
            if (y != _vScrollBar.Value)
            {
                _vScrollBar.Value = y;
            }
            SetFlag(FlagSettingVerticalScrollbarValues, false);
            SetFlag(FlagScrollingHorizontally, false);

            // The rest runs only if an offset really changed; the comparison uses the old fields,
            // which are overwritten only after ScrollWindow has used them.
            if (x != HorizontalOffset || y != VerticalOffset)
            {
                // An active editor is ended and any tooltip is cleared because both are placed on
                // cells that are about to move.
                StopEditing();

                if (_tooltip != null)
                {
                    _tooltip.SetToolTip(this, null);
                    _tooltipObject.Width = -1;
                    _tooltip.Active = false;
                }
                bool rowsScrolling = y != VerticalOffset;
                // Pixels are moved natively only when updates are not suspended and either the
                // first visible row is being adjusted (thumb drag) or only the horizontal offset
                // changed; other cases repaint everything. Example: horizontal offset 0 to 30
                // calls ScrollWindow(-30, 0), shifting content left by 30.
                if (_updating == 0 &&
                    (FirstVisibleRowAdjusting || !rowsScrolling))
                {
                    ScrollWindow(HorizontalOffset - x, VerticalOffset - y);
                }
                else
                {
                    InternalInvalidate();
                }
                // Offsets are stored after the pixel move but before any paint is processed, so
                // the repaint of uncovered areas draws with the new offsets.
                _horizontalOffset = x;
                _verticalOffset = y;
                // During a thumb drag the view is painted at once so it follows the mouse.
                if (FirstVisibleRowAdjusting)
                {
                    InternalUpdate();
                }
                // Only a vertical change tells columns and listeners that the first visible row
                // moved.
                if (rowsScrolling)
                    OnRowControllerChanged(
                        new RowControllerChangeEventArgs(
                            this.FirstVisibleRow));
            }
        }
        /// <summary>
        /// Recomputes the vertical range from the row heights and re-applies the current offset
        /// through VerticalScrollTo so it stays on a row boundary.
        /// </summary>
        private void UpdateVerticalScroll()
        {
            int count = RowCount;
            int viewValue = _vScrollBar.Value;
            int viewHeight = GetVisibleHeight();
            int rowHeightSum = GetRowHeightSum();
            int min = 0;
            int max = rowHeightSum;
            int layoutHeight = viewHeight;
            // When rows are taller than the view, scrollHeight is the smallest offset that shows
            // the bottom. The range is padded so the largest reachable value, max - viewHeight +
            // 1, equals the start of the row after the one at scrollHeight. Example: 10 rows of 20
            // (sum 200), view 90: scrollHeight 110 is in row 5 (top 100); padding 20 - 110 + 100 -
            // 1 = 9 gives max 209 and reachable top 120, the start of row 6, which shows the last
            // row fully.
            if (rowHeightSum > viewHeight)
            {
                int scrollHeight = rowHeightSum - viewHeight;
                int row = RowIndexFromPosition(scrollHeight);
                if (count != 0 && row < count)
                {
                    max += Math.Max(0,
                        GetRowHeight(row) -
                        scrollHeight + PositionFromRowIndex(row) -
                        1);
                }
            }
            // As for the horizontal bar, capping LargeChange at max + 1 marks the case where all
            // rows fit, which disables the bar below.
            if (layoutHeight > max + 1)
                layoutHeight = max + 1;
            if (viewValue > max - layoutHeight + 1)
                viewValue = max - layoutHeight + 1;
            // The current value is forced into min..max after being limited to the reachable
            // maximum.
            viewValue = Math.Max(min, Math.Min(max, viewValue));

            // The flag stops HandleVerticalScroll from reacting to these property writes.
            SetFlag(FlagSettingVerticalScrollbarValues, true);
            if (_vScrollBar.Minimum != min)
                _vScrollBar.Minimum = min;
            if (_vScrollBar.Maximum != max)
                _vScrollBar.Maximum = max;
            if (_vScrollBar.LargeChange != layoutHeight)
                _vScrollBar.LargeChange = layoutHeight;
            if (_vScrollBar.Value != viewValue)
                _vScrollBar.Value = viewValue;
            // SmallChange is 0 because arrow steps are computed per row height in
            // HandleVerticalScrollBarScroll through GetNewScrollBarValue.
            _vScrollBar.SmallChange = 0;
            _vScrollBar.Enabled = (layoutHeight != max + 1);
            SetFlag(FlagSettingVerticalScrollbarValues, false);

            int fr = RowIndexFromPosition(viewValue);
            VerticalScrollTo(PositionFromRowIndex(fr));
        }

        /// <summary>
        /// Returns the horizontal offset that brings a column into view with the least movement; an
        /// empty column list gives 0 and an invalid index throws.
        /// </summary>
        private int GetEnsureColumnVisibleOffset(int columnIndex)
        {
            if (Columns.Count == 0)
            {
                return 0;
            }
            if (columnIndex < 0 || columnIndex >= Columns.Count)
            {
                throw new IndexOutOfRangeException("Invalid column index");
            }
            int offset = this.HorizontalOffset;
            // Despite its name this accumulates the widths of the preceding columns, i.e. the left
            // edge of the target column.
            int positionRight = 0;
            for (int i = 0; i < columnIndex; i++)
            {
                positionRight += _columns[i].Width;
            }
            // A column starting at or left of the current offset is brought in by aligning its
            // left edge with the view.
            if (positionRight <= this.HorizontalOffset)
            {
                offset = positionRight;
            }
            else
            {
                // Otherwise the right edge is aligned with the view's right side if it sticks out.
                // Example: widths 100, 150, 80, visible width 200, offset 0: column 2 spans
                // 250..330, so the offset becomes 250 + 80 - 200 = 130.
                int width = this.ClientSize.Width -
                    VisibleRowHeaderWidth - VScrollBarWidth;
                if (positionRight + _columns[columnIndex].Width -
                    this.HorizontalOffset > width)
                {
                    // A column wider than the view cannot fit, so its left edge is shown instead
                    // of its right edge.
                    if (width >= _columns[columnIndex].Width)
                    {
                        offset = positionRight + _columns[columnIndex].Width -
                            width;
                    }
                    else
                    {
                        offset = positionRight;
                    }
                }
            }
            return offset;
        }

        /// <summary>
        /// Returns the vertical offset that brings a row into view; an empty table gives 0 and an
        /// invalid index throws. A row that is already fully visible keeps the current offset.
        /// </summary>
        private int GetEnsureRowVisibleOffset(int rowIndex)
        {
            if (RowCount == 0)
            {
                return 0;
            }
            if (rowIndex < 0 || rowIndex >= RowCount)
            {
                throw new IndexOutOfRangeException("Invalid row index");
            }
            int ypos = PositionFromRowIndex(rowIndex);
            int yoffset = ypos - VerticalOffset;
            int offset = 0;
            // A row starting at or above the current top is shown by making it the first row.
            if (yoffset <= 0)
            {
                offset = ypos;
            }
            else
            {
                int height = GetRowHeight(rowIndex);
                int yposBottom = yoffset + height;
                int heightView = GetVisibleHeight();
                // A row whose bottom passes the view bottom is aligned to the bottom. When the
                // view has no height the offset is left unchanged.
                if (heightView > 0 && yposBottom > heightView)
                {
                    int heightTotal = GetRowHeightSum();
                    offset = ypos - heightView + height;

                    // ScrollTo snaps offsets down to a row start, which would hide the target's
                    // bottom again, so an offset inside another row is pushed to that row's end.
                    // Example: 20-pixel rows, view 90, row 7 (top 140): offset 140 - 90 + 20 = 70
                    // lies 10 pixels into row 3, so 10 is added, giving 80, and rows 4 to 7 show
                    // fully.
                    int row = RowIndexFromPosition(offset);
                    if (row != rowIndex && row < RowCount)
                    {
                        offset += Math.Max(0,
                            GetRowHeight(row) - (offset - PositionFromRowIndex(row)));
                    }
                }
                else
                {
                    offset = VerticalOffset;
                }
            }
            return offset;
        }

        /// <summary>
        /// Ensures that the given column is visible (scrolling if necessary).
        /// </summary>
        /// <param name="columnIndex">The column index.</param>
        public void EnsureColumnVisible(int columnIndex)
        {
            // The offset is passed through HorizontalScrollTo, so it is still clamped to the
            // scroll bar range.
            HorizontalScrollTo(GetEnsureColumnVisibleOffset(columnIndex));
        }

        /// <summary>
        /// Ensures that the given row is visible (scrolling if necessary).
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        public void EnsureRowVisible(int rowIndex)
        {
            VerticalScrollTo(GetEnsureRowVisibleOffset(rowIndex));
        }
        /// <summary>
        /// Ensures that the given rows are visible (scrolling if necessary).
        /// </summary>
        /// <param name="startIndex">The first row index.</param>
        /// <param name="endIndex">The last row index.</param>
        public void EnsureRowVisible(int startIndex, int endIndex)
        {
            // Scrolls only when showing the end row needs to move down. The result is then capped
            // at the start row's top, so when the range is taller than the view the start row
            // stays visible and the end row may not.
            int oldOffset = this.VerticalOffset;
            int ypos = GetEnsureRowVisibleOffset(endIndex);
            if (ypos > oldOffset)
            {
                int hypos = PositionFromRowIndex(startIndex);
                if (ypos > hypos)
                {
                    ypos = hypos;
                }
                VerticalScrollTo(ypos);
            }
        }
        /// <summary>
        /// Ensures that the specified cell is visible (scrolling if
        /// necessary).
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="columnIndex">The column index.</param>
        public void EnsureVisible(int rowIndex, int columnIndex)
        {
            // Both offsets are applied in one ScrollTo call so there is a single notification.
            // When both change, ScrollWindow repaints the whole control.
            ScrollTo(
                 GetEnsureColumnVisibleOffset(columnIndex),
                 GetEnsureRowVisibleOffset(rowIndex));
        }

        /// <summary>
        /// Reacts to horizontal scroll bar value changes made by the user; changes written by
        /// ScrollTo are ignored through the flag.
        /// </summary>
        private void HandleHorizontalScroll(
            object sender, EventArgs e)
        {
            if (GetFlag(FlagScrollingHorizontally))
                return;

            int offset = _hScrollBar.Value;

            // A pending edit is committed before scrolling. If that throws, the error goes to
            // OnInteractionException, and if the editor is still open afterwards the offset stays
            // where it is so the edited cell does not move away.
            try
            {
                InternalValidateEditing();
            }
            catch (Exception exc)
            {
                UnhandledExceptionEventArgs args =
                    new UnhandledExceptionEventArgs(exc, false);
                OnInteractionException(args);
                if (IsEditing())
                {
                    // canceled
                    offset = HorizontalOffset;
                }
            }
            HorizontalScrollTo(offset);
            // Paints at once so the content keeps up with the scroll bar.
            InternalUpdate();
        }
        
        /// <summary>
        /// Computes row-aligned vertical steps for the scroll bar. Example: rows 20 and 30 high
        /// with Value 20 (row 1): an increment gives 50 and a decrement gives 0.
        /// </summary>
        private int GetNewScrollBarValue(ScrollEventType type)
        {
            switch (type)
            {
            case ScrollEventType.SmallIncrement:
                {
                    int row = RowIndexFromPosition(_vScrollBar.Value);
                    // At the last row the sentinel -1 tells the caller to leave the bar's own new
                    // value alone.
                    if (row >= RowCount - 1)
                    {
                        return -1;
                    }
                    // Steps down by the height of the current top row, without passing the
                    // reachable maximum.
                    return Math.Min(_vScrollBar.Value + GetRowHeight(row),
                        _vScrollBar.Maximum - _vScrollBar.LargeChange + 1);
                }
            case ScrollEventType.SmallDecrement:
                {
                    int row = RowIndexFromPosition(_vScrollBar.Value);
                    // Steps up by the height of the row above the current top row; at the first
                    // row the result is 0.
                    if (row <= 0)
                    {
                        return 0;
                    }
                    return Math.Max(0,
                        _vScrollBar.Value - GetRowHeight(row - 1));
                }
            default:
                // Other event types, here only EndScroll, snap the current value to the top of its
                // row.
                int fr = Math.Max(0, Math.Min(
                    RowIndexFromPosition(_vScrollBar.Value), RowCount - 1));
                return PositionFromRowIndex(fr);
            }
        }
        
        /// <summary>
        /// Adjusts scroll bar steps before the value is applied: arrow clicks and EndScroll get
        /// row-aligned values, and every other event type, such as thumb tracking or page steps,
        /// switches FirstVisibleRowAdjusting on until EndScroll.
        /// </summary>
        private void HandleVerticalScrollBarScroll(
            object sender, ScrollEventArgs e)
        {
            switch (e.Type)
            {
            case ScrollEventType.SmallDecrement:
            case ScrollEventType.SmallIncrement:
            case ScrollEventType.EndScroll:
                int offset = GetNewScrollBarValue(e.Type);
                // A negative result means no row-aligned value applies, so the value proposed by
                // the bar is kept.
                if (offset >= 0)
                {
                    e.NewValue = offset;
                }
                // At EndScroll the adjusting state saved when scrolling began is restored, ending
                // the immediate-paint mode used by ScrollTo.
                if (e.Type == ScrollEventType.EndScroll
                    && FirstVisibleRowAdjusting)
                {
                    FirstVisibleRowAdjusting = _oldAdjusting;
                }
                break;
            default:
                // The previous state is saved only on the first event of a drag, so later tracking
                // events do not overwrite it.
                if (!FirstVisibleRowAdjusting)
                {
                    _oldAdjusting = FirstVisibleRowAdjusting;
                    FirstVisibleRowAdjusting = true;
                }
                break;
            }
        }
        
        /// <summary>
        /// Reacts to vertical scroll bar value changes made by the user; writes made by ScrollTo
        /// and UpdateVerticalScroll are ignored through the flag.
        /// </summary>
        private void HandleVerticalScroll(object sender, EventArgs e)
        {
            if (GetFlag(FlagSettingVerticalScrollbarValues))
                return;

            int offset = _vScrollBar.Value;

            try
            {
                // Same edit-commit rule as horizontal scrolling: if validation fails and the
                // editor stays open, the vertical offset is kept.
                InternalValidateEditing();
            }
            catch (Exception exc)
            {
                UnhandledExceptionEventArgs args =
                    new UnhandledExceptionEventArgs(exc, false);
                OnInteractionException(args);
                if (this.IsEditing())
                {
                    // canceled
                    offset = VerticalOffset;
                }
            }

            VerticalScrollTo(offset);
            InternalUpdate();
        }

        /// <summary>
        /// Raises the <see cref="RowControllerChanged"/> event.
        /// </summary>
        /// <param name="e">Arguments of the event.</param>
        protected virtual void OnRowControllerChanged(
            RowControllerChangeEventArgs e)
        {
            // Columns are notified before external subscribers, so handlers see columns that have
            // already reacted.
            foreach (TableColumn column in Columns)
            {
                column.RowControllerChanged(e);
            }
            if (rowControllerChanged != null)
                rowControllerChanged(this, e);
        }

        /// <summary>
        /// Event occurring when a graphic object is drawn
        /// in owner draw mode.
        /// </summary>
        [Category("Behavior")]
        [Description("Occurs when the table draw cells in owner draw mode.")]
        public event DrawTableCellEventHandler DrawTableCell
        {
            // Synchronized accessors lock on the control instance, so concurrent add and remove
            // calls cannot lose a handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                drawCell = (DrawTableCellEventHandler)
                    Delegate.Combine(drawCell, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                drawCell = (DrawTableCellEventHandler)
                    Delegate.Remove(drawCell, value);
            }
        }

        /// <summary>
        /// Occurs when the selection on this control has changed.
        /// </summary>
        [Description("Occurs when the selection has changed on the control.")]
        [Category("Behavior")]
        public event TableSelectionChangedEventHandler SelectionChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                selectionChanged = (TableSelectionChangedEventHandler)
                    Delegate.Combine(selectionChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                selectionChanged = (TableSelectionChangedEventHandler)
                    Delegate.Remove(selectionChanged, value);
            }
        }

        /// <summary>
        /// Raises the SelectionChanged event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnSelectionChanged(
            TableSelectionChangedEventArgs e)
        {
            if (selectionChanged != null)
            {
                selectionChanged(this, e);
            }
        }

        //-------------------Selection

        /// <summary>
        /// A flag indicating whether the selection is being adjusted.
        /// A typical example for an adjusting selection is while the mouse
        /// is pressed, or while the selection is changed in a loop.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(
            DesignerSerializationVisibility.Hidden)]
        public bool SelectionAdjusting
        {
            get
            {
                return _selectionAdjusting;
            }
            set
            {
                // Assigning the same value does nothing; a real change sends the rows collected
                // during adjustment as one event flagged with the new state.
                if (_selectionAdjusting != value)
                {
                    _selectionAdjusting = value;
                    RaiseSelectionChanged(value);
                }
            }
        }

        /// <summary>
        /// Flushes the range collected while adjusting; the -1 sentinel means nothing was
        /// collected, so no event is raised.
        /// </summary>
        private void RaiseSelectionChanged(bool isAdjusting)
        {
            if (_lastChangedIndex == -1)
                return;

            int firstIndex = _firstChangedIndex;
            int lastIndex = _lastChangedIndex;

            // Resetting to the empty sentinels MAX and -1 before raising means changes made by
            // handlers start a new range.
            _firstChangedIndex = MAX;
            _lastChangedIndex = -1;
            RaiseSelectionChanged(firstIndex, lastIndex, isAdjusting);
        }

        private void RaiseSelectionChanged(
            int firstIndex, int lastIndex, bool isAdjusting)
        {
            // While adjusting, pending repaints happen right away so the selection shown follows
            // the mouse.
            if (isAdjusting)
            {
                InternalUpdate();
            }
            // The row-controller event takes a start row and a count. Example: rows 3 to 7 give
            // start 3 and count 5.
            OnRowControllerChanged(new RowControllerChangeEventArgs(
                RowControllerAction.SelectionChanged,
                firstIndex,
                lastIndex - firstIndex + 1));
            TableSelectionChangedEventArgs args =
                new TableSelectionChangedEventArgs(
                firstIndex, lastIndex,
                isAdjusting);
            OnSelectionChanged(args);
        }

        private void RaiseSelectionChanged(
            int firstIndex, int lastIndex)
        {
            RaiseSelectionChanged(firstIndex, lastIndex, SelectionAdjusting);
        }

        /// <summary>
        /// Reports the rows changed by the last selection operation. An operation that changed
        /// nothing, such as selecting an already selected row, leaves the range empty and raises
        /// nothing.
        /// </summary>
        private void RaiseSelectionChanged()
        {
            if (_lastAdjustedIndex == -1)
                return;

            // While adjusting, the operation's range is also merged into the collected range,
            // which is flushed when SelectionAdjusting is turned off.
            if (SelectionAdjusting)
            {
                _firstChangedIndex = Math.Min(_firstChangedIndex,
                    _firstAdjustedIndex);
                _lastChangedIndex = Math.Max(_lastChangedIndex,
                    _lastAdjustedIndex);
            }
            int firstIndex = _firstAdjustedIndex;
            int lastIndex = _lastAdjustedIndex;
            _firstAdjustedIndex = MAX;
            _lastAdjustedIndex = -1;
            RaiseSelectionChanged(firstIndex, lastIndex);
        }

        /// <summary>
        /// Returns true if the specified row is selected. 
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <returns>True if the row is selected, false otherwise.</returns>
        public bool IsSelected(int rowIndex)
        {
            // This check uses _rows.Count, while the other selection methods use RowCount.
            if (rowIndex < 0 || rowIndex >= _rows.Count)
            {
                throw new IndexOutOfRangeException(
                    "rowIndex must be between 0 and RowCount-1");
            }
            // An empty selection answers without looking up the row.
            if (_selectedRows.Count == 0)
            {
                return false;
            }
            // Selection is kept as row objects, not indexes, so the answer follows the row's
            // object rather than its index.
            return _selectedRows.Contains(GetRow(rowIndex));
        }

        /// <summary>
        /// Selects the row at the specified index.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="value">True if the row should be selected, 
        /// false to remove it form the selection</param>
        public void SetSelected(int rowIndex, bool value)
        {
            if (rowIndex < 0 || rowIndex >= RowCount)
            {
                throw new IndexOutOfRangeException(
                    "rowIndex must be between 0 and RowCount-1");
            }
            if (value)
            {
                AddSelectionInterval(rowIndex, rowIndex);
            }
            else
            {
                RemoveSelectionInterval(rowIndex, rowIndex);
            }
        }

        /// <summary>
        /// Returns an array of row indexes representing the selected rows. 
        /// </summary>
        /// <returns>An array of row indexes.</returns>
        public int[] GetSelection()
        {
            // Indexes are worked out from each selected row's value, and the result is sorted
            // ascending because the set's order is not relied on.
            int[] result = new int[_selectedRows.Count];
            int i = 0;
            foreach (TableRow row in _selectedRows)
            {
                result[i++] = IndexOfRow(row.value);
            }
            Array.Sort(result);
            return result;
        }

        /// <summary>
        /// Returns an array of row values representing the selected rows. 
        /// </summary>
        /// <returns>An array of rows values.</returns>
        public object[] GetSelectedRows()
        {
            // Values come out in ascending row order, matching GetSelection.
            int[] indexes = GetSelection();
            object[] result = new object[indexes.Length];
            for (int i = 0; i < indexes.Length; i++)
            {
                result[i] = GetValueAt(indexes[i]);
            }
            return result;
        }

        /// <summary>
        /// Determines if there are any rows selected.
        /// </summary>
        /// <returns>True if no rows are selected, false otherwise.</returns>
        public bool IsSelectionEmpty()
        {
            return _selectedRows.Count == 0;
        }

        /// <summary>
        /// Clears the selection.
        /// <remarks>
        /// When it removes the elements, the selection event is raised.
        /// </remarks>
        /// </summary>
        public void ClearSelection()
        {
            // Clears the span between the lowest and highest selected rows; unselected rows inside
            // it are skipped by SetSelectedState and are not reported.
            if (!IsSelectionEmpty())
            {
                RemoveSelectionInterval(_minSelectedIndex, _maxSelectedIndex);
            }
        }

        /// <summary>
        /// Deselects the specified range.
        /// </summary>
        /// <param name="index0">The first index.</param>
        /// <param name="index1">The last index.</param>
        public void RemoveSelectionInterval(int index0, int index1)
        {
            RemoveSelectionInterval(index0, index1, true);
        }
        /// <summary>
        /// The invalidate flag lets internal callers change the selection without repainting the
        /// affected rows.
        /// </summary>
        private void RemoveSelectionInterval(int index0, int index1,
            bool invalidate)
        {
            if (index0 < 0 || index0 >= RowCount)
            {
                throw new IndexOutOfRangeException(
                    "index0 must be between 0 and RowCount-1");
            }
            if (index1 < 0 || index1 >= RowCount)
            {
                throw new IndexOutOfRangeException(
                    "index1 must be between 0 and RowCount-1");
            }
            int clearMin = Math.Min(index0, index1);
            int clearMax = Math.Max(index0, index1);

            // An empty set range (MAX, -1) makes ChangeSelectionInterval only clear.
            int setMin = MAX;
            int setMax = -1;

            ChangeSelectionInterval(clearMin, clearMax,
                setMin, setMax,
                invalidate);
        }

        /// <summary>
        /// Adds the specified range to the selection.
        /// </summary>
        /// <param name="index0">The first index.</param>
        /// <param name="index1">The last index.</param>
        public void AddSelectionInterval(int index0, int index1)
        {
            if (index0 < 0 || index0 >= RowCount)
            {
                throw new IndexOutOfRangeException(
                    "index0 must be between 0 and RowCount-1");
            }
            if (index1 < 0 || index1 >= RowCount)
            {
                throw new IndexOutOfRangeException(
                    "index1 must be between 0 and RowCount-1");
            }

            // An empty clear range makes ChangeSelectionInterval only add to the current
            // selection.
            int clearMin = MAX;
            int clearMax = -1;

            int setMin = Math.Min(index0, index1);
            int setMax = Math.Max(index0, index1);

            this.ChangeSelectionInterval(clearMin, clearMax,
                setMin, setMax,
                true);
        }

        /// <summary>
        /// Selects the specified range after deselecting the previous 
        /// selection.
        /// </summary>
        /// <param name="index0">The first index.</param>
        /// <param name="index1">The last index.</param>
        public void SetSelectionInterval(int index0, int index1)
        {
            if (index0 < 0 || index0 >= RowCount)
            {
                throw new IndexOutOfRangeException(
                    "index0 must be between 0 and RowCount-1");
            }
            if (index1 < 0 || index1 >= RowCount)
            {
                throw new IndexOutOfRangeException(
                    "index1 must be between 0 and RowCount-1");
            }

            // Clears the old selected span and sets the new one in one pass; with an empty
            // selection the tracked bounds are MAX and -1, so nothing is cleared.
            int clearMin = _minSelectedIndex;
            int clearMax = _maxSelectedIndex;

            int setMin = Math.Min(index0, index1);
            int setMax = Math.Max(index0, index1);

            ChangeSelectionInterval(clearMin, clearMax,
                setMin, setMax,
                true);
        }

        /// <summary>
        /// Walks the union of both spans once. Example: clear 2..5 and set 4..8 visits 2..8, clears
        /// 2 and 3 and sets 4..8. Rows between two disjoint spans are visited but left alone.
        /// </summary>
        private void ChangeSelectionInterval(
            int clearMin, int clearMax,
            int setMin, int setMax,
            bool invalidate)
        {
            int mini = Math.Min(setMin, clearMin);
            int maxi = Math.Max(setMax, clearMax);
            for (int i = mini; i <= maxi; i++)
            {
                bool mustClear = !(i < clearMin || i > clearMax);
                bool mustSet = !(i < setMin || i > setMax);
                // A row in both spans stays selected rather than being toggled off and on, so it
                // does not count as changed.
                if (mustSet)
                {
                    if (mustClear)
                    {
                        mustClear = false;
                    }
                }
                if (mustSet)
                {
                    SetSelectedState(i, true);
                }
                if (mustClear)
                {
                    SetSelectedState(i, false);
                }
            }
            if (invalidate)
            {
                // The whole visited span is repainted, including rows whose state did not change.
                InternalInvalidate(GetRowBounds(mini, maxi));
            }
            // One notification covers the whole operation instead of one per row.
            RaiseSelectionChanged();
        }

        /// <summary>
        /// Changes one row's state and keeps _minSelectedIndex and _maxSelectedIndex equal to the
        /// lowest and highest selected rows. Only real changes widen the adjusted range that
        /// RaiseSelectionChanged reports.
        /// </summary>
        private void SetSelectedState(int rowIndex, bool value)
        {
            if (!value)
            {
                // Deselecting a row that is not selected returns early, so it does not widen the
                // adjusted range.
                if (_selectedRows.Count == 0)
                {
                    return;
                }
                TableRow row = GetRow(rowIndex);
                if (!_selectedRows.Contains(row))
                {
                    return;
                }
                _selectedRows.Remove(row);
                // When the last row is removed the bounds go back to the empty sentinels MAX and
                // -1.
                if (_selectedRows.Count == 0)
                {
                    _minSelectedIndex = MAX;
                    _maxSelectedIndex = -1;
                }
                else
                {
                    // Removing a boundary row moves that bound inward to the next selected row.
                    // Example: selected rows 2, 5 and 9, removing 2 checks 3 and 4 and stops at 5.
                    if (rowIndex == _minSelectedIndex)
                    {
                        _minSelectedIndex++;
                        while (_minSelectedIndex <= _maxSelectedIndex)
                        {
                            if (IsSelected(_minSelectedIndex))
                            {
                                break;
                            }
                            _minSelectedIndex++;
                        }
                    }
                    if (rowIndex == _maxSelectedIndex)
                    {
                        _maxSelectedIndex--;
                        while (_minSelectedIndex <= _maxSelectedIndex)
                        {
                            if (IsSelected(_maxSelectedIndex))
                            {
                                break;
                            }
                            _maxSelectedIndex--;
                        }
                    }
                }
            }
            else
            {
                TableRow row = GetRow(rowIndex);
                // Selecting an already selected row is a no-op.
                if (_selectedRows.Contains(row))
                {
                    return;
                }
                _selectedRows.Add(row);
                _minSelectedIndex = Math.Min(_minSelectedIndex, rowIndex);
                _maxSelectedIndex = Math.Max(_maxSelectedIndex, rowIndex);
            }
            // The adjusted range records only rows whose state actually changed.
            _firstAdjustedIndex = Math.Min(_firstAdjustedIndex, rowIndex);
            _lastAdjustedIndex = Math.Max(_lastAdjustedIndex, rowIndex);
        }

        //-------------------Rectangle

        /// <summary>
        /// Gets the default size of the table.
        /// </summary>
        protected override Size DefaultSize
        {
            // Size used when the control is created without an explicit size.
            get { return new Size(260, 160); }
        }

        /// <summary>
        /// This method is called when the <see cref="RightToLeft"/>
        /// property changes.
        /// </summary>
        /// <param name="e">Emtpy event argument.</param>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            // Scroll bars swap sides when the reading direction changes.
            base.OnRightToLeftChanged(e);
            LayoutScrollBars();
        }

        private bool IsRightToLeft()
        {
            return RightToLeft == RightToLeft.Yes;
        }

        /// <summary>
        /// Positions the scroll bars around the client area, leaving the corner square between them
        /// for the table to paint. It does nothing until the handle and both bars exist.
        /// </summary>
        private void LayoutScrollBars()
        {
            if (_vScrollBar == null || _hScrollBar == null || !IsHandleCreated)
            {
                return;
            }
            Size clientSize = ClientSize;
            _vScrollBar.SuspendLayout();
            _hScrollBar.SuspendLayout();

            // Left to right: horizontal bar along the bottom from x = 0 and vertical bar on the
            // right. Example: a 300x200 client with 17-pixel bars puts the horizontal bar at (0,
            // 183) with width 283 and the vertical bar at (283, 0) with height 183.
            if (!IsRightToLeft())
            {
                _hScrollBar.Location = new Point(0,
                    clientSize.Height - HScrollBarHeight);
                _vScrollBar.Location = new Point(
                   clientSize.Width - VScrollBarWidth, 0);
            }
            else
            {
                // Right to left: vertical bar at the left edge, and the horizontal bar starts
                // after it.
                _hScrollBar.Location = new Point(VScrollBarWidth,
                    clientSize.Height - HScrollBarHeight);
                _vScrollBar.Location = new Point(0, 0);
            }

            // Each bar spans the client size minus the other bar's thickness, floored at zero for
            // tiny controls.
            _hScrollBar.Width = Math.Max(0, 
                clientSize.Width - VScrollBarWidth);
            _vScrollBar.Height = Math.Max(0,
                clientSize.Height - HScrollBarHeight);

            _vScrollBar.ResumeLayout();
            _hScrollBar.ResumeLayout();
        }

        /// <summary>
        /// This method is called when the control is being scaled.
        /// </summary>
        /// <param name="dx">The horizontal scaling ratio.</param>
        /// <param name="dy">The vertical scaling ratio.</param>
        protected override void ScaleCore(float dx, float dy)
        {
            base.ScaleCore(dx, dy);
            // Ranges are recomputed for the new size first, then the bars are moved.
            UpdateScroll();
            LayoutScrollBars();
        }

        /// <summary>
        /// This method is called after the control bounds are set.
        /// </summary>
        /// <param name="x">The new x position.</param>
        /// <param name="y">The new y position.</param>
        /// <param name="width">The new width.</param>
        /// <param name="height">The new height.</param>
        /// <param name="specified">
        /// Bitmask indicating which of the four parameters were already
        /// specified by the client.
        /// </param>
        protected override void SetBoundsCore(
            int x, int y, int width, int height,
            BoundsSpecified specified)
        {
            // Every resize or move recomputes the scroll ranges and scroll bar positions.
            base.SetBoundsCore(x, y, width, height, specified);
            UpdateScroll();
            LayoutScrollBars();
        }

        /// <summary>
        /// Invalidates the specified cell.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="columnIndex">The column index.</param>
        public void InvalidateCell(int rowIndex, int columnIndex)
        {
            if (!CanInvalidate)
                return;
            Rectangle r = GetCellBounds(rowIndex, columnIndex);
            // With grid lines the rectangle grows by one pixel so the right and bottom lines are
            // repainted too.
            if (GridLineStyle != GridLineStyle.None)
            {
                r.Width += 1;
                r.Height += 1;
            }
            Invalidate(r);
        }
        /// <summary>
        /// Invalidates the column headers.
        /// </summary>
        public void InvalidateColumnHeaders()
        {
            if (!CanInvalidate)
                return;
            if (VisibleColumnHeaderHeight != 0)
            {
                Rectangle r = this.ClientRectangle;
                r.Height = VisibleColumnHeaderHeight;
                Invalidate(r);
            }
        }
        /// <summary>
        /// Invalidates the specified visible row.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        public void InvalidateRow(int rowIndex)
        {
            if (!CanInvalidate)
                return;
            // Cutting the row to the client area means rows scrolled out of view cause no
            // invalidation, since the intersection is then empty.
            Rectangle r = GetRowBounds(rowIndex);
            r.Intersect(this.ClientRectangle);
            if (r.Width != 0 && r.Height != 0)
            {
                Invalidate(r);
            }
        }
        /// <summary>
        /// Invalidates the specified visible column.
        /// </summary>
        /// <param name="column">The column to invalidate.</param>
        public void InvalidateColumn(TableColumn column)
        {
            if (!CanInvalidate)
                return;
            // A column not found in the collection is ignored.
            int index = Columns.IndexOf(column);
            if (index != -1)
                InvalidateColumn(index);
        }
        /// <summary>
        /// Invalidates the specified visible column.
        /// </summary>
        /// <param name="columnIndex">The column index.</param>
        public void InvalidateColumn(int columnIndex)
        {
            if (!CanInvalidate)
                return;
            Rectangle r = GetColumnBounds(columnIndex);
            r.Intersect(this.ClientRectangle);
            if (r.Width != 0 && r.Height != 0)
            {
                Invalidate(r);
            }
        }
        /// <summary>
        /// Converts the whole table content to an image.
        /// </summary>
        /// <returns>The table image.</returns>
        public Image ToImage()
        {
            return this.ToImage(PixelFormat.Format32bppArgb);
        }
        /// <summary>
        /// Converts the whole table content to an image with the specified
        /// pixel format.
        /// </summary>
        /// <returns>The table image.</returns>
        public virtual Image ToImage(PixelFormat format)
        {
            // The handle is created first so the layout and scroll bars exist before painting.
            if (!IsHandleCreated)
            {
                CreateControl();
            }
            Image result = null;
            // A control with no client area gives null instead of an empty bitmap.
            if (ClientSize.Width != 0 && ClientSize.Height != 0)
            {
                // The caller owns the returned bitmap; the Graphics and event args are disposed
                // here.
                Bitmap img = new Bitmap(ClientSize.Width,
                    ClientSize.Height, format);
                using (Graphics g = Graphics.FromImage(img))
                {
                    using (PaintEventArgs args =
                        new PaintEventArgs(g, ClientRectangle))
                    {
                        // The same OnPaintBackground and OnPaint methods used on screen draw into
                        // the bitmap, clipped to the client rectangle.
                        g.Clip = new Region(args.ClipRectangle);
                        OnPaintBackground(args);
                        OnPaint(args);
                        // The scroll bars are child controls that OnPaint does not draw, so each
                        // visible one is drawn through ScrollBarWrapper at its own location.
                        if (_hScrollBar != null && GetFlag(FlagHScrollBarVisible))
                        {
                            using (ScrollBarWrapper sbw =
                                new ScrollBarWrapper(_hScrollBar))
                            {
                                sbw.Paint(g, _hScrollBar.Location);
                            }
                        }

                        if (_vScrollBar != null && GetFlag(FlagVScrollBarVisible))
                        {
                            using (ScrollBarWrapper sbw =
                                new ScrollBarWrapper(_vScrollBar))
                            {
                                sbw.Paint(g, _vScrollBar.Location);
                            }
                        }
                    }
                }
                result = img;
            }
            return result;
        }

        //-------------------Painting

        /// <summary>
        /// This method is called when the control needs to paint
        /// its background and has set the
        /// <see cref="ControlStyles.UserPaint"/> style.
        /// </summary>
        /// <param name="pe">The paint event arguments.</param>
        protected override void OnPaintBackground(PaintEventArgs pe)
        {
            // In high contrast mode the background image is ignored and the plain background color
            // is used.
            Image backgroundImage = BackgroundImage;
            if (backgroundImage != null &&
                !SystemInformation.HighContrast)
            {
                TextureBrush brush = new TextureBrush(backgroundImage,
                    WrapMode.Tile);
                try
                {
                    Matrix m = brush.Transform;
                    m.Translate(DisplayRectangle.X,
                        DisplayRectangle.Y);
                    // The tile origin moves with the scroll offsets, so the image scrolls with the
                    // content; the modulo keeps the shift within one tile. Example: offset 250
                    // with a 100-pixel-wide image translates by -50. In right-to-left layout the
                    // horizontal shift is positive.
                    m.Translate(
                        IsRightToLeft() ?
                        _horizontalOffset % backgroundImage.Width
                        : -_horizontalOffset % backgroundImage.Width,
                        -_verticalOffset % backgroundImage.Height);
                    brush.Transform = m;
                    pe.Graphics.FillRectangle(brush,
                        pe.ClipRectangle);
                }
                finally
                {
                    brush.Dispose();
                }
            }
            else
            {
                Color color = BackgroundColor;
                // System color brushes are shared objects and are not disposed; only a SolidBrush
                // created here is disposed in the finally block.
                Brush brush = color.IsSystemColor ?
                    SystemBrushes.FromSystemColor(color)
                : new SolidBrush(color);
                try
                {
                    pe.Graphics.FillRectangle(brush, pe.ClipRectangle);
                }
                finally
                {
                    if (!color.IsSystemColor)
                        brush.Dispose();
                }
            }
        }

        /// <summary>
        /// This method is called when the control needs to paint itself.
        /// </summary>
        /// <param name="pe">The paint event arguments.</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // Headers are painted after the grid so they cover any cells under them, then the
            // corner square between the scroll bars; base.OnPaint raises the Paint event last.
            Graphics g = pe.Graphics;
            PaintGrid(g);
            PaintColumnHeaders(g);
            PaintRectangleBetweenScrollBars(g);
            base.OnPaint(pe);
        }

        private Rectangle GetRectangleBetweenScrollBars()
        {
            int vw = VScrollBarWidth;
            int hh = HScrollBarHeight;
            // The corner square exists only when both scroll bars take up space; otherwise the
            // result is Rectangle.Empty. Example: a 300x200 client with 17-pixel bars gives (283,
            // 183, 17, 17) left to right.
            if (vw != 0 && hh != 0)
            {
                Size cs = ClientSize;
                if (!IsRightToLeft())
                {
                    return new Rectangle(cs.Width - vw, cs.Height - hh, vw, hh);
                }
                // In right-to-left layout the vertical bar is on the left, so the square sits at
                // the bottom-left.
                return new Rectangle(0, cs.Height - hh, vw, hh);
            }
            return Rectangle.Empty;
        }
    }
}
