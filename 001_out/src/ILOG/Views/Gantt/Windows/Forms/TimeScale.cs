/*
 * TimeScale is a control that paints a vertical stack of time rows and lets the user pan and zoom
 * the shared time line with the mouse. OnAdjustRows calls TimeScaleManager.AdjustRows and raises
 * AdjustRows whenever the row policy, font, time line or initialization state changes, then
 * AdjustHeight re-fits the height from a cached preferred height. PaintRows and PositionToRow lay
 * rows out the same way: font height scaled to the actual height, plus fixed margins and
 * separators. A nested format provider replaces '#'-prefixed tokens in date formats with counts of
 * units elapsed since the reference date. Mouse-down starts snap zoom, panning or band zoom,
 * mouse-move updates it, and mouse-up or WM_CANCELMODE ends it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Text;
using System.Runtime.CompilerServices;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using ILOG.Views.Util;
using ILOG.Views.Internal;
using ILOG.Views.Internal.Drawing;

namespace ILOG.Views.Gantt.Windows.Forms {
  // ----------------------------------------------------------------------
  // TimeScale
  // ----------------------------------------------------------------------

  /// <summary>
  /// Provides a control that displays a time scale with one or several 
  /// overlapping rows.</summary>
  /// <remarks>
  /// You can specify the rows in the RowPolicy and Rows properties.
  /// <para>
  /// You can handle the drawing of rows by setting OwnerDraw and handling
  /// the DrawRow event.
  /// </para>
  /// </remarks>
  [Designer(
    "ILOG.Views.Gantt.Windows.Forms.TimeScaleDesigner, ILOG.Views.Gantt", 
        typeof(IDesigner))]
  [LicenseProvider(typeof(ILOG.Views.Internal.ILOGGanttLicenseProvider))]
  [DefaultProperty("RowPolicy"), Description("Displays a time scale with several rows.")]
  public class TimeScale : TimeControl {

    #region Events

    /// <summary>
    /// Raised by OnRowsChanged after a single row or the row collection changes, once the height
    /// has been re-fitted and the control invalidated.
    /// </summary>
    [Category("Property Changed"), Description("Occurs when the rows of the time scale have changed.")]
    public event EventHandler RowsChanged;

    /// <summary>
    /// Raised from OnAdjustRows right after TimeScaleManager.AdjustRows and before AdjustHeight, so
    /// row changes made by a handler still count toward the fitted height; never raised while
    /// initializing.
    /// </summary>
    [Category("Behavior"), Description("Occurs when the rows of the time scale must be recomputed.")]
    public event EventHandler AdjustRows;

    /// <summary>
    /// Raised once per row from PaintRows, but only when OwnerDraw is true; the same args object is
    /// reused for every row and cleaned after each call, so handlers should not keep it.
    /// </summary>
    [Category("Behavior"), Description("Occurs when the time scale draws rows in owner draw mode.")]
    public event DrawTimeScaleRowEventHandler DrawRow;

    #endregion

    #region Class TimeScaleDateTimeFormatInfo

    /// <summary>
    /// Rewrites a date format before base formatting: text outside '#' is copied as is, and a run
    /// of one token letter after '#' becomes a zero-padded count of units between the reference
    /// date and the formatted time.
    /// </summary>
    private class TimeScaleDateTimeFormatInfo : ExtendedDateTimeFormatInfo {
      /// <summary>
      /// Supplies ReferenceDate; FormatInfo sets it to null when this provider is replaced.
      /// </summary>
      private TimeScale _timeScale;

      public TimeScaleDateTimeFormatInfo(TimeScale timeScale) {
        _timeScale = timeScale;
      }

      public void SetTimeScale(TimeScale timeScale) {
        _timeScale = timeScale;
      }

      public override string Format(string format, object arg, 
                                    System.IFormatProvider provider) {
        return base.Format(format, arg, provider);
      }

      public DateTime ReferenceDate {
        get {
          // Time of day is dropped, so every count is measured from midnight of the reference day.
          return _timeScale.ReferenceDate.Date;
        }
      }

      static readonly string TOKENS = "yYHqQMWwdDTthmsl";
      private string EscapeString(string str) {
        // A one-character result gets a backslash prefix; longer results are returned unchanged.
        if (str.Length == 1) {
          return @"\" + str;
        } else {
          return str;
        }
      }
      /// <summary>
      /// Maps the token run length to a minimum digit count: one letter gives "" (no padding), k
      /// letters give k zeros, so "#DDD" with n = 7 yields "007".
      /// </summary>
      private string GetFormatString(int count) {
        switch (count) {
        case 1: return "";
        case 2: return "00";
        case 3: return "000";
        case 4: return "0000";
        default:
          System.Text.StringBuilder str = new System.Text.StringBuilder(64);
          while (count-- != 0) {
            str.Append('0');
          }
          return str.ToString();
        }
      }

      /// <summary>
      /// Returns the elapsed count for one token as text, or null for letters it does not handle,
      /// which PreFormatDate then drops.
      /// </summary>
      private string FormatToken(CultureInfo culture, DateTime time, 
                                 char token, int count) {
        Calendar cal = culture.DateTimeFormat.Calendar;
        string formatStr = GetFormatString(count);
        int n = 0;

        switch (token) {
        case 'y':
        case 'Y':
          // Year counts ignore months and days, so any two times in the same calendar year give
          // the same value.
          n = time.Year - ReferenceDate.Year;
          break;
        case 'H':
          {
            int yearDelta = time.Year - ReferenceDate.Year;
            // Integer division truncates toward zero: reference in month 11 and a time in month 3
            // of the next year gives 2*1 + (-8)/6 = 2 - 1 = 1 half-year.
            n = 2 * yearDelta + (time.Month - ReferenceDate.Month)/6;
          }
          break;
        case 'Q':
        case 'q':
          {
            int yearDelta = time.Year - ReferenceDate.Year;
            // Same scheme with quarters: reference in month 2 and a time in month 9 of the same
            // year gives 0 + 7/3 = 2.
            n = 4 * yearDelta + (time.Month - ReferenceDate.Month)/3;
          }
          break;
        case 'M':
          {
            int yearDelta = time.Year - ReferenceDate.Year;
            int yearDur = 12;
            n = yearDelta*yearDur + time.Month - ReferenceDate.Month;
          }
          break;
        case 'W':
        case 'w':
          {
            // Time-based tokens divide the exact tick difference by the unit length; the division
            // truncates toward zero, so a time 36 hours before the reference gives -1 day.
            TimeSpan delta = time - ReferenceDate;
            // Exact count of weeks possible !
            n = (int)(delta.Ticks/TimeSpan.FromDays(7).Ticks);
          }
          break;
        case 'D':
        case 'd':
          {
            TimeSpan delta = time - ReferenceDate;
            n = (int)(delta.Ticks/TimeSpan.FromDays(1).Ticks);
          }
          break;
        case 'T':
        case 't':
          {
            TimeSpan delta = time - ReferenceDate;
            // 'T' and 't' count twelve-hour halves of a day.
            n = (int)(delta.Ticks/TimeSpan.FromHours(12).Ticks);
          }
          break;

        case 'h':
          {
            TimeSpan delta = time - ReferenceDate;
            n = (int)(delta.Ticks/TimeSpan.FromHours(1).Ticks);
          }
          break;
        case 'm':
          {
            TimeSpan delta = time - ReferenceDate;
            n = (int)(delta.Ticks/TimeSpan.FromMinutes(1).Ticks);
          }
          break;
        case 's':
          {
            TimeSpan delta = time - ReferenceDate;
            n = (int)(delta.Ticks/TimeSpan.FromSeconds(1).Ticks);
          }
          break;
        case 'l':
          {
            TimeSpan delta = time - ReferenceDate;
            n = (int)(delta.Ticks/TimeSpan.FromMilliseconds(1).Ticks);
          }
          break;

        // These letters are not in TOKENS, so PreFormatDate never passes them here.
        case 'n':
        case 'o':
        case 'p':
        case 'r':
        case 'x':
          return null;

        default:
          return null;
        }

        return EscapeString(n.ToString(formatStr));
      }

      /// <summary>
      /// Scans the format one char at a time; count &gt; 0 means a token run is open, and inFormat
      /// means the last '#' has not yet been followed by a finished run.
      /// </summary>
      protected override string PreFormatDate(string format, 
                                              System.DateTime time, 
                                              System.Globalization.CultureInfo culture) {
        int i = 0;
        System.Text.StringBuilder result = new System.Text.StringBuilder(64);
        int count = 0;
        char c = '\0';
        bool inFormat = false;

        // Read format and format expression
        while (i < format.Length) {
          char ch = format[i++];
          // Count the number of repetition of specifier
          if (count != 0) {
            if (c == ch) {
              count ++;
              continue;
            } else {
              // Specifier has changed, format value
              // Format the output
              string value = FormatToken(culture, time, c, count);
              if (value != null) {
                result.Append(value);
              }
              count = 0;
              inFormat = false;
            }
          }

          if (inFormat) {
            // In format mode any char that is not a token letter is dropped and format mode stays
            // on, so "#-D" formats like "#D".
            if (TOKENS.IndexOf(ch) != -1) {
              // Start format specifier
              c = ch;
              count = 1;
            }
          } else {
            // The '#' itself is never copied to the output.
            inFormat = (ch == '#'); // Chars are ignored by default
            if (!inFormat) {
              result.Append(ch);
            }
          }
        }

        // A run that reaches the end of the format has not been emitted by the loop, so it is
        // flushed here.
        if (count != 0) {
          string value = FormatToken(culture, time, c, count);
          if (value != null) {
            result.Append(value);
          }
        }

        return result.ToString();
      }
    }

    #endregion

    /// <summary>
    /// Pixels added both above and below each row's text, giving 4 extra pixels per row.
    /// </summary>
    private static readonly int _RowMargin = 2;

    private TimeScaleRowCollection _rows;
    /// <summary>
    /// With any policy other than Manual, rows are not serialized, see ShouldSerializeRows.
    /// </summary>
    private TimeScaleRowPolicy _rowPolicy = TimeScaleRowPolicy.TwoRows;
    private bool _ownerDraw;
    private bool _canZoom = true;
    private bool _canPan = true;
    /// <summary>
    /// Created on first read of FormatInfo, so setting it to null brings back a fresh default
    /// provider on the next read.
    /// </summary>
    private IFormatProvider _formatInfo;
    private FlatStyle _flatStyle = FlatStyle.Standard;
    private bool _instantTimeScrolling = true;
    /// <summary>
    /// Holds the first visible time shown during a deferred pan; the time line receives it only at
    /// EndPanning.
    /// </summary>
    private DateTime _firstVisibleTime;
    private bool _autoSize = true;
    private bool _paintTicks = true;
    private Color _tickColor = Color.Empty;
    private DateTimeInterval _zoomInInterval;
    /// <summary>
    /// The time line's Adjusting flag before panning started, restored when panning stops.
    /// </summary>
    private bool _oldAdjusting;
    /// <summary>
    /// X positions of the mouse press and of the latest move during a band zoom.
    /// </summary>
    private int _posDown;
    private int _posCur;
    /// <summary>
    /// First visible time at the mouse press; every pan step offsets from it rather than from the
    /// previous step.
    /// </summary>
    private DateTime _timeDown;
    private bool _panning;
    private bool _zooming;
    private Cursor _oldCursor;
    private DrawTimeScaleRowEventArgs _ownerDrawArgs = 
      new DrawTimeScaleRowEventArgs();
    /// <summary>
    /// Created on the first band-zoom paint and disposed when the zoom ends.
    /// </summary>
    private Brush _zoomInBrush;
    /// <summary>
    /// Tri-state: -1 means not set and follows DrawUtil's default, 0 and 1 are explicit false and
    /// true.
    /// </summary>
    private int _useCompatibleTextRendering = -1;
    /// <summary>
    /// Cached result of PreferredHeight; AdjustHeight clears _validPreferredHeight so the next read
    /// recomputes it.
    /// </summary>
    private int _preferredHeight;
    private bool _validPreferredHeight;

    #region Constructor/Destructor
    public TimeScale()
      : this(true) {}

    internal TimeScale(bool checkLicense)
      : base(null, checkLicense) {
      // The control never takes focus, and its height follows AutoSize through the FixedHeight
      // style.
      SetStyle(ControlStyles.Selectable, false);
      SetStyle(ControlStyles.FixedHeight, true);
      _rows = new TimeScaleRowCollection(this);
      // Seeds the deferred-pan value from the time line so it is not MinValue before the first
      // pan.
      _firstVisibleTime = TimeLine.FirstVisibleTime;
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        // Each row is disposed along with the control.
        foreach (TimeScaleRow row in Rows) {
          row.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion



    #region Component Interface

    public override void BeginInit() {
      base.BeginInit();
      if (_rows != null) {
        // Clears existing rows so rows loaded during initialization replace them instead of adding
        // to them.
        Rows.Clear();
      }
    }

    public override void EndInit() {
      base.EndInit();
      // Without a handle, row adjustment waits for OnCreateControl.
      if (IsHandleCreated) {
        OnAdjustRows(EventArgs.Empty);
      }
    }
    #endregion

    #region OwnerDraw
    [Category("Behavior"), DefaultValue(false), Localizable(true),
    Description("Indicates if the user will handle the painting of rows.")]
    public bool OwnerDraw {
      get { 
        return _ownerDraw;
      }
      set {
        if (_ownerDraw != value) {
          _ownerDraw = value;
          // Only an actual change triggers a repaint.
          InternalInvalidate();
        }
      }
    }

    protected virtual void OnDrawRow(DrawTimeScaleRowEventArgs e) { 
      DrawTimeScaleRowEventHandler handler = DrawRow;
      if (handler != null) {
        handler(this, e);
      }
    }
    #endregion

    #region FormatInfo
    [Browsable(false), 
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IFormatProvider FormatInfo {
      get {
        if (_formatInfo == null)  {
          _formatInfo = new TimeScaleDateTimeFormatInfo(this);
        }
        return _formatInfo;
      }
      set { 
        // The old built-in provider is detached from this control, and the row text caches are
        // cleared so labels are re-formatted with the new provider.
        if (_formatInfo == null || !_formatInfo.Equals(value)) {
          if (_formatInfo is TimeScaleDateTimeFormatInfo) {
            ((TimeScaleDateTimeFormatInfo)_formatInfo).SetTimeScale(null);
          }
          _formatInfo = value;
          if (_rows != null) {
            _rows.InvalidateDateTextCaches();
          }
          InternalInvalidate();
        }
      }
    }
    #endregion

    #region FirstVisibleTime
    public override DateTime FirstVisibleTime {
      get { 
        // During a deferred pan (InstantTimeScrolling false), reads and writes go to the local
        // value and only this control repaints; otherwise they go straight to the time line
        // through the base property.
        if (_panning && !InstantTimeScrolling) {
          return _firstVisibleTime;
        } else {
          return base.FirstVisibleTime;
        }
      }

      set {
        if (_panning && !InstantTimeScrolling) {
          _firstVisibleTime = value;
          Refresh();
        } else {
          base.FirstVisibleTime = value;
        }
      }
    }
    #endregion

    #region InstantTimeScrolling
    [Category("Behavior"), DefaultValue(true),
    Description("Indicates whether scrolling is instantaneous or delayed until " +
      "the user stops the interaction."), Localizable(true)]
    public virtual bool InstantTimeScrolling {
      get { 
        return _instantTimeScrolling;
      }
      set {
        _instantTimeScrolling = value;
      }
    }
    #endregion

    #region Rows
    [Category("Appearance"), 
    Description("The collection of rows of the time scale."),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
    Editor("ILOG.Views.Gantt.Windows.Forms.TimeScaleRowCollectionEditor", 
           typeof(System.Drawing.Design.UITypeEditor)),
    ReadOnly(true), MergableProperty(false)]
    public TimeScaleRowCollection Rows {
      [System.Diagnostics.CodeAnalysis.SuppressMessage(
         "Microsoft.Usage",
         "CA2214:DoNotCallOverridableMethodsInConstructors")]
      get { 
        return _rows;
      }
    }
    internal bool ShouldSerializeRows() {
      // Only manually defined rows are persisted; other policies rebuild rows through
      // OnAdjustRows.
      return _rowPolicy == TimeScaleRowPolicy.Manual;
    }
    #endregion

    #region TickColor
    [Category("Colors"), Description("The color of the ticks."),
     AmbientValue(typeof(Color), "")]
    public Color TickColor {
      get {
        // An empty color means no explicit value, so ticks follow ForeColor.
        if (!_tickColor.IsEmpty) {
          return _tickColor;
        } else {
          return ForeColor;
        }
      }
      set {
        if (_tickColor != value) {
          _tickColor = value;
          InternalInvalidate();
        }
      }
    }
    /// <summary>
    /// TickColor is serialized only when explicitly set.
    /// </summary>
    private bool ShouldSerializeTickColor() {
      return !_tickColor.IsEmpty;
    }
    #endregion

    #region FlatStyle
    [Category("Appearance"), DefaultValue(FlatStyle.Standard), Localizable(true),
    Description("The drawing mode for separators.")]
    public FlatStyle FlatStyle {
      get { 
        return _flatStyle;
      }
      set {
        if (_flatStyle != value) {
          _flatStyle = value;
          AdjustHeight();
          InternalInvalidate();
        }
      }
    }

    /// <summary>
    /// Flat and Popup draw single-line separators with no 3D border; every other style uses 3D
    /// drawing.
    /// </summary>
    private bool FlatMode {
      get {
        return _flatStyle == FlatStyle.Flat || _flatStyle == FlatStyle.Popup;
      }
    }
    #endregion

    #region CanZoom/CanPan
    [Category("Behavior"), DefaultValue(true), Localizable(true),
    Description("Indicates whether the user can modify the zoom level with the mouse pointer.")]
    public bool CanZoom {
      get { 
        return _canZoom;
      }
      set {
        _canZoom = value;
      }
    }

    [Category("Behavior"), DefaultValue(true), Localizable(true),
    Description("Indicates whether the user can pan the time scale with the mouse pointer.")]
    public bool CanPan {
      get { 
        return _canPan;
      }
      set {
        _canPan = value;
      }
    }
    #endregion

    #region RowPolicy
    [Category("Appearance"), DefaultValue(TimeScaleRowPolicy.TwoRows),
    Description("The policy used to handle the time scale rows."),
    RefreshProperties(RefreshProperties.All)]
    public TimeScaleRowPolicy RowPolicy {
      get { 
        return _rowPolicy;
      }
      set {
        if (_rowPolicy != value) {
          _rowPolicy = value;
          if (!IsInitializing && _rows != null) {
            // Rows are copied out before Clear so that those created with a site can still be
            // disposed after removal; rows without a site are removed but left alive.
            TimeScaleRow[] rows = new TimeScaleRow[Rows.Count];
            Rows.CopyTo(rows, 0);
            Rows.Clear();
            foreach (TimeScaleRow row in rows) {
              if (row.Site != null) {
                row.Dispose();
              }
            }
          }
          // Always runs, even while initializing, but OnAdjustRows itself does nothing until
          // initialization ends.
          OnRowPolicyChanged();
        }
      }
    }
    protected virtual void OnRowPolicyChanged() {
      OnAdjustRows(EventArgs.Empty);
    }
    protected virtual void OnAdjustRows(EventArgs e) {
      // Skipped during initialization and while the row collection is still null during
      // construction.
      if (!IsInitializing && _rows != null) {
        TimeScaleManager.AdjustRows(this);
        if (AdjustRows != null) {
          AdjustRows(this, e);
        }
        AdjustHeight();
      }
    }
    #endregion

    #region AutoSize
    [
    Category("Behavior"), DefaultValue(true), Browsable(true),
    Description("Indicates whether the control automatically adjusts its height to the font height.")
    ]
    public override bool AutoSize {
      get {
        return _autoSize;
      }
      set {
        if (value != _autoSize) {
          _autoSize = value;
          AdjustHeight();
          // FixedHeight is kept on only while auto-sizing.
          SetStyle(ControlStyles.FixedHeight, value);
          OnAutoSizeChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Marks the cached preferred height stale, then with AutoSize applies it; setting Height goes
    /// through SetBoundsCore, which enforces the same value.
    /// </summary>
    private void AdjustHeight() {
      if (IsInitializing) {
        return;
      }
      _validPreferredHeight = false;
      if (_autoSize && Height != PreferredHeight) {
        Height = PreferredHeight;
      }
    }
    /// <summary>
    /// Matches PaintSeparator: one line in flat mode, a dark and a light line otherwise, nothing
    /// when ticks are off.
    /// </summary>
    private int SeparatorSize {
      get {
        if (_paintTicks) {
          return FlatMode? 1: 2;
        } else {
          return 0;
        }
      }
    }
    /// <summary>
    /// Height taken by everything except the row fonts: margins, border, two row margins per row
    /// and separators between rows. Example: no margins, no border, 2 rows, 3D ticks: (2*2 + 2)*2 -
    /// 2 = 10; the final subtraction removes the separator that would follow the last row.
    /// </summary>
    private int GetFixedHeightOffset(int rowCount) {
      int offset = TimeMargins.Top + TimeMargins.Bottom;
      int borderSize = SystemInformation.BorderSize.Height;
      switch (BorderStyle) {
      case BorderStyle.FixedSingle:
        offset += borderSize * 2;
        break;
      case BorderStyle.Fixed3D:
        offset += borderSize * 4;
        break;
      }
      if (rowCount != 0) {
        int separatorSize = SeparatorSize;
        offset += (_RowMargin*2 + separatorSize)*rowCount - separatorSize;
      }
      return offset;
    }
    private int FixedHeightOffset {
      get {
        return GetFixedHeightOffset(Rows.Count);
      }
    }
    internal int PreferredHeight {
      get {
        if (!_validPreferredHeight) {
          int height = FixedHeightOffset;
          foreach (TimeScaleRow row in _rows) {
            Font font = row.TextFont;
            // A row using the control's font contributes FontHeight, any other font its GetHeight
            // value truncated. Two 13-pixel rows on top of an offset of 10 give a preferred height
            // of 36.
            int fontHeight = font == Font? this.FontHeight: 
              (int)font.GetHeight(); 
            height += fontHeight;
          }
          _preferredHeight = height;
          _validPreferredHeight = true;
        }
        return _preferredHeight;
      }
    }
    #endregion

    protected override void OnReferenceDateChanged(EventArgs e) {
      if (_rows != null) {
        // Formatted date texts depend on the reference date through FormatInfo, so cached row
        // texts are stale.
        _rows.InvalidateDateTextCaches();
      }
      base.OnReferenceDateChanged(e);
    }

    protected override void OnTimeRectangleChanged(EventArgs e) {
      base.OnTimeRectangleChanged(e);
      // TimeMargins feed into the fixed height offset, so the fitted height must be recomputed.
      AdjustHeight(); // Use TimeMargins
    }

    #region PaintTicks
    [Category("Appearance"), DefaultValue(true), Localizable(true),
    Description("Indicates whether the separators should be drawn.")]
    public bool PaintTicks {
      get {
        return _paintTicks;
      }
      set {
        if (_paintTicks != value) {
          _paintTicks = value;
          AdjustHeight();
          InternalInvalidate();
        }
      }
    }
    #endregion

    #region UseCompatibleTextRendering
    /// <summary>
    /// Use the text rendering engine used by GDI+.
    /// </summary>
    /// <remarks>
    /// <para>
    /// True if compatibility with GDI+ text rendering is used.
    /// </para>
    /// </remarks>
    [DefaultValue(false), Category("Behavior"),
    Description("Specifies if the text rendering should be compatible with old version of Gantt for .NET")]
    public bool UseCompatibleTextRendering {
      get {
        // Printing always forces GDI+ text whatever the stored value.
        if (IsPrinting()) {
          // Force the use of GDI+ when printing, because GraphicsContainer does
          // not support DrawText, MeasureText methods.
          return true;
        } else if (_useCompatibleTextRendering == -1) {
          // By default, use value from the ILOG.Views.Internal.Drawing.DrawUtil class.
          return DrawUtil.UseCompatibleTextRenderingDefault; 
        } else {
          return _useCompatibleTextRendering == 1;
        }
      }
      set {
        // Compares against the effective value, so setting the current default still stores it
        // explicitly; the unset state cannot be restored.
        if (UseCompatibleTextRendering != value) {
          _useCompatibleTextRendering = value? 1 : 0;
          Invalidate();
        }
      }
    }
    #endregion


    /// <summary>
    /// Returns the row whose band contains y, or null when y is outside the time rectangle, in a
    /// separator gap or below the last row. Must keep the same layout as PaintRows.
    /// </summary>
    public TimeScaleRow PositionToRow(int y) {
      Rectangle r = TimeRectangle;
      if (y < r.Y || y > r.Bottom) {
        return null;
      }

      // Scales font heights so the rows fill the actual height. Example: Height 46, offset 10,
      // preferred 36 gives a ratio of 36/26 = 1.385, so a 13-pixel row becomes 13*1.385 + 4 = 22
      // pixels; margins are not scaled.
      float heightRatio = (float)(Height - FixedHeightOffset)/
        (PreferredHeight - FixedHeightOffset);
      int separatorSize = SeparatorSize;

      RectangleF rowBounds = new RectangleF(r.X, r.Y, r.Width, 0);

      int rowCount = Rows.Count;
      TimeScaleRow last = rowCount == 0 ? null : _rows[rowCount - 1];
      Font font = Font;

      int j = 0;
      // Stops as soon as the next row starts below y, so a y inside a separator gap exits the loop
      // and returns null.
      for (; rowBounds.Y <= y && j < rowCount;) {
        TimeScaleRow row = Rows[j++];
        Font rowFont = row.TextFont;
        int rowFontHeight = rowFont == font? FontHeight: 
          (int)rowFont.GetHeight();

        rowBounds.Height = rowFontHeight*heightRatio + _RowMargin*2;
        if (y >= rowBounds.Y && y <= rowBounds.Bottom) {
          return row;
        }
        rowBounds.Y = rowBounds.Y + rowBounds.Height;
        if (_paintTicks && row != last) {
          rowBounds.Y += separatorSize;
        }
      }

      return null;
    }
    protected override void OnCreateControl() {
      base.OnCreateControl();
      // When initializing, EndInit performs the adjustment instead.
      if (!IsInitializing) {
        OnAdjustRows(EventArgs.Empty);
      }
    }

    protected override Size DefaultSize {
      get { 
        return new Size(400, 30);
      }
    }

    protected override void OnFontChanged(EventArgs e) {
      base.OnFontChanged(e);
      OnAdjustRows(EventArgs.Empty);
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, 
                                          BoundsSpecified specified) {
      // While auto-sizing, any attempt to change the height is replaced by the preferred height;
      // width and position pass through unchanged.
      if (!IsInitializing && _autoSize && height != Height) {
        height = PreferredHeight;
      }
      base.SetBoundsCore(x, y, width, height, specified);
    }
    /// <summary>
    /// Prints the control.
    /// </summary>
    /// <param name="pe">The event to print into.</param>
    /// <param name="context">The printing context</param>
    /// <param name="bounds">Printing bounds for the control.</param>
    public virtual void Print(System.Drawing.Printing.PrintPageEventArgs pe, 
                              ILOG.Views.Gantt.Windows.Forms.Printing.TimePrintContext context, 
                              RectangleF bounds) {
      Graphics g = pe.Graphics;
      Rectangle r = Rectangle.Round(bounds);
      try {
        // The printing context is in place only while painting and is cleared in finally, so later
        // screen paints are unaffected even if painting throws. No zoom band is printed.
        PrintingContext = new PrintContext(context, r, _rows.Count);
        if (Rows.Count == 0) {
          PaintEmptyTimeScale(g);
        } else {
          PaintRows(g);
        }
        PaintBorders(g);
      } finally {
        PrintingContext = null;
      }
    }
    protected override void OnPaintBackground(
        PaintEventArgs pe) {
      base.OnPaintBackground(pe);
      // With the System style and visual styles enabled, the time rectangle gets a header-item
      // background.
      if (FlatStyle == FlatStyle.System) {
        if (System.Windows.Forms.Application.RenderWithVisualStyles &&
            System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsElementDefined(
              System.Windows.Forms.VisualStyles.VisualStyleElement.Header.Item.Normal)) {
          System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer =
            new System.Windows.Forms.VisualStyles.VisualStyleRenderer(
              System.Windows.Forms.VisualStyles.VisualStyleElement.Header.Item.Normal);
          renderer.DrawBackground(pe.Graphics, TimeRectangle);
        } 
      }
    }

    private void PaintBorders(Graphics g) {
      if (!FlatMode) {
        // A printed page gets a plain contrast rectangle, the screen a raised inner 3D border;
        // flat styles get neither.
        if (IsPrinting()) {
          using (Pen border3DPen = new Pen(ControlPaint.ContrastControlDark)) {
            g.DrawRectangle(border3DPen, TimeRectangle);
          }
        } else {
          Rectangle rect = TimeRectangle;
          ControlPaint.DrawBorder3D(g, rect, Border3DStyle.RaisedInner);
        }
      }
    }

    protected override void OnPaint(PaintEventArgs e) {
      if (Rows.Count == 0) {
        PaintEmptyTimeScale(e.Graphics);
      } else {
        PaintRows(e.Graphics);
        // The band is drawn over the rows but under the border, only during a Ctrl-drag zoom with
        // a non-empty interval.
        if (_zooming && _zoomInInterval.Duration > TimeSpan.Zero) {
          PaintZoomInInterval(e.Graphics);
        }
        PaintBorders(e.Graphics);
      }
      base.OnPaint(e);
    }

    /// <summary>
    /// Builds a translucent brush that contrasts with BackColor: luminance above 0.5 is cut to a
    /// third (0.9 gives 0.297), lower values are tripled and capped at 1 (0.2 gives 0.6); zero
    /// becomes 1 first, so black gives 0.33. Alpha is 50 of 255.
    /// </summary>
    private Brush CreateZoomInBrush() {
      ILOG.Views.Internal.Drawing.GenericColor gc = 
        ILOG.Views.Internal.Drawing.GenericColor.FromColor(BackColor);
      float luminance = 
        gc.GetColorComponent(ILOG.Views.Internal.Drawing.ColorComponentType.Luminance);
      if (luminance == 0f) {
        luminance = 1f;
      }
      gc = gc.SetColorComponent(
        ILOG.Views.Internal.Drawing.ColorComponentType.Luminance,
        (float)((luminance > 0.5)? luminance*0.33: Math.Min(luminance*3, 1)));
      Color c = Color.FromArgb(50, gc.ToColor());
      return new SolidBrush(c);
    }

    protected virtual void PaintZoomInInterval(Graphics g) {
      RectangleF bounds = GetIntervalBounds(_zoomInInterval);
      if (!bounds.IsEmpty) {
        if (_zoomInBrush == null) {
          _zoomInBrush = CreateZoomInBrush();
        }
        g.FillRectangle(_zoomInBrush, bounds);
      }
    }

    /// <summary>
    /// Flat mode draws one full-width line with the tick pen. The 3D path shifts one pixel right
    /// and shortens the line by 3 pixels (never below zero), drawing either a themed separator 3
    /// pixels tall centered on pos.Y or a dark line with a light line just below it.
    /// </summary>
    protected virtual void PaintSeparator(Graphics g, Pen pen, 
                                          PointF pos, float width) {
      if (FlatMode) {
        g.DrawLine(pen, pos.X, pos.Y, pos.X + width, pos.Y);
      } else {
        ++pos.X;
        width -= 3;
        if (width < 0) {
          width = 0;
        }

        if (!IsPrinting() && _flatStyle == FlatStyle.System &&
            (System.Windows.Forms.Application.RenderWithVisualStyles &&
             System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsElementDefined(
               System.Windows.Forms.VisualStyles.VisualStyleElement.ToolBar.SeparatorVertical.Normal))) {
          System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer =
            new System.Windows.Forms.VisualStyles.VisualStyleRenderer(
              System.Windows.Forms.VisualStyles.VisualStyleElement.ToolBar.SeparatorVertical.Normal);
          renderer.DrawBackground(g, 
                                  new Rectangle((int)pos.X, (int)pos.Y-1, 
                                                (int)width, 3));
        } else {
          using (Pen darkPen = new Pen(ControlPaint.ContrastControlDark)) {
            g.DrawLine(darkPen,
                       pos.X, pos.Y,
                       pos.X + width, pos.Y);
          }
          {
            Pen lightPen = SystemPens.ControlLightLight;
            g.DrawLine(lightPen, 
                       pos.X, pos.Y + 1, 
                       pos.X + width, pos.Y + 1);
          }
        }
      }
    }

    private void PaintEmptyTimeScale(Graphics g) {
      // The placeholder text appears only in the designer; at run time an empty scale paints
      // nothing.
      if (DesignMode) {
        TextFormatFlags flags = TextFormatFlags.HorizontalCenter | 
          TextFormatFlags.VerticalCenter;
        TextRenderer.DrawText(g, "TimeScale does not contain any visible row !", 
                              Font, TimeRectangle, ForeColor, flags);
      }
    }

    /// <summary>
    /// Requires at least one row, since the last row is read at index n-1. Clips to the time
    /// rectangle and restores the clip in finally.
    /// </summary>
    protected virtual void PaintRows(Graphics g) {
      Rectangle rectangle = TimeRectangle;
      int n = Rows.Count;
      Region savedClip = g.Clip;

      g.IntersectClip(rectangle);

      // Assertion: The number of rows is greater than 0
      float heightRatio = (float)(Height - FixedHeightOffset)/
        (PreferredHeight - FixedHeightOffset);
      int separatorSize = SeparatorSize;
      
      RectangleF rowBounds = new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, 0);
      Font font = Font;
      TimeScaleRow last = _rows[n-1];
      Pen separatorPen = new Pen(TickColor);
      try {
        foreach (TimeScaleRow row in _rows) {
          Font rowFont = row.TextFont;
          int fontHeight = (rowFont == font? this.FontHeight: 
            (int)rowFont.GetHeight());
          // Same layout as PositionToRow: scaled font height plus fixed margins, with a separator
          // after every row except the last.
          rowBounds.Height = fontHeight*heightRatio + _RowMargin*2;
          if (OwnerDraw) {
            // The shared args are initialized for this row and cleaned after the handler returns.
            _ownerDrawArgs.Initialize(g, row, rowBounds);
            OnDrawRow(_ownerDrawArgs);
            _ownerDrawArgs.Clean();
          } else {
            row.Paint(g, rowBounds);
          }
          rowBounds.Y = rowBounds.Y + rowBounds.Height;

          if (_paintTicks && row != last) {
            // The separator sits at the top of the gap, and the next row starts separatorSize
            // pixels lower.
            PaintSeparator(g, separatorPen, new PointF(rowBounds.X, rowBounds.Y), rowBounds.Width);
            rowBounds.Y += separatorSize;
          }
        }
      } finally {
        separatorPen.Dispose();
        g.Clip = savedClip;
      }
    }

    internal void TimeScaleRowChanged(TimeScaleRow row) {
      AdjustHeight();
      InternalInvalidate();
      OnRowsChanged();
    }

    internal void TimeScaleRowCollectionChanged() {
      AdjustHeight();
      InternalInvalidate();
      OnRowsChanged();
    }

    protected virtual void OnRowsChanged() {
      if (RowsChanged != null) {
        RowsChanged(this, EventArgs.Empty);
      }
    }

    protected override void OnTimeLineChanged(TimeLineChangeEventArgs e) {
      // Plain scrolling changes only the first visible time and does not trigger row adjustment,
      // so panning does not rebuild rows on every move.
      if (e.EventType != TimeLineEventType.FirstVisibleTimeChanged) {
        OnAdjustRows(EventArgs.Empty);
      }
      base.OnTimeLineChanged(e);
    }

    protected override void OnTimeLineChanged() {
      OnAdjustRows(EventArgs.Empty);
      base.OnTimeLineChanged();
    }

    /// <summary>
    /// The local value must be seeded before _panning is set, because from then on FirstVisibleTime
    /// reads it instead of the time line.
    /// </summary>
    private void StartPanning() {
      if (!InstantTimeScrolling) {
        _firstVisibleTime = TimeLine.FirstVisibleTime;
      }
      _panning = true;
    }

    private void EndPanning() {
      // The flag is cleared first so the time line receives the value directly; in deferred mode
      // the pan is applied here in one step.
      _panning = false;
      if (!InstantTimeScrolling) {
        TimeLine.FirstVisibleTime = _firstVisibleTime;
      }
    }

    /// <summary>
    /// Centers the view on the clicked time: first visible = clicked time minus half the visible
    /// duration, so clicking hour 20 with 10 visible hours gives hour 15; a result at or below zero
    /// ticks becomes MinValue.
    /// </summary>
    internal void OnImageClick(Point pt) {
      if (TimeRectangle.Contains(pt)) {
        DateTime center = GetTime(pt.X);
        long middle = center.Ticks - VisibleDuration.Ticks/2;
        if (middle > 0) {
          FirstVisibleTime = new DateTime(middle);
        } else {
          FirstVisibleTime = DateTime.MinValue;
        }
      }
    }

    private bool InInteraction {
      get { 
        return _panning || _zooming;
      }
    
    }

    protected override void WndProc(ref Message m) {
      // WM_CANCELMODE ends any pan or zoom without applying the zoom and sets _cancelInteraction
      // so an OnMouseDown in progress stops; WM_CONTEXTMENU is swallowed while an interaction is
      // active.
      const int WM_CANCELMODE = 0x001F;
      const int WM_CONTEXTMENU = 0x007B;
      if (m.Msg == WM_CANCELMODE) {
        if (InInteraction) {
          StopInteraction(false);
          InternalInvalidate();
        }
        _cancelInteraction = true;
      } else if (m.Msg == WM_CONTEXTMENU && InInteraction) {
        return;
      }
      base.WndProc(ref m);
    }

    private bool _cancelInteraction;

    protected override void OnMouseDown(MouseEventArgs e) {
      // Cleared before base.OnMouseDown runs MouseDown handlers; a cancel received while they run
      // stops the interaction from starting.
      _cancelInteraction = false;
      base.OnMouseDown(e);
      if (_cancelInteraction) {
        return;
      }

      Rectangle rectangle = TimeRectangle;

      if (e.Button == MouseButtons.Left && rectangle.Contains(e.X, e.Y)) {
        _posDown = e.X;
        _posCur = _posDown;
        _timeDown = FirstVisibleTime;

        // Without modifiers, a double-click with CanZoom zooms to the clicked row's sample
        // interval; any other press, including the first click of a double-click, starts a pan
        // when CanPan is true.
        if (ModifierKeys == 0) {
          // Provides a snapping zoom facility, takes effect only when double
          // clicking
          if (CanZoom && e.Clicks == 2) {
            TimeScaleRow row = PositionToRow(e.Y);
            if (row != null) {
              // _zooming is true only while the snap zoom is applied; no band is left behind.
              _zooming = true;
              DateTime pos = GetTime(e.X);
              ITimeSampler sampler = row.GetTimeSampler();
              // The interval runs from the sample time returned for the click position to the next
              // sample after it; it is applied only when it has positive length.
              DateTime lo = sampler.GetPreviousTime(pos);
              DateTime hi = sampler.GetNextTime(lo);
              if (sampler is IDisposable) {
                sampler.Dispose();
              }
              if (hi > lo) {
                SetTimeInterval(lo, hi, true);
              }
              _zooming = false;
            }
          } else if (CanPan) {
            StartPanning();
            _oldCursor = Cursor;
            // Adjusting stays true for the whole drag and is restored in StopInteraction.
            _oldAdjusting = TimeLine.Adjusting;
            TimeLine.Adjusting = true;
            Cursor = System.Windows.Forms.Cursors.Hand;
          }
        } else if ((ModifierKeys & Keys.Control) != 0) {
          if (CanZoom) {
            _zooming = true;
            _oldCursor = Cursor;
            Cursor = System.Windows.Forms.Cursors.Hand;
            DateTime pos = GetTime(_posDown);
            _zoomInInterval = new DateTimeInterval(pos, pos);
          }
        } else if ((ModifierKeys & Keys.Shift) != 0) {
          if (CanZoom && e.Clicks == 2) {
            _zooming = true;
            ZoomOut();
            _zooming = false;
          }
        }
      }
    }

    protected override void OnMouseMove(MouseEventArgs e) {
      base.OnMouseMove(e);
      if (_panning) {
        // Offset in pixels from the press point, negated for right-to-left layout; the new first
        // visible time is computed from the time at the press, not from the previous move.
        double delta = _posDown - e.X;
        if (RightToLeft == RightToLeft.Yes) {
          delta = -delta;
        }
        FirstVisibleTime = GetTime(_timeDown, delta);
      } else if (_zooming) {
        _posCur = e.X;
        // The band runs from the press time to the current time, clamped to the visible range at
        // both ends.
        DateTime begin = GetTime(_posDown);
        if (begin < FirstVisibleTime) {
          begin = FirstVisibleTime;
        }
        DateTime end = GetTime(_posCur);
        DateTime lastVisibleTime = LastVisibleTime;
        if (end > lastVisibleTime) {
          end = lastVisibleTime;
        }
        _zoomInInterval = new DateTimeInterval(begin, end);
        InternalInvalidate();
        // Repaints right away so the band follows the pointer.
        if (CanInvalidate) {
          Update();
        }
      }
    }

    private void StopInteraction() {
      StopInteraction(true);
    }

    /// <summary>
    /// Restores the cursor, then either ends the pan and restores Adjusting, or ends the zoom; the
    /// band is applied only when validate is true and it has positive duration.
    /// </summary>
    private void StopInteraction(bool validate) {
      if (_panning || _zooming) {
        Cursor = _oldCursor;
        _oldCursor = null;
      }
      if (_panning) {
        EndPanning();
        TimeLine.Adjusting = _oldAdjusting;
      } else if (_zooming) {
        _zooming = false;
        if (_zoomInBrush != null) {
          _zoomInBrush.Dispose();
          _zoomInBrush = null;
        }
        if (validate) {
          DateTimeInterval oldInterval = VisibleTimeInterval;
          if (_zoomInInterval.Duration > TimeSpan.Zero) {
            SetTimeInterval(_zoomInInterval.Start, _zoomInInterval.End, true);
          }
          // If the visible interval did not change, the control is invalidated explicitly so the
          // band is erased now that _zooming is false.
          if (VisibleTimeInterval == oldInterval) {
            InternalInvalidate();
          }
        }
        _zoomInInterval = DateTimeInterval.Empty;
      }
    }
    protected override void OnMouseUp(MouseEventArgs e) {
      base.OnMouseUp(e);
      // Only the left button ends an interaction, applying any zoom band.
      if (e.Button == MouseButtons.Left) {
        StopInteraction();
      }
    }
  }
}
