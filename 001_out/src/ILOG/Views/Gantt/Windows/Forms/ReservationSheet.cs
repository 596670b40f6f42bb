/*
 * Implements a Windows Forms sheet that draws one reservation per row with activity bar styles and
 * lets the user drag those bars to edit times or drag across empty time cells to select rows.
 * Model events for resources, activities and reservations reset cached bar styles, resize
 * auto-sized rows and invalidate the affected bars. Mouse handling is a small state machine kept
 * in _flags. Mouse-down arms an interaction, a move beyond the system drag size turns it into a
 * bar move or a row selection, and mouse-up or a cancel-mode message ends it through
 * StopInteraction. In non-instant mode a hatched ghost previews the new interval and the edit is
 * applied only on release; in instant mode the reservation is written on every move.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing;

using ILOG.Views;
using ILOG.Views.Gantt.Data;

using ILOG.Views.Internal;
using ILOG.Views.Internal.Drawing;

namespace ILOG.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// Displays a chart where each line represents a reservation bar along the time.
    /// The component must be connected to a reservation table.
    /// </summary>
    /// <remarks>
    /// <p>This documentation applies to .NET.</p>
    /// <p>The <see cref="ReservationSheet"/> can display the information
    /// contained in a <see cref="ReservationTable"/>.</p>
    /// <p>
    /// The main method to create a reservation sheet is <see cref="GanttChart.CreateReservationSheet"/>.
    /// This method creates a reservation sheet within a new <see cref="GanttLayoutContainer"/> element
    /// added the <see cref="GanttChart.LayoutContainers"/> collection.
    /// </p>
    /// <p>
    /// You can also use <see cref="ReservationSheet"/> just like any other
    /// <see cref="Control"/> that you insert in a form. You will need to manually add a time range (see
    /// <see cref="Sheet.TimeRange"/>) of the proper type (<see cref="ReservationsTimeRange"/>),
    /// a time header (see <see cref="Sheet.TimeHeader"/>), a column collection
    /// (see <see cref="Sheet.Columns"/>),
    /// a <see cref="ITimeline"/> (see <see cref="Sheet.TimeLine"/>),
    /// and gauges (see <see cref="Sheet.TimeGauges"/>). </p>
    /// </remarks>
    [LicenseProvider(typeof(ILOGGanttLicenseProvider))]
    [Description("Displays a chart where each line represents a reservation bar along the time. The component must be connected to a reservation table.")]
    public class ReservationSheet : GanttSheet
    {
        /// <summary>
        /// Row collection for this sheet; it only passes the sheet to the base collection and is
        /// installed by the internal constructor.
        /// </summary>
        private class ReservationSheetRowCollection : GanttSheetRowCollection
        {
            public ReservationSheetRowCollection(ReservationSheet sheet) : base(sheet)
            {
            }
        }

        /// <summary>
        /// Bit values combined in _flags. InteractionStart means the button went down but the drag
        /// threshold has not been crossed yet. MovingActivity means a bar drag is in progress.
        /// SelectingRows means a drag that started on an empty cell of the time area is in
        /// progress.
        /// </summary>
        private const ushort FlagMovingActivity = 1;
        private const ushort FlagInteractionStart = 2;
        private const ushort FlagSelectingRows = 4;

        /// <summary>
        /// Value of TimeLine.Adjusting saved when a bar interaction is armed; StopInteraction
        /// restores it.
        /// </summary>
        private bool _oldTimeLineAdjusting;

        /// <summary>
        /// Bit set of the Flag constants above; GetFlag and SetFlag are the only accessors in this
        /// class.
        /// </summary>
        private ushort _flags;

        /// <summary>
        /// Edit action picked at mouse-down from the style part that was hit; it decides whether a
        /// drag moves the start, the end or the whole bar.
        /// </summary>
        private ActivityBarStyle.EditAction _activityInteractionMode;

        /// <summary>
        /// Client point of the last left click; OnMouseMove measures the drag threshold against it.
        /// </summary>
        private Point _clickPoint;
        /// <summary>
        /// Time under the pointer at mouse-down; its pixel location is the origin for the
        /// horizontal drag offset.
        /// </summary>
        private DateTime _clickTime;
        /// <summary>
        /// Interval of the dragged bar at mouse-down; new positions are computed from its start or
        /// end pixel plus the pointer offset, not from the last ghost.
        /// </summary>
        private DateTimeInterval _initialTimeInterval;

        /// <summary>
        /// Set only after a mouse-down on an editable bar; a non-null value in the armed state
        /// means a bar drag, otherwise the drag becomes a row selection.
        /// </summary>
        private IReservation _movedReservation;

        private ActivityBarStyle.HitTestInfo _movedReservationBarStyleInfo;
        /// <summary>
        /// Preview interval drawn as the ghost when InstantEditing is off; StopInteraction applies
        /// it on release.
        /// </summary>
        private DateTimeInterval _ghostTimeInterval;

        /// <summary>
        /// Bounds of the clicked style's bar; the ghost takes its Y and Height so the preview stays
        /// on the same row and band.
        /// </summary>
        private RectangleF _clickedActivityBarBounds;

        /// <summary>
        /// Set when WM_CANCELMODE arrives; OnMouseDown clears it before calling the base handler
        /// and then checks whether that handler caused a cancel.
        /// </summary>
        private bool _cancelInteraction;

        /// <summary>
        /// Create a new instance of <see cref="ReservationSheet"/>.
        /// </summary>
        public ReservationSheet() : this(true)
        {
        }

        /// <summary>
        /// Row where a row-selection drag started, or -1 when there is none.
        /// </summary>
        private int _selectionAnchor = -1;

        internal ReservationSheet(bool checkLicense) : base(checkLicense)
        {
            // Replaces the row collection made by the base constructor with the
            // reservation-specific one.
            _rows = new ReservationSheetRowCollection(this);
        }

        /// <summary>
        /// Sets a bit with OR and clears it with AND of the complement; the cast is needed because
        /// ~ on a ushort yields an int.
        /// </summary>
        private void SetFlag(ushort flag, bool value)
        {
            if (value)
                _flags |= flag;
            else _flags = (ushort)(_flags & ~flag);
        }

        private bool GetFlag(ushort flag)
        {
            return (_flags & flag) != 0;
        }

        /// <summary>
        /// Adds three default styles: the normal activity bar showing the Name text, a black
        /// summary bar with down-pentagon end symbols, and a milestone whose end is read from
        /// StartTime and drawn with a diamond start symbol.
        /// </summary>
        protected override void CreateDefaultBarStyles()
        {
            ActivityBarStyle style = new ActivityBarStyle();
            style.InsideText.Value = "Name";
            style.Name = GanttResourceManager.GetString("ActivityStyleName");
            style.StyleFor = "Normal";
            ActivityBarStyles.Add(style);

            style = new ActivityBarStyle();
            style.Name = GanttResourceManager.GetString("SummaryStyleName");
            style.StyleFor = "IsSummary";
            style.Bar.Color = Color.Black;
            style.Bar.BorderColor = Color.Black;
            style.Bar.BottomMargin = 0.5f;
            style.StartSymbol.Color = Color.Black;
            style.StartSymbol.BorderColor = Color.Black;
            style.EndSymbol.Color = Color.Black;
            style.EndSymbol.BorderColor = Color.Black;
            style.StartSymbol.Shape = BarSymbolShape.DownPentagon;
            style.EndSymbol.Shape = BarSymbolShape.DownPentagon;
            ActivityBarStyles.Add(style);

            style = new ActivityBarStyle();
            style.Name = GanttResourceManager.GetString("MilestoneStyleName");
            style.ToProperty = "StartTime";
            style.StyleFor = "Milestone";
            style.Bar.TopMargin = 1;
            style.StartSymbol.Color = Color.Black;
            style.StartSymbol.BorderColor = Color.Black;
            style.StartSymbol.Shape = BarSymbolShape.Diamond;
            ActivityBarStyles.Add(style);
        }

        private void FireEvent(object key, EventArgs e)
        {
            // Looks the handler up in the component's Events list by key; the lookup is null when
            // nobody subscribed, so the call is skipped.
            EventHandler eh = (EventHandler)Events[key];
            if (eh != null) eh(this, e);
        }

        /// <summary>
        /// The row controller for this reservation sheet.
        /// </summary>
        /// <remarks>
        /// The row controller plays the role of controller for a sheet. It specifies which
        /// data is displayed in each row of the reservation sheet, and also manages the
        /// row headers, the selection and the current row.
        /// </remarks>
        /// <seealso cref="IReservationRowController"/>
        [DefaultValue(null)]
        [Category("Data")]
        [Description("The row controller for this reservation sheet.")]
        public new IReservationRowController RowController
        {
            get
            {
                // The cast relies on OnGanttRowControllerChanging refusing controllers that do not
                // implement IReservationRowController.
                return (IReservationRowController)base.RowController;
            }
            set
            {
                base.RowController = value;
            }
        }

        /// <summary>
        /// Returns the row index of the row containing the specified reservation.
        /// </summary>
        public int GetRowIndex(IReservation reservation)
        {
            IReservationRowController rowController = RowController;
            // -1 without a row controller, the same value callers test for a reservation that is
            // not shown.
            if (rowController == null) return -1;
            return rowController.IndexOfRow(reservation);
        }

        /// <summary>
        /// Returns the reservation displayed in the row specified by its index.
        /// </summary>
        public IReservation GetReservationAt(int rowIndex)
        {
            IReservationRowController rowController = RowController;
            if (rowController == null) return null;
            return rowController.GetReservationAt(rowIndex);
        }

        /// <inheritdoc cref="IGanttRowController"/>
        protected override void OnGanttRowControllerChanging(IGanttRowController rowController)
        {
            // Null is accepted so the controller can be detached; any other controller type is
            // refused before the base class sees it.
            if (rowController != null && !(rowController is IReservationRowController))
            {
                throw new NotSupportedException("The row controller must implement IReservationRowController");
            }
            base.OnGanttRowControllerChanging(rowController);
        }

        protected override void OnGanttModelChanging()
        {
            // Handlers come off the old model here and go onto the new one in OnGanttModelChanged,
            // so the sheet listens only to its current model.
            base.OnGanttModelChanging();
            if (GanttModel != null)
            {
                GanttModel.ResourcesChanged -= ResourcesChanged;
                GanttModel.ResourcesChanging -= ResourcesChanging;
                GanttModel.ActivitiesChanged -= ActivitiesChanged;
                GanttModel.ActivitiesChanging -= ActivitiesChanging;
                GanttModel.ReservationsChanging -= ReservationsChanging;
                GanttModel.ReservationsChanged -= ReservationsChanged;
            }
        }

        protected override void OnGanttModelChanged()
        {
            base.OnGanttModelChanged();
            if (GanttModel != null)
            {
                GanttModel.ResourcesChanged += ResourcesChanged;
                GanttModel.ResourcesChanging += ResourcesChanging;
                GanttModel.ActivitiesChanged += ActivitiesChanged;
                GanttModel.ActivitiesChanging += ActivitiesChanging;
                GanttModel.ReservationsChanging += ReservationsChanging;
                GanttModel.ReservationsChanged += ReservationsChanged;
            }
        }

        internal override void CheckRowSizes()
        {
            // Row heights are recomputed only for auto-sized rows; otherwise heights stay as set.
            if (AutoSizedRows)
                AutoResizeRows();
        }

        private void AutoResizeRows()
        {
            // BeginUpdate and EndUpdate group the per-row height changes into one update.
            BeginUpdate();
            for (int i = 0; i < RowCount; i++)
                AutoResizeRow(i);
            EndUpdate();
        }

        private void AutoResizeRow(int rowIndex)
        {
            IReservation reservation = GetReservationAt(rowIndex);
            // Rows without a reservation or without a matching style collection keep their current
            // height.
            if (reservation == null) return;
            ActivityBarStyleCollection st = GetActivityBarStyles(reservation);
            if (st == null) return;
            int height = GetStyleHeight(st, 4);
            SetRowHeight(rowIndex, height);
        }

        private void ResourcesChanging(object sender, ResourcesChangeEventArgs e)
        {
            // Runs before a resource property changes, so the bars are invalidated at their old
            // place; with 20 or more reservations nothing is done here and ResourcesChanged
            // repaints the whole sheet instead.
            if (e.Action == ResourcesAction.PropertyChange &&
                e.Resource.Reservations.Count < 20)
            {
                foreach (IReservation reservation in e.Resource.Reservations)
                    InvalidateReservation(reservation);
            }
        }

        private void ResourcesChanged(object sender, ResourcesChangeEventArgs e)
        {
            // After a property change, resources with fewer than 20 reservations are handled bar
            // by bar: drop the cached style, resize the row if needed and repaint the bar at its
            // new place. Larger resources reset every cache and repaint the whole sheet.
            if (e.Action == ResourcesAction.PropertyChange)
            {
                if (e.Resource.Reservations.Count < 20)
                {
                    foreach (IReservation reservation in e.Resource.Reservations)
                    {
                        ResetActivityBarStyleCache(reservation);
                        if (AutoSizedRows)
                        {
                            // A reservation that is not shown gives -1 and leaves every row height
                            // unchanged.
                            int index = GetRowIndex(reservation);
                            if (index != -1)
                                AutoResizeRow(index);
                        }
                        InvalidateReservation(reservation);
                    }
                }
                else
                {
                    ResetActivityBarStylesCache();
                    if (AutoSizedRows)
                        AutoResizeRows();
                    InternalInvalidate();
                }
            }
        }

        private void ActivitiesChanging(object sender, ActivitiesChangeEventArgs e)
        {
            // Same pre-change invalidation as ResourcesChanging, here for the reservations of a
            // changed activity.
            if (e.Action == ActivitiesAction.PropertyChange &&
                e.Activity.Reservations.Count < 20)
            {
                foreach (IReservation reservation in e.Activity.Reservations)
                    InvalidateReservation(reservation);
            }
        }

        private void ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
        {
            // Same per-reservation or whole-sheet handling as ResourcesChanged, keyed on the
            // activity's reservation count.
            if (e.Action == ActivitiesAction.PropertyChange)
            {
                if (e.Activity.Reservations.Count < 20)
                {
                    foreach (IReservation reservation in e.Activity.Reservations)
                    {
                        ResetActivityBarStyleCache(reservation);
                        if (AutoSizedRows)
                        {
                            int index = GetRowIndex(reservation);
                            if (index != -1)
                                AutoResizeRow(index);
                        }
                        InvalidateReservation(reservation);
                    }
                }
                else
                {
                    ResetActivityBarStylesCache();
                    if (AutoSizedRows)
                        AutoResizeRows();
                    InternalInvalidate();
                }
            }
        }

        private void ReservationsChanging(object sender, ReservationsChangeEventArgs e)
        {
            // Invalidates the bar at its old position before the property changes;
            // ReservationsChanged repaints the new position.
            if (e.Action == ReservationsAction.PropertyChange)
                InvalidateReservation(e.Reservation);
        }

        private void ReservationsChanged(object sender, ReservationsChangeEventArgs e)
        {
            // Dropping the remembered tooltip target makes the next mouse move build the tooltip
            // again from the changed data.
            _tooltipObject = null;
            switch (e.Action)
            {
                // Deleted reservations only lose their cached styles; this branch does not
                // invalidate.
                case ReservationsAction.Delete:
                    foreach (IReservation reservation in e.Reservations)
                        ResetActivityBarStyleCache(reservation);
                    break;
                // New reservations cause row resizing only when rows are auto-sized; rows for
                // reservations not shown are skipped.
                case ReservationsAction.Add:
                    if (AutoSizedRows)
                    {
                        foreach (IReservation reservation in e.Reservations)
                        {
                            int index = GetRowIndex(reservation);
                            if (index != -1)
                                AutoResizeRow(index);
                        }
                    }
                    break;
                case ReservationsAction.PropertyChange:
                    ResetActivityBarStyleCache(e.Reservation);
                    if (AutoSizedRows)
                    {
                        int index = GetRowIndex(e.Reservation);
                        if (index != -1)
                            AutoResizeRow(index);
                    }
                    InvalidateReservation(e.Reservation);
                    break;
                // Any other action is treated as a broad change: every cache is reset, all rows
                // are resized if auto-sized, and the whole sheet is repainted.
                default:
                    ResetActivityBarStylesCache();
                    if (AutoSizedRows)
                        AutoResizeRows();
                    InternalInvalidate();
                    break;
            }
        }

        /// <summary>
        /// Invalidates the area covered by the bar of the specified reservation.
        /// </summary>
        public void InvalidateReservation(IReservation reservation)
        {
            if (CanInvalidate)
            {
                int rowIndex = GetRowIndex(reservation);
                if (rowIndex != -1)
                {
                    RectangleF bounds = GetActivityBounds(reservation);
                    // Only the part inside the time area is repainted; a bar scrolled fully out
                    // leaves an empty intersection and nothing is invalidated.
                    bounds.Intersect(TimeRectangle);
                    if (bounds.Width != 0 && bounds.Height != 0)
                    {
                        // The float bounds become an integer rectangle, and a one-pixel margin on
                        // each side covers the bar edges.
                        Rectangle rect = DrawUtil.CropRectangle(bounds);
                        rect.Inflate(1, 1);
                        Invalidate(rect);
                    }
                }
            }
        }

        /// <summary>
        /// Invalidates the bars of all reservations of the specified activity.
        /// </summary>
        public void InvalidateActivity(IActivity activity)
        {
            if (CanInvalidate)
            {
                // An activity can have several reservations on different rows, so each bar is
                // invalidated separately.
                foreach (IReservation reservation in activity.Reservations)
                    InvalidateReservation(reservation);
            }
        }

        /// <summary>
        /// Return the bounds of the whole pattern representing the reservation bar.
        /// </summary>
        /// <param name="reservation">The reservation whose bounds are looked for.</param>
        /// <returns>The bounds, in the sheet's client coordinate system, of the
        /// bar representing the reservation.</returns>
        /// <seealso cref="GetActivityBarBounds(IReservation)"/>
        public RectangleF GetActivityBounds(IReservation reservation)
        {
            // Creates a temporary Graphics for measuring and disposes it after the overload
            // returns.
            using (Graphics g = CreateGraphics())
                return GetActivityBounds(g, reservation);
        }

        /// <summary>
        /// Return the bounds of the whole pattern representing the reservation bar,
        /// using the specified graphics.
        /// </summary>
        public RectangleF GetActivityBounds(Graphics g, IReservation reservation)
        {
            // Without a matching style the result is RectangleF.Empty. Unlike
            // GetActivityBarBounds, this call also passes the sheet Font to the style collection.
            ActivityBarStyleCollection bs = GetActivityBarStyles(reservation);
            if (bs != null)
                return bs.GetBounds(g, reservation, this, Font, GetRowPositionWithAlignment(GetRowIndex(reservation), bs));
            return RectangleF.Empty;
        }

        /// <summary>
        /// Return the bounds of the main bar of the bar pattern representing
        /// the specified reservation.
        /// </summary>
        /// <param name="reservation">The reservation whose bounds are being looked for.</param>
        /// <returns>The bounds, in the sheet's client coordinate system, of the
        /// reservation's bar pattern's main bar.</returns>
        /// <remarks>
        /// If the target reservation is visible by the sheet, the sheet must contain at least
        /// one <see cref="ActivityBarStyle"/> that matches it. Otherwise,
        /// this method returns <see cref="RectangleF.Empty"/>.
        /// </remarks>
        /// <seealso cref="GetActivityBounds(IReservation)"/>
        public RectangleF GetActivityBarBounds(IReservation reservation)
        {
            using (Graphics g = CreateGraphics())
                return GetActivityBarBounds(g, reservation);
        }

        /// <summary>
        /// Return the bounds of the main bar of the bar pattern representing
        /// the specified reservation, using the specified graphics.
        /// </summary>
        public RectangleF GetActivityBarBounds(Graphics g, IReservation reservation)
        {
            // Uses the same row alignment as GetActivityBounds but asks only for the bar and its
            // symbols.
            ActivityBarStyleCollection styles = GetActivityBarStyles(reservation);
            if (styles != null)
                return styles.GetBarAndSymbolBounds(g, reservation, this, GetRowPositionWithAlignment(GetRowIndex(reservation), styles));
            return RectangleF.Empty;
        }

        // Same as GetActivityBounds, but only gets the bar and symbols of the given style
        internal RectangleF GetStrictReservationBounds(IReservation reservation, ActivityBarStyle style, int row)
        {
            // The row is passed in rather than looked up, and the vertical alignment comes from
            // the reservation's whole style collection even though only the given style is
            // measured.
            using (Graphics g = CreateGraphics())
            {
                ActivityBarStyleCollection styles = GetActivityBarStyles(reservation);
                return style.GetBarAndSymbolBounds(g, reservation, this, GetRowPositionWithAlignment(row, styles));
            }
        }

        private bool InInteraction()
        {
            // True in any of the three states: armed, moving a bar, or selecting rows.
            return ((GetFlag(FlagInteractionStart)) || (GetFlag(FlagMovingActivity)) || GetFlag(FlagSelectingRows));
        }

        private void InvalidateActivityGhost()
        {
            // The ghost is invalidated with a one-pixel margin, matching InvalidateReservation.
            Rectangle rect = GetActivityGhostBounds();
            rect.Inflate(1, 1);
            Invalidate(rect);
        }

        private Rectangle GetActivityGhostBounds()
        {
            // The horizontal extent comes from the ghost interval and the vertical extent from the
            // clicked bar.
            RectangleF bounds = GetIntervalBounds(_ghostTimeInterval);
            bounds.Y = _clickedActivityBarBounds.Y;
            bounds.Height = _clickedActivityBarBounds.Height;
            Rectangle rect = DrawUtil.CropRectangle(bounds);
            // Keeps the ghost at least about 6 pixels wide so a short or zero-length interval
            // stays visible. A width of 0 grows by 3 on each side to 6; a width of 5 gives (6-5)/2
            // = 0, raised to 1, so it becomes 7.
            if (rect.Width < 6)
                rect.Inflate(Math.Max(1, (6 - rect.Width) / 2), 0);
            return rect;
        }

        /// <summary>
        /// The reservation being dragged, or <c>null</c> when not in an interaction.
        /// </summary>
        [Browsable(false)]
        public IReservation InteractiveReservation
        {
            // Cleared by StopInteraction when a bar interaction ends.
            get { return _movedReservation; }
        }

        /// <summary>
        /// The reservation bar style info for the reservation being dragged,
        /// if not in an interaction, the result is undefined.
        /// </summary>
        [Browsable(false)]
        public ActivityBarStyle.HitTestInfo InteractiveBarStyleInfo
        {
            get { return _movedReservationBarStyleInfo; }
        }

        /// <summary>
        /// Called on hover when no interaction is running. It sets the edit cursor for the hovered
        /// style part and rebuilds the tooltip only when the hovered reservation or style changes.
        /// </summary>
        private void OnReservationMouseMove(MouseEventArgs e, HitTestInfo hti)
        {
            IReservation reservation = hti.Reservation;
            IActivity activity = reservation.Activity;

            ActivityBarStyle.HitTestInfo styleInfo = hti.StyleInfo;
            ActivityBarStyle style = styleInfo.Style;

            // The edit cursor is shown only when editing is enabled and this activity is editable;
            // otherwise the normal cursor is restored.
            if (CanEditActivities && IsActivityEditable(activity))
            {
                ActivityBarStyle.EditAction editAction = GetStyleEditAction(reservation, style, hti.StyleInfo.Type);
                Cursor cursor = GetStyleCursor(reservation, style, editAction);
                if (cursor != null)
                    SetTemporaryCursor(cursor);
                else RestoreCursor();
            }
            else RestoreCursor();

            if (ShowTooltips)
            {
                // update tooltip
                if (_tooltipObject == null ||
                    _tooltipObject.Value.styleInfo.style != style ||
                    _tooltipObject.Value.reservation != reservation)
                {
                    // The tooltip is turned off before its text changes and turned on again only
                    // when there is text.
                    _tooltip.Active = false;
                    string text = null;
                    // With style tooltips on, text comes from the hovered style only if that style
                    // allows it; otherwise the activity-level tooltip is used.
                    if (EnableStyleToolTips)
                    {
                        if (hti.StyleInfo.style.ShowToolTip)
                            text = GetStyleToolTip(reservation, style);
                    }
                    else
                    {
                        text = GetActivityToolTip(activity);
                    }
                    if (text != null && text.Length != 0)
                    {
                        _tooltip.SetToolTip(this, text);
                        _tooltip.Active = true;
                    }
                    else _tooltip.SetToolTip(this, null);
                    // The hit is remembered even when the text is empty, so further moves over the
                    // same bar and style do not query the text again.
                    _tooltipObject = hti;
                }
            }
        }

        private void OnReservationMouseDown(MouseEventArgs e, HitTestInfo hti)
        {
            if (!CanEditActivities)
                return;

            IReservation reservation = hti.Reservation;
            // The clicked row becomes current even when the bar cannot be edited, as long as
            // editing is enabled at all.
            RowController.CurrentRow = RowController.IndexOfRow(reservation);
            _activityInteractionMode = GetStyleEditAction(reservation, hti.StyleInfo.Style, hti.StyleInfo.Type);
            bool canMoveActivity = IsActivityEditable(reservation.Activity)
                && _activityInteractionMode != ActivityBarStyle.EditAction.None;

            if (!canMoveActivity)
                return;

            // From here on a bar drag is armed; these fields are read by OnMouseMove and cleared
            // by StopInteraction.
            _movedReservation = reservation;
            _movedReservationBarStyleInfo = hti.StyleInfo;

            // The starting interval is read through the hit style, so it reflects that style's
            // from and to properties.
            _initialTimeInterval = _movedReservationBarStyleInfo.Style.GetTimeInterval(_movedReservation);

            _clickedActivityBarBounds = GetStrictReservationBounds(reservation, _movedReservationBarStyleInfo.Style, hti.Row);

            // The ghost starts on the bar itself; in non-instant mode it is painted right away so
            // the pressed bar shows the hatched outline.
            _ghostTimeInterval = _initialTimeInterval;
            if (!InstantEditing)
                InvalidateActivityGhost();

            // Only armed here; OnMouseMove turns this into a bar move once the pointer passes the
            // drag threshold.
            SetFlag(FlagInteractionStart, true);

            // Timeline adjusting stays on for the whole interaction; every exit path in
            // StopInteraction restores the saved value.
            _oldTimeLineAdjusting = TimeLine.Adjusting;
            TimeLine.Adjusting = true;

            if (ShowEditingToolTips && _movedReservationBarStyleInfo.Style.ShowEditingToolTip)
                EditingToolTip.ShowToolTip(this, _movedReservation, new Point(e.X, GetRowPosition(hti.Row)), _movedReservationBarStyleInfo.Style, _activityInteractionMode, _initialTimeInterval);
        }

        /// <summary>
        /// Processes Windows messages; cancels the current interaction on cancel-mode.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // WM_CANCELMODE ends any running interaction without applying the edit, then repaints
            // the whole sheet to remove the ghost.
            if (m.Msg == (int)Msg.WM_CANCELMODE)
            {
                if (InInteraction())
                {
                    StopInteraction(false);
                    InternalInvalidate();
                }
                // Set even when no interaction is running, so OnMouseDown can see that its base
                // call triggered a cancel.
                _cancelInteraction = true;
            }
            else if (m.Msg == (int)Msg.WM_CONTEXTMENU)
            {
                // The context menu is suppressed while an interaction is running.
                if (InInteraction())
                    return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Starts a bar edition or a row selection interaction.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Exceptions from interaction code are routed to OnInteractionException instead of
            // leaving the mouse handler.
            try
            {
                _cancelInteraction = false;
                // The base handler is skipped during an interaction, so another button press while
                // dragging does not change the sheet's base state.
                if (!InInteraction())
                    base.OnMouseDown(e);
                if (_cancelInteraction)
                    return;
                // Only a single left click starts an interaction; double clicks and other buttons
                // stop here.
                if (e.Button != MouseButtons.Left || e.Clicks != 1) return;
                _clickPoint = new Point(e.X, e.Y);
                HitTestInfo hti = HitTest(_clickPoint);
                _clickTime = hti.Date;
                switch (hti.Type)
                {
                    case HitTestType.Reservation:
                        OnReservationMouseDown(e, hti);
                        break;
                    default:
                        // A click in the time area outside any bar records the row as the
                        // selection anchor. A drag is armed only for a real row with MultiSelect
                        // on and no Shift or Control held.
                        if (TimeRectangle.Contains(_clickPoint))
                        {
                            _selectionAnchor = hti.Row;
                            bool shift = (Control.ModifierKeys & Keys.Shift) != 0;
                            bool control = (Control.ModifierKeys & Keys.Control) != 0;
                            if (_selectionAnchor != -1 && MultiSelect && !shift && !control)
                                SetFlag(FlagInteractionStart, true);
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                UnhandledExceptionEventArgs ueea =
                    new UnhandledExceptionEventArgs(exc, false);
                OnInteractionException(ueea);
            }
        }

        /// <summary>
        /// Mouse-up path: ends the interaction and applies a pending non-instant edit.
        /// </summary>
        private void StopInteraction()
        {
            StopInteraction(true);
        }

        private void StopInteraction(bool validate)
        {
            // OnEndInteraction is raised only for states that raised OnBeginInteraction, so an
            // armed interaction that never passed the threshold ends without events.
            bool firedEvent = false;
            try
            {
                // Armed but never dragged: restore the timeline state, erase the ghost and forget
                // the reservation, with no edit.
                if (GetFlag(FlagInteractionStart))
                {
                    SetFlag(FlagInteractionStart, false);
                    TimeLine.Adjusting = _oldTimeLineAdjusting;
                    InvalidateActivityGhost();
                    _movedReservation = null;
                    _movedReservationBarStyleInfo.Reset();
                }
                else if (GetFlag(FlagMovingActivity))
                {
                    firedEvent = true;
                    SetFlag(FlagMovingActivity, false);

                    TimeLine.Adjusting = _oldTimeLineAdjusting;

                    // In non-instant mode the model is untouched until here. BeforeEditActivity
                    // gets the start and preview intervals, and its handler may cancel or change
                    // the action and interval before the change is written through the style.
                    if (!InstantEditing)
                    {
                        InvalidateActivityGhost();

                        if (validate)
                        {
                            BeforeEditActivityEventArgs beaa = new BeforeEditActivityEventArgs(_movedReservation.Activity,
                            _initialTimeInterval, _ghostTimeInterval, _movedReservationBarStyleInfo.Style, _activityInteractionMode);
                            OnBeforeEditActivity(beaa);
                            if (!beaa.Cancel)
                            {
                                switch (beaa.Action)
                                {
                                    case ActivityBarStyle.EditAction.None:
                                        break;
                                    case ActivityBarStyle.EditAction.FromAndToProperties:
                                        _movedReservationBarStyleInfo.Style.SetFromAndToPropertyValue(_movedReservation, beaa.NewTimeInterval);
                                        break;
                                    case ActivityBarStyle.EditAction.FromProperty:
                                        _movedReservationBarStyleInfo.Style.SetFromPropertyValue(_movedReservation, beaa.NewTimeInterval.Start);
                                        break;
                                    case ActivityBarStyle.EditAction.ToProperty:
                                        _movedReservationBarStyleInfo.Style.SetToPropertyValue(_movedReservation, beaa.NewTimeInterval.End);
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // In instant mode the edits were written during the moves, so only the
                        // activity's adjusting state is turned off.
                        _movedReservation.Activity.Adjusting = false;
                    }
                    _movedReservation = null;
                    _movedReservationBarStyleInfo.Reset();
                }
                else if (GetFlag(FlagSelectingRows))
                {
                    firedEvent = true;
                    // Row selection was already applied during the moves; only the anchor and flag
                    // are cleared.
                    _selectionAnchor = -1;
                    SetFlag(FlagSelectingRows, false);

                }
            }
            finally
            {
                // Runs in finally so the editing tooltip is hidden and the end event is raised
                // even if applying the edit throws.
                EditingToolTip.HideToolTip(this);
                if (firedEvent)
                    OnEndInteraction(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Ends the current interaction when the left button is released.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            try
            {
                base.OnMouseUp(e);
                // Only the left button ends an interaction, matching the left-only start in
                // OnMouseDown.
                if (e.Button == MouseButtons.Left)
                    StopInteraction();
            }
            catch (Exception exc)
            {
                UnhandledExceptionEventArgs ueea =
                    new UnhandledExceptionEventArgs(exc, false);
                OnInteractionException(ueea);
            }
        }

        /// <summary>
        /// Drives the current interaction, or updates cursor and tooltips.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                base.OnMouseMove(e);

                // In the armed state the view scrolls to the pointer's time, and the drag starts
                // once either axis moves past SystemInformation.DragSize. For example, with a 4 by
                // 4 drag size, a 5-pixel horizontal move starts the drag.
                if (GetFlag(FlagInteractionStart))
                {
                    EnsureVisible(GetTime(e.X));
                    int dx = Math.Abs(e.X - _clickPoint.X);
                    int dy = Math.Abs(e.Y - _clickPoint.Y);
                    Size dragSize = SystemInformation.DragSize;
                    if (dx > dragSize.Width || dy > dragSize.Height)
                    {
                        if (_movedReservation != null)
                        {
                            // Editability is checked again; if it fails, the armed flag is still
                            // cleared and the drag does nothing further.
                            bool isActivityEditable = IsActivityEditable(_movedReservation.Activity)
                                && _activityInteractionMode != ActivityBarStyle.EditAction.None;

                            SetFlag(FlagInteractionStart, false);
                            if (isActivityEditable)
                            {
                                // The move cursor is used only for whole-bar moves; a start or end
                                // resize keeps the hover cursor.
                                if (_activityInteractionMode == ActivityBarStyle.EditAction.FromAndToProperties)
                                    SetTemporaryCursor(MoveActivityCursor);

                                SetFlag(FlagMovingActivity, true);

                                if (InstantEditing)
                                {
                                    _movedReservation.Activity.Adjusting = true;
                                }
                                else
                                {
                                    // The old ghost is invalidated before the interval is read
                                    // again and the new one after, so both areas are repainted.
                                    InvalidateActivityGhost();
                                    _ghostTimeInterval = _movedReservationBarStyleInfo.Style.GetTimeInterval(_movedReservation);
                                    InvalidateActivityGhost();
                                }
                                OnBeginInteraction(EventArgs.Empty);
                            }
                        }
                        else
                        {
                            // An armed drag without a reservation came from an empty cell and
                            // becomes a row selection.
                            SetFlag(FlagInteractionStart, false);
                            SetFlag(FlagSelectingRows, true);
                            OnBeginInteraction(EventArgs.Empty);
                        }
                    }
                }
                else if (GetFlag(FlagMovingActivity))
                {
                    EnsureVisible(GetTime(e.X));

                    // The base interval is the reservation's current one in instant mode, which is
                    // already edited, and the ghost otherwise.
                    DateTimeInterval from = (InstantEditing) ? _movedReservationBarStyleInfo.Style.GetTimeInterval(_movedReservation) : _ghostTimeInterval;
                    DateTimeInterval to;

                    // The offset is the pointer's pixel distance from the click time, applied to
                    // the bar's pixel position at mouse-down. For example, a start at x=200, a
                    // click at x=230 and the pointer at x=250 give an offset of 20, so the new
                    // start is the time at x=220 before snapping.
                    double clickLocation = GetLocation(_clickTime);
                    double offsetLocation = e.X - clickLocation;

                    DateTime start;
                    DateTime end;

                    switch (_activityInteractionMode)
                    {
                        case ActivityBarStyle.EditAction.FromAndToProperties:
                        case ActivityBarStyle.EditAction.FromProperty:
                            double activityStartLoc = GetLocation(_initialTimeInterval.Start);
                            start = SnapTime(GetTime((int)(activityStartLoc + offsetLocation)), _movedReservation, _movedReservationBarStyleInfo.Style, _activityInteractionMode);
                            // Moving the start keeps the base interval's duration, so the end
                            // follows the start.
                            end = start.Add(from.Duration);
                            break;
                        case ActivityBarStyle.EditAction.ToProperty:
                            double activityEndLoc = GetLocation(_initialTimeInterval.End);
                            // Moving the end keeps the start fixed. In non-instant mode an end
                            // before the start is clamped to it, giving a zero-length ghost.
                            end = SnapTime(GetTime((int)(activityEndLoc + offsetLocation)), _movedReservation, _movedReservationBarStyleInfo.Style, _activityInteractionMode);
                            start = from.Start;
                            if (!InstantEditing && end < start)
                                end = start; //0 duration feature for having symetrical behaviour
                            break;

                        default:
                            start = from.Start;
                            end = from.End;
                            break;
                    }

                    to = new DateTimeInterval(start, end);

                    // In instant mode every move raises BeforeEditActivity and writes through the
                    // style. The interval is then read again so the tooltip shows what was stored
                    // after the handler's changes or cancel.
                    if (InstantEditing)
                    {
                        BeforeEditActivityEventArgs beaa = new BeforeEditActivityEventArgs(_movedReservation.Activity,
                            from, to, _movedReservationBarStyleInfo.Style, _activityInteractionMode);
                        OnBeforeEditActivity(beaa);
                        if (!beaa.Cancel)
                        {
                            switch (beaa.Action)
                            {
                                case ActivityBarStyle.EditAction.None:
                                    break;
                                case ActivityBarStyle.EditAction.FromAndToProperties:
                                    _movedReservationBarStyleInfo.Style.SetFromAndToPropertyValue(_movedReservation, beaa.NewTimeInterval);
                                    break;
                                case ActivityBarStyle.EditAction.FromProperty:
                                    _movedReservationBarStyleInfo.Style.SetFromPropertyValue(_movedReservation, beaa.NewTimeInterval.Start);
                                    break;
                                case ActivityBarStyle.EditAction.ToProperty:
                                    _movedReservationBarStyleInfo.Style.SetToPropertyValue(_movedReservation, beaa.NewTimeInterval.End);
                                    break;
                            }
                        }
                        to = _movedReservationBarStyleInfo.Style.GetTimeInterval(_movedReservation);

                    }
                    else
                    {
                        // Non-instant mode only moves the preview: the old ghost area is
                        // invalidated, then the new one.
                        InvalidateActivityGhost();
                        _ghostTimeInterval = to;
                        InvalidateActivityGhost();
                    }

                    EditingToolTip.Update(this, _activityInteractionMode, to);


                    InternalUpdate();
                }
                else if (GetFlag(FlagSelectingRows))
                {
                    // The client y is turned into a content position by adding the scroll offset
                    // and removing the time area top. The row is then clamped to 0 through
                    // RowCount-1 and the selection runs from the anchor to it.
                    int row = RowIndexFromPosition(e.Y + VerticalOffset - TimeRectangle.Y);
                    if (row < 0) row = 0;
                    else if (row >= RowCount) row = RowCount - 1;
                    RowController.SetSelectionInterval(_selectionAnchor, row);

                    // Auto-scrolling to the row runs with FirstVisibleRowAdjusting set, and the
                    // previous value is restored afterwards.
                    bool oldFirstVisibleRowAdjusting = RowController.FirstVisibleRowAdjusting;
                    RowController.FirstVisibleRowAdjusting = true;
                    EnsureRowVisible(row);
                    RowController.FirstVisibleRowAdjusting = oldFirstVisibleRowAdjusting;

                    InternalUpdate();
                }
                else
                {
                    // With no interaction, hovering updates cursor and tooltip over bars and
                    // clears them over empty space; other hit types leave both unchanged.
                    HitTestInfo hti = HitTest(new Point(e.X, e.Y));
                    switch (hti.Type)
                    {
                        case HitTestType.Reservation:
                            OnReservationMouseMove(e, hti);
                            break;
                        case HitTestType.None:
                            _tooltip.SetToolTip(this, null);
                            _tooltipObject = null;
                            RestoreCursor();
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                UnhandledExceptionEventArgs ueea =
                    new UnhandledExceptionEventArgs(exc, false);
                OnInteractionException(ueea);
            }
        }

        /// <summary>
        /// Paints the reservation bar of the specified row.
        /// </summary>
        protected internal override void PaintRow(Graphics g, int rowIndex, Rectangle rowBounds, Font font, Brush fore, Brush back, bool rightToLeft)
        {
            IReservation reservation = GetReservationAt(rowIndex);
            if (reservation != null)
            {
                ActivityBarStyleCollection barStyles = GetActivityBarStyles(reservation);
                if (barStyles != null)
                {
                    // The bars are placed inside the row with the style collection's vertical
                    // alignment; the base row painting runs after them.
                    int yPos = rowBounds.Y + GetVerticalOffsetWithAlignment(rowBounds.Height, barStyles);
                    ActivityBarStyle.ActivityBarStylePaintContext ctx =
                        new ActivityBarStyle.ActivityBarStylePaintContext(this, rowIndex, reservation, font, fore, back, yPos);
                    barStyles.Paint(g, ctx);
                }
            }
            base.PaintRow(g, rowIndex, rowBounds, font, fore, back, rightToLeft);
        }

        /// <summary>
        /// Paints the sheet and the current interaction feedback.
        /// </summary>
        [SecurityPermission(SecurityAction.Assert, Unrestricted = true)]
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            // Interaction feedback is drawn after the base painting so the ghost lies over the
            // bars.
            PaintCurrentInteraction(pe.Graphics);
        }

        private void PaintHightLightedRectangle(Graphics g, Rectangle rect)
        {
            // Draws a two-pixel 50% hatched outline in the window text color; the rectangle is
            // shrunk by one pixel so the stroke stays inside the invalidated area.
            HatchBrush brush = new HatchBrush(HatchStyle.Percent50, SystemColors.WindowText, Color.Transparent);
            using (Pen penHatch = new Pen(brush, 2f))
            {
                rect.Inflate(-1, -1);
                g.DrawRectangle(penHatch, rect);
            }
        }

        private void PaintEditInteractionGhost(Graphics g)
        {
            // The ghost is drawn in both the armed and moving states, but only when edits are not
            // instant.
            if (GetFlag(FlagInteractionStart) || GetFlag(FlagMovingActivity))
            {
                if (!InstantEditing)
                {
                    PaintHightLightedRectangle(g, GetActivityGhostBounds());
                }
            }
        }

        private void PaintCurrentInteraction(Graphics g)
        {
            PaintEditInteractionGhost(g);
        }

        //this is not a true last visible row only a part of a row can be visible
        private int LastVisibleRow
        {
            // Adds row heights from FirstVisibleRow until the total exceeds the time area height
            // and returns the row that crosses the bottom edge, or RowCount if all rows fit. With
            // a height of 50 and rows of 20 starting at row 3, the totals are 20, 40 and 60, so it
            // returns 5.
            get
            {
                int height = TimeRectangle.Height;
                int rowEnd;
                int currentHeight = 0;
                int rowCount = RowCount;
                for (rowEnd = FirstVisibleRow; rowEnd < rowCount; rowEnd++)
                {
                    currentHeight += GetRowHeight(rowEnd);
                    if (currentHeight > height)
                        break;
                }
                return rowEnd;
            }
        }

        /// <summary>
        /// HitTest method.
        /// </summary>
        public override HitTestInfo HitTest(Point point)
        {
            HitTestInfo hti = new HitTestInfo();
            hti.type = HitTestType.None;
            // The date is always taken from x; the row is -1 outside the time area, and then no
            // reservation is tested.
            hti.date = GetTime(point.X);
            hti.rowIndex = TimeRectangle.Contains(point) ? RowFromPosition(point.Y) : -1;

            if (hti.rowIndex != -1)
            {
                IReservation reservation = GetReservationAt(hti.rowIndex);
                if (reservation != null)
                {
                    ActivityBarStyleCollection styles = GetActivityBarStyles(reservation);
                    if (styles != null)
                    {
                        // A temporary Graphics is created for each hit test, and the style hit
                        // test uses the same alignment offset as painting.
                        using (Graphics g = CreateGraphics())
                        {
                            int verticalOffset = GetRowOffsetWithAlignment(hti.rowIndex, styles);
                            hti.styleInfo = styles.HitTest(g, reservation, this, hti.rowIndex, verticalOffset, point);
                        }
                    }
                    // The hit becomes a reservation hit only when some style part of the bar was
                    // hit; a click on empty space in a row with a reservation stays a None hit.
                    if (hti.styleInfo.Type != ActivityBarStyle.HitTestType.None)
                    {
                        hti.type = HitTestType.Reservation;
                        hti.reservation = reservation;
                    }
                }
            }
            return hti;
        }

        protected override ITimeRange CreateDefaultTimeRange()
        {
            // The default time range is built from the current model's reservations.
            return new ReservationsTimeRange(GanttModel);
        }
    }
}
