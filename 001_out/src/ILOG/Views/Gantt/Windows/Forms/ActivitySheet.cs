/*
 * Draws a Gantt chart control where each row shows one activity as bars built by activity bar
 * styles, and constraints appear as arrowed polylines between rows. Events from the Gantt model
 * reach change handlers that repaint only the affected rows and links and keep a constraints cache
 * in step; once a batch holds twenty or more items they repaint the whole control instead. Mouse
 * input runs a small state machine held in a flag word. A press records the click and the hit
 * activity. A drag beyond the system drag size becomes a move or resize, constraint creation or
 * row selection, and a release or a cancel-mode message ends it through StopInteraction. Painting
 * draws rows, then links, then the interaction ghost on top, and hit testing checks activity bars
 * before links.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ILOG.Views.Gantt.Data;
using ILOG.Views.Internal;
using ILOG.Views.Internal.Drawing;
using ILOG.Views.Internal.Expressions;

namespace ILOG.Views.Gantt.Windows.Forms {

  /// <summary>Represents a Gantt chart of activities in a sheet.</summary>
  [LicenseProvider(typeof(Internal.ILOGGanttLicenseProvider))]
  [Description("Displays a chart where each line displays an activity bar along the time. The component must be connected to an activity table.")]
  public class ActivitySheet : GanttSheet {

    #region Fields
    /// <summary>
    /// Arrowhead size in pixels for links. It is also the minimum width given to the ghost
    /// rectangle, so a zero-length interval still shows.
    /// </summary>
    const int linkArrowSize = 6;
    /// <summary>
    /// Horizontal distance a link runs out of a bar before it turns. It is also the margin added on
    /// both sides of a constraint's bounds.
    /// </summary>
    internal const float constraintLinkOffset = 10f;
    /// <summary>
    /// Bits kept in _flags through SetFlag and GetFlag. InteractionStart, CreatingConstraint,
    /// MovingActivity and SelectingRows track the mouse interaction. CanCreateConstraint backs the
    /// public property. MoveAborted marks a move dragged too far vertically, which is then not
    /// applied at release.
    /// </summary>
    const ushort FlagMovingActivity = 1;
    const ushort FlagCanCreateConstraint = 2;
    const ushort FlagCreatingConstraint = 4;
    const ushort FlagInteractionStart = 8;
    const ushort FlagMoveAborted = 16;
    const ushort FlagSelectingRows = 32;
    /// <summary>
    /// Tolerance in pixels, on each side of a link segment, within which HitTestLine reports a hit.
    /// </summary>
    const int HitTestLineDelta = 2;

    /// <summary>
    /// TimeLine.Adjusting as it was when the interaction started; StopInteraction puts it back so
    /// the sheet does not leave the time line in adjusting mode.
    /// </summary>
    bool _oldTimeLineAdjusting;
    string _constraintTooltip;
    Expression _constraintTooltipExpression;
    GanttEvaluationContext _constraintTooltipContext;
    /// <summary>
    /// Bit set of the Flag constants; it is the single source of truth for which interaction is in
    /// progress.
    /// </summary>
    ushort _flags;
    /// <summary>
    /// Cache of constraints used to paint and hit test links on visible rows; it must be
    /// invalidated whenever rows or the constraint list change wholesale.
    /// </summary>
    ConstraintsCache _cache;
    ActivityBarStyle.EditAction _activityInteractionMode;
    DateTimeInterval _initialTimeInterval;
    /// <summary>
    /// Time under the pointer while a constraint is being created. Together with
    /// _constraintCreationY it gives the free end of the rubber-band line.
    /// </summary>
    DateTime _constraintCreationTime;
    int _constraintCreationY;
    IActivity _interactionActivity;
    ActivityBarStyle.HitTestInfo _interactionActivityBarStyleInfo;
    ActivityBarStyle.HitTestInfo _constraintCreationDestinationBarStyleInfo;
    /// <summary>
    /// Time at the mouse-down point. It is turned back into a pixel on every move, so a drag
    /// follows horizontal scrolling during the interaction.
    /// </summary>
    DateTime _clickTime;
    /// <summary>
    /// Bounds of the clicked style's bar and symbols. They give the ghost rectangle its vertical
    /// extent and set the vertical distance at which a move is aborted.
    /// </summary>
    RectangleF _clickedActivityBarBounds;
    Point _clickPoint;
    /// <summary>
    /// VerticalOffset at mouse-down; the rubber-band line subtracts the current offset from it so
    /// its start stays on the clicked bar after vertical scrolling.
    /// </summary>
    int _clickVerticalOffset;
    /// <summary>
    /// Interval drawn as the ghost when InstantEditing is off; it is what gets written to the
    /// activity when the mouse is released.
    /// </summary>
    DateTimeInterval _ghostTimeInterval;
    IActivity _constraintCreationDestination;
    bool _constraintsOwnerDraw;
    /// <summary>
    /// Set when WM_CANCELMODE arrives, so OnMouseDown can give up after its base handler if that
    /// handler caused the cancel.
    /// </summary>
    bool _cancelInteraction;
    /// <summary>
    /// Color.Empty means links follow ForeColor; any other value overrides it.
    /// </summary>
    Color _constraintsColor = Color.Empty;
    ConstraintLinkStyle _constraintLinkStyle = ConstraintLinkStyle.Direct;
    /// <summary>
    /// Row where a drag selection began; -1 when no selection drag is armed.
    /// </summary>
    int _selectionAnchor = -1;
    /// <summary>
    /// Event argument objects reused for every link; they are initialized before each raise and
    /// cleaned afterwards, so handlers must not keep them beyond the call.
    /// </summary>
    DrawConstraintLinkEventArgs _constraintsOwnerDrawArgs = new DrawConstraintLinkEventArgs();
    HitTestConstraintLinkEventArgs _constraintsOwnerHitTestArgs = new HitTestConstraintLinkEventArgs();

    /// <summary>
    /// Keys under which the property-changed handlers are stored in the component's Events list.
    /// </summary>
    static readonly object EventConstraintsOwnerDrawChanged = new object();
    static readonly object EventConstraintLinkStyleChanged = new object();
    static readonly object EventConstraintsColorChanged = new object();
    static readonly object EventCanCreateConstraintChanged = new object();
    static readonly object EventCreateConstraintCursorChanged = new object();
    static readonly object EventConstraintTooltipChanged = new object();
    #endregion

    #region Constructor
    /// <summary>Constructs a default ActivitySheet.</summary>
    public ActivitySheet()
      : this(true) {
    }

    /// <summary>
    /// The row collection is created first because later steps may touch rows. CanCreateConstraint
    /// is set through its setter, which sets the flag bit and raises its changed event. The
    /// constraints cache is built last, once the sheet is configured.
    /// </summary>
    internal
    ActivitySheet(bool checkLicense)
      : base(checkLicense) {
      _rows = new ActivitySheetRowCollection(this);
      _constraintTooltip = _defaultConstraintToolTip;
      _constraintTooltipExpression = new Expression(_constraintTooltip);
      CanCreateConstraint = true;
      _cache = new ConstraintsCache(this);
    }

    /// <summary>
    /// Sets or clears the given bits. For example, with _flags = 9 (MovingActivity and
    /// InteractionStart), SetFlag(8, false) computes 9 &amp; ~8 = 1. The ushort cast is needed
    /// because ~ yields an int.
    /// </summary>
    void
    SetFlag(ushort flag,
            bool   value) {
      if (value) {
        _flags |= flag;
      } else {
        _flags = (ushort)(_flags & ~flag);
      }
    }

    /// <summary>
    /// True when any bit of the given mask is set in _flags.
    /// </summary>
    bool
    GetFlag(ushort flag) {
      return (_flags & flag) != 0;
    }
    #endregion

    #region Styles
    /// <summary>
    /// Adds four styles in turn: a plain bar with right text, a green progress bar whose end is
    /// bound to WorkComplete with a percent cursor and whose start cannot be dragged, a black
    /// summary bar with pentagon end symbols, and a diamond milestone with StartTime as its end
    /// property and a date label. Names come from the resource manager, and each style's StyleFor
    /// value is "Normal", "IsSummary" or "Milestone".
    /// </summary>
    protected override void
    CreateDefaultBarStyles() {
      var reservationsStyle = new ActivityBarStyle();
      reservationsStyle.RightText.Value = "Reservations";
      reservationsStyle.Name            = GanttResourceManager.GetString("ActivityStyleName");
      reservationsStyle.StyleFor        = "Normal";
      ActivityBarStyles.Add(reservationsStyle);

      var progressStyle = new ActivityBarStyle();
      progressStyle.Name                 = GanttResourceManager.GetString("ProgressStyleName");
      progressStyle.StyleFor             = "Normal";
      progressStyle.Bar.TopMargin        = 0.25f;
      progressStyle.Bar.BottomMargin     = 0.25f;
      progressStyle.ToProperty           = "WorkComplete";
      progressStyle.Bar.Color            = Color.ForestGreen;
      progressStyle.ToPropertyCursor     = PercentCursor;
      progressStyle.CanEditFromProperty = false;
      ActivityBarStyles.Add(progressStyle);

      var summaryStyle = new ActivityBarStyle();
      summaryStyle.Name                     = GanttResourceManager.GetString("SummaryStyleName");
      summaryStyle.StyleFor                 = "IsSummary";
      summaryStyle.Bar.Color                = Color.Black;
      summaryStyle.Bar.BorderColor          = Color.Black;
      summaryStyle.Bar.BottomMargin         = 0.5f;
      summaryStyle.StartSymbol.Color        = Color.Black;
      summaryStyle.StartSymbol.BorderColor  = Color.Black;
      summaryStyle.EndSymbol.Color          = Color.Black;
      summaryStyle.EndSymbol.BorderColor    = Color.Black;
      summaryStyle.StartSymbol.Shape        = BarSymbolShape.DownPentagon;
      summaryStyle.EndSymbol.Shape          = BarSymbolShape.DownPentagon;
      ActivityBarStyles.Add(summaryStyle);

      var milestoneStyle = new ActivityBarStyle();
      milestoneStyle.Name        = GanttResourceManager.GetString("MilestoneStyleName");
      milestoneStyle.ToProperty  = "StartTime";
      milestoneStyle.StyleFor = "Milestone";
      milestoneStyle.Bar.TopMargin      = 1f;
      milestoneStyle.RightText.Value    = "{StartTime:m}";
      milestoneStyle.StartSymbol.Color        = Color.Black;
      milestoneStyle.StartSymbol.BorderColor  = Color.Black;
      milestoneStyle.StartSymbol.Shape        = BarSymbolShape.Diamond;
      ActivityBarStyles.Add(milestoneStyle);
    }
    #endregion

    #region Constraints
    /// <summary>
    /// When true, PaintConstraint and HitTestConstraint raise DrawConstraintLink and
    /// HitTestConstraintLink with the computed path instead of drawing or testing the polyline
    /// themselves. The setter repaints and raises its event only on an actual change.
    /// </summary>
    [Category("Behavior")]
    [DefaultValue(false)]
    [Description("Indicates if the user will handle the painting and hit testing of constraint links.")]
    [Localizable(true)]
    public bool ConstraintsOwnerDraw {
      get {
        return _constraintsOwnerDraw;
      }
      set {
        if (_constraintsOwnerDraw != value) {
          _constraintsOwnerDraw = value;
          InternalInvalidate();
          OnConstraintsOwnerDrawChanged(EventArgs.Empty);
        }
      }
    }

    [Category("Property Changed")]
    [Description("Occurs when the ConstraintsOwnerDraw property is changed on the control.")]
    public event EventHandler ConstraintsOwnerDrawChanged {
      add {
        Events.AddHandler(EventConstraintsOwnerDrawChanged, value);
      }
      remove {
        Events.RemoveHandler(EventConstraintsOwnerDrawChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the ConstraintsOwnerDraw property is changed.
    /// </summary>
    /// <param name="e">Arguments of the event.</param>
    protected virtual void OnConstraintsOwnerDrawChanged(EventArgs e) {
      FireEvent(EventConstraintsOwnerDrawChanged, e);
    }

    /// <summary>
    /// Occurs when the activity sheet draws a constraint link.
    /// </summary>
    /// <param name="e">Arguments of the event.</param>
    protected virtual void OnDrawConstraintLink(DrawConstraintLinkEventArgs e) {
      // With no handler attached, nothing is drawn for the link in owner-draw mode.
      if (DrawConstraintLink != null) {
        DrawConstraintLink(this, e);
      }
    }

    /// <summary>
    /// Occurs during the HitTest on the constraints
    /// </summary>
    /// <param name="e">Arguments of the event.</param>
    protected virtual void OnHitTestConstraintLink(HitTestConstraintLinkEventArgs e) {
      if (HitTestConstraintLink != null) {
        HitTestConstraintLink(this, e);
      }
    }

    /// <summary>
    /// Looks up the delegate stored under the key and invokes it with this sheet as sender; if no
    /// handler is registered, nothing happens.
    /// </summary>
    void
    FireEvent(object key, EventArgs e) {
      EventHandler handler = (EventHandler)Events[key];
      if (handler != null) {
        handler(this, e);
      }
    }

    /// <summary>
    /// A None link style turns off link drawing, bounds, invalidation and hit testing across the
    /// sheet.
    /// </summary>
    bool
    ConstraintsVisible() {
      return ConstraintLinkStyle != ConstraintLinkStyle.None;
    }

    [Description("The style of constraint links between activities.")]
    [Category("Appearance")]
    [DefaultValue(ConstraintLinkStyle.Direct)]
    public ConstraintLinkStyle ConstraintLinkStyle {
      get {
        return _constraintLinkStyle;
      }
      // Repaints the whole control because every link may change shape.
      set {
        if (_constraintLinkStyle != value) {
          _constraintLinkStyle = value;
          InternalInvalidate();
          OnConstraintLinkStyleChanged(System.EventArgs.Empty);
        }
      }
    }

    [Category("Property Changed")]
    [Description("Occurs when the ConstraintLinkStyle property is changed on the control.")]
    public event EventHandler ConstraintLinkStyleChanged {
      add {
        Events.AddHandler(EventConstraintLinkStyleChanged, value);
      }
      remove {
        Events.RemoveHandler(EventConstraintLinkStyleChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the ConstraintLinkStyle changed.
    /// </summary>
    /// <param name="e">Arguments of the event.</param>
    protected virtual void OnConstraintLinkStyleChanged(EventArgs e) {
      FireEvent(EventConstraintLinkStyleChanged, e);
    }

    /// <summary>
    /// Raises the <see cref="System.Windows.Forms.Control.ForeColorChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
    protected override void OnForeColorChanged(EventArgs e) {
      // A ForeColor change alters the effective link color only while no explicit ConstraintsColor
      // is set. Only then is the control repainted (if links show) and ConstraintsColorChanged
      // raised.
      base.OnForeColorChanged(e);

      if (_constraintsColor == Color.Empty) {
        if (ConstraintsVisible()) {
          InternalInvalidate();
        }
        OnConstraintsColorChanged(EventArgs.Empty);
      }
    }

    [Description("The color of constraint links.")]
    [AmbientValue(typeof(Color), "")]
    [Category("Colors")]
    public Color ConstraintsColor {
      // Returns ForeColor while the stored color is Empty, so links follow the text color by
      // default.
      get {
        if (_constraintsColor != Color.Empty) {
          return _constraintsColor;
        } else {
          return ForeColor;
        }
      }
      // Assigning Color.Empty makes links follow ForeColor again; the repaint is skipped when
      // links are hidden, but the event is still raised.
      set {
        if (_constraintsColor != value) {
          _constraintsColor = value;
          if (ConstraintsVisible()) {
            InternalInvalidate();
          }
          OnConstraintsColorChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// The color is persisted only when it overrides ForeColor.
    /// </summary>
    internal bool
    ShouldSerializeConstraintsColor() {
      return _constraintsColor != Color.Empty;
    }

    [Category("Property Changed")]
    [Description("Occurs when the ConstraintsColor property is changed on the control.")]
    public event EventHandler ConstraintsColorChanged {
      add {
        Events.AddHandler(EventConstraintsColorChanged, value);
      }
      remove {
        Events.RemoveHandler(EventConstraintsColorChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the ConstraintsColor property changed.
    /// </summary>
    /// <param name="e">Arguments of the event.</param>
    protected virtual void OnConstraintsColorChanged(EventArgs e) {
      FireEvent(EventConstraintsColorChanged, e);
    }
    #endregion Constraints

    #region RowController
    [Category("Data")]
    [DefaultValue(null)]
    [Description("The row controller for this activity sheet.")]
    public new IActivityRowController RowController {
      get {
        // The cast holds because OnGanttRowControllerChanging rejects any controller that does not
        // implement IActivityRowController.
        return (IActivityRowController)base.RowController;
      }
      set {
        base.RowController = value;
      }
    }

    /// <summary>
    /// Gets the row index of the specified activity.
    /// </summary>
    /// <param name="activity">The activity whose row index is to be returned.</param>
    /// <returns>The row index of the specified activity.</returns>
    public int
    GetRowIndex(IActivity activity) {
      // Returns -1 when there is no row controller; otherwise it returns whatever the controller's
      // IndexOfRow returns. Callers throughout the sheet treat -1 as "not displayed".
      IActivityRowController activityRowController = RowController;
      if (activityRowController == null) {
        return -1;
      }
      return activityRowController.IndexOfRow(activity);
    }

    /// <summary>
    /// Gets the row item for a row index.
    /// </summary>
    /// <param name="rowIndex">The row index.</param>
    /// <returns>Returns the value of the object at the specified row index.</returns>
    public IActivity
    GetActivityAt(int rowIndex) {
      IActivityRowController activityRowController = RowController;
      if (activityRowController == null) {
        return null;
      }
      return activityRowController.GetActivityAt(rowIndex);
    }

    /// <summary>
    /// Occurs when the value of the <see cref="RowController"/> property is changing.
    /// </summary>
    /// <param name="rowController">The new row controller.</param>
    protected override void
    OnGanttRowControllerChanging(IGanttRowController rowController) {
      // Null is allowed, clearing the controller. Any other type is refused before the base class
      // applies the change.
      if (rowController != null && !(rowController is IActivityRowController)) {
        throw new NotSupportedException("The row controller must implement IActivityRowController");
      }
      base.OnGanttRowControllerChanging(rowController);
    }
    #endregion RowController

    #region GanttModel
    /// <summary>
    /// Occurs when the <see cref="GanttModel"/> property is changing.
    /// </summary>
    protected override void
    OnGanttModelChanging() {
      // Drops every reference into the old model (tooltip target, edited activity, constraint
      // destination) and empties the constraints cache. It then unhooks the six handlers from the
      // model that is still current; without this, the old model would keep calling into this
      // sheet.
      _tooltipObject = null;
      _interactionActivity = null;
      _interactionActivityBarStyleInfo.Reset();
      _constraintCreationDestination = null;
      _constraintCreationDestinationBarStyleInfo.Reset();
      InvalidateConstraintsCache();
      base.OnGanttModelChanging();
      if (GanttModel != null) {
        GanttModel.ActivitiesChanged    -= new ActivitiesChangeEventHandler(ActivitiesChanged);
        GanttModel.ActivitiesChanging -= new ActivitiesChangeEventHandler(ActivitiesChanging);
        GanttModel.ConstraintsChanged -= new ConstraintsChangeEventHandler(ConstraintsChanged);
        GanttModel.ConstraintsChanging -= new ConstraintsChangeEventHandler(ConstraintsChanging);
        GanttModel.ReservationsChanging -= new ReservationsChangeEventHandler(ReservationsChanging);
        GanttModel.ReservationsChanged -= new ReservationsChangeEventHandler(ReservationsChanged);
      }
    }

    /// <summary>
    /// Occurs after the value of the <see cref="GanttModel"/> property has changed.
    /// </summary>
    protected override void
    OnGanttModelChanged() {
      // Hooks the same six handlers on the new model. Paired with OnGanttModelChanging, this keeps
      // exactly one subscription per model.
      base.OnGanttModelChanged();
      if (GanttModel != null) {
        GanttModel.ActivitiesChanged    += new ActivitiesChangeEventHandler(ActivitiesChanged);
        GanttModel.ActivitiesChanging += new ActivitiesChangeEventHandler(ActivitiesChanging);
        GanttModel.ConstraintsChanged += new ConstraintsChangeEventHandler(ConstraintsChanged);
        GanttModel.ConstraintsChanging += new ConstraintsChangeEventHandler(ConstraintsChanging);
        GanttModel.ReservationsChanging += new ReservationsChangeEventHandler(ReservationsChanging);
        GanttModel.ReservationsChanged += new ReservationsChangeEventHandler(ReservationsChanged);
      }
    }
    #endregion

    #region AutoSized
    /// <summary>
    /// Adjusts automatically the height of the rows in the sheet if the <see cref="GanttSheet.AutoSizedRows">AutoSizedRows</see> property is true.
    /// </summary>
    internal override void CheckRowSizes() {
      // Does nothing when AutoSizedRows is false.
      if (AutoSizedRows) AutoResizeRows();
    }

    void
    AutoResizeRows() {
      // Batches the height changes between BeginUpdate and EndUpdate so the control does not
      // relayout once per row.
      BeginUpdate();
      for (int i = 0; i < RowCount; i++) {
        AutoResizeRow(i);
      }
      EndUpdate();
    }

    void
    AutoResizeRow(int rowIndex) {
      // Rows without an activity or without styles keep their height. Otherwise the height comes
      // from GetStyleHeight on the activity's styles, with 4 as the second argument.
      IActivity activity = GetActivityAt(rowIndex);
      if (activity == null) {
        return;
      }
      ActivityBarStyleCollection styles = GetActivityBarStyles(activity);
      if (styles == null) {
        return;
      }
      int height = GetStyleHeight(styles, 4);
      SetRowHeight(rowIndex, height);
    }
    #endregion

    #region ActivitiesChanged

    void
    ActivitiesRemoved(ICollection<IActivity> activities) {
      // Drops the cached styles for each removed activity and, recursively, for all its
      // descendants, depth first.
      foreach (IActivity activity in activities) {
        ResetActivityBarStyleCache(activity);
        if (activity.ChildActivities.Count != 0) {
          ActivitiesRemoved(activity.ChildActivities);
        }
      }
    }

    void
    ActivitiesChanged(object                     sender,
                      ActivitiesChangeEventArgs e) {
      // Forgets the hovered object, since it may have changed. If the activity being edited has
      // left the model, the interaction is ended through StopInteraction(), which validates.
      _tooltipObject = null;
      if ((_interactionActivity != null) && !_interactionActivity.IsInModel) {
        StopInteraction();
      }

      switch (e.Action) {
        case ActivitiesAction.Delete:
          ActivitiesRemoved(e.Children);
          break;

        // Only rows of the added activities that are actually displayed (index not -1) are
        // resized.
        case ActivitiesAction.Add: {
          if (AutoSizedRows) {
            foreach (IActivity activity in e.Children) {
              int index = GetRowIndex(activity);
              if (index != -1) {
                AutoResizeRow(index);
              }
            }
          }
        }
        break;

        // The style cache for the changed activity is reset so its styles are looked up again from
        // the new property values.
        case ActivitiesAction.PropertyChange:
          ResetActivityBarStyleCache(e.Activity);
          if (AutoSizedRows) {
            int index = GetRowIndex(e.Activity);
            if (index != -1) {
              AutoResizeRow(index);
            }
          }
          // The new position and its links are repainted only when the activity is not marked
          // Adjusting. Instant editing sets that mark during a drag and repaints through
          // InternalUpdate itself.
          if (!e.Activity.Adjusting) {
            InvalidateActivity(e.Activity);
            if (GetFlag(FlagMovingActivity)) {
              // It's possible that an activity has been moved while interacting
              // using another way (i.e. programattically, by another thread,
              // by setting a value in a data grid view). The new position
              // may overlap the activity edited in the sheet. In that case,
              // we force an update of the sheet.
              InternalUpdate();
            }
          }
          break;

        // Any other action resets every cached style, resizes all rows if auto-sized, and repaints
        // the whole control.
        default:
          ResetActivityBarStylesCache();
          if (AutoSizedRows) {
            AutoResizeRows();
          }
          InternalInvalidate();
          break;
      }
    }
    #endregion ActivitiesChanged

    #region ActivitiesChanging

    void
    ActivitiesChanging(object                     sender,
                       ActivitiesChangeEventArgs e) {
      // Repaints the old area before a property changes; ActivitiesChanged repaints the new area
      // afterwards, so both the old and the new bar positions are refreshed.
      switch (e.Action) {
        case ActivitiesAction.PropertyChange:
          InvalidateActivity(e.Activity);
          break;
      }
    }
    #endregion ActivitiesChanging

    #region ConstraintsChanged
    void
    ConstraintsChanged(object                     sender,
                       ConstraintsChangeEventArgs e) {
      // A changed constraint may alter the hovered tooltip, so the tooltip target is forgotten.
      _tooltipObject = null;
      switch (e.Action) {
        case ConstraintsAction.PropertyChange:
          InvalidateConstraint(e.Constraint);
          break;

        case ConstraintsAction.Add:
          // Twenty or more added constraints trigger one full repaint instead of one per link. For
          // example, a batch of 25 gives one InternalInvalidate and 25 cache additions, while a
          // batch of 3 gives three link rectangles. Every constraint is added to the cache either
          // way.
          if (e.Constraints.Length >= 20) InternalInvalidate();
          foreach (IConstraint constraint in e.Constraints) {
            _cache.Add(constraint);
            if (e.Constraints.Length < 20) InvalidateConstraint(constraint);
          }
          break;

        // Removed or reset constraints make the cache invalid as a whole and the whole control is
        // repainted.
        case ConstraintsAction.Delete:
        case ConstraintsAction.Reset:
          InvalidateConstraintsCache();
          InternalInvalidate();
          break;
      }
    }
    #endregion ConstraintsChanged

    #region ConstraintsChanging
    void
    ConstraintsChanging(object                     sender,
                        ConstraintsChangeEventArgs e) {
      // A property change repaints the link where it is now. A deletion repaints each link while
      // it is still connected, then takes it out of the cache, using the same threshold of twenty
      // as additions.
      switch (e.Action) {
        case ConstraintsAction.PropertyChange:
          InvalidateConstraint(e.Constraint);
          break;
        case ConstraintsAction.Delete:
          if (e.Constraints.Length >= 20) InternalInvalidate();
          foreach (IConstraint constraint in e.Constraints) {
            if (e.Constraints.Length < 20) InvalidateConstraint(constraint);
            _cache.Remove(constraint);
          }
          break;
      }
    }
    #endregion ConstraintsChanging

    #region ReservationsChanged
    void
    ReservationsChanging(object                        sender,
                         ReservationsChangeEventArgs e) {
      // A reset is skipped here because ReservationsChanged repaints everything. Fewer than twenty
      // reservations repaint their activities' old areas; larger batches are left to the full
      // repaint afterwards.
      if (e.Action != ReservationsAction.Reset) {
        if (e.Reservations.Length < 20) {
          foreach (IReservation reservation in e.Reservations) {
            InvalidateActivity(reservation.Activity);
          }
        }
      }
    }
    #endregion

    #region ReservationsChanged
    void
    ReservationsChanged(object                        sender,
                        ReservationsChangeEventArgs e) {
      // A reset or twenty or more reservations reset all cached styles and repaint everything.
      // Smaller batches reset and repaint only the owning activities.
      if (e.Action == ReservationsAction.Reset ||
          e.Reservations.Length >= 20) {
        ResetActivityBarStylesCache();
        InternalInvalidate();
      } else {
        foreach (IReservation reservation in e.Reservations) {
          ResetActivityBarStyleCache(reservation.Activity);
          InvalidateActivity(reservation.Activity);
        }
      }
    }
    #endregion

    #region Bounds
    /// <summary>
    /// Bounds of one style's bar and symbols only, at the row's aligned position, measured with a
    /// temporary Graphics that is disposed afterwards.
    /// </summary>
    RectangleF
    GetStrictActivityBounds(IActivity activity, ActivityBarStyle style, int row) {
      RectangleF bounds;
      using (Graphics g = CreateGraphics()) {
        ActivityBarStyleCollection styles = GetActivityBarStyles(activity);
        bounds = style.GetBarAndSymbolBounds(g, activity, this,
                                             GetRowPositionWithAlignment(row, styles));
      }
      return bounds;
    }

    /// <summary>
    /// Gets the extent of the specified activity and all its symbols.
    /// </summary>
    /// <param name="activity">The activity whose bounds are to be returned.</param>
    /// <returns>The bounds of the specified activity.</returns>
    public RectangleF
    GetActivityBounds(IActivity activity) {
      // Creates and disposes its own Graphics, so prefer the overload that takes one inside paint
      // code.
      using (Graphics g = CreateGraphics()) {
        return GetActivityBounds(g, activity);
      }
    }

    /// <summary>
    /// Gets the extent of the specified activity and all its symbols.
    /// </summary>
    /// <param name="g">The current graphics.</param>
    /// <param name="activity">The activity whose bounds are to be returned.</param>
    /// <returns>The bounds of the specified activity.</returns>
    public RectangleF
    GetActivityBounds(Graphics g,
                      IActivity activity) {
      // Union over all the activity's styles at its aligned row position, using the control's
      // Font. Empty when the activity has no styles.
      ActivityBarStyleCollection styles = GetActivityBarStyles(activity);
      if (styles != null) {
        return styles.GetBounds(g, activity, this, Font,
                                GetRowPositionWithAlignment(GetRowIndex(activity), styles));
      } else {
        return RectangleF.Empty;
      }
    }

    /// <summary>
    /// Gets the extent of the horizontal bar representing the specified activity.
    /// </summary>
    /// <param name="activity">The activity whose bounds are to be returned.</param>
    /// <returns>The bar bounds of the specified activity.</returns>
    public RectangleF
    GetActivityBarBounds(IActivity activity) {
      using (Graphics g = CreateGraphics()) {
        return GetActivityBarBounds(g, activity);
      }
    }

    /// <summary>
    /// Gets the extent of the horizontal bar representing the specified activity.
    /// </summary>
    /// <param name="g">The current graphics.</param>
    /// <param name="activity">The activity whose bounds are to be returned.</param>
    /// <returns>The bar bounds of the specified activity.</returns>
    public RectangleF
    GetActivityBarBounds(Graphics g, IActivity activity) {
      // Empty when the activity is not in a row; otherwise it uses the row's raw position plus the
      // style alignment offset.
      int rowIndex = GetRowIndex(activity);
      if (rowIndex != -1) {
        return GetActivityBarBounds(g, rowIndex, activity, GetRowPosition(rowIndex));
      }
      return RectangleF.Empty;
    }

    /// <summary>
    /// The caller supplies the row position, so the same code serves screen and print coordinates;
    /// the alignment offset is added on top.
    /// </summary>
    internal RectangleF GetActivityBarBounds(Graphics g, int rowIndex, IActivity activity, int rowPosition) {
      ActivityBarStyleCollection styles = GetActivityBarStyles(activity);
      if (styles == null) {
        return RectangleF.Empty;
      }
      rowPosition += GetRowOffsetWithAlignment(rowIndex, styles);
      return styles.GetBarAndSymbolBounds(g, activity, this, rowPosition);
    }

    /// <summary>
    /// Row -1 gives Empty, so links with an undisplayed end produce no anchor.
    /// </summary>
    internal RectangleF GetBoundsForLinks(Graphics g, int rowIndex) {
      if (rowIndex == -1) {
        return RectangleF.Empty;
      }
      return GetBoundsForLinks(g, rowIndex, GetRowPosition(rowIndex));
    }

    /// <summary>
    /// Anchor rectangle used to route links. It is computed from the styles of the row's activity
    /// and shifted by the same alignment offset as the bars.
    /// </summary>
    internal RectangleF
    GetBoundsForLinks(Graphics g, int rowIndex, int rowPosition) {
      IActivity activity = GetActivityAt(rowIndex);
      ActivityBarStyleCollection styles = GetActivityBarStyles(activity);
      if (styles == null) {
        return RectangleF.Empty;
      }
      rowPosition += GetRowOffsetWithAlignment(rowIndex, styles);
      return styles.GetBoundsForLinks(g, activity, this, rowPosition);
    }

    /// <summary>
    /// Gets the extent of the constraint link representing the
    /// specified constraint.
    /// </summary>
    /// <param name="constraint">The constraint whose bounds are to be returned.</param>
    /// <returns>The bounds of the specified constraint.</returns>
    public RectangleF
    GetConstraintBounds(IConstraint constraint) {
      // Empty when links are hidden; otherwise it measures with a temporary Graphics.
      if (!ConstraintsVisible()) {
        return RectangleF.Empty;
      }
      using (Graphics g = CreateGraphics()) {
        return GetConstraintBounds(g, constraint);
      }
    }

    /// <summary>
    /// Gets the extent of the constraint link representing the
    /// specified constraint.
    /// </summary>
    /// <param name="g">The current graphics.</param>
    /// <param name="constraint">The constraint whose bounds are to be returned.</param>
    /// <returns>The bounds of the specified constraint.</returns>
    public RectangleF
    GetConstraintBounds(Graphics    g,
                        IConstraint constraint) {
      if (!ConstraintsVisible()) {
        return RectangleF.Empty;
      }
      // Both ends must be displayed rows with bars. The result is the union of the two bars,
      // widened by constraintLinkOffset on each side and by one pixel. For example, bars spanning
      // X 100..150, Y 40..52 and X 160..220, Y 60..72 give left 90, right 230, width 141, top 40,
      // height 33.
      int toRow = GetRowIndex(constraint.ToActivity);
      if (toRow != -1) {
        int fromRow = GetRowIndex(constraint.FromActivity);
        if (fromRow != -1) {
          RectangleF fromBounds = GetActivityBarBounds(g, constraint.FromActivity);
          RectangleF toBounds = GetActivityBarBounds(g, constraint.ToActivity);
          if (fromBounds.IsEmpty || toBounds.IsEmpty) {
            return RectangleF.Empty;
          }
          float left   = Math.Min(fromBounds.X,      toBounds.X);
          float top    = Math.Min(fromBounds.Y,      toBounds.Y);
          float right  = Math.Max(fromBounds.Right,  toBounds.Right);
          float bottom = Math.Max(fromBounds.Bottom, toBounds.Bottom);
          left  -= constraintLinkOffset;
          right += constraintLinkOffset;
          return new RectangleF(left, top, right - left + 1, bottom - top + 1);
        }
      }
      return RectangleF.Empty;
    }
    #endregion // Bounds

    #region Visibility
    bool
    IsConstraintVisible(IConstraint constraint) {
      // False when either end is not displayed, when both rows lie above FirstVisibleRow, or when
      // both lie after LastVisibleRow. For example, with rows 10..20 visible, a link from row 5 to
      // row 25 still counts as visible because it crosses the window.
      int fromRow = GetRowIndex(constraint.FromActivity);
      if (fromRow == -1) {
        return false;
      }
      int toRow = GetRowIndex(constraint.ToActivity);
      if (toRow == -1) {
        return false;
      }
      int firstRow = FirstVisibleRow;
      if ((fromRow < firstRow) && (toRow < firstRow)) {
        return false;
      }
      int lastRow = LastVisibleRow;
      return (fromRow <= lastRow) || !(toRow > lastRow);
    }
    #endregion // Visibility

    #region Invalidation
    /// <summary>
    /// Invalidates the bounds where the specified constraint is displayed.
    /// </summary>
    /// <param name="constraint">The constraint to invalidate.</param>
    public void
    InvalidateConstraint(IConstraint constraint) {
      // Skips the work when painting is suspended, links are hidden, or the link is out of the
      // visible rows.
      if (!CanInvalidate || !ConstraintsVisible() || !IsConstraintVisible(constraint)) {
        return;
      }
      using (Graphics g = CreateGraphics()) {
        RectangleF bounds = GetConstraintBounds(g, constraint);
        // we intersect with the drawing rectangle to avoid painting the whole activity sheet.
        bounds.Intersect(TimeRectangle);
        // An empty intersection means the link lies outside the drawing area, so nothing is
        // invalidated.
        if ((bounds.Width != 0) && (bounds.Height != 0)) {
          Rectangle r = DrawUtil.CropRectangle(bounds);
          // Grows the cropped rectangle by one pixel on each side so edge pixels of the link and
          // arrow are repainted.
          r.Inflate(1, 1);
          Invalidate(r);
        }
      }
    }

    /// <summary>
    /// Invalidates the activity bar for a specified activity.
    /// </summary>
    /// <param name="activity">The activity to invalidate.</param>
    void
    InvalidateActivityBar(IActivity activity) {
      // Repaints the full extent of an activity's bars and symbols, clipped to the time area.
      if (CanInvalidate) {
        RectangleF bounds = GetActivityBounds(activity);
        bounds.Intersect(TimeRectangle);
        if ((bounds.Width != 0) && (bounds.Height != 0)) {
          Rectangle r = DrawUtil.CropRectangle(bounds);
          r.Inflate(1, 1);
          Invalidate(r);
        }
      }
    }

    /// <summary>
    /// Invalidates the activity of the specified activity and its constraints.
    /// </summary>
    /// <param name="activity">The activity to invalidate.</param>
    public void
    InvalidateActivity(IActivity activity) {
      // Repaints the whole row, then every link into and out of the activity, because moving a bar
      // reshapes its links.
      if (CanInvalidate) {
        int i = GetRowIndex(activity);
        if (i != -1) {
          InvalidateRow(i);
          if (ConstraintsVisible()) {
            foreach (IConstraint constraint in activity.FromConstraints) {
              InvalidateConstraint(constraint);
            }
            foreach (IConstraint constraint in activity.ToConstraints) {
              InvalidateConstraint(constraint);
            }
          }
        }
      }
    }
    #endregion // Invalidation

    #region Editing
    bool
    InInteraction() {
      // True while any mouse interaction bit is set; used to keep base mouse handling and the
      // context menu out of a drag.
      return GetFlag(FlagInteractionStart) ||
             GetFlag(FlagCreatingConstraint) ||
             GetFlag(FlagMovingActivity) ||
             GetFlag(FlagSelectingRows);
    }

    [Description("Indicates whether constraints can be created using the mouse.")]
    [Category("Behavior")]
    [DefaultValue(true)]
    public bool CanCreateConstraint {
      // Stored as a flag bit rather than a separate field.
      get {
        return GetFlag(FlagCanCreateConstraint);
      }
      set {
        if (value != CanCreateConstraint) {
          SetFlag(FlagCanCreateConstraint, value);
          OnCanCreateConstraintChanged(System.EventArgs.Empty);
        }
      }
    }

    [Category("Property Changed")]
    [Description("Occurs when the CanCreateConstraint property is changed on the control.")]
    public event EventHandler CanCreateConstraintChanged {
      add {
        Events.AddHandler(EventCanCreateConstraintChanged, value);
      }
      remove {
        Events.RemoveHandler(EventCanCreateConstraintChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the CanCreateConstraint changed.
    /// </summary>
    /// <param name="e">Arguments of the event.</param>
    protected virtual void OnCanCreateConstraintChanged(EventArgs e) {
      FireEvent(EventCanCreateConstraintChanged, e);
    }

    /// <summary>
    /// Cursor shown while a link is dragged; it defaults to LinkCursor.
    /// </summary>
    Cursor _createConstraintCursor = LinkCursor;

    [Browsable(true)]
    [Category("Appearance")]
    [Description("The Cursor displayed when creating a constraint.")]
    public Cursor CreateConstraintCursor {
      get {
        return _createConstraintCursor;
      }
      set {
        if (!value.Equals(_createConstraintCursor)) {
          _createConstraintCursor = value;
          OnCreateConstraintCursorChanged(System.EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Reset and ShouldSerialize pair for the cursor, following the Windows Forms designer naming
    /// pattern; the cursor is persisted only when it differs from LinkCursor.
    /// </summary>
    internal void ResetCreateConstraintCursor() {
      _createConstraintCursor = LinkCursor;
    }

    internal bool ShouldSerializeCreateConstraintCursor() {
      return _createConstraintCursor != LinkCursor;
    }

    [Category("Property Changed")]
    [Description("Occurs when the CreateConstraintCursor property is changed on the control.")]
    public event EventHandler CreateConstraintCursorChanged {
      add {
        Events.AddHandler(EventCreateConstraintCursorChanged, value);
      }
      remove {
        Events.RemoveHandler(EventCreateConstraintCursorChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the CreateConstraintCursor changed.
    /// </summary>
    /// <param name="e">Arguments of the event.</param>
    protected virtual void OnCreateConstraintCursorChanged(EventArgs e) {
      FireEvent(EventCreateConstraintCursorChanged, e);
    }

    /// <summary>
    /// Raised by StopInteraction before a dragged constraint is added. Handlers can cancel it or
    /// change the proposed EndToStart type.
    /// </summary>
    [Category("Behavior")]
    [Description("Event fired before a constraint is created using the mouse.")]
    public event BeforeCreateConstraintEventHandler BeforeCreateConstraint;

    /// <summary>
    /// Occurs when a constraint is created using the mouse.
    /// </summary>
    /// <param name="e">Arguments of the event.</param>
    protected virtual void OnBeforeCreateConstraint(BeforeCreateConstraintEventArgs e) {
      if (BeforeCreateConstraint != null) {
        BeforeCreateConstraint(this, e);
      }
    }

    /// <summary>
    /// Called before and after _ghostTimeInterval changes, so both the old and the new ghost
    /// rectangles are repainted.
    /// </summary>
    void InvalidateActivityGhost() {
      Rectangle r = GetActivityGhostBounds();
      r.Inflate(1, 1);
      Invalidate(r);
    }

    /// <summary>
    /// The horizontal extent comes from the ghost interval and the vertical extent from the clicked
    /// bar. Narrow results are widened by max(1, (6 - width) / 2) on each side. For example, width
    /// 0 grows by 3 to 6, and width 5 grows by 1 to 7.
    /// </summary>
    Rectangle GetActivityGhostBounds() {
      RectangleF ghost = GetIntervalBounds(_ghostTimeInterval);
      ghost.Y = _clickedActivityBarBounds.Y;
      ghost.Height = _clickedActivityBarBounds.Height;
      Rectangle r = DrawUtil.CropRectangle(ghost);
      // The ghost must be visible even if the interval is a single point.
      if (r.Width < linkArrowSize) {
        r.Inflate(Math.Max(1, (linkArrowSize - r.Width) / 2), 0);
      }
      return r;
    }

    /// <summary>
    /// The activity currently edited with the mouse.
    /// </summary>
    /// <remarks>
    /// <p>
    /// This property returns null if no activity is currently edited.
    /// </p>
    /// </remarks>
    [Browsable(false)]
    public IActivity InteractiveActivity {
      get {
        return _interactionActivity;
      }
    }

    /// <summary>
    /// The hit test info associated to the activity currently edited with the mouse.
    /// </summary>
    [Browsable(false)]
    public ActivityBarStyle.HitTestInfo InteractiveBarStyleInfo {
      get {
        return _interactionActivityBarStyleInfo;
      }
    }

    /// <summary>
    /// Sets the style's edit cursor when the activity is editable and the style offers a cursor;
    /// otherwise it restores the normal cursor. The tooltip is rebuilt only when the hovered
    /// activity or style changes, which avoids resetting it on every pixel.
    /// </summary>
    void OnActivityMouseMove(MouseEventArgs e, ActivitySheet.HitTestInfo hti) {
      IActivity activity = hti.Activity;
      ActivityBarStyle style = hti.StyleInfo.Style;
      if (CanEditActivities && IsActivityEditable(activity)) {
        ActivityBarStyle.EditAction action = GetStyleEditAction(activity, style, hti.StyleInfo.Type);
        Cursor cursor = GetStyleCursor(activity, style, action);
        if (cursor != null) {
          SetTemporaryCursor(cursor);
        } else {
          RestoreCursor();
        }
      } else {
        RestoreCursor();
      }
      if (ShowTooltips) {
        if (!_tooltipObject.HasValue || _tooltipObject.Value.StyleInfo.Style != style || _tooltipObject.Value.Activity != activity) {
          _tooltip.Active = false;
          String toolTip = null;
          // With style tooltips enabled, a style that disables its tooltip shows none; otherwise
          // the activity-level tooltip is used.
          if (EnableStyleToolTips) {
            if (hti.StyleInfo.style.ShowToolTip) {
              toolTip = GetStyleToolTip(activity, style);
            }
          } else {
            toolTip = GetActivityToolTip(activity);
          }
          if (toolTip != null && toolTip.Length != 0) {
            _tooltip.SetToolTip(this, toolTip);
            _tooltip.Active = true;
          } else {
            // To force ToolTip to forget a previous ToolTip
            _tooltip.SetToolTip(this, null);
          }
          _tooltipObject = hti;
        }
      }
    }

    /// <summary>
    /// Does nothing when neither editing nor linking is allowed. Holding Ctrl with linking allowed
    /// shows the link cursor and selects the row at once.
    /// </summary>
    void OnActivityMouseDown(MouseEventArgs e, ActivitySheet.HitTestInfo hti) {
      if (!CanEditActivities && !CanCreateConstraint) {
        return;
      }
      bool ctrlKey = (ModifierKeys & Keys.Control) != 0;
      if (CanCreateConstraint) {
        if (ctrlKey) {
          SetTemporaryCursor(CreateConstraintCursor);
          // To support pressing ctrl key while editing an activity.
          RowController.SetSelectionInterval(hti.Row, hti.Row);
        }
      }
      IActivity activity = hti.Activity;
      // The hit style and its edit action are stored before the editability check, because
      // GetStyleEditAction needs them to decide.
      _interactionActivityBarStyleInfo = hti.StyleInfo;
      _activityInteractionMode = GetStyleEditAction(activity, _interactionActivityBarStyleInfo.Style, _interactionActivityBarStyleInfo.Type);
      bool editable = CanEditActivities && IsActivityEditable(activity) && (_activityInteractionMode != ActivityBarStyle.EditAction.None);
      // A press on a bar that cannot be edited still starts an interaction if links may be
      // created, so the drag can become a link.
      if (!editable && !CanCreateConstraint) {
        return;
      }
      _interactionActivity = activity;
      // The initial interval is the reference for every drag delta and is passed as the old
      // interval to BeforeEditActivity.
      _initialTimeInterval = _interactionActivityBarStyleInfo.Style.GetTimeInterval(_interactionActivity);
      _clickedActivityBarBounds = GetStrictActivityBounds(activity, _interactionActivityBarStyleInfo.Style, hti.Row);
      SetFlag(FlagMoveAborted, false);
      // Without instant editing, the ghost is drawn at once over the bar so the press is visible
      // before any drag.
      if (!InstantEditing) {
        _ghostTimeInterval = _initialTimeInterval;
        InvalidateActivityGhost();
      }
      SetFlag(FlagInteractionStart, true);
      // The time line is held in adjusting mode until StopInteraction restores the saved value.
      _oldTimeLineAdjusting = TimeLine.Adjusting;
      TimeLine.Adjusting = true;
      // The editing tooltip is placed at the pointer's X and the top of the clicked row.
      if (ShowEditingToolTips && _interactionActivityBarStyleInfo.Style.ShowEditingToolTip) {
        EditingToolTip.ShowToolTip(this, _interactionActivity, new Point(e.X, GetRowPosition(hti.Row)), _interactionActivityBarStyleInfo.Style, _activityInteractionMode, _initialTimeInterval);
      }
    }

    void OnConstraintMouseMove(MouseEventArgs e, ActivitySheet.HitTestInfo hti) {
      // Links have no edit cursor, so the normal cursor is restored. Only the link's own tooltip
      // is shown, rebuilt when another link is hovered.
      RestoreCursor();
      if (ShowTooltips) {
        if (!_tooltipObject.HasValue || _tooltipObject.Value.Constraint != hti.Constraint) {
          _tooltip.Active = false;
          _tooltip.SetToolTip(this, GetConstraintToolTip(hti.Constraint));
          _tooltipObject = hti;
          _tooltip.Active = true;
        }
      }
    }

    /// <summary>
    /// Processes Windows messages.
    /// </summary>
    /// <param name="m">The Windows <see cref="System.Windows.Forms.Message"/> to process.</param>
    protected override void
    WndProc(ref Message m) {
      // We stop the interactions since the control may lose the focus,
      // which can happen for example during a mouse down if the user
      // tries to drag outside of the sheet. 
      if (m.Msg == (int)Msg.WM_CANCELMODE) {
        // A cancel-mode message ends any interaction without applying it and repaints. The flag
        // lets OnMouseDown stop if this happened inside its base call.
        if (InInteraction()) {
          StopInteraction(false);
          InternalInvalidate();
        }
        _cancelInteraction = true;
      } else if (m.Msg == (int)Msg.WM_CONTEXTMENU && InInteraction()) {
        return;
      }

      base.WndProc(ref m);
    }

    /// <summary>
    /// Occurs when a mouse button is pressed while the mouse pointer is over the control.
    /// </summary>
    /// <param name="e">Arguments of the event.</param>
    protected override void
    OnMouseDown(MouseEventArgs e) {
      // Exceptions are not let out of the handler; they go to OnInteractionException instead.
      try {
        _cancelInteraction = false;
        // Base mouse handling is skipped during an interaction so a second press cannot start
        // base-level behavior mid-drag.
        if (!InInteraction()) {
          base.OnMouseDown(e);
        }
        if (_cancelInteraction) {
          return;
        }
        // Only a single left click starts an interaction; double clicks and other buttons stop
        // here.
        if ((e.Button != MouseButtons.Left) || (e.Clicks != 1)) {
          return;
        }

        // Click point, time and scroll offset are recorded for all later drag computations.
        _clickPoint = new Point(e.X, e.Y);
        ActivitySheet.HitTestInfo hti = HitTest(_clickPoint);
        _clickTime = hti.Date;
        _clickVerticalOffset = VerticalOffset;

        HitTestType type = hti.Type;
        if (type == HitTestType.Activity) {
          OnActivityMouseDown(e, hti);
        } else if (TimeRectangle.Contains(_clickPoint)) {
          // A press on empty time area arms drag selection only with MultiSelect and no Shift or
          // Ctrl; the anchor row is recorded even when not armed.
          _selectionAnchor = hti.Row;
          bool shiftKey = (ModifierKeys & Keys.Shift) != 0;
          bool ctrlKey = (ModifierKeys & Keys.Control) != 0;
          if ((_selectionAnchor != -1) && MultiSelect && !shiftKey && !ctrlKey) {
            SetFlag(FlagInteractionStart, true);
          }
        }
      } catch (Exception ex) {
        UnhandledExceptionEventArgs args = new UnhandledExceptionEventArgs(ex, false);
        OnInteractionException(args);
      }
    }

    void
    StopInteraction() {
      // Ends the interaction and applies its result.
      StopInteraction(true);
    }

    void
    StopInteraction(bool validate) {
      // Only one branch runs, chosen in the order InteractionStart, CreatingConstraint,
      // MovingActivity, SelectingRows. EndInteraction is raised only by branches that follow a
      // BeginInteraction; a press that never dragged has none.
      bool interactionEnded = false;
      try {
        if (GetFlag(FlagInteractionStart)) {
          SetFlag(FlagInteractionStart, false);
          // A press without a drag: restores the time line, erases the ghost and forgets the
          // activity; nothing is written.
          TimeLine.Adjusting = _oldTimeLineAdjusting;
          InvalidateActivityGhost();
          _interactionActivity = null;
          _interactionActivityBarStyleInfo.Reset();
        } else if (GetFlag(FlagCreatingConstraint)) {
          // The endpoints are taken before the state is cleared, and the model is changed only
          // when validating with both ends present. If the event is cancelled or NewConstraint
          // returns null, nothing is added.
          interactionEnded = true;
          SetFlag(FlagCreatingConstraint, false);
          TimeLine.Adjusting = _oldTimeLineAdjusting;
          RestoreCursor();
          IActivity fromActivity = _interactionActivity;
          IActivity toActivity = _constraintCreationDestination;
          _constraintCreationDestination = null;
          _constraintCreationDestinationBarStyleInfo.Reset();
          _interactionActivity = null;
          _interactionActivityBarStyleInfo.Reset();
          InternalInvalidate();
          if (validate) {
            IGanttModel model = GanttModel;
            if (fromActivity != null && toActivity != null) {
              BeforeCreateConstraintEventArgs args = new BeforeCreateConstraintEventArgs(fromActivity, toActivity, ConstraintType.EndToStart);
              OnBeforeCreateConstraint(args);
              if (!args.Cancel) {
                IConstraint constraint = model.NewConstraint(fromActivity, toActivity, args.ConstraintType);
                if (constraint != null) {
                  model.Constraints.Add(constraint);
                }
              }
            }
          }
        } else if (GetFlag(FlagMovingActivity)) {
          // A finished move or resize. Without instant editing, the ghost interval is applied at
          // release unless validation is off or the move was aborted; BeforeEditActivity may
          // cancel it or change the action and interval.
          interactionEnded = true;
          SetFlag(FlagMovingActivity, false);
          TimeLine.Adjusting = _oldTimeLineAdjusting;
          if (!InstantEditing) {
            InvalidateActivityGhost();
            if (validate && !GetFlag(FlagMoveAborted)) {
              BeforeEditActivityEventArgs args = new BeforeEditActivityEventArgs(_interactionActivity, _initialTimeInterval, _ghostTimeInterval, _interactionActivityBarStyleInfo.Style, _activityInteractionMode);
              OnBeforeEditActivity(args);
              if (!args.Cancel) {
                switch (args.Action) {
                  case ActivityBarStyle.EditAction.FromAndToProperties:
                    _interactionActivityBarStyleInfo.Style.SetFromAndToPropertyValue(_interactionActivity, args.NewTimeInterval);
                    break;

                  case ActivityBarStyle.EditAction.FromProperty:
                    _interactionActivityBarStyleInfo.Style.SetFromPropertyValue(_interactionActivity, args.NewTimeInterval.Start);
                    break;

                  case ActivityBarStyle.EditAction.ToProperty:
                    _interactionActivityBarStyleInfo.Style.SetToPropertyValue(_interactionActivity, args.NewTimeInterval.End);
                    break;
                }
              }
            }
          } else {
            // With instant editing the changes were already written during the drag, so only the
            // Adjusting mark set when the drag began is cleared.
            _interactionActivity.Adjusting = false;
          }
          _interactionActivity = null;
          _interactionActivityBarStyleInfo.Reset();
        } else if (GetFlag(FlagSelectingRows)) {
          // Clears the anchor so a later drag starts a fresh selection.
          interactionEnded = true;
          _selectionAnchor = -1;
          SetFlag(FlagSelectingRows, false);
        }
      } finally {
        // The editing tooltip is hidden and EndInteraction raised even when applying the result
        // throws.
        EditingToolTip.HideToolTip(this);
        if (interactionEnded) {
          OnEndInteraction(System.EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Occurs when the mouse pointer is over the control and a mouse button is released.
    /// </summary>
    /// <remarks>
    /// <p>If the activity was being moved or resized,
    /// the new time interval is applied to the activity.</p>
    /// </remarks>
    /// <param name="e">Arguments of the event.</param>
    protected override void
    OnMouseUp(MouseEventArgs e) {
      try {
        // Only the left button ends an interaction, matching OnMouseDown, which starts one only
        // for the left button.
        base.OnMouseUp(e);
        if (e.Button == MouseButtons.Left) {
          StopInteraction();
        }
      } catch (Exception ex) {
        UnhandledExceptionEventArgs args = new UnhandledExceptionEventArgs(ex, false);
        OnInteractionException(args);
      }
    }

    /// <summary>
    /// Occurs when the mouse pointer is moved over the control.
    /// </summary>
    /// <remarks>
    /// <p>
    /// If the mouse button is being pressed over an
    /// activity of the control, the activity is moved
    /// with the pointer.
    /// </p>
    /// </remarks>
    /// <param name="e">Arguments of the event.</param>
    protected override void
    OnMouseMove(MouseEventArgs e) {
      // Exceptions go to OnInteractionException, as in the other mouse handlers.
      try {
        base.OnMouseMove(e);
        if (GetFlag(FlagInteractionStart)) {
          // Scrolls the time area toward the pointer so a drag past the edge keeps moving.
          EnsureVisible(GetTime(e.X));
          int diffX = Math.Abs(e.X - _clickPoint.X);
          int diffY = Math.Abs(e.Y - _clickPoint.Y);
          Size startMoveSize = SystemInformation.DragSize;
          // Nothing starts until the pointer leaves the system drag rectangle around the click.
          // Small jitter during a click therefore neither moves the bar nor draws a link.
          if ((diffX > startMoveSize.Width) || (diffY > startMoveSize.Height)) {
            if (_interactionActivity != null) {
              bool editable = CanEditActivities && IsActivityEditable(_interactionActivity) && (_activityInteractionMode != ActivityBarStyle.EditAction.None);
              bool ctrlKey = (ModifierKeys & Keys.Control) != 0;
              SetFlag(FlagInteractionStart, false);
              if (CanCreateConstraint) {
                // The drag becomes a link when it is more vertical than horizontal (only without
                // instant editing), when the bar cannot be edited, or when Ctrl is held. For
                // example, diffX 2 and diffY 6 on an editable bar give a link, while diffX 6 and
                // diffY 2 give a move.
                if ((diffY > diffX && !InstantEditing) || !editable || ctrlKey) {
                  SetFlag(FlagCreatingConstraint, true);
                  SetTemporaryCursor(CreateConstraintCursor);
                  EditingToolTip.HideToolTip(this);
                  OnBeginInteraction(System.EventArgs.Empty);
                  return;
                }
              }
              // A whole-bar move gets the move cursor; resizes keep the style's cursor.
              if (editable) {
                if (_activityInteractionMode == ActivityBarStyle.EditAction.FromAndToProperties) {
                  SetTemporaryCursor(MoveActivityCursor);
                }
                SetFlag(FlagMovingActivity, true);
                // Instant editing marks the activity Adjusting so model changes skip the usual
                // repaint. Otherwise the ghost is reset to the current interval, erasing the old
                // one and drawing the new one.
                if (InstantEditing) {
                  _interactionActivity.Adjusting = true;
                } else {
                  InvalidateActivityGhost();
                  _ghostTimeInterval = _interactionActivityBarStyleInfo.Style.GetTimeInterval(_interactionActivity);
                  InvalidateActivityGhost();
                }
                OnBeginInteraction(EventArgs.Empty);
              }
            } else {
              // A press that hit no activity and was armed for selection becomes a row selection
              // drag.
              SetFlag(FlagInteractionStart, false);
              SetFlag(FlagSelectingRows, true);
              OnBeginInteraction(EventArgs.Empty);
            }
          }
        } else if (GetFlag(FlagCreatingConstraint)) {
          EnsureVisible(GetTime(e.X));
          // The row under the pointer is clamped to 0..RowCount-1, so dragging above or below the
          // rows scrolls to the first or last row. For example, a position of -30 gives row 0.
          int row = RowIndexFromPosition(e.Y + VerticalOffset - TimeRectangle.Y);
          if (row < 0) {
            row = 0;
          } else if (row >= RowCount) {
            row = RowCount - 1;
          }
          EnsureRowVisible(row);
          ActivitySheet.HitTestInfo hti = HitTest(new Point(e.X, e.Y));
          _constraintCreationTime = hti.Date;
          _constraintCreationY = e.Y;
          // Only another activity can be the destination; hovering the source or empty space
          // clears it.
          if ((hti.Type == HitTestType.Activity) && (hti.Activity != _interactionActivity)) {
            _constraintCreationDestination = hti.Activity;
            _constraintCreationDestinationBarStyleInfo = hti.StyleInfo;
          } else {
            _constraintCreationDestination = null;
            _constraintCreationDestinationBarStyleInfo.Reset();
          }
          // The rubber-band line can cross any part of the sheet, so the whole control is
          // repainted and updated immediately.
          InternalInvalidate();
          InternalUpdate();
        } else if (GetFlag(FlagMovingActivity)) {
          EnsureVisible(GetTime(e.X));
          if (!InstantEditing) {
            // The user can start creating a constraint while editing an activity

            if (CanCreateConstraint) {
              // Without instant editing, holding Ctrl or reaching another activity turns a move
              // into link creation. The move is dropped without writing, and the current hit
              // becomes the destination.
              bool ctrlKey = (ModifierKeys & Keys.Control) != 0;
              ActivitySheet.HitTestInfo hti = HitTest(new Point(e.X, e.Y));
              if (ctrlKey || ((hti.Type == HitTestType.Activity) && (hti.Activity != _interactionActivity))) {
                SetFlag(FlagMovingActivity, false);
                EditingToolTip.HideToolTip(this);
                InvalidateActivityGhost();
                SetFlag(FlagCreatingConstraint, true);
                SetTemporaryCursor(CreateConstraintCursor);
                _constraintCreationTime = hti.Date;
                _constraintCreationY = e.Y;
                _constraintCreationDestination = hti.Activity;
                _constraintCreationDestinationBarStyleInfo = hti.StyleInfo;
                InternalInvalidate();
                return;
              }
            }

            // Moving the pointer more than three bar heights away vertically aborts the move and
            // hides the ghost; coming back re-enables it. For example, a 12-pixel bar aborts
            // beyond 36 pixels.
            int diffY = Math.Abs(e.Y - _clickPoint.Y);
            if (diffY > 3 * _clickedActivityBarBounds.Height) {
              if (!GetFlag(FlagMoveAborted)) {
                SetFlag(FlagMoveAborted, true);
                InvalidateActivityGhost();
                EditingToolTip.Update(this, _activityInteractionMode, _interactionActivityBarStyleInfo.Style.GetTimeInterval(_interactionActivity));
              }
            } else if (GetFlag(FlagMoveAborted)) {
              SetFlag(FlagMoveAborted, false);
              InvalidateActivityGhost();
            }
          }

          // The horizontal delta from the click is applied to the pixel of the original start or
          // end, then snapped. For example, a click time at X 200, pointer at 230 and initial
          // start at 150 give GetTime(180), snapped.
          double clickX = GetLocation(_clickTime);
          double deltaX = e.X - clickX;
          DateTimeInterval interval = InstantEditing ? _interactionActivityBarStyleInfo.Style.GetTimeInterval(_interactionActivity) : _ghostTimeInterval;
          DateTime start;
          DateTime end;
          switch (_activityInteractionMode) {
            case ActivityBarStyle.EditAction.FromAndToProperties:
            // The start follows the pointer and the end keeps the current duration. For
            // FromProperty, only the start is later written.
            case ActivityBarStyle.EditAction.FromProperty: {
              double s = GetLocation(_initialTimeInterval.Start);
              start = SnapTime(GetTime((int)(s + deltaX)), _interactionActivity, _interactionActivityBarStyleInfo.Style, _activityInteractionMode);
              end = start.Add(interval.Duration);
              break;
            }
            case ActivityBarStyle.EditAction.ToProperty: {
              // The end follows the pointer and the start stays. Without instant editing, an end
              // before the start is clamped to it, giving zero length.
              double s = GetLocation(_initialTimeInterval.End);
              end = SnapTime(GetTime((int)(s + deltaX)), _interactionActivity, _interactionActivityBarStyleInfo.Style, _activityInteractionMode);
              start = interval.Start;
              if (!InstantEditing && (end < start)) {
                end = start;
              }
              break;
            }
            default: {
              // Any other action leaves the interval unchanged.
              start = interval.Start;
              end = interval.End;
              break;
            }
          }
          DateTimeInterval newInterval = new DateTimeInterval(start, end);
          // Instant editing writes on every move through BeforeEditActivity, which may cancel or
          // adjust the change; otherwise only the ghost moves.
          if (InstantEditing) {
            BeforeEditActivityEventArgs args = new BeforeEditActivityEventArgs(_interactionActivity, interval, newInterval, _interactionActivityBarStyleInfo.Style, _activityInteractionMode);
            OnBeforeEditActivity(args);
            if (!args.Cancel) {
              switch (args.Action) {
                case ActivityBarStyle.EditAction.FromAndToProperties:
                  _interactionActivityBarStyleInfo.Style.SetFromAndToPropertyValue(_interactionActivity, args.NewTimeInterval);
                  break;

                case ActivityBarStyle.EditAction.FromProperty:
                  _interactionActivityBarStyleInfo.Style.SetFromPropertyValue(_interactionActivity, args.NewTimeInterval.Start);
                  break;

                case ActivityBarStyle.EditAction.ToProperty:
                  _interactionActivityBarStyleInfo.Style.SetToPropertyValue(_interactionActivity, args.NewTimeInterval.End);
                  break;
              }
            }
          } else {
            InvalidateActivityGhost();
            _ghostTimeInterval = newInterval;
            InvalidateActivityGhost();
          }
          // While aborted, the tooltip keeps the value set at abort time. With instant editing,
          // the interval is read back from the activity, because handlers or snapping may differ
          // from newInterval.
          if (!GetFlag(FlagMoveAborted)) {
            // If InstantEditing is true, the modified interval may be different than newInterval, so we
            // fetch the time interval of activity instead of using newInterval.
            if (InstantEditing) {
              newInterval = _interactionActivityBarStyleInfo.Style.GetTimeInterval(_interactionActivity);
            }
            EditingToolTip.Update(this, _activityInteractionMode, newInterval);
          }
          InternalUpdate();
        } else if (GetFlag(FlagSelectingRows)) {
          // Clamps the row like constraint creation does, then selects from the anchor to it.
          int row = RowIndexFromPosition(e.Y + VerticalOffset - TimeRectangle.Y);
          if (row < 0) {
            row = 0;
          } else if (row >= RowCount) {
            row = RowCount - 1;
          }
          RowController.SetSelectionInterval(_selectionAnchor, row);
          // FirstVisibleRowAdjusting is raised only while scrolling to the row, then restored to
          // its previous value.
          bool adjusting = RowController.FirstVisibleRowAdjusting;
          RowController.FirstVisibleRowAdjusting = true;
          EnsureRowVisible(row);
          RowController.FirstVisibleRowAdjusting = adjusting;
          InternalUpdate();
        } else {
          // With no interaction in progress, hovering only updates the cursor and tooltip for the
          // activity or link under the pointer.
          ActivitySheet.HitTestInfo hti = HitTest(new Point(e.X, e.Y));
          switch (hti.Type) {
            case HitTestType.Activity:
              OnActivityMouseMove(e, hti);
              break;

            case HitTestType.Constraint:
              OnConstraintMouseMove(e, hti);
              break;

            case HitTestType.None:
              // To force ToolTip to forget a previous ToolTip
              _tooltip.SetToolTip(this, null);
              _tooltipObject = null;
              RestoreCursor();
              break;
          }
        }
      } catch (Exception ex) {
        UnhandledExceptionEventArgs args = new UnhandledExceptionEventArgs(ex, false);
        OnInteractionException(args);
      }
    }
    #endregion

    #region Tooltips

    /// <summary>
    /// Default tooltip expression; ConstraintToolTip starts from it and ShouldSerialize compares
    /// against it.
    /// </summary>
    static string _defaultConstraintToolTip =
      "$constraint + ' : ' + Type + '\\n' + $from + ' : ' + FromActivity + '\\n' + $to + ' : ' + ToActivity";

    /// <summary>
    /// A formatted string indicating the tooltip to display for the constraints.
    /// </summary>
    /// <remarks>
    /// <p>
    /// The format of the string can contain additional following marks that will
    /// be replaced as follow:
    /// </p>
    /// <ul>
    /// <li>{member} will be replaced by the corresponding (public) property
    /// or field ("." can be used to reach a member of a member). If the
    /// member name is preceded by "$", the string will be localized.</li>
    /// <li>{member:format} where format is the format string for the value, as
    /// understood by the <Format>String.Format()</Format> method.</li>
    /// </ul>
    /// </remarks>
    [Description("The format of tooltip for constraints.")]
    [Category("Behavior")]
    public String
    ConstraintToolTip {
      get {
        return _constraintTooltip;
      }
      set {
        // The field keeps null as given, but the parsed expression gets an empty string instead;
        // the expression is re-parsed on each change.
        if (value != _constraintTooltip) {
          _constraintTooltip = value;
          _constraintTooltipExpression.Value = (value != null ? value : "");
          _constraintTooltipExpression.Parse();
          OnConstraintToolTipChanged(System.EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// The format is persisted only when it differs from the default, and Reset goes through the
    /// setter so the expression is re-parsed.
    /// </summary>
    internal bool
    ShouldSerializeConstraintToolTip() {
      return ConstraintToolTip != _defaultConstraintToolTip;
    }

    internal void
    ResetConstraintToolTip() {
      ConstraintToolTip = _defaultConstraintToolTip;
    }

    [Category("Property Changed")]
    [Description("Occurs when the ConstraintToolTip property is changed on the control.")]
    public event EventHandler ConstraintToolTipChanged {
      add {
        Events.AddHandler(EventConstraintTooltipChanged, value);
      }
      remove {
        Events.RemoveHandler(EventConstraintTooltipChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the ConstraintToolTip changed.
    /// </summary>
    /// <param name="e">Arguments of the event.</param>
    protected virtual void OnConstraintToolTipChanged(EventArgs e) {
      FireEvent(EventConstraintTooltipChanged, e);
    }

    /// <summary>
    /// Gets the tooltip to displayed when the mouse pointer is over
    /// the specified constraint.
    /// </summary>
    /// <param name="constraint">A constraint above which the pointer is located.</param>
    /// <returns>The text to be displayed for the specified constraint,
    /// or <code>null</code> if no tooltip is to be displayed.</returns>
    protected virtual String
    GetConstraintToolTip(IConstraint constraint) {
      // One evaluation context is reused; the constraint is attached for the evaluation and
      // detached in finally, so no link stays referenced.
      if (_constraintTooltipContext == null) {
        _constraintTooltipContext = new GanttEvaluationContext(constraint);
      } else {
        _constraintTooltipContext.Object = constraint;
      }
      try {
        return _constraintTooltipExpression.EvalString(_constraintTooltipContext);
      } catch (FormatException) {
        return "Bad Format";
      } catch (ArgumentException) {
        return "Bad Format";
      } catch (InvalidCastException) {
        return "Bad Format";
      } catch {
        throw;
      } finally {
        _constraintTooltipContext.Object = null;
      }
    }
    #endregion

    #region Printing
    /// <summary>
    /// Prints the ready to print component.
    /// </summary>
    /// <param name="pe">A <see cref="System.Drawing.Printing.PrintPageEventArgs"/> that contains the event data.</param>
    /// <param name="context">The time context used for printing.</param>
    /// <param name="bounds">The rectangle to use for printing on the paper.</param>
    public override void
    Print(System.Drawing.Printing.PrintPageEventArgs   pe,
          Windows.Forms.Printing.TimePrintContext context,
          RectangleF                           bounds) {
      // A print context is created only when none is active, and is cleared in finally only if it
      // was created here, so an outer print job keeps its own context.
      bool created = false;

      if (!IsPrinting()) {
        PrintingContext = new GanttSheetPrintContext(context, bounds, RowCount);
        created = true;
      }
      try {
        base.Print(pe, context, bounds);
        // Links are drawn after the rows so they appear over the bars on paper too.
        if (ConstraintLinkStyle != ConstraintLinkStyle.None) {
          PaintConstraints(pe.Graphics);
        }
      } finally {
        if (created) {
          PrintingContext = null;
        }
      }
    }
    #endregion

    #region OwnerDraw

    [Category("Behavior")]
    [Description("Occurs when the activity sheet draws constraint links in owner draw mode.")]
    public event DrawConstraintLinkEventHandler DrawConstraintLink;

    [Category("Behavior")]
    [Description("Occurs when the activity sheet does hit testing on constraint links in owner draw mode.")]
    public event HitTestConstraintLinkEventHandler HitTestConstraintLink;

    #endregion

    # region cache
    void
    InvalidateConstraintsCache() {
      _cache.Invalidate();
    }
    # endregion

    #region Paint
    internal
    protected override
    void
    PaintRow(Graphics g, int rowIndex, Rectangle rowBounds, Font font, Brush fore, Brush back, bool rightToLeft) {
      // Bars are painted before base.PaintRow, so anything the base draws lies on top. The
      // vertical position includes the style alignment within the row height.
      IActivity activity = GetActivityAt(rowIndex);
      if (activity != null) {
        ActivityBarStyleCollection styles = GetActivityBarStyles(activity);
        if (styles != null) {
          // get the styles to use
          int yPosition = rowBounds.Y + GetVerticalOffsetWithAlignment(rowBounds.Height, styles);

          ActivityBarStyle.ActivityBarStylePaintContext context = new ActivityBarStyle.ActivityBarStylePaintContext(this, rowIndex, activity, font, fore, back, yPosition);

          styles.Paint(g, context);
        }
      }
      base.PaintRow(g, rowIndex, rowBounds, font, fore, back, rightToLeft);
    }

    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Assert, Unrestricted = true)]
    protected override void
    OnPaint(PaintEventArgs pe) {
      // Order matters: rows first, then links, then the interaction ghost and rubber-band line, so
      // feedback stays visible over everything.
      base.OnPaint(pe);
      if (ConstraintLinkStyle != ConstraintLinkStyle.None) {
        PaintConstraints(pe.Graphics);
      }
      PaintCurrentInteraction(pe.Graphics);
    }

    void PaintHightLightedRectangle(Graphics g, Rectangle rect) {
      // Draws a two-pixel, 50 percent hatched frame inset by one pixel so it stays inside the
      // given rectangle.
      using (Pen pen = new Pen(new HatchBrush(HatchStyle.Percent50, System.Drawing.SystemColors.WindowText, Color.Transparent), 2)) {
        rect.Inflate(-1, -1);
        g.DrawRectangle(pen, rect);
      }
    }

    void PaintEditInteractionGhost(Graphics g) {
      // The ghost shows during a press or a move only when not aborted and not in instant editing,
      // where the real bar moves instead.
      if (!GetFlag(FlagMoveAborted)) {
        if (GetFlag(FlagInteractionStart) || GetFlag(FlagMovingActivity)) {
          if (!InstantEditing) {
            Rectangle r = GetActivityGhostBounds();
            PaintHightLightedRectangle(g, r);
          }
        }
      }
    }

    private void PaintHighlightedActivity(Graphics g, IActivity activity, ActivityBarStyle.HitTestInfo info) {
      // Frames the bar and symbols of the given style only, at the activity's aligned row
      // position.
      int yPosition = GetRowPositionWithAlignment(GetRowIndex(activity), GetActivityBarStyles(activity));
      RectangleF bounds = info.Style.GetBarAndSymbolBounds(g, activity, this, yPosition);
      PaintHightLightedRectangle(g, DrawUtil.CropRectangle(bounds));
    }

    void PaintCreateConstraintInteractionGhost(Graphics g) {
      if (GetFlag(FlagCreatingConstraint)) {
        // The line starts at the click time and the click Y corrected for scrolling since the
        // press. For example, a press at Y 100 with offset 0 and a current offset of 40 draws from
        // Y 60.
        int x1 = (int)GetLocation(_clickTime);
        int x2 = (int)GetLocation(_constraintCreationTime);
        int yPosition = _clickPoint.Y + _clickVerticalOffset - VerticalOffset;

        g.DrawLine(System.Drawing.SystemPens.WindowText, x1, yPosition, x2, _constraintCreationY);

        // The source bar is always framed; the destination only when one is under the pointer.
        PaintHighlightedActivity(g, _interactionActivity, _interactionActivityBarStyleInfo);
        if (_constraintCreationDestination != null) {
          PaintHighlightedActivity(g, _constraintCreationDestination, _constraintCreationDestinationBarStyleInfo);
        }
      }
    }

    void PaintCurrentInteraction(Graphics g) {
      PaintEditInteractionGhost(g);
      PaintCreateConstraintInteractionGhost(g);
    }

    void PaintConstraints(Graphics g) {
      // Nothing is drawn without a model or rows.
      IGanttModel gantt = GanttModel;
      if (gantt == null) {
        return;
      }
      int count = RowCount;
      if (count == 0) {
        return;
      }
      Color constraintsColor = ConstraintsColor;
      Pen pen = new Pen(constraintsColor);
      Brush brush = new SolidBrush(constraintsColor);
      // The previous clip is saved, narrowed to the time area for drawing, and restored in finally
      // along with disposing the pen and brush.
      Region clip = g.Clip;
      g.IntersectClip(TimeRectangle);

      try {
        // Printing walks every constraint in the model because the page may show rows outside the
        // screen window; the screen uses the cache limited to visible rows.
        if (IsPrinting()) {
          foreach (IConstraint constraint in gantt.Constraints) {
            PaintConstraint(constraint, g, pen, brush);
          }
        } else {
          _cache.Paint(FirstVisibleRow, LastVisibleRow, g, pen, brush);
        }
      } finally {
        g.Clip = clip;
        pen.Dispose();
        brush.Dispose();
      }
    }

    int LastVisibleRow {
      get {
        // Adds row heights from the first visible row until they exceed the time area height and
        // returns that row, so a partly shown row counts. For example, rows of 20 in a 50-pixel
        // area starting at 0 give 2. When all rows fit, RowCount is returned.
        int bottom = TimeRectangle.Height;
        int y = 0, last;
        int count = RowCount;
        for (last = FirstVisibleRow; last < count; last++) {
          y += GetRowHeight(last);
          if (y > bottom) {
            break;
          }
        }
        return last;
      }
    }

    /// <summary>
    /// Clips the points of a constraint that are outside of the drawing rectangle.
    /// </summary>
    /// <param name="points">The points to clip.</param>
    /// <returns>Returns true if all the points lie outside the drawing rectangle.</returns>
    bool ClipLinkPoints(PointF[] points) {
      // Clamps each point in place into the time area grown by 2 pixels. Returns true when every
      // point lay beyond the same side, so the link cannot cross the area. For example, with area
      // -2..102, points at X 110 and 120 return true. Points at X -5 and 50 return false, with -5
      // clamped to -2.
      bool isBelowLeft = true;
      bool isBelowTop = true;
      bool isAboveRight = true;
      bool isAboveBottom = true;
      Rectangle r = TimeRectangle;
      r.Inflate(2, 2);
      int count = points.Length;
      int left = r.X;
      int top = r.Y;
      int right = r.Right;
      int bottom = r.Bottom;
      for (int i = 0; i < count; i++) {
        if (points[i].X < left) {
          points[i].X = left;
          isAboveRight = false;
        } else if (points[i].X > right) {
          isBelowLeft = false;
          points[i].X = right;
        } else {
          isBelowLeft = false;
          isAboveRight = false;
        }
        if (points[i].Y < top) {
          points[i].Y = top;
          isAboveBottom = false;
        } else if (points[i].Y > bottom) {
          isBelowTop = false;
          points[i].Y = bottom;
        } else {
          isBelowTop = false;
          isAboveBottom = false;
        }
      }
      return (isBelowLeft || isAboveRight || isBelowTop || isAboveBottom);
    }

    internal void
    PaintConstraint(IConstraint constraint,
                    Graphics    g,
                    Pen         pen,
                    Brush       brush) {
      // ClipBounds does not work under .NET as it does in Java,
      // the effects are not predictible enough so we clip manually.
      RectangleF clip = g.ClipBounds;
      // The top and bottom of the clip, within the time area, limit which links are worth routing.
      clip.Intersect(TimeRectangle);
      Rectangle rect = DrawUtil.CropRectangle(clip);

      PaintConstraint(constraint, g, rect.Top, rect.Bottom, pen, brush);
    }

    internal void
    PaintConstraint(IConstraint constraint,
                    Graphics    g,
                    int         top,
                    int         bottom,
                    Pen         pen,
                    Brush       brush) {
      PointF[] points;
      PointF[] arrow;
      // retrieve information to draw the constraint link
      if (!GetConstraintLinkPath(g, top, bottom, constraint, out points, out arrow)) {
        return;
      }
      // In owner-draw mode the handler receives the unclamped path and draws it itself; the shared
      // args are cleaned after the call.
      if (ConstraintsOwnerDraw) {
        // event handling
        _constraintsOwnerDrawArgs.Initialize(g, this, constraint, pen, brush, points, arrow);
        OnDrawConstraintLink(_constraintsOwnerDrawArgs);
        _constraintsOwnerDrawArgs.Clean();
      } else {
        // draw with default drawing
        PaintConstraint(g, pen, brush, points, arrow);
      }
    }

    internal void
    PaintConstraint(Graphics g,
                    Pen      pen,
                    Brush    brush,
                    PointF[] points,
                    PointF[] arrow) {
      // A null pen or brush skips the line or the arrow. Each array is clamped before drawing,
      // which changes the caller's points.
      if (pen != null) {
        if (!ClipLinkPoints(points)) {
          g.DrawLines(pen, points);
        }
      }
      if (brush != null) {
        if (!ClipLinkPoints(arrow)) {
          g.FillPolygon(brush, arrow);
        }
      }
    }

    bool
    GetConstraintLinkPath(Graphics     g,
                          IConstraint  constraint,
                          out PointF[] points,
                          out PointF[] arrow) {
      // ClipBounds does not work under .NET as it does in Java,
      // the effects are not predictible enough so we clip manually.
      RectangleF clip = g.ClipBounds;
      // Uses the current clip's vertical range; hit testing goes through here with a fresh
      // Graphics.
      clip.Intersect(TimeRectangle);
      Rectangle rect = DrawUtil.CropRectangle(clip);

      return GetConstraintLinkPath(g, rect.Top, rect.Bottom, constraint, out points, out arrow);
    }

    bool
    GetConstraintLinkPath(Graphics     g,
                          int          top,
                          int          bottom,
                          IConstraint  constraint,
                          out PointF[] points,
                          out PointF[] arrow) {

      // The outputs are null whenever false is returned.
      points = null;
      arrow = null;

      // Check where is located the predecessor
      IActivity fromActivity = constraint.FromActivity;
      int fromRow = GetRowIndex(fromActivity);
      if (fromRow == -1) {
        return false;
      }
      // Check where is located the successor
      IActivity toActivity = constraint.ToActivity;
      int toRow = GetRowIndex(toActivity);
      if (toRow == -1) {
        return false;
      }
      // When printing, row positions are shifted so the first row starts at the print origin.
      bool printing = IsPrinting();
      int fromY = GetRowPosition(fromRow);
      int toY = GetRowPosition(toRow);
      int offset;
      if (printing) {
        offset = GetRowPosition(0);
        fromY -= offset;
        toY -= offset;
      }

      // Both rows below the bottom, or both row bottoms above the top, mean the link cannot show.
      if (((fromY > bottom) && (toY > bottom)) ||
          ((fromY + GetRowHeight(fromRow)) < top && (toY + GetRowHeight(toRow)) < top)) {
        // The constraint is not visible
        return false;
      }

      RectangleF fromBounds, toBounds;
      // Printing measures with the row's own position and shifts afterwards; the screen passes the
      // already known positions.
      if (printing) {
        fromBounds = GetBoundsForLinks(g, fromRow);
        toBounds = GetBoundsForLinks(g, toRow);
      } else {
        fromBounds = GetBoundsForLinks(g, fromRow, fromY);
        toBounds = GetBoundsForLinks(g, toRow, toY);
      }
      if (fromBounds.IsEmpty || toBounds.IsEmpty) {
        return false;
      }
      if (printing) { // adapt the coordinates to translate the bounds into printing coordinates
        offset = GetRowPosition(0);
        fromBounds.Offset(0, -offset);
        toBounds.Offset(0, -offset);
      }
      float linkX;
      // The horizontal leg of detour paths runs along the top of the row with the larger index.
      int constraintY = (fromRow < toRow) ? toY : fromY;
      switch (constraint.Type) {
        case ConstraintType.EndToStart: {
          // Right to left mirrors the left-to-right case: the link leaves the left edge of the
          // source and enters the right edge of the target.
          if (IsRightToLeft()) {
            PointF fromP = new PointF(fromBounds.X, fromBounds.Y + (float)(Math.Floor(fromBounds.Height / 2)));
            PointF toP = new PointF(toBounds.Right, toBounds.Y + (float)(Math.Floor(toBounds.Height / 2)));
            float dx = Math.Max(-toP.X + fromP.X, constraintLinkOffset);
            if ((ConstraintLinkStyle == ConstraintLinkStyle.Horizontal) || (fromP.Y > toP.Y) || (fromActivity.EndTime > toActivity.StartTime) || ((fromP.X - dx) < toBounds.X)) {
              if ((toP.X + constraintLinkOffset) > (fromP.X - constraintLinkOffset)) {
                points = new PointF[6];
                points[0] = new PointF(fromP.X, fromP.Y);
                points[1] = new PointF(fromP.X - constraintLinkOffset, fromP.Y);
                points[2] = new PointF(fromP.X - constraintLinkOffset, constraintY);
                points[3] = new PointF(toP.X + constraintLinkOffset, constraintY);
                points[4] = new PointF(toP.X + constraintLinkOffset, toP.Y);
                points[5] = new PointF(toP.X, toP.Y);
              } else {
                points = new PointF[4];
                points[0] = new PointF(fromP.X, fromP.Y);
                points[1] = new PointF(fromP.X - constraintLinkOffset, fromP.Y);
                points[2] = new PointF(fromP.X - constraintLinkOffset, toP.Y);
                points[3] = new PointF(toP.X, toP.Y);
              }
              arrow = new PointF[3];
              arrow[0] = new PointF(toP.X, toP.Y);
              arrow[1] = new PointF(toP.X + linkArrowSize, toP.Y - linkArrowSize / 2);
              arrow[2] = new PointF(toP.X + linkArrowSize, toP.Y + linkArrowSize / 2);
            } else {
              points = new PointF[3];
              points[0] = new PointF(fromP.X, fromP.Y);
              points[1] = new PointF(fromP.X - dx, fromP.Y);
              points[2] = new PointF(fromP.X - dx, toBounds.Y);
              arrow = new PointF[3];
              arrow[0] = points[2];
              arrow[1] = new PointF(arrow[0].X - linkArrowSize / 2, arrow[0].Y - linkArrowSize);
              arrow[2] = new PointF(arrow[0].X + linkArrowSize / 2, arrow[0].Y - linkArrowSize);
            }
          } else {
            // Left to right: from the middle of the source's right edge to the middle of the
            // target's left edge. dx is the gap, at least constraintLinkOffset.
            PointF fromP = new PointF(fromBounds.Right, fromBounds.Y + (float)(Math.Floor(fromBounds.Height / 2)));
            PointF toP = new PointF(toBounds.X, toBounds.Y + (float)(Math.Floor(toBounds.Height / 2)));
            float dx = Math.Max(toP.X - fromP.X, constraintLinkOffset);
            // A horizontal entry is used for the Horizontal style, when the target is higher, when
            // the source ends after the target starts, or when the vertical drop would miss the
            // target. Otherwise the link drops onto the target's top. For example, fromP.X 100 and
            // toP.X 150 give dx 50 and a drop at X 150.
            if ((ConstraintLinkStyle == ConstraintLinkStyle.Horizontal) || (fromP.Y > toP.Y) || (fromActivity.EndTime > toActivity.StartTime) || ((fromP.X + dx) >= toBounds.Right)) {
              // A gap under twice the offset forces a six-point detour along constraintY. For
              // example, source right edge 200 and target left edge 205 give the points 200, 210,
              // 210, 195, 195, 205.
              if ((toP.X - constraintLinkOffset) < (fromP.X + constraintLinkOffset)) {

                points = new PointF[6];
                points[0] = new PointF(fromP.X, fromP.Y);
                points[1] = new PointF(fromP.X + constraintLinkOffset, fromP.Y);
                points[2] = new PointF(fromP.X + constraintLinkOffset, constraintY);
                points[3] = new PointF(toP.X - constraintLinkOffset, constraintY);
                points[4] = new PointF(toP.X - constraintLinkOffset, toP.Y);
                points[5] = new PointF(toP.X, toP.Y);

              } else {

                points = new PointF[4];
                points[0] = new PointF(fromP.X, fromP.Y);
                points[1] = new PointF(fromP.X + constraintLinkOffset, fromP.Y);
                points[2] = new PointF(fromP.X + constraintLinkOffset, toP.Y);
                points[3] = new PointF(toP.X, toP.Y);

              }
              // The arrow points right into the target's left edge, 6 pixels long and 6 wide.
              arrow = new PointF[3];
              arrow[0] = new PointF(toBounds.X, toP.Y);
              arrow[1] = new PointF(toBounds.X - linkArrowSize, toP.Y - linkArrowSize / 2);
              arrow[2] = new PointF(toBounds.X - linkArrowSize, toP.Y + linkArrowSize / 2);
            } else {
              // Three points: out to the right by dx, then down to the target's top, with the
              // arrow pointing down onto it.
              points = new PointF[3];
              points[0] = new PointF(fromP.X, fromP.Y);
              points[1] = new PointF(fromP.X + dx, fromP.Y);
              points[2] = new PointF(fromP.X + dx, toBounds.Y);
              arrow = new PointF[3];
              arrow[0] = points[2];
              arrow[1] = new PointF(arrow[0].X - linkArrowSize / 2, arrow[0].Y - linkArrowSize);
              arrow[2] = new PointF(arrow[0].X + linkArrowSize / 2, arrow[0].Y - linkArrowSize);
            }
          }
        }

        break;
        // End to end: both ends join on the right, beyond the further right edge plus the offset;
        // the arrow points back left into the target. Right to left mirrors this.
        case ConstraintType.EndToEnd: {
          if (IsRightToLeft()) {
            PointF fromP = new PointF(fromBounds.X, fromBounds.Y + (float)(Math.Floor(fromBounds.Height / 2)));
            PointF toP = new PointF(toBounds.X, toBounds.Y + (float)(Math.Floor(toBounds.Height / 2)));
            linkX = Math.Min(fromP.X, toP.X);
            points = new PointF[4];
            points[0] = new PointF(fromP.X, fromP.Y);
            points[1] = new PointF(linkX - constraintLinkOffset, fromP.Y);
            points[2] = new PointF(linkX - constraintLinkOffset, toP.Y);
            points[3] = new PointF(toP.X, toP.Y);
            arrow = new PointF[3];
            arrow[0] = new PointF(toP.X, toP.Y);
            arrow[1] = new PointF(toP.X - linkArrowSize, toP.Y - linkArrowSize / 2);
            arrow[2] = new PointF(toP.X - linkArrowSize, toP.Y + linkArrowSize / 2);
          } else {
            PointF fromP = new PointF(fromBounds.Right, fromBounds.Y + (float)(Math.Floor(fromBounds.Height / 2)));
            PointF toP = new PointF(toBounds.Right, toBounds.Y + (float)(Math.Floor(toBounds.Height / 2)));
            linkX = Math.Max(fromP.X, toP.X);
            points = new PointF[4];
            points[0] = new PointF(fromP.X, fromP.Y);
            points[1] = new PointF(linkX + constraintLinkOffset, fromP.Y);
            points[2] = new PointF(linkX + constraintLinkOffset, toP.Y);
            points[3] = new PointF(toP.X, toP.Y);
            arrow = new PointF[3];
            arrow[0] = new PointF(toP.X, toP.Y);
            arrow[1] = new PointF(toP.X + linkArrowSize, toP.Y - linkArrowSize / 2);
            arrow[2] = new PointF(toP.X + linkArrowSize, toP.Y + linkArrowSize / 2);
          }
        }

        break;
        // Start to end: from the source's start side to the target's end side, with the same
        // six-point detour when the gap is under twice the offset.
        case ConstraintType.StartToEnd: {
          if (IsRightToLeft()) {
            PointF fromP = new PointF(fromBounds.Right, fromBounds.Y + (float)(Math.Floor(fromBounds.Height / 2)));
            PointF toP = new PointF(toBounds.X, toBounds.Y + (float)(Math.Floor(toBounds.Height / 2)));
            if ((toP.X - constraintLinkOffset) < (fromP.X + constraintLinkOffset)) {
              points = new PointF[6];
              points[0] = new PointF(fromP.X, fromP.Y);
              points[1] = new PointF(fromP.X + constraintLinkOffset, fromP.Y);
              points[2] = new PointF(fromP.X + constraintLinkOffset, constraintY);
              points[3] = new PointF(toP.X - constraintLinkOffset, constraintY);
              points[4] = new PointF(toP.X - constraintLinkOffset, toP.Y);
              points[5] = new PointF(toP.X, toP.Y);
            } else {
              points = new PointF[4];
              points[0] = new PointF(fromP.X, fromP.Y);
              points[1] = new PointF(fromP.X + constraintLinkOffset, fromP.Y);
              points[2] = new PointF(fromP.X + constraintLinkOffset, toP.Y);
              points[3] = new PointF(toP.X, toP.Y);
            }
            arrow = new PointF[3];
            arrow[0] = new PointF(toP.X, toP.Y);
            arrow[1] = new PointF(toP.X - linkArrowSize, toP.Y - linkArrowSize / 2);
            arrow[2] = new PointF(toP.X - linkArrowSize, toP.Y + linkArrowSize / 2);
          } else {
            PointF fromP = new PointF(fromBounds.X, fromBounds.Y + (float)(Math.Floor(fromBounds.Height / 2)));
            PointF toP = new PointF(toBounds.Right, toBounds.Y + (float)(Math.Floor(toBounds.Height / 2)));
            if ((toP.X + constraintLinkOffset) > (fromP.X - constraintLinkOffset)) {
              points = new PointF[6];
              points[0] = new PointF(fromP.X, fromP.Y);
              points[1] = new PointF(fromP.X - constraintLinkOffset, fromP.Y);
              points[2] = new PointF(fromP.X - constraintLinkOffset, constraintY);
              points[3] = new PointF(toP.X + constraintLinkOffset, constraintY);
              points[4] = new PointF(toP.X + constraintLinkOffset, toP.Y);
              points[5] = new PointF(toP.X, toP.Y);
            } else {
              points = new PointF[4];
              points[0] = new PointF(fromP.X, fromP.Y);
              points[1] = new PointF(fromP.X - constraintLinkOffset, fromP.Y);
              points[2] = new PointF(fromP.X - constraintLinkOffset, toP.Y);
              points[3] = new PointF(toP.X, toP.Y);
            }
            arrow = new PointF[3];
            arrow[0] = new PointF(toP.X, toP.Y);
            arrow[1] = new PointF(toP.X + linkArrowSize, toP.Y - linkArrowSize / 2);
            arrow[2] = new PointF(toP.X + linkArrowSize, toP.Y + linkArrowSize / 2);
          }
        }

        break;
        // Start to start: both ends join on the start side, beyond the nearer start plus the
        // offset, with the arrow pointing into the target.
        case ConstraintType.StartToStart: {
          if (IsRightToLeft()) {
            PointF fromP = new PointF(fromBounds.Right, fromBounds.Y + (float)(Math.Floor(fromBounds.Height / 2)));
            PointF toP = new PointF(toBounds.Right, toBounds.Y + (float)(Math.Floor(toBounds.Height / 2)));
            linkX = Math.Max(fromP.X, toP.X);
            points = new PointF[4];
            points[0] = new PointF(fromP.X, fromP.Y);
            points[1] = new PointF(linkX + constraintLinkOffset, fromP.Y);
            points[2] = new PointF(linkX + constraintLinkOffset, toP.Y);
            points[3] = new PointF(toP.X, toP.Y);
            arrow = new PointF[3];
            arrow[0] = new PointF(toP.X, toP.Y);
            arrow[1] = new PointF(toP.X + linkArrowSize, toP.Y - linkArrowSize / 2);
            arrow[2] = new PointF(toP.X + linkArrowSize, toP.Y + linkArrowSize / 2);
          } else {
            PointF fromP = new PointF(fromBounds.X, fromBounds.Y + (float)(Math.Floor(fromBounds.Height / 2)));
            PointF toP = new PointF(toBounds.X, toBounds.Y + (float)(Math.Floor(toBounds.Height / 2)));
            linkX = Math.Min(fromP.X, toP.X);
            points = new PointF[4];
            points[0] = new PointF(fromP.X, fromP.Y);
            points[1] = new PointF(linkX - constraintLinkOffset, fromP.Y);
            points[2] = new PointF(linkX - constraintLinkOffset, toP.Y);
            points[3] = new PointF(toP.X, toP.Y);
            arrow = new PointF[3];
            arrow[0] = new PointF(toP.X, toP.Y);
            arrow[1] = new PointF(toP.X - linkArrowSize, toP.Y - linkArrowSize / 2);
            arrow[2] = new PointF(toP.X - linkArrowSize, toP.Y + linkArrowSize / 2);
          }
        }
        break;
      }
      return true;
    }

    #endregion Paint

    #region Hit testing
    /// <summary>
    /// Gets information about the object displayed at a given location.
    /// </summary>
    /// <remarks>
    /// <p>This methods tells you the row index, the activity
    /// and constraint being displayed at the specified
    /// location.</p>
    /// </remarks>
    /// <param name="point">The location to hit test for gantt objects.</param>
    /// <returns>The hit test information for the specified location.</returns>
    public override
    HitTestInfo HitTest(Point point) {
      // The date is always filled in; the row only when the point is in the time area, and -1
      // otherwise.
      HitTestInfo info = new HitTestInfo();
      info.type = HitTestType.None;
      info.date = GetTime(point.X);
      info.rowIndex = TimeRectangle.Contains(point) ? RowFromPosition(point.Y) : -1;
      if (info.rowIndex != -1) {
        IActivity activity = GetActivityAt(info.rowIndex);
        if (activity != null) {
          ActivityBarStyleCollection styles = GetActivityBarStyles(activity);
          if (styles != null) {
            // A temporary Graphics is needed to measure the styles and is disposed in finally.
            Graphics g = CreateGraphics();
            try {
              int dy = GetRowOffsetWithAlignment(info.rowIndex, styles);
              info.styleInfo = styles.HitTest(g, activity, this, info.rowIndex, dy, point);
            } finally {
              g?.Dispose();
            }
          }
          // A bar hit takes precedence. Links are tested only when no bar is hit, and only on rows
          // that hold an activity.
          if (info.StyleInfo.Type != ActivityBarStyle.HitTestType.None) {
            info.type = HitTestType.Activity;
            info.activity = activity;
          } else if (ConstraintsVisible()) {
            IConstraint constraint = HitTestConstraints(point);
            if (constraint != null) {
              info.type = HitTestType.Constraint;
              info.constraint = constraint;
            }
          }
        }
      }
      return info;
    }

    /// <summary>
    /// True when the point lies within HitTestLineDelta of the segment. For example, with the
    /// segment (0,0)-(10,0), the point (5,1) is 1 pixel away and hits, while (5,3) is outside the
    /// padded box and misses.
    /// </summary>
    static bool
    HitTestLine(Point p, PointF from, PointF to) {
      float xp = p.X, yp = p.Y;
      float x1 = from.X, y1 = from.Y;
      float x2 = to.X, y2 = to.Y;
      const float delta = HitTestLineDelta;
      if (((xp == x1) && (yp == y1)) || ((xp == x2) && (yp == y2))) {
        return true;
      }
      double squaredDist;

      float dx1 = Math.Min(x1, x2) - delta;
      float dy1 = Math.Min(y1, y2) - delta;
      float width = Math.Max(x1, x2) - dx1 + delta;
      float height = Math.Max(y1, y2) - dy1 + delta;

      if (xp < dx1 || xp > dx1 + width || yp < dy1 || yp > dy1 + height) {
        return false;
      }

      // A projection before the start uses the distance to the start, and one beyond the end uses
      // the distance to the end. Otherwise the squared perpendicular distance comes from the cross
      // product. For example, (11,1) falls past (10,0) at squared distance 2, which hits.
      double a = ((xp - x1) * (x2 - x1) + (yp - y1) * (y2 - y1));
      if (a < 0.0) {
        squaredDist = (xp - x1) * (xp - x1) + (yp - y1) * (yp - y1);
      } else {
        a = ((x2 - xp) * (x2 - x1) + (y2 - yp) * (y2 - y1));
        if (a < 0.0) {
          squaredDist = (xp - x2) * (xp - x2) + (yp - y2) * (yp - y2);
        } else {
          double b = ((yp - y1) * (x2 - x1) - (xp - x1) * (y2 - y1));
          squaredDist = (b * b) / ((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
        }
      }
      return (squaredDist <= delta * delta);
    }

    internal static bool
    HitTestPolyline(Point    p,
                    PointF[] polyline) {
      // Null or fewer than two points cannot be hit. Otherwise each consecutive segment is tested,
      // stopping at the first hit; the arrow polygon is not tested.
      if (polyline == null) {
        return false;
      }
      int count = polyline.Length;
      if (count < 2) {
        return false;
      }
      for (int i = 0; i < count - 1; i++) {
        PointF from = polyline[i];
        PointF to = polyline[i + 1];
        if (HitTestLine(p, from, to)) {
          return true;
        }
      }
      return false;
    }

    IConstraint
    HitTestConstraints(Point p) {
      // Only links touching visible rows are tested, through the cache, with a temporary Graphics.
      if (!ConstraintsVisible()) {
        return null;
      }
      int rowCount = RowCount;
      if (rowCount == 0) {
        return null;
      }
      IGanttModel gantt = GanttModel;
      using (Graphics g = CreateGraphics()) {
        return _cache.HitTestConstraint(FirstVisibleRow, LastVisibleRow, g, p);
      }
    }

    internal
    bool
    HitTestConstraint(Graphics    g,
                      IConstraint constraint,
                      Point       p) {
      PointF[] points;
      PointF[] arrow;
      // retrieve information to draw the constraint link
      if (!GetConstraintLinkPath(g, constraint, out points, out arrow)) {
        return false;
      }
      // In owner-draw mode the handler decides through HitTest on the shared args, which are
      // cleaned in finally before the result is read.
      if (ConstraintsOwnerDraw) {
        _constraintsOwnerHitTestArgs.Initialize(this, constraint, points, arrow, p);
        try {
          OnHitTestConstraintLink(_constraintsOwnerHitTestArgs);
        } finally {
          _constraintsOwnerHitTestArgs.Clean();
        }
        return _constraintsOwnerHitTestArgs.HitTest;
      }
      return HitTestPolyline(p, points);
    }
    #endregion // Hit testing

    #region TimeRange
    /// <summary>
    /// Creates the default time range of the activity sheet.
    /// </summary>
    /// <returns>The default time range.</returns>
    protected override ITimeRange CreateDefaultTimeRange() {
      // The default time range is built from the current GanttModel.
      return new ActivitiesTimeRange(GanttModel);
    }
    #endregion // TimeRange

    /// <summary>
    /// Keeps the constraints cache in step with the rows: invalidated after insertion, and before
    /// removal or clearing while the old rows still exist.
    /// </summary>
    class ActivitySheetRowCollection : GanttSheetRowCollection {

      public ActivitySheetRowCollection(ActivitySheet sheet) : base(sheet) {

      }

      protected override void InsertItems(int index, IEnumerable<GanttSheetRow> collection) {
        base.InsertItems(index, collection);
        ((ActivitySheet)Sheet).InvalidateConstraintsCache();
      }

      protected override void RemoveItems(int index, int count) {
        ((ActivitySheet)Sheet).InvalidateConstraintsCache();
        base.RemoveItems(index, count);
      }

      protected override void ClearItems() {
        ((ActivitySheet)Sheet).InvalidateConstraintsCache();
        base.ClearItems();
      }
    }
  }
}
