using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

using ILOG.Views.Gantt.Data;
using ILOG.Views.Internal;
using ILOG.Views.Internal.Drawing;
using ILOG.Views.Internal.Expressions;
using ILOG.Views.Windows.Forms;

namespace ILOG.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// The base of the sheets: a time control whose rows are the rows of a row controller
    /// (a Gantt table), where the objects of the rows are drawn as bars along the time
    /// with the styles of <see cref="ActivityBarStyles"/>.
    /// </summary>
    /// <remarks>
    /// The sheet paints the background of its rows (alternating and selection colors), the
    /// time grids, the horizontal grid lines, then the content of each row
    /// (<see cref="PaintRow"/>) and the date indicators. It scrolls its rows with the row
    /// controller and its time with a time scroll bar bounded by <see cref="TimeBounds"/>.
    /// The mouse edits the bars: the sheets move and resize them, snapped to
    /// <see cref="SnapUnit"/>, after the <see cref="BeforeEditActivity"/> event.
    /// </remarks>
    [LicenseProvider(typeof(ILOGGanttLicenseProvider))]
    [DefaultProperty("RowController")]
    public abstract class GanttSheet : TimeControl
    {
        #region Nested types

        /// <summary>
        /// The kind of object at a point of the sheet.
        /// </summary>
        public enum HitTestType
        {
            /// <summary>No object.</summary>
            None,
            /// <summary>The bar of an activity.</summary>
            Activity,
            /// <summary>The link of a constraint.</summary>
            Constraint,
            /// <summary>The bar of a reservation.</summary>
            Reservation
        }

        /// <summary>
        /// The objects, row and date at a point of the sheet.
        /// </summary>
        public struct HitTestInfo
        {
            internal HitTestType type;
            internal DateTime date;
            internal int rowIndex;
            internal ActivityBarStyle.HitTestInfo styleInfo;
            internal IActivity activity;
            internal IConstraint constraint;
            internal IReservation reservation;

            /// <summary>Gets the kind of object at the point.</summary>
            public HitTestType Type
            {
                get { return type; }
            }

            /// <summary>Gets the date at the point.</summary>
            public DateTime Date
            {
                get { return date; }
            }

            /// <summary>Gets the index of the row at the point, or -1.</summary>
            public int Row
            {
                get { return rowIndex; }
            }

            /// <summary>Gets the bar style and the part of its bar at the point.</summary>
            public ActivityBarStyle.HitTestInfo StyleInfo
            {
                get { return styleInfo; }
            }

            /// <summary>Gets the activity at the point, or null.</summary>
            public IActivity Activity
            {
                get { return activity; }
            }

            /// <summary>Gets the constraint at the point, or null.</summary>
            public IConstraint Constraint
            {
                get { return constraint; }
            }

            /// <summary>Gets the reservation at the point, or null.</summary>
            public IReservation Reservation
            {
                get { return reservation; }
            }
        }

        /// <summary>
        /// The time scroll bar: its values are pixels of the time line from the start of
        /// the time bounds.
        /// </summary>
        internal sealed class HorizontalTimeScrollBar : InternalHScrollBar
        {
            internal int SmallIncrement
            {
                get { return SmallChange; }
                set { SmallChange = value; }
            }
        }

        #endregion

        #region Fields

        static readonly object EventActivityBarHeightChanged = new object();
        static readonly object EventActivityToolTipChanged = new object();
        static readonly object EventAlternatingBackColorChanged = new object();
        static readonly object EventAutoSizedRowsChanged = new object();
        static readonly object EventCanEditActivitiesChanged = new object();
        static readonly object EventEnableStyleToolTipsChanged = new object();
        static readonly object EventGridLineColorChanged = new object();
        static readonly object EventGridLineStyleChanged = new object();
        static readonly object EventInstantEditingChanged = new object();
        static readonly object EventMoveCursorChanged = new object();
        static readonly object EventMultiSelectChanged = new object();
        static readonly object EventOwnerDrawChanged = new object();
        static readonly object EventSelectionBackColorChanged = new object();
        static readonly object EventSelectionForeColorChanged = new object();
        static readonly object EventShowSelectedRowsChanged = new object();
        static readonly object EventShowToolTipsChanged = new object();
        static readonly object EventSizeEastCursorChanged = new object();
        static readonly object EventSizeWestCursorChanged = new object();
        static readonly object EventVerticalAlignmentChanged = new object();
        static readonly object EventVerticalGridToBottomChanged = new object();

        static readonly string DefaultActivityToolTip =
            "$activity + ' : ' + ((Name != '')? Name : ID) + '\\n' + $startTime + ' : ' + StartTime" +
            " + '\\n' + $endTime + ' : ' + EndTime + '     ' + $duration + ' : ' + Duration";

        internal GanttSheetRowCollection _rows;
        internal ToolTip _tooltip;
        internal HitTestInfo? _tooltipObject;

        private IGanttRowController _rowController;
        private ActivityBarStyleCollection _barStyles;
        private bool _barStylesModified;
        private bool _creatingDefaultStyles;
        private Hashtable _stylesCache = new Hashtable();
        private TimeGridCollection _grids;
        private DateIndicatorCollection _dateIndicators;
        private bool _gridsModified;
        private bool _forgetGridModif;
        private ITimeRange _timeBounds;
        private bool _defaultTimeBounds;
        private int _timeMargin = 50;
        private HorizontalTimeScrollBar _timeScrollBar;
        private InternalVScrollBar _vScrollBar;
        private ScrollBarVisibility _hScrollBarVisibility = ScrollBarVisibility.AsNeeded;
        private ScrollBarVisibility _vScrollBarVisibility = ScrollBarVisibility.AsNeeded;
        private bool _updatingScrollBars;
        private bool _vScrollBarShown;
        private bool _hScrollBarShown;
        private bool _instantTimeScrolling = true;
        private int[] _positions;
        private Color _alternatingBackColor = Color.Empty;
        private Color _gridLineColor = SystemColors.Control;
        private GridLineStyle _gridLineStyle = GridLineStyle.Solid;
        private Color _selectionBackColor = SystemColors.Highlight;
        private Color _selectionForeColor = SystemColors.HighlightText;
        private StringAlignment _verticalAlignment = StringAlignment.Near;
        private int _activityBarHeight = -1;
        private bool _ownerDraw;
        private bool _multiSelect = true;
        private bool _autoSizedRows;
        private bool _showSelectedRows = true;
        private bool _verticalGridToBottom;
        private bool _enableStyleToolTips = true;
        private bool _canEditActivities = true;
        private bool _instantEditing = true;
        private bool _showEditingToolTips = true;
        private bool _tooltipsShown = true;
        private int _useCompatibleTextRendering = -1;
        private TimeUnit _snapUnit = TimeUnit.Hour;
        private Cursor _moveCursor;
        private Cursor _moveActivityCursor;
        private Cursor _sizeEastCursor;
        private Cursor _sizeWestCursor;
        private Cursor _restoreCursor;
        private bool _cursorNeedRestore;
        private string _activityToolTip;
        private Expression _activityToolTipExpression = new Expression();
        private ActivityEvaluationContext _activityToolTipContext;
        private ReservationEvaluationContext _reservationToolTipContext;
        private DrawGanttSheetRowEventArgs _drawRowArgs = new DrawGanttSheetRowEventArgs();
        private IComponent _designHost;

        #endregion

        #region Construction

        internal GanttSheet(bool checkLicense)
            : base(null, checkLicense)
        {
            _rows = new GanttSheetRowCollection(this);
            _tooltip = new ToolTip();
            _moveCursor = SizeAllCursor;
            _moveActivityCursor = SizeAllCursor;
            _sizeEastCursor = SizeECursor;
            _sizeWestCursor = SizeECursor;
            ActivityToolTip = DefaultActivityToolTip;

            _barStyles = new ActivityBarStyleCollection();
            _barStyles.ListenToStylesModifications = true;
            _barStyles.CollectionChanged += new EventHandler(BarStylesChanged);
            CreateDefaultStyles();

            _dateIndicators = new DateIndicatorCollection(this);
            _grids = new TimeGridCollection(this);
            CreateDefaultGrids();
            _gridsModified = false;

            _timeScrollBar = new HorizontalTimeScrollBar();
            _timeScrollBar.Scroll += new ScrollEventHandler(TimeScrolled);
            _vScrollBar = new InternalVScrollBar();
            _vScrollBar.Scroll += new ScrollEventHandler(RowsScrolled);
            Controls.Add(_timeScrollBar);
            Controls.Add(_vScrollBar);

            BackColor = SystemColors.Window;
            ForeColor = SystemColors.WindowText;
            BackgroundColor = SystemColors.AppWorkspace;
            SetTimeBounds(CreateDefaultTimeRange(), true);
        }

        /// <summary>
        /// Releases the resources of the sheet and detaches it from its row controller.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                EditingToolTip.HideToolTip(this);
                RowController = null;
                SetTimeBounds(new TimeRange(), false);
                _tooltip.Dispose();
                foreach (TimeGrid grid in TimeGrids)
                {
                    grid.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        internal void SetDesignHost(IComponent host)
        {
            _designHost = host;
        }

        #endregion

        #region Events

        private void FireEvent(object key, EventArgs e)
        {
            EventHandler handler = (EventHandler)Events[key];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>Occurs when <see cref="ActivityBarHeight"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler ActivityBarHeightChanged
        {
            add { Events.AddHandler(EventActivityBarHeightChanged, value); }
            remove { Events.RemoveHandler(EventActivityBarHeightChanged, value); }
        }

        /// <summary>Occurs when <see cref="ActivityToolTip"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler ActivityToolTipChanged
        {
            add { Events.AddHandler(EventActivityToolTipChanged, value); }
            remove { Events.RemoveHandler(EventActivityToolTipChanged, value); }
        }

        /// <summary>Occurs when <see cref="AlternatingBackColor"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler AlternatingBackColorChanged
        {
            add { Events.AddHandler(EventAlternatingBackColorChanged, value); }
            remove { Events.RemoveHandler(EventAlternatingBackColorChanged, value); }
        }

        /// <summary>Occurs when <see cref="AutoSizedRows"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler AutoSizedRowsChanged
        {
            add { Events.AddHandler(EventAutoSizedRowsChanged, value); }
            remove { Events.RemoveHandler(EventAutoSizedRowsChanged, value); }
        }

        /// <summary>Occurs when <see cref="CanEditActivities"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler CanEditActivitiesChanged
        {
            add { Events.AddHandler(EventCanEditActivitiesChanged, value); }
            remove { Events.RemoveHandler(EventCanEditActivitiesChanged, value); }
        }

        /// <summary>Occurs when <see cref="EnableStyleToolTips"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler EnableStyleToolTipsChanged
        {
            add { Events.AddHandler(EventEnableStyleToolTipsChanged, value); }
            remove { Events.RemoveHandler(EventEnableStyleToolTipsChanged, value); }
        }

        /// <summary>Occurs when <see cref="GridLineColor"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler GridLineColorChanged
        {
            add { Events.AddHandler(EventGridLineColorChanged, value); }
            remove { Events.RemoveHandler(EventGridLineColorChanged, value); }
        }

        /// <summary>Occurs when <see cref="GridLineStyle"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler GridLineStyleChanged
        {
            add { Events.AddHandler(EventGridLineStyleChanged, value); }
            remove { Events.RemoveHandler(EventGridLineStyleChanged, value); }
        }

        /// <summary>Occurs when <see cref="InstantEditing"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler InstantEditingChanged
        {
            add { Events.AddHandler(EventInstantEditingChanged, value); }
            remove { Events.RemoveHandler(EventInstantEditingChanged, value); }
        }

        /// <summary>Occurs when <see cref="MoveCursor"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler MoveCursorChanged
        {
            add { Events.AddHandler(EventMoveCursorChanged, value); }
            remove { Events.RemoveHandler(EventMoveCursorChanged, value); }
        }

        /// <summary>Occurs when <see cref="MultiSelect"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler MultiSelectChanged
        {
            add { Events.AddHandler(EventMultiSelectChanged, value); }
            remove { Events.RemoveHandler(EventMultiSelectChanged, value); }
        }

        /// <summary>Occurs when <see cref="OwnerDraw"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler OwnerDrawChanged
        {
            add { Events.AddHandler(EventOwnerDrawChanged, value); }
            remove { Events.RemoveHandler(EventOwnerDrawChanged, value); }
        }

        /// <summary>Occurs when <see cref="SelectionBackColor"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler SelectionBackColorChanged
        {
            add { Events.AddHandler(EventSelectionBackColorChanged, value); }
            remove { Events.RemoveHandler(EventSelectionBackColorChanged, value); }
        }

        /// <summary>Occurs when <see cref="SelectionForeColor"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler SelectionForeColorChanged
        {
            add { Events.AddHandler(EventSelectionForeColorChanged, value); }
            remove { Events.RemoveHandler(EventSelectionForeColorChanged, value); }
        }

        /// <summary>Occurs when <see cref="ShowSelectedRows"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler ShowSelectedRowsChanged
        {
            add { Events.AddHandler(EventShowSelectedRowsChanged, value); }
            remove { Events.RemoveHandler(EventShowSelectedRowsChanged, value); }
        }

        /// <summary>Occurs when <see cref="ShowTooltips"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler ShowToolTipsChanged
        {
            add { Events.AddHandler(EventShowToolTipsChanged, value); }
            remove { Events.RemoveHandler(EventShowToolTipsChanged, value); }
        }

        /// <summary>Occurs when <see cref="SizeEastCursor"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler SizeEastCursorChanged
        {
            add { Events.AddHandler(EventSizeEastCursorChanged, value); }
            remove { Events.RemoveHandler(EventSizeEastCursorChanged, value); }
        }

        /// <summary>Occurs when <see cref="SizeWestCursor"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler SizeWestCursorChanged
        {
            add { Events.AddHandler(EventSizeWestCursorChanged, value); }
            remove { Events.RemoveHandler(EventSizeWestCursorChanged, value); }
        }

        /// <summary>Occurs when <see cref="VerticalAlignment"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler VerticalAlignmentChanged
        {
            add { Events.AddHandler(EventVerticalAlignmentChanged, value); }
            remove { Events.RemoveHandler(EventVerticalAlignmentChanged, value); }
        }

        /// <summary>Occurs when <see cref="VerticalGridToBottom"/> changes.</summary>
        [Category("Property Changed")]
        public event EventHandler VerticalGridToBottomChanged
        {
            add { Events.AddHandler(EventVerticalGridToBottomChanged, value); }
            remove { Events.RemoveHandler(EventVerticalGridToBottomChanged, value); }
        }

        /// <summary>
        /// Occurs for each row, once for its background and once for its content, when
        /// <see cref="OwnerDraw"/> is true.
        /// </summary>
        [Category("Behavior")]
        [Description("Occurs when the Gantt sheet draws rows in owner draw mode.")]
        public event DrawGanttSheetRowEventHandler DrawRow;

        /// <summary>
        /// Occurs before the time interval of a bar changes under the mouse pointer.
        /// </summary>
        [Category("Behavior")]
        [Description("Event fired before the time interval of an activity is changed using the mouse pointer.")]
        public event BeforeEditActivityEventHandler BeforeEditActivity;

        /// <summary>
        /// Occurs to know whether an activity can be edited with the mouse pointer.
        /// </summary>
        [Category("Behavior")]
        [Description("Event fired before the time interval of an activity is changed using the mouse pointer to check if the activity can be edited.")]
        public event QueryActivityEditableEventHandler QueryActivityEditable;

        /// <summary>
        /// Occurs when an interaction with the mouse (edition, selection of rows) begins.
        /// </summary>
        [Category("Behavior")]
        public event EventHandler BeginInteraction;

        /// <summary>
        /// Occurs when an interaction with the mouse ends.
        /// </summary>
        [Category("Behavior")]
        public event EventHandler EndInteraction;

        /// <summary>
        /// Occurs when an interaction with the mouse fails; without handler, the
        /// exception is thrown again.
        /// </summary>
        [Category("Behavior")]
        public event UnhandledExceptionEventHandler InteractionException;

        /// <summary>
        /// Raises the <see cref="BeforeEditActivity"/> event.
        /// </summary>
        protected virtual void OnBeforeEditActivity(BeforeEditActivityEventArgs e)
        {
            if (BeforeEditActivity != null)
            {
                BeforeEditActivity(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="BeginInteraction"/> event.
        /// </summary>
        protected virtual void OnBeginInteraction(EventArgs e)
        {
            if (BeginInteraction != null)
            {
                BeginInteraction(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="EndInteraction"/> event.
        /// </summary>
        protected virtual void OnEndInteraction(EventArgs e)
        {
            if (EndInteraction != null)
            {
                EndInteraction(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="InteractionException"/> event; without handler, the
        /// exception is thrown again.
        /// </summary>
        protected virtual void OnInteractionException(UnhandledExceptionEventArgs e)
        {
            if (InteractionException != null)
            {
                InteractionException(this, e);
            }
            else
            {
                ExceptionDispatchInfo.Capture((Exception)e.ExceptionObject).Throw();
            }
        }

        #endregion

        #region Row controller and model

        /// <summary>
        /// Gets or sets the row controller (a Gantt table) that gives the rows of the sheet.
        /// </summary>
        [Category("Data")]
        [DefaultValue(null)]
        [Description("The row controller for the sheet.")]
        public IGanttRowController RowController
        {
            get { return _rowController; }
            set
            {
                if (value == _rowController)
                {
                    return;
                }
                OnGanttRowControllerChanging(value);
                if (_rowController != null)
                {
                    _rowController.RowControllerChanged -= new RowControllerChangeEventHandler(RowControllerChanged);
                    _rowController.GanttModelChanging -= new EventHandler(GanttModelIsChanging);
                    _rowController.GanttModelChanged -= new EventHandler(GanttModelHasChanged);
                    if (_rowController is IComponent)
                    {
                        ((IComponent)_rowController).Disposed -= new EventHandler(DetachRowController);
                    }
                }
                OnGanttModelChanging();
                _rowController = value;
                if (_rowController != null)
                {
                    _rowController.RowControllerChanged += new RowControllerChangeEventHandler(RowControllerChanged);
                    _rowController.GanttModelChanging += new EventHandler(GanttModelIsChanging);
                    _rowController.GanttModelChanged += new EventHandler(GanttModelHasChanged);
                    if (_rowController is IComponent)
                    {
                        ((IComponent)_rowController).Disposed += new EventHandler(DetachRowController);
                    }
                }
                OnGanttModelChanged();
                ResetRows();
            }
        }

        private void DetachRowController(object sender, EventArgs e)
        {
            RowController = null;
        }

        /// <summary>
        /// Gets the model of the row controller.
        /// </summary>
        [Browsable(false)]
        public IGanttModel GanttModel
        {
            get { return _rowController != null ? _rowController.GanttModel : null; }
        }

        /// <summary>
        /// Called before the row controller changes; the sheets check its type.
        /// </summary>
        protected virtual void OnGanttRowControllerChanging(IGanttRowController rowController)
        {
        }

        /// <summary>
        /// Called before the model changes; the sheets stop listening to it.
        /// </summary>
        protected virtual void OnGanttModelChanging()
        {
            _tooltipObject = null;
            ResetActivityBarStylesCache();
        }

        /// <summary>
        /// Called after the model has changed; the sheets listen to it. The default time
        /// bounds follow the new model.
        /// </summary>
        protected virtual void OnGanttModelChanged()
        {
            if (_defaultTimeBounds)
            {
                SetTimeBounds(CreateDefaultTimeRange(), true);
            }
            ResetActivityBarStylesCache();
            InternalInvalidate();
        }

        private void GanttModelIsChanging(object sender, EventArgs e)
        {
            OnGanttModelChanging();
        }

        private void GanttModelHasChanged(object sender, EventArgs e)
        {
            OnGanttModelChanged();
            ResetRows();
        }

        private void RowControllerChanged(object sender, RowControllerChangeEventArgs e)
        {
            switch (e.Action)
            {
                case RowControllerAction.Add:
                    _rows.InsertRows(e.Index, NewRows(e.Index, e.Count));
                    CheckRowSizes();
                    RowsHaveChanged();
                    break;
                case RowControllerAction.Delete:
                    _rows.RemoveRows(e.Index, Math.Min(e.Count, _rows.Count - e.Index));
                    RowsHaveChanged();
                    break;
                case RowControllerAction.Resize:
                    GanttSheetRow row = GetRow(e.Index);
                    if (row != null)
                    {
                        row.Height = e.Height >= 0 ? e.Height : _rowController.GetRowHeight(e.Index);
                    }
                    RowsHaveChanged();
                    break;
                case RowControllerAction.Scroll:
                    _tooltipObject = null;
                    RowsHaveChanged();
                    break;
                case RowControllerAction.Change:
                case RowControllerAction.CurrentRow:
                case RowControllerAction.SelectionChanged:
                    if (e.Index < 0)
                    {
                        InternalInvalidate();
                    }
                    else
                    {
                        for (int i = e.Index; i < e.Index + Math.Max(1, e.Count) && i < RowCount; i++)
                        {
                            InvalidateRow(i);
                        }
                    }
                    break;
                default:
                    ResetRows();
                    break;
            }
        }

        private List<GanttSheetRow> NewRows(int index, int count)
        {
            List<GanttSheetRow> rows = new List<GanttSheetRow>(count);
            for (int i = index; i < index + count; i++)
            {
                rows.Add(_rows.NewInstance(_rowController.GetRowHeight(i), _rowController.GetValueAt(i)));
            }
            return rows;
        }

        // Builds the rows again from the row controller.
        private void ResetRows()
        {
            _tooltipObject = null;
            _rows.Clear();
            if (_rowController != null && _rowController.RowCount != 0)
            {
                _rows.InsertRows(0, NewRows(0, _rowController.RowCount));
            }
            CheckRowSizes();
            RowsHaveChanged();
        }

        private void RowsHaveChanged()
        {
            UpdateScrollBars();
            InternalInvalidate();
        }

        /// <summary>
        /// Adjusts the height of the rows to their content when <see cref="AutoSizedRows"/>
        /// is true; the sheets implement it.
        /// </summary>
        internal virtual void CheckRowSizes()
        {
        }

        #endregion

        #region Rows

        /// <summary>
        /// Gets the number of rows.
        /// </summary>
        protected internal int RowCount
        {
            get { return _rows.Count; }
        }

        internal GanttSheetRow GetRow(int index)
        {
            return index >= 0 && index < _rows.Count ? _rows[index] : null;
        }

        /// <summary>
        /// Gets the index of the first row displayed at the top of the sheet.
        /// </summary>
        protected internal int FirstVisibleRow
        {
            get
            {
                if (IsPrinting() || _rowController == null || _rows.Count == 0)
                {
                    return 0;
                }
                return Math.Max(0, Math.Min(_rows.Count - 1, _rowController.FirstVisibleRow));
            }
        }

        internal void InvalidateRowPositions()
        {
            _positions = null;
        }

        // The position of the top of a row from the top of the first row.
        private int GetRowOffset(int row)
        {
            if (_positions == null)
            {
                int[] positions = new int[_rows.Count + 1];
                for (int i = 0; i < _rows.Count; i++)
                {
                    positions[i + 1] = positions[i] + _rows[i].Height;
                }
                _positions = positions;
            }
            return _positions[Math.Max(0, Math.Min(row, _positions.Length - 1))];
        }

        /// <summary>
        /// Gets the vertical scrolling: the position of the first visible row from the
        /// top of the first row.
        /// </summary>
        internal override int VerticalOffset
        {
            get { return GetRowOffset(FirstVisibleRow); }
        }

        /// <summary>
        /// Gets the vertical position of the top of a row in the sheet.
        /// </summary>
        public int GetRowPosition(int rowIndex)
        {
            return TimeRectangle.Y + GetRowOffset(rowIndex) - VerticalOffset;
        }

        /// <summary>
        /// Gets the height of a row.
        /// </summary>
        public int GetRowHeight(int rowIndex)
        {
            return _rows[rowIndex].Height;
        }

        /// <summary>
        /// Sets the height of a row through the row controller.
        /// </summary>
        public void SetRowHeight(int rowIndex, int height)
        {
            if (_rowController != null && GetRowHeight(rowIndex) != height)
            {
                _rowController.SetRowHeight(rowIndex, height);
            }
        }

        /// <summary>
        /// Gets the row at a position counted from the top of the first row: -1 above it,
        /// <see cref="RowCount"/> below the last row.
        /// </summary>
        protected internal int RowIndexFromPosition(int position)
        {
            if (position < 0)
            {
                return -1;
            }
            int low = 0;
            int high = _rows.Count;
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (GetRowOffset(middle + 1) <= position)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }
            return low;
        }

        /// <summary>
        /// Gets the row at a vertical position of the sheet, or -1.
        /// </summary>
        public int RowFromPosition(int y)
        {
            int row = RowIndexFromPosition(y - TimeRectangle.Y + VerticalOffset);
            return row >= 0 && row < _rows.Count ? row : -1;
        }

        /// <summary>
        /// Gets the height of a row that fits the text lines and the bars of the styles.
        /// </summary>
        protected internal int RowHeight
        {
            get { return GetStyleHeight(4); }
        }

        /// <summary>
        /// Scrolls the rows so that the row is completely visible.
        /// </summary>
        public void EnsureRowVisible(int rowIndex)
        {
            if (_rowController == null || rowIndex < 0 || rowIndex >= _rows.Count)
            {
                return;
            }
            int first = FirstVisibleRow;
            if (rowIndex < first)
            {
                first = rowIndex;
            }
            else
            {
                int height = TimeRectangle.Height;
                while (first < rowIndex && GetRowOffset(rowIndex + 1) - GetRowOffset(first) > height)
                {
                    first++;
                }
            }
            if (first != FirstVisibleRow)
            {
                _rowController.FirstVisibleRow = first;
            }
        }

        /// <summary>
        /// Invalidates the area of a row.
        /// </summary>
        public void InvalidateRow(int rowIndex)
        {
            if (CanInvalidate && rowIndex >= 0 && rowIndex < _rows.Count)
            {
                Rectangle r = TimeRectangle;
                Invalidate(Rectangle.Intersect(r, new Rectangle(r.X, GetRowPosition(rowIndex), r.Width, GetRowHeight(rowIndex))));
            }
        }

        #endregion

        #region Bar styles

        /// <summary>
        /// Gets the styles of the bars. A bar is drawn for each style whose filter
        /// accepts the object of the row.
        /// </summary>
        [Category("Appearance")]
        [Description("The collection of styles for activities.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [MergableProperty(false)]
        public ActivityBarStyleCollection ActivityBarStyles
        {
            get { return _barStyles; }
        }

        internal bool ShouldSerializeActivityBarStyles()
        {
            return _barStylesModified;
        }

        /// <summary>
        /// Replaces the styles by the default styles of the sheet.
        /// </summary>
        internal void ResetActivityBarStyles(bool designMode)
        {
            IComponent component = _designHost != null ? _designHost : this;
            IComponentChangeService changes = null;
            PropertyDescriptor property = null;
            if (designMode && component.Site != null)
            {
                changes = (IComponentChangeService)component.Site.GetService(typeof(IComponentChangeService));
                property = TypeDescriptor.GetProperties(component)["ActivityBarStyles"];
            }
            if (changes != null)
            {
                changes.OnComponentChanging(component, property);
            }
            _barStyles.Clear();
            CreateDefaultStyles();
            if (changes != null)
            {
                changes.OnComponentChanged(component, property, null, null);
            }
        }

        private void CreateDefaultStyles()
        {
            _creatingDefaultStyles = true;
            try
            {
                CreateDefaultBarStyles();
            }
            finally
            {
                _creatingDefaultStyles = false;
            }
            _barStylesModified = false;
        }

        /// <summary>
        /// Adds the default styles of the sheet to <see cref="ActivityBarStyles"/>.
        /// </summary>
        protected virtual void CreateDefaultBarStyles()
        {
        }

        private void BarStylesChanged(object sender, EventArgs e)
        {
            if (!_creatingDefaultStyles)
            {
                _barStylesModified = true;
            }
            ResetActivityBarStylesCache();
            CheckRowSizes();
            InternalInvalidate();
        }

        /// <summary>
        /// Gets the styles whose filter accepts an activity or a reservation, or null
        /// when no style applies.
        /// </summary>
        protected internal ActivityBarStyleCollection GetActivityBarStyles(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            if (_stylesCache.ContainsKey(obj))
            {
                return (ActivityBarStyleCollection)_stylesCache[obj];
            }
            ActivityBarStyleCollection styles = new ActivityBarStyleCollection();
            foreach (ActivityBarStyle style in _barStyles)
            {
                if (style.IsStyleFor(obj))
                {
                    styles.Add(style);
                }
            }
            if (styles.Count == 0)
            {
                styles = null;
            }
            _stylesCache[obj] = styles;
            return styles;
        }

        /// <summary>
        /// Forgets the styles chosen for an object.
        /// </summary>
        protected internal void ResetActivityBarStyleCache(object obj)
        {
            if (obj != null)
            {
                _stylesCache.Remove(obj);
            }
        }

        /// <summary>
        /// Forgets the styles chosen for a collection of objects.
        /// </summary>
        protected internal void ResetActivityBarStyleCache(ICollection objects)
        {
            foreach (object obj in objects)
            {
                ResetActivityBarStyleCache(obj);
            }
        }

        /// <summary>
        /// Forgets the styles chosen for all objects.
        /// </summary>
        protected internal void ResetActivityBarStylesCache()
        {
            _stylesCache.Clear();
        }

        /// <summary>
        /// Gets the number of lines (text lines and bar) of the styles.
        /// </summary>
        protected internal int ComputeStyleLines()
        {
            return _barStyles.NumberOfLines();
        }

        /// <summary>
        /// Gets the height of a line of text.
        /// </summary>
        protected internal int GetFontHeight()
        {
            return Font.Height;
        }

        /// <summary>
        /// Gets or sets the height of the bars; by default (-1), the height of a line of text.
        /// </summary>
        [Category("Layout")]
        [Description("The height of activity bars.")]
        [AmbientValue(-1)]
        public int ActivityBarHeight
        {
            get { return _activityBarHeight >= 0 ? _activityBarHeight : GetFontHeight(); }
            set
            {
                if (value < 0)
                {
                    value = -1;
                }
                if (value != _activityBarHeight)
                {
                    _activityBarHeight = value;
                    CheckRowSizes();
                    InternalInvalidate();
                    FireEvent(EventActivityBarHeightChanged, EventArgs.Empty);
                }
            }
        }

        internal bool ShouldSerializeActivityBarHeight()
        {
            return _activityBarHeight != -1;
        }

        /// <summary>
        /// Gets the height of the lines of the styles of the sheet, plus a margin.
        /// </summary>
        protected internal int GetStyleHeight(int margin)
        {
            return GetStyleHeight(_barStyles, margin);
        }

        /// <summary>
        /// Gets the height of the lines of the styles of the sheet.
        /// </summary>
        protected internal int GetStyleHeight()
        {
            return GetStyleHeight(0);
        }

        /// <summary>
        /// Gets the height of the text lines and of the bar of a collection of styles, plus
        /// a margin: a row of this height holds the bars with a margin of half of it
        /// above and below.
        /// </summary>
        protected internal int GetStyleHeight(ActivityBarStyleCollection styles, int margin)
        {
            int fontHeight = GetFontHeight();
            return (styles.TopLinesCount() + styles.BottomLinesCount()) * fontHeight + ActivityBarHeight + margin;
        }

        /// <summary>
        /// Gets the offset of styles in a row of the given height, after the
        /// <see cref="VerticalAlignment"/> of the sheet.
        /// </summary>
        protected internal int GetVerticalOffsetWithAlignment(int rowHeight, ActivityBarStyleCollection styles)
        {
            int free = rowHeight - GetStyleHeight(styles, 2 * ActivityBarStyle.VerticalMargin);
            switch (_verticalAlignment)
            {
                case StringAlignment.Center:
                    return free / 2;
                case StringAlignment.Far:
                    return free;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gets the offset of styles in a row, after the <see cref="VerticalAlignment"/>.
        /// </summary>
        protected internal int GetRowOffsetWithAlignment(int rowIndex, ActivityBarStyleCollection styles)
        {
            return GetVerticalOffsetWithAlignment(GetRowHeight(rowIndex), styles);
        }

        /// <summary>
        /// Gets the vertical position of styles in a row, after the <see cref="VerticalAlignment"/>.
        /// </summary>
        protected internal int GetRowPositionWithAlignment(int rowIndex, ActivityBarStyleCollection styles)
        {
            return GetRowPosition(rowIndex) + GetRowOffsetWithAlignment(rowIndex, styles);
        }

        /// <summary>
        /// Gets or sets the vertical alignment of the bars in their rows.
        /// </summary>
        [Category("Appearance")]
        [Description("The vertical alignment of the contents of a row.")]
        [DefaultValue(StringAlignment.Near)]
        public StringAlignment VerticalAlignment
        {
            get { return _verticalAlignment; }
            set
            {
                if (value != _verticalAlignment)
                {
                    _verticalAlignment = value;
                    InternalInvalidate();
                    FireEvent(EventVerticalAlignmentChanged, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the height of the rows follows their content.
        /// </summary>
        [Category("Layout")]
        [Description("Indicates whether rows are automatically resized based on their content.")]
        [DefaultValue(false)]
        public bool AutoSizedRows
        {
            get { return _autoSizedRows; }
            set
            {
                if (value != _autoSizedRows)
                {
                    _autoSizedRows = value;
                    CheckRowSizes();
                    InternalInvalidate();
                    FireEvent(EventAutoSizedRowsChanged, EventArgs.Empty);
                }
            }
        }

        /// <inheritdoc/>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            CheckRowSizes();
            InternalInvalidate();
        }

        #endregion

        #region Colors and appearance

        /// <summary>
        /// Gets or sets the background color of every other row; Color.Empty paints all
        /// rows with the background color.
        /// </summary>
        [Category("Colors")]
        [AmbientValue(typeof(Color), "")]
        [Description("The alternating background color.")]
        public Color AlternatingBackColor
        {
            get { return _alternatingBackColor; }
            set
            {
                if (value != _alternatingBackColor)
                {
                    _alternatingBackColor = value;
                    InternalInvalidate();
                    FireEvent(EventAlternatingBackColorChanged, EventArgs.Empty);
                }
            }
        }

        private bool ShouldSerializeAlternatingBackColor()
        {
            return !_alternatingBackColor.IsEmpty;
        }

        /// <summary>
        /// Gets or sets the color of the lines between rows.
        /// </summary>
        [Category("Colors")]
        [DefaultValue(typeof(Color), "Control")]
        [Description("The color of grid lines.")]
        public Color GridLineColor
        {
            get { return _gridLineColor; }
            set
            {
                if (value != _gridLineColor)
                {
                    _gridLineColor = value;
                    InternalInvalidate();
                    FireEvent(EventGridLineColorChanged, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the style of the lines between rows.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(GridLineStyle.Solid)]
        [Description("The style of horizontal grid lines.")]
        public GridLineStyle GridLineStyle
        {
            get { return _gridLineStyle; }
            set
            {
                if (value != _gridLineStyle)
                {
                    _gridLineStyle = value;
                    InternalInvalidate();
                    FireEvent(EventGridLineStyleChanged, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the background color of the selected rows.
        /// </summary>
        [Category("Colors")]
        [DefaultValue(typeof(Color), "Highlight")]
        [Description("The background color of selected rows.")]
        public Color SelectionBackColor
        {
            get { return _selectionBackColor; }
            set
            {
                if (value != _selectionBackColor)
                {
                    _selectionBackColor = value;
                    InternalInvalidate();
                    FireEvent(EventSelectionBackColorChanged, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the texts of the selected rows.
        /// </summary>
        [Category("Colors")]
        [DefaultValue(typeof(Color), "HighlightText")]
        [Description("The foreground color of selected rows.")]
        public Color SelectionForeColor
        {
            get { return _selectionForeColor; }
            set
            {
                if (value != _selectionForeColor)
                {
                    _selectionForeColor = value;
                    InternalInvalidate();
                    FireEvent(EventSelectionForeColorChanged, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the selected rows are painted with the selection colors.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Indicates whether selected rows should be painted on the Gantt sheet.")]
        public bool ShowSelectedRows
        {
            get { return _showSelectedRows; }
            set
            {
                if (value != _showSelectedRows)
                {
                    _showSelectedRows = value;
                    InternalInvalidate();
                    FireEvent(EventShowSelectedRowsChanged, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the handlers of <see cref="DrawRow"/> paint the rows.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Indicates if the user will handle the painting of Gantt sheet rows.")]
        public bool OwnerDraw
        {
            get { return _ownerDraw; }
            set
            {
                if (value != _ownerDraw)
                {
                    _ownerDraw = value;
                    InternalInvalidate();
                    FireEvent(EventOwnerDrawChanged, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the time grids are painted below the last row too.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(false)]
        [Description("Indicates whether the vertical grid should be painted on the non-row area of the Gantt sheet.")]
        public bool VerticalGridToBottom
        {
            get { return _verticalGridToBottom; }
            set
            {
                if (value != _verticalGridToBottom)
                {
                    _verticalGridToBottom = value;
                    InternalInvalidate();
                    FireEvent(EventVerticalGridToBottomChanged, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the texts are drawn with GDI+ rather than GDI.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Specifies if the text rendering should be compatible with old version of Gantt for .NET")]
        public bool UseCompatibleTextRendering
        {
            get
            {
                if (IsPrinting())
                {
                    return true;
                }
                if (_useCompatibleTextRendering == -1)
                {
                    return DrawUtil.UseCompatibleTextRenderingDefault;
                }
                return _useCompatibleTextRendering == 1;
            }
            set
            {
                if (UseCompatibleTextRendering != value)
                {
                    _useCompatibleTextRendering = value ? 1 : 0;
                    InternalInvalidate();
                }
            }
        }

        internal bool IsRightToLeft()
        {
            return RightToLeft == RightToLeft.Yes;
        }

        #endregion

        #region Time grids and date indicators

        /// <summary>
        /// Gets the time grids painted behind (or above) the bars.
        /// </summary>
        [Category("Appearance")]
        [Description("The collection of vertical grids of the Gantt sheet.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [MergableProperty(false)]
        public TimeGridCollection TimeGrids
        {
            get { return _grids; }
        }

        internal bool ShouldSerializeTimeGrids()
        {
            return _gridsModified;
        }

        private void CreateDefaultGrids()
        {
            TimeGrids.Add(new DefaultTimeGrid());
            TimeGrids.Add(new WorkingTimesGrid());
        }

        internal void ForgetGridModification(bool forget)
        {
            _forgetGridModif = forget;
        }

        internal bool IsGridsModified()
        {
            return _gridsModified;
        }

        internal void ResetTimeGrids(IComponent component, string propertyName)
        {
            ForgetGridModification(true);
            try
            {
                IDesignerHost host = null;
                if (component != null && component.Site != null)
                {
                    host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                }
                TimeGrid[] grids = TimeGrids.ToArray();
                if (host != null)
                {
                    PropertyDescriptor property = TypeDescriptor.GetProperties(component)[propertyName];
                    using (DesignerTransaction transaction = host.CreateTransaction("Reset Time Grids"))
                    {
                        IComponentChangeService changes = host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                        if (changes != null)
                        {
                            changes.OnComponentChanging(component, property);
                        }
                        TimeGrids.Clear();
                        if (changes != null)
                        {
                            changes.OnComponentChanged(component, property, null, null);
                        }
                        foreach (TimeGrid grid in grids)
                        {
                            if (grid.Site != null)
                            {
                                host.DestroyComponent(grid);
                            }
                        }
                        transaction.Commit();
                    }
                }
                else
                {
                    TimeGrids.Clear();
                }
                CreateDefaultGrids();
                _gridsModified = false;
            }
            finally
            {
                ForgetGridModification(false);
            }
        }

        internal override void TimeGridChanged(TimeGrid grid)
        {
            if (!_forgetGridModif)
            {
                _gridsModified = true;
            }
            base.TimeGridChanged(grid);
        }

        /// <summary>
        /// Gets the date indicators painted over the rows.
        /// </summary>
        [Category("Appearance")]
        [Description("The collection of date indicators.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [MergableProperty(false)]
        public DateIndicatorCollection DateIndicators
        {
            get { return _dateIndicators; }
        }

        internal bool ShouldSerializeDateIndicators()
        {
            return DateIndicators.Count != 0;
        }

        internal void ResetDateIndicators()
        {
            DateIndicators.Clear();
        }

        #endregion

        #region Time bounds and scrolling

        /// <summary>
        /// Gets or sets the time interval the time scroll bar can reach, with
        /// <see cref="TimeMargin"/> pixels more on each side. By default it follows the
        /// time span of the model; null restores the default.
        /// </summary>
        [Category("Data")]
        [Description("The scrolling time bounds of the Gantt sheet.")]
        [RefreshProperties(RefreshProperties.All)]
        public ITimeRange TimeBounds
        {
            get { return _timeBounds; }
            set
            {
                if (value == null)
                {
                    SetTimeBounds(CreateDefaultTimeRange(), true);
                }
                else if (value != _timeBounds)
                {
                    SetTimeBounds(value, false);
                }
            }
        }

        internal bool ShouldSerializeTimeBounds()
        {
            return !_defaultTimeBounds;
        }

        internal void ResetTimeBounds()
        {
            TimeBounds = null;
        }

        private void SetTimeBounds(ITimeRange range, bool isDefault)
        {
            if (_timeBounds != null)
            {
                _timeBounds.TimeRangeChanged -= new TimeRangeChangeEventHandler(TimeBoundsChanged);
                if (_defaultTimeBounds)
                {
                    // the default ranges listen to the model
                    if (_timeBounds is ActivitiesTimeRange)
                    {
                        ((ActivitiesTimeRange)_timeBounds).GanttModel = null;
                    }
                    else if (_timeBounds is ReservationsTimeRange)
                    {
                        ((ReservationsTimeRange)_timeBounds).GanttModel = null;
                    }
                }
            }
            _timeBounds = range;
            _defaultTimeBounds = isDefault;
            _timeBounds.TimeRangeChanged += new TimeRangeChangeEventHandler(TimeBoundsChanged);
            UpdateScrollBars();
        }

        private void TimeBoundsChanged(object sender, TimeRangeChangeEventArgs e)
        {
            UpdateScrollBars();
        }

        /// <summary>
        /// Creates the default time bounds; the sheets follow their model.
        /// </summary>
        protected abstract ITimeRange CreateDefaultTimeRange();

        /// <summary>
        /// Gets or sets the margin, in pixels, that the time scroll bar adds before and
        /// after the time bounds.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(50)]
        [Description("The right and left margin for time scrolling.")]
        public int TimeMargin
        {
            get { return _timeMargin; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value", value, "The time margin must be positive.");
                }
                _timeMargin = value;
                UpdateScrollBars();
            }
        }

        /// <summary>
        /// Gets or sets whether the time scroll bar moves the time as its thumb is dragged,
        /// or only when the thumb is released.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool InstantTimeScrolling
        {
            get { return _instantTimeScrolling; }
            set { _instantTimeScrolling = value; }
        }

        /// <summary>
        /// Gets or sets when the time scroll bar is shown.
        /// </summary>
        [Category("Layout")]
        [DefaultValue(ScrollBarVisibility.AsNeeded)]
        [Description("The visibility of the horizontal scrollbar.")]
        public ScrollBarVisibility HScrollBar
        {
            get { return _hScrollBarVisibility; }
            set
            {
                _hScrollBarVisibility = value;
                UpdateScrollBars();
            }
        }

        /// <summary>
        /// Gets or sets when the vertical scroll bar is shown.
        /// </summary>
        [Category("Layout")]
        [DefaultValue(ScrollBarVisibility.AsNeeded)]
        [Description("The visibility of the vertical scrollbar.")]
        public ScrollBarVisibility VScrollBar
        {
            get { return _vScrollBarVisibility; }
            set
            {
                _vScrollBarVisibility = value;
                UpdateScrollBars();
            }
        }

        internal HorizontalTimeScrollBar TimeScrollBar
        {
            get { return _timeScrollBar; }
        }

        /// <summary>
        /// Gets the rectangle where the time is drawn: the client area without the margins
        /// and the scroll bars.
        /// </summary>
        public override Rectangle TimeRectangle
        {
            get
            {
                Rectangle r = base.TimeRectangle;
                if (!IsPrinting())
                {
                    int width = _vScrollBarShown ? _vScrollBar.Width : 0;
                    if (IsRightToLeft())
                    {
                        r.X += width;
                    }
                    r.Width = Math.Max(0, r.Width - width);
                    r.Height = Math.Max(0, r.Height - (_hScrollBarShown ? _timeScrollBar.Height : 0));
                }
                return r;
            }
        }

        private bool IsShown(ScrollBar bar)
        {
            return bar == _vScrollBar ? _vScrollBarShown : _hScrollBarShown;
        }

        private static int ToInt(double value)
        {
            return (int)Math.Max(int.MinValue / 4, Math.Min(int.MaxValue / 4, value));
        }

        // Shows, places and sets the scroll bars after the rows, the time line and the bounds.
        private void UpdateScrollBars()
        {
            if (_timeScrollBar == null || _updatingScrollBars || IsPrinting())
            {
                return;
            }
            _updatingScrollBars = true;
            try
            {
                Rectangle client = ClientRectangle;
                Rectangle time = base.TimeRectangle;
                int rowsHeight = GetRowOffset(_rows.Count) - VerticalOffset;
                bool vVisible = _vScrollBarVisibility == ScrollBarVisibility.Visible ||
                    (_vScrollBarVisibility == ScrollBarVisibility.AsNeeded && (FirstVisibleRow > 0 || rowsHeight > time.Height));
                int vWidth = vVisible ? SystemInformation.VerticalScrollBarWidth : 0;

                DateTime origin = _timeBounds.StartTime;
                int width = Math.Max(1, time.Width - vWidth);
                int value = ToInt(TimeLine.GetUnits(origin, FirstVisibleTime));
                int minimum = Math.Min(-_timeMargin, value);
                int end = Math.Max(ToInt(TimeLine.GetUnits(origin, _timeBounds.EndTime)) + _timeMargin, value + width);
                bool hVisible = _hScrollBarVisibility == ScrollBarVisibility.Visible ||
                    (_hScrollBarVisibility == ScrollBarVisibility.AsNeeded && end - minimum > width);
                int hHeight = hVisible ? SystemInformation.HorizontalScrollBarHeight : 0;

                bool layoutChanged = vVisible != _vScrollBarShown || hVisible != _hScrollBarShown;
                _vScrollBar.Bounds = new Rectangle(IsRightToLeft() ? client.X : client.Right - vWidth, client.Y,
                    vWidth, Math.Max(0, client.Height - hHeight));
                _timeScrollBar.Bounds = new Rectangle(client.X + (IsRightToLeft() ? vWidth : 0), client.Bottom - hHeight,
                    Math.Max(0, client.Width - vWidth), hHeight);
                _vScrollBar.Visible = _vScrollBarShown = vVisible;
                _timeScrollBar.Visible = _hScrollBarShown = hVisible;

                _timeScrollBar.Minimum = minimum;
                _timeScrollBar.Maximum = end - 1;
                _timeScrollBar.LargeChange = width;
                _timeScrollBar.Value = value;
                _timeScrollBar.Enabled = end - minimum > width;

                int count = _rows.Count;
                int visibleRows = Math.Max(1, RowIndexFromPosition(VerticalOffset + time.Height - hHeight) - FirstVisibleRow);
                _vScrollBar.Minimum = 0;
                _vScrollBar.Maximum = Math.Max(0, count - 1);
                _vScrollBar.LargeChange = visibleRows;
                _vScrollBar.SmallChange = 1;
                _vScrollBar.Value = FirstVisibleRow;
                _vScrollBar.Enabled = count > visibleRows || FirstVisibleRow > 0;
                if (layoutChanged)
                {
                    OnTimeRectangleChanged(EventArgs.Empty);
                }
            }
            finally
            {
                _updatingScrollBars = false;
            }
        }

        private void TimeScrolled(object sender, ScrollEventArgs e)
        {
            if (!_instantTimeScrolling && e.Type == ScrollEventType.ThumbTrack)
            {
                return;
            }
            if (e.Type != ScrollEventType.EndScroll || !_instantTimeScrolling)
            {
                FirstVisibleTime = TimeLine.GetTime(_timeBounds.StartTime, e.NewValue);
            }
        }

        private void RowsScrolled(object sender, ScrollEventArgs e)
        {
            if (_rowController != null && e.NewValue != FirstVisibleRow)
            {
                _rowController.FirstVisibleRow = e.NewValue;
            }
        }

        /// <inheritdoc/>
        protected override void OnTimeLineChanged(TimeLineChangeEventArgs e)
        {
            _tooltipObject = null;
            UpdateScrollBars();
            base.OnTimeLineChanged(e);
        }

        /// <inheritdoc/>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollBars();
        }

        /// <inheritdoc/>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            UpdateScrollBars();
        }

        /// <summary>
        /// Zooms so that the time bounds fill the sheet, within the time margin.
        /// </summary>
        public void ZoomToFit(bool animate)
        {
            DateTimeInterval interval = _timeBounds.TimeInterval;
            int width = TimeRectangle.Width;
            int margin = Math.Min(_timeMargin, width / 4);
            if (interval.Duration.Ticks <= 0 || width - 2 * margin <= 0)
            {
                return;
            }
            long pad = interval.Duration.Ticks / (width - 2 * margin) * margin;
            SetTimeInterval(interval.Start.AddTicks(-Math.Min(pad, interval.Start.Ticks)),
                interval.End.AddTicks(Math.Min(pad, DateTime.MaxValue.Ticks - interval.End.Ticks)), animate);
        }

        internal void OnImageClick(Point pt)
        {
            foreach (ScrollBar bar in new ScrollBar[] { _timeScrollBar, _vScrollBar })
            {
                if (IsShown(bar) && bar.Bounds.Contains(pt))
                {
                    using (ScrollBarWrapper wrapper = new ScrollBarWrapper(bar))
                    {
                        pt.Offset(-bar.Left, -bar.Top);
                        int old = bar.Value;
                        wrapper.OnClick(pt);
                        if (bar.Value != old)
                        {
                            if (bar == _vScrollBar)
                            {
                                RowsScrolled(bar, new ScrollEventArgs(ScrollEventType.EndScroll, old, bar.Value));
                            }
                            else
                            {
                                FirstVisibleTime = TimeLine.GetTime(_timeBounds.StartTime, bar.Value);
                            }
                        }
                    }
                    return;
                }
            }
        }

        #endregion

        #region Painting

        /// <summary>
        /// Paints the sheet; the licence of the sheet must be valid.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            PaintSheet(pe.Graphics);
        }

        /// <summary>
        /// Draws the sheet and its scroll bars to an image.
        /// </summary>
        public override Image ToImage(PixelFormat format)
        {
            Image image = base.ToImage(format);
            if (image != null)
            {
                using (Graphics g = Graphics.FromImage(image))
                {
                    foreach (ScrollBar bar in new ScrollBar[] { _timeScrollBar, _vScrollBar })
                    {
                        if (IsShown(bar))
                        {
                            using (ScrollBarWrapper wrapper = new ScrollBarWrapper(bar))
                            {
                                wrapper.Paint(g, bar.Location);
                            }
                        }
                    }
                }
            }
            return image;
        }

        private Color GetRowBackColor(int row, bool selected)
        {
            if (selected)
            {
                return _selectionBackColor;
            }
            if (row % 2 == 1 && !_alternatingBackColor.IsEmpty)
            {
                return _alternatingBackColor;
            }
            return BackColor;
        }

        // Paints the rows, the grids and the date indicators in the time rectangle.
        internal void PaintSheet(Graphics g)
        {
            Rectangle time = TimeRectangle;
            if (time.Width == 0 || time.Height == 0)
            {
                return;
            }
            Region clip = g.Clip;
            g.IntersectClip(time);
            try
            {
                bool rtl = IsRightToLeft();
                bool printing = IsPrinting();
                RectangleF clipBounds = g.ClipBounds;
                int first = FirstVisibleRow;
                int last = first;
                while (last < _rows.Count && GetRowPosition(last) < clipBounds.Bottom)
                {
                    last++;
                }
                int rowsBottom = Math.Min(time.Bottom, GetRowPosition(last));
                if (last < _rows.Count)
                {
                    rowsBottom = time.Bottom;
                }
                if (rowsBottom < time.Bottom)
                {
                    PaintBackground(g, new Rectangle(time.X, rowsBottom, time.Width, time.Bottom - rowsBottom), BackgroundColor);
                }

                Rectangle[] bounds = new Rectangle[last - first];
                bool[] selected = new bool[last - first];
                for (int i = first; i < last; i++)
                {
                    bounds[i - first] = new Rectangle(time.X, GetRowPosition(i), time.Width, GetRowHeight(i));
                    selected[i - first] = _showSelectedRows && !printing && _rowController.IsSelected(i);
                }

                // backgrounds of the rows
                for (int i = first; i < last; i++)
                {
                    Color color = GetRowBackColor(i, selected[i - first]);
                    using (Brush back = new SolidBrush(color))
                    {
                        if (_ownerDraw)
                        {
                            RaiseDrawRow(g, i, bounds[i - first], back, null, true, rtl);
                        }
                        else if (color != BackColor)
                        {
                            PaintRowBackground(g, i, bounds[i - first], back);
                        }
                    }
                }

                // grids behind the bars
                Rectangle gridArea = _verticalGridToBottom ? time : new Rectangle(time.X, time.Y, time.Width, rowsBottom - time.Y);
                PaintGrids(g, gridArea, bounds, first, false);
                PaintGridLines(g, bounds);

                // content of the rows
                for (int i = first; i < last; i++)
                {
                    Color back = GetRowBackColor(i, selected[i - first]);
                    Color fore = selected[i - first] ? _selectionForeColor : ForeColor;
                    using (Brush backBrush = new SolidBrush(back))
                    using (Brush foreBrush = new SolidBrush(fore))
                    {
                        if (_ownerDraw)
                        {
                            RaiseDrawRow(g, i, bounds[i - first], backBrush, foreBrush, false, rtl);
                        }
                        else
                        {
                            PaintRow(g, i, bounds[i - first], Font, foreBrush, backBrush, rtl);
                        }
                    }
                }

                PaintGrids(g, gridArea, bounds, first, true);
                foreach (DateIndicator indicator in DateIndicators)
                {
                    indicator.Paint(g, time);
                }
            }
            finally
            {
                g.Clip = clip;
            }
        }

        private void RaiseDrawRow(Graphics g, int row, Rectangle bounds, Brush back, Brush fore, bool background, bool rtl)
        {
            if (DrawRow == null)
            {
                return;
            }
            _drawRowArgs.Initialize(g, this, row, bounds, back, fore, Font, background, rtl);
            try
            {
                DrawRow(this, _drawRowArgs);
            }
            finally
            {
                _drawRowArgs.Clean();
            }
        }

        // The grids that use no data context over the area, those that use one in each row.
        private void PaintGrids(Graphics g, Rectangle area, Rectangle[] rows, int first, bool showOnTop)
        {
            _grids.Paint(g, area, showOnTop, true, null);
            for (int i = 0; i < rows.Length; i++)
            {
                object value = _rows[first + i].Value;
                if (value != null)
                {
                    _grids.Paint(g, rows[i], showOnTop, true, value);
                }
            }
        }

        private void PaintGridLines(Graphics g, Rectangle[] rows)
        {
            if (_gridLineStyle == GridLineStyle.None)
            {
                return;
            }
            using (Pen pen = new Pen(_gridLineColor))
            {
                switch (_gridLineStyle)
                {
                    case GridLineStyle.Dash: pen.DashStyle = DashStyle.Dash; break;
                    case GridLineStyle.Dot: pen.DashStyle = DashStyle.Dot; break;
                    case GridLineStyle.DashDot: pen.DashStyle = DashStyle.DashDot; break;
                    case GridLineStyle.DashDotDot: pen.DashStyle = DashStyle.DashDotDot; break;
                }
                foreach (Rectangle row in rows)
                {
                    g.DrawLine(pen, row.X, row.Bottom - 1, row.Right, row.Bottom - 1);
                }
            }
        }

        /// <summary>
        /// Fills the background of a row.
        /// </summary>
        internal void PaintRowBackground(Graphics g, int rowIndex, Rectangle bounds, Brush back)
        {
            g.FillRectangle(back, bounds);
        }

        /// <summary>
        /// Paints the content of a row: the sheets paint the bars of its object.
        /// </summary>
        protected internal virtual void PaintRow(Graphics g, int rowIndex, Rectangle rowBounds, Font font,
            Brush fore, Brush back, bool rightToLeft)
        {
        }

        /// <summary>
        /// Prints the rows of the sheet in a rectangle over the time interval of the context.
        /// </summary>
        public virtual void Print(System.Drawing.Printing.PrintPageEventArgs pe,
            ILOG.Views.Gantt.Windows.Forms.Printing.TimePrintContext context, RectangleF bounds)
        {
            bool created = false;
            if (!IsPrinting())
            {
                PrintingContext = new GanttSheetPrintContext(context, bounds, RowCount);
                created = true;
            }
            try
            {
                PaintSheet(pe.Graphics);
            }
            finally
            {
                if (created)
                {
                    PrintingContext = null;
                }
            }
        }

        #endregion

        #region Hit testing

        /// <summary>
        /// Gets the row, the date and the objects at a point.
        /// </summary>
        public abstract HitTestInfo HitTest(Point point);

        #endregion

        #region Interaction

        /// <summary>
        /// Gets or sets whether the bars can be moved and resized with the mouse.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Indicates whether the user can modify the start time, end time or duration of the displayed activities with the mouse pointer.")]
        public bool CanEditActivities
        {
            get { return _canEditActivities; }
            set
            {
                if (value != _canEditActivities)
                {
                    _canEditActivities = value;
                    FireEvent(EventCanEditActivitiesChanged, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether an edited activity changes as the mouse moves, or only
        /// when the button is released (a ghost of the bar follows the mouse meanwhile).
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Indicates whether the modification of the time interval of an activity with the mouse pointer is instantaneous.")]
        public bool InstantEditing
        {
            get { return _instantEditing; }
            set
            {
                if (value != _instantEditing)
                {
                    _instantEditing = value;
                    FireEvent(EventInstantEditingChanged, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the new times are shown in a tooltip during an edition.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool ShowEditingToolTips
        {
            get { return _showEditingToolTips; }
            set { _showEditingToolTips = value; }
        }

        /// <summary>
        /// Gets or sets whether several rows can be selected.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Allows multiple rows to be selected.")]
        public bool MultiSelect
        {
            get { return _multiSelect; }
            set
            {
                if (value != _multiSelect)
                {
                    _multiSelect = value;
                    FireEvent(EventMultiSelectChanged, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the time unit to which the edited times are snapped;
        /// <c>TimeUnit.None</c> does not snap.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(TimeUnit.Hour)]
        [Description("The time unit used for snapping date and time values.")]
        public TimeUnit SnapUnit
        {
            get { return _snapUnit; }
            set { _snapUnit = value; }
        }

        /// <summary>
        /// Snaps a time of an edited bar to the nearest boundary of <see cref="SnapUnit"/>.
        /// </summary>
        protected virtual DateTime SnapTime(DateTime time, object obj, ActivityBarStyle style, ActivityBarStyle.EditAction action)
        {
            if (_snapUnit == TimeUnit.None)
            {
                return time;
            }
            DefaultTimeIterator iterator = new DefaultTimeIterator(_snapUnit, 1);
            DateTime previous = iterator.GetPreviousTime(time);
            DateTime next = iterator.GetNextTime(time);
            return time - previous < next - time ? previous : next;
        }

        /// <summary>
        /// Tells whether an activity can be edited with the mouse, after the handlers of
        /// <see cref="QueryActivityEditable"/>.
        /// </summary>
        protected internal virtual bool IsActivityEditable(IActivity activity)
        {
            QueryActivityEditableEventArgs e = new QueryActivityEditableEventArgs(activity);
            if (QueryActivityEditable != null)
            {
                QueryActivityEditable(this, e);
            }
            return e.Editable;
        }

        /// <summary>
        /// Gets the edition that the mouse performs on a part of the bar of a style.
        /// </summary>
        protected internal virtual ActivityBarStyle.EditAction GetStyleEditAction(object obj, ActivityBarStyle style,
            ActivityBarStyle.HitTestType type)
        {
            switch (type)
            {
                case ActivityBarStyle.HitTestType.Bar:
                    return ActivityBarStyle.EditAction.FromAndToProperties;
                case ActivityBarStyle.HitTestType.Start:
                    return ActivityBarStyle.EditAction.FromProperty;
                case ActivityBarStyle.HitTestType.End:
                    return ActivityBarStyle.EditAction.ToProperty;
                default:
                    return ActivityBarStyle.EditAction.None;
            }
        }

        /// <summary>
        /// Gets the cursor shown over a bar for an edition, or null.
        /// </summary>
        protected internal virtual Cursor GetStyleCursor(object obj, ActivityBarStyle style, ActivityBarStyle.EditAction action)
        {
            switch (action)
            {
                case ActivityBarStyle.EditAction.FromAndToProperties:
                    return _moveCursor;
                case ActivityBarStyle.EditAction.FromProperty:
                    return _sizeWestCursor;
                case ActivityBarStyle.EditAction.ToProperty:
                    return style.ToPropertyCursor != null ? style.ToPropertyCursor : _sizeEastCursor;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Selects the row under the mouse: alone, added or removed with Control, up to
        /// the current row with Shift.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left || _rowController == null || !TimeRectangle.Contains(e.Location))
            {
                return;
            }
            int row = RowFromPosition(e.Y);
            if (row == -1)
            {
                return;
            }
            Keys keys = ModifierKeys;
            if (_multiSelect && (keys & Keys.Control) != 0)
            {
                _rowController.SetSelected(row, !_rowController.IsSelected(row));
            }
            else if (_multiSelect && (keys & Keys.Shift) != 0 && _rowController.CurrentRow >= 0)
            {
                _rowController.SetSelectionInterval(_rowController.CurrentRow, row);
            }
            else
            {
                _rowController.SetSelectionInterval(row, row);
                _rowController.CurrentRow = row;
            }
        }

        /// <inheritdoc/>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _tooltipObject = null;
        }

        internal void SetTemporaryCursor(Cursor cursor)
        {
            if (!_cursorNeedRestore)
            {
                _cursorNeedRestore = true;
                _restoreCursor = Cursor;
            }
            Cursor = cursor;
        }

        internal void RestoreCursor()
        {
            if (_cursorNeedRestore)
            {
                _cursorNeedRestore = false;
                Cursor = _restoreCursor;
            }
        }

        #endregion

        #region Cursors

        internal static Cursor CrossCursor
        {
            get { return Cursors.Cross; }
        }

        internal static Cursor SizeAllCursor
        {
            get { return Cursors.SizeAll; }
        }

        internal static Cursor SizeECursor
        {
            get { return Cursors.SizeWE; }
        }

        internal static Cursor SizeNSCursor
        {
            get { return Cursors.SizeNS; }
        }

        internal static Cursor SizeNSPlusCursor
        {
            get { return Cursors.HSplit; }
        }

        internal static Cursor LinkCursor
        {
            get { return Cursors.Hand; }
        }

        internal static Cursor PercentCursor
        {
            get { return Cursors.VSplit; }
        }

        /// <summary>
        /// Gets or sets the cursor over a bar that can be moved.
        /// </summary>
        [Category("Behavior")]
        [Description("The cursor used to indicate that an activity can be moved in the Gantt sheet.")]
        public Cursor MoveCursor
        {
            get { return _moveCursor; }
            set
            {
                if (value != _moveCursor)
                {
                    _moveCursor = value;
                    FireEvent(EventMoveCursorChanged, EventArgs.Empty);
                }
            }
        }

        internal bool ShouldSerializeMoveCursor()
        {
            return _moveCursor != SizeAllCursor;
        }

        internal void ResetMoveCursor()
        {
            MoveCursor = SizeAllCursor;
        }

        /// <summary>
        /// Gets or sets the cursor while a bar is moved.
        /// </summary>
        [Category("Behavior")]
        [Description("The cursor used to move an activity.")]
        public Cursor MoveActivityCursor
        {
            get { return _moveActivityCursor; }
            set { _moveActivityCursor = value; }
        }

        internal bool ShouldSerializeMoveActivityCursor()
        {
            return _moveActivityCursor != SizeAllCursor;
        }

        internal void ResetMoveActivityCursor()
        {
            MoveActivityCursor = SizeAllCursor;
        }

        /// <summary>
        /// Gets or sets the cursor over the end of a bar that can be resized.
        /// </summary>
        [Category("Behavior")]
        [Description("The cursor used to resize an activity to the east.")]
        public Cursor SizeEastCursor
        {
            get { return _sizeEastCursor; }
            set
            {
                if (value != _sizeEastCursor)
                {
                    _sizeEastCursor = value;
                    FireEvent(EventSizeEastCursorChanged, EventArgs.Empty);
                }
            }
        }

        internal bool ShouldSerializeSizeEastCursor()
        {
            return _sizeEastCursor != SizeECursor;
        }

        internal void ResetSizeEastCursor()
        {
            SizeEastCursor = SizeECursor;
        }

        /// <summary>
        /// Gets or sets the cursor over the start of a bar that can be resized.
        /// </summary>
        [Category("Behavior")]
        [Description("The cursor used to resize an activity to the west.")]
        public Cursor SizeWestCursor
        {
            get { return _sizeWestCursor; }
            set
            {
                if (value != _sizeWestCursor)
                {
                    _sizeWestCursor = value;
                    FireEvent(EventSizeWestCursorChanged, EventArgs.Empty);
                }
            }
        }

        internal bool ShouldSerializeSizeWestCursor()
        {
            return _sizeWestCursor != SizeECursor;
        }

        internal void ResetSizeWestCursor()
        {
            SizeWestCursor = SizeECursor;
        }

        #endregion

        #region Tooltips

        /// <summary>
        /// Gets or sets whether tooltips are shown over the bars.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Indicates whether tooltips should be displayed on activities.")]
        public bool ShowTooltips
        {
            get { return _tooltipsShown; }
            set
            {
                if (value != _tooltipsShown)
                {
                    _tooltipsShown = value;
                    _tooltip.Active = value;
                    _tooltipObject = null;
                    FireEvent(EventShowToolTipsChanged, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the styles tell which bars show a tooltip.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Indicates whether tooltips should be displayed using activity bar styles.")]
        public bool EnableStyleToolTips
        {
            get { return _enableStyleToolTips; }
            set
            {
                if (value != _enableStyleToolTips)
                {
                    _enableStyleToolTips = value;
                    _tooltipObject = null;
                    FireEvent(EventEnableStyleToolTipsChanged, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the expression of the tooltip of a bar, evaluated on its activity
        /// (or reservation).
        /// </summary>
        [Category("Behavior")]
        [Description("The format of tooltip for activities.")]
        public string ActivityToolTip
        {
            get { return _activityToolTip; }
            set
            {
                if (value != _activityToolTip)
                {
                    _activityToolTip = value;
                    _activityToolTipExpression.Value = value != null ? value : "";
                    _activityToolTipExpression.Parse();
                    _tooltipObject = null;
                    FireEvent(EventActivityToolTipChanged, EventArgs.Empty);
                }
            }
        }

        internal bool ShouldSerializeActivityToolTip()
        {
            return _activityToolTip != DefaultActivityToolTip;
        }

        internal void ResetActivityToolTip()
        {
            ActivityToolTip = DefaultActivityToolTip;
        }

        /// <summary>
        /// Gets the tooltip of an activity.
        /// </summary>
        protected internal virtual string GetActivityToolTip(IActivity activity)
        {
            if (_activityToolTipContext == null)
            {
                _activityToolTipContext = new ActivityEvaluationContext(null);
            }
            return EvalToolTip(_activityToolTipContext, activity);
        }

        /// <summary>
        /// Gets the tooltip of the bar of a style for an activity or a reservation.
        /// </summary>
        protected internal virtual string GetStyleToolTip(object obj, ActivityBarStyle style)
        {
            if (!(obj is IReservation))
            {
                return GetActivityToolTip(obj as IActivity);
            }
            if (_reservationToolTipContext == null)
            {
                _reservationToolTipContext = new ReservationEvaluationContext(null);
            }
            return EvalToolTip(_reservationToolTipContext, obj);
        }

        private string EvalToolTip(GanttEvaluationContext context, object obj)
        {
            context.Object = obj;
            try
            {
                return _activityToolTipExpression.EvalString(context);
            }
            catch (FormatException)
            {
                return "Bad Format";
            }
            catch (ArgumentException)
            {
                return "Bad Format";
            }
            catch (InvalidCastException)
            {
                return "Bad Format";
            }
            finally
            {
                context.Object = null;
            }
        }

        #endregion
    }
}
