namespace ILOG.Views.Gantt.Windows.Forms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using ILOG.Views.Gantt.Data;
    using ILOG.Views.Internal.Drawing;
    using ILOG.Views.Internal.Expressions;

    /// <summary>
    /// Describes how a sheet draws the bars of the activities (or reservations) that its
    /// <see cref="StyleFor"/> filter accepts: a bar from the time of the
    /// <see cref="FromProperty"/> to the time of the <see cref="ToProperty"/>, a symbol at
    /// each end, and texts above, below, inside and on the right of the bar.
    /// </summary>
    /// <remarks>
    /// A style lies on lines: its top text lines, the bar, its bottom text lines, below a
    /// margin of <c>2</c> pixels. The bar is <see cref="GanttSheet.ActivityBarHeight"/> high;
    /// each text line is as high as the font of the sheet.
    /// </remarks>
    public class ActivityBarStyle
    {
        /// <summary>
        /// Which properties of a bar an edition with the mouse changes.
        /// </summary>
        public enum EditAction
        {
            /// <summary>The bar cannot be edited.</summary>
            None,
            /// <summary>The from property changes: the start of the bar is moved.</summary>
            FromProperty,
            /// <summary>The to property changes: the end of the bar is moved.</summary>
            ToProperty,
            /// <summary>Both properties change: the whole bar is moved.</summary>
            FromAndToProperties
        }

        /// <summary>
        /// The part of a bar that a point lies on.
        /// </summary>
        public enum HitTestType
        {
            /// <summary>The point is not on the bar.</summary>
            None,
            /// <summary>The point is on the bar or on a symbol.</summary>
            Bar,
            /// <summary>The point is on the start edge of the bar.</summary>
            Start,
            /// <summary>The point is on the end edge of the bar.</summary>
            End
        }

        /// <summary>
        /// The style and the part of its bar that a point lies on.
        /// </summary>
        public struct HitTestInfo
        {
            internal ActivityBarStyle style;
            internal HitTestType type;

            /// <summary>
            /// Initializes a result with no style.
            /// </summary>
            public HitTestInfo(HitTestType type)
            {
                this.style = null;
                this.type = type;
            }

            internal HitTestInfo(ActivityBarStyle style, HitTestType type)
            {
                this.style = style;
                this.type = type;
            }

            /// <summary>
            /// Gets the style whose bar the point lies on, or null.
            /// </summary>
            public ActivityBarStyle Style
            {
                get { return style; }
            }

            /// <summary>
            /// Gets the part of the bar the point lies on.
            /// </summary>
            public HitTestType Type
            {
                get { return type; }
            }

            /// <summary>
            /// Clears the result.
            /// </summary>
            public void Reset()
            {
                style = null;
                type = HitTestType.None;
            }
        }

        /// <summary>
        /// What a style needs to paint the bar of one object in one row.
        /// </summary>
        internal sealed class ActivityBarStylePaintContext
        {
            internal GanttSheet sheet;
            internal int rowIndex;
            internal Font font;
            internal Brush fore;
            internal Brush back;
            internal int verticalPos;
            internal RectangleF barBounds;
            internal object topTextClip;
            internal object bottomTextClip;
            internal bool paintTopText = true;
            private object _object;

            internal ActivityBarStylePaintContext(GanttSheet sheet, int rowIndex, object obj, Font font,
                Brush fore, Brush back, int verticalPos)
            {
                this.sheet = sheet;
                this.rowIndex = rowIndex;
                _object = obj;
                this.font = font;
                this.fore = fore;
                this.back = back;
                this.verticalPos = verticalPos;
            }

            internal object Object
            {
                get { return _object; }
            }
        }

        internal const int VerticalMargin = 2;
        private const int EdgeSize = 3;

        private string _name;
        private string _styleFor;
        private Expression _styleForExpression;
        private GanttEvaluationContext _context;
        private string _fromProperty = "StartTime";
        private string _toProperty = "EndTime";
        private Cursor _toPropertyCursor;
        private bool _canEditFromProperty = true;
        private bool _allowConstraintLinkConnection = true;
        private bool _interactive = true;
        private bool _ownerDraw;
        private bool _showToolTip = true;
        private bool _showEditingToolTip = true;
        private Color _textColor = Color.Empty;
        private Color _selectionTextColor = Color.Empty;
        private ActivityBar _bar;
        private BarSymbol _startSymbol;
        private BarSymbol _endSymbol;
        private ActivityBarText _topText;
        private ActivityBarText _bottomText;
        private ActivityBarText _insideText;
        private ActivityBarText _rightText;

        /// <summary>
        /// Initializes a style that applies to every object, with a bar from the start
        /// time to the end time and no symbol nor text.
        /// </summary>
        public ActivityBarStyle()
        {
            _bar = new ActivityBar(this);
            _startSymbol = new BarSymbol();
            _startSymbol.Style = this;
            _endSymbol = new BarSymbol();
            _endSymbol.Style = this;
            _topText = new ActivityBarText(this);
            _bottomText = new ActivityBarText(this);
            _insideText = new ActivityBarText(this);
            _rightText = new ActivityBarText(this);
        }

        #region Properties

        /// <summary>
        /// Occurs when a property of the style, of its bar, symbols or texts changes.
        /// </summary>
        public event EventHandler StyleChanged;

        /// <summary>
        /// Occurs for an owner-drawn style when its bar is painted.
        /// </summary>
        public event DrawBarStyleEventHandler DrawBarStyle;

        /// <summary>
        /// Occurs for an owner-drawn style when a point is tested against its bar.
        /// </summary>
        public event HitTestBarStyleEventHandler HitTestBarStyle;

        /// <summary>
        /// Raises the <see cref="StyleChanged"/> event.
        /// </summary>
        protected internal virtual void OnStyleChanged(EventArgs e)
        {
            if (StyleChanged != null)
            {
                StyleChanged(this, e);
            }
        }

        /// <summary>
        /// Gets or sets the name of the style.
        /// </summary>
        [DefaultValue(null)]
        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    OnStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the filter of the style: a condition on the properties of the
        /// activity (for a reservation, of the reservation then of its activity), for
        /// example <c>"Milestone"</c> or <c>"IsSummary"</c>. A style without a filter
        /// applies to every object.
        /// </summary>
        [DefaultValue(null)]
        public string StyleFor
        {
            get { return _styleFor; }
            set
            {
                if (value != _styleFor)
                {
                    Expression expression = null;
                    if (value != null && value.Length != 0)
                    {
                        expression = new Expression(value);
                        expression.Parse();
                    }
                    _styleFor = value;
                    _styleForExpression = expression;
                    OnStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the property that gives the start of the bar (a date).
        /// </summary>
        [DefaultValue("StartTime")]
        public string FromProperty
        {
            get { return _fromProperty; }
            set
            {
                if (value != _fromProperty)
                {
                    _fromProperty = value;
                    OnStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the property that gives the end of the bar: a date, a duration
        /// from the start of the activity, or a part of the activity, 1 for all of it
        /// (such as <c>WorkComplete</c>).
        /// </summary>
        [DefaultValue("EndTime")]
        public string ToProperty
        {
            get { return _toProperty; }
            set
            {
                if (value != _toProperty)
                {
                    _toProperty = value;
                    OnStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the cursor shown over the end of the bar, or null for the cursor
        /// of the sheet.
        /// </summary>
        [DefaultValue(null)]
        public Cursor ToPropertyCursor
        {
            get { return _toPropertyCursor; }
            set { _toPropertyCursor = value; }
        }

        /// <summary>
        /// Gets or sets whether the mouse can change the from property: moving the bar
        /// or its start. When false, only the end of the bar can be dragged.
        /// </summary>
        [DefaultValue(true)]
        public bool CanEditFromProperty
        {
            get { return _canEditFromProperty; }
            set { _canEditFromProperty = value; }
        }

        /// <summary>
        /// Gets or sets whether the constraint links connect to the bar of this style.
        /// </summary>
        [DefaultValue(true)]
        public bool AllowConstraintLinkConnection
        {
            get { return _allowConstraintLinkConnection; }
            set
            {
                if (value != _allowConstraintLinkConnection)
                {
                    _allowConstraintLinkConnection = value;
                    OnStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the bar reacts to the mouse.
        /// </summary>
        [DefaultValue(true)]
        public bool Interactive
        {
            get { return _interactive; }
            set { _interactive = value; }
        }

        /// <summary>
        /// Gets or sets whether the bar is painted and hit tested by the handlers of the
        /// <see cref="DrawBarStyle"/> and <see cref="HitTestBarStyle"/> events.
        /// </summary>
        [DefaultValue(false)]
        public bool OwnerDraw
        {
            get { return _ownerDraw; }
            set
            {
                if (value != _ownerDraw)
                {
                    _ownerDraw = value;
                    OnStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether a tooltip is shown over the bar when the sheet takes its
        /// tooltips from the styles.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowToolTip
        {
            get { return _showToolTip; }
            set { _showToolTip = value; }
        }

        /// <summary>
        /// Gets or sets whether the new times are shown in a tooltip while the bar is edited.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowEditingToolTip
        {
            get { return _showEditingToolTip; }
            set { _showEditingToolTip = value; }
        }

        /// <summary>
        /// Gets or sets the color of the texts, or Color.Empty for the color of the sheet.
        /// </summary>
        [AmbientValue(typeof(Color), "")]
        public Color TextColor
        {
            get { return _textColor; }
            set
            {
                if (value != _textColor)
                {
                    _textColor = value;
                    OnStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the texts in selected rows, or Color.Empty for the
        /// selection color of the sheet.
        /// </summary>
        [AmbientValue(typeof(Color), "")]
        public Color SelectionTextColor
        {
            get { return _selectionTextColor; }
            set
            {
                if (value != _selectionTextColor)
                {
                    _selectionTextColor = value;
                    OnStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the bar.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ActivityBar Bar
        {
            get { return _bar; }
        }

        /// <summary>
        /// Gets the symbol drawn at the start of the bar.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BarSymbol StartSymbol
        {
            get { return _startSymbol; }
        }

        /// <summary>
        /// Gets the symbol drawn at the end of the bar.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BarSymbol EndSymbol
        {
            get { return _endSymbol; }
        }

        /// <summary>
        /// Gets the text drawn above the bar.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ActivityBarText TopText
        {
            get { return _topText; }
        }

        /// <summary>
        /// Gets the text drawn below the bar.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ActivityBarText BottomText
        {
            get { return _bottomText; }
        }

        /// <summary>
        /// Gets the text drawn inside the bar.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ActivityBarText InsideText
        {
            get { return _insideText; }
        }

        /// <summary>
        /// Gets the text drawn on the right of the bar.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ActivityBarText RightText
        {
            get { return _rightText; }
        }

        /// <summary>
        /// Gets the number of text lines above the bar.
        /// </summary>
        [Browsable(false)]
        public int TopLinesCount
        {
            get { return HasValue(_topText) ? 1 : 0; }
        }

        /// <summary>
        /// Gets the number of text lines below the bar.
        /// </summary>
        [Browsable(false)]
        public int BottomLinesCount
        {
            get { return HasValue(_bottomText) ? 1 : 0; }
        }

        private static bool HasValue(ActivityBarText text)
        {
            return text.Value != null && text.Value.Length != 0;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return _name != null ? _name : GetType().Name;
        }

        #endregion

        #region Values

        // Tells whether the style applies to an activity or a reservation.
        internal bool IsStyleFor(object obj)
        {
            if (_styleForExpression == null)
            {
                return true;
            }
            GanttEvaluationContext context = GetContext(obj);
            try
            {
                return _styleForExpression.EvalBoolean(context);
            }
            catch (FormatException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
            finally
            {
                context.Object = null;
            }
        }

        private GanttEvaluationContext GetContext(object obj)
        {
            if (obj is IReservation)
            {
                if (!(_context is ReservationEvaluationContext))
                {
                    _context = new ReservationEvaluationContext(null);
                }
            }
            else if (_context == null || _context is ReservationEvaluationContext)
            {
                _context = new ActivityEvaluationContext(null);
            }
            _context.Object = obj;
            return _context;
        }

        internal static IActivity GetActivity(object obj)
        {
            IReservation reservation = obj as IReservation;
            return reservation != null ? reservation.Activity : obj as IActivity;
        }

        // The object that holds the property: the object itself, or the activity of a reservation.
        private static object GetOwner(object obj, string name, out PropertyDescriptor property)
        {
            property = name == null ? null : TypeDescriptor.GetProperties(obj).Find(name, false);
            if (property == null && obj is IReservation)
            {
                obj = ((IReservation)obj).Activity;
                property = obj == null ? null : TypeDescriptor.GetProperties(obj).Find(name, false);
            }
            if (property == null)
            {
                throw new InvalidOperationException("No property " + name + " on " + obj);
            }
            return obj;
        }

        private static DateTime GetTimeValue(object obj, string name)
        {
            PropertyDescriptor property;
            object owner = GetOwner(obj, name, out property);
            object value = property.GetValue(owner);
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            DateTimeInterval interval = GetActivity(obj).TimeInterval;
            if (value is TimeSpan)
            {
                return interval.Start.Add((TimeSpan)value);
            }
            double percent = Convert.ToDouble(value);
            return interval.Start.AddTicks((long)(interval.Duration.Ticks * percent));
        }

        private static void SetTimeValue(object obj, string name, DateTime time)
        {
            PropertyDescriptor property;
            object owner = GetOwner(obj, name, out property);
            Type type = property.PropertyType;
            if (type == typeof(DateTime))
            {
                property.SetValue(owner, time);
                return;
            }
            DateTimeInterval interval = GetActivity(obj).TimeInterval;
            if (type == typeof(TimeSpan))
            {
                property.SetValue(owner, time - interval.Start);
                return;
            }
            long duration = interval.Duration.Ticks;
            double percent = duration == 0 ? (time > interval.Start ? 1 : 0)
                : (time - interval.Start).Ticks * 1.0 / duration;
            percent = Math.Max(0, Math.Min(1, percent));
            property.SetValue(owner, Convert.ChangeType(percent, type));
        }

        /// <summary>
        /// Gets the time interval of the bar of an activity or a reservation.
        /// </summary>
        public DateTimeInterval GetTimeInterval(object obj)
        {
            return new DateTimeInterval(GetTimeValue(obj, _fromProperty), GetTimeValue(obj, _toProperty));
        }

        /// <summary>
        /// Sets the from property of an object to the given time.
        /// </summary>
        public void SetFromPropertyValue(object obj, DateTime time)
        {
            SetTimeValue(obj, _fromProperty, time);
        }

        /// <summary>
        /// Sets the to property of an object to the given time.
        /// </summary>
        public void SetToPropertyValue(object obj, DateTime time)
        {
            SetTimeValue(obj, _toProperty, time);
        }

        /// <summary>
        /// Sets both properties of an object to the bounds of the interval.
        /// </summary>
        public void SetFromAndToPropertyValue(object obj, DateTimeInterval interval)
        {
            if (_fromProperty == "StartTime" && _toProperty == "EndTime" && GetActivity(obj) != null)
            {
                GetActivity(obj).TimeInterval = interval;
            }
            else
            {
                SetTimeValue(obj, _fromProperty, interval.Start);
                SetTimeValue(obj, _toProperty, interval.End);
            }
        }

        #endregion

        #region Geometry

        // The x coordinates of the start and of the end of the bar.
        private void GetEnds(object obj, GanttSheet sheet, out float start, out float end)
        {
            DateTimeInterval interval = GetTimeInterval(obj);
            start = (float)sheet.GetLocation(interval.Start);
            end = (float)sheet.GetLocation(interval.End);
        }

        /// <summary>
        /// Gets the rectangle of the bar at its full height (without the margins of the
        /// bar) for a style placed at the vertical position <paramref name="yPos"/>.
        /// </summary>
        internal RectangleF GetNormalBarBounds(Graphics g, object obj, GanttSheet sheet, int yPos, bool rightToLeft)
        {
            float start, end;
            GetEnds(obj, sheet, out start, out end);
            int top = yPos + VerticalMargin + TopLinesCount * sheet.GetFontHeight();
            return new RectangleF(Math.Min(start, end), top, Math.Abs(end - start), sheet.ActivityBarHeight);
        }

        private static RectangleF GetSymbolRect(float x, RectangleF normal)
        {
            return new RectangleF(x - normal.Height / 2, normal.Y, normal.Height, normal.Height);
        }

        private static RectangleF Union(RectangleF r1, RectangleF r2)
        {
            if (r1.Width == 0 || r1.Height == 0)
            {
                return r2;
            }
            if (r2.Width == 0 || r2.Height == 0)
            {
                return r1;
            }
            return RectangleF.Union(r1, r2);
        }

        /// <summary>
        /// Gets the bounds of the bar and of its symbols.
        /// </summary>
        internal RectangleF GetBarAndSymbolBounds(Graphics g, object obj, GanttSheet sheet, int yPos)
        {
            float start, end;
            GetEnds(obj, sheet, out start, out end);
            RectangleF normal = GetNormalBarBounds(g, obj, sheet, yPos, sheet.IsRightToLeft());
            RectangleF bounds = _bar.GetBounds(normal);
            if (_startSymbol.Shape != BarSymbolShape.None)
            {
                bounds = Union(bounds, _startSymbol.GetBounds(GetSymbolRect(start, normal)));
            }
            if (_endSymbol.Shape != BarSymbolShape.None)
            {
                bounds = Union(bounds, _endSymbol.GetBounds(GetSymbolRect(end, normal)));
            }
            return bounds;
        }

        /// <summary>
        /// Gets the bounds of the bar, of its symbols and of its texts.
        /// </summary>
        internal RectangleF GetBounds(Graphics g, object obj, GanttSheet sheet, Font font, int yPos)
        {
            return GetBounds(g, obj, sheet, font, yPos, true, null);
        }

        /// <summary>
        /// Gets the bounds of the bar and its symbols when <paramref name="withBar"/> is true,
        /// united with the bounds of the given text, or of all the texts when it is null.
        /// </summary>
        internal RectangleF GetBounds(Graphics g, object obj, GanttSheet sheet, Font font, int yPos,
            bool withBar, ActivityBarText text)
        {
            RectangleF bounds = withBar ? GetBarAndSymbolBounds(g, obj, sheet, yPos) : RectangleF.Empty;
            RectangleF normal = GetNormalBarBounds(g, obj, sheet, yPos, sheet.IsRightToLeft());
            foreach (ActivityBarText t in new ActivityBarText[] { _topText, _bottomText, _insideText, _rightText })
            {
                if (text == null || text == t)
                {
                    string s = t.GetText(obj);
                    if (s != null && s.Length != 0)
                    {
                        bounds = Union(bounds, GetTextBounds(g, sheet, font, t, s, normal));
                    }
                }
            }
            return bounds;
        }

        private RectangleF GetTextBounds(Graphics g, GanttSheet sheet, Font font, ActivityBarText text, string s,
            RectangleF normal)
        {
            SizeF size = MeasureText(g, sheet, s, font);
            bool rtl = sheet.IsRightToLeft();
            if (text == _insideText)
            {
                return normal;
            }
            if (text == _rightText)
            {
                float gap = normal.Height / 2 + VerticalMargin;
                float x = rtl ? normal.X - gap - size.Width : normal.Right + gap;
                return new RectangleF(x, normal.Y + (normal.Height - size.Height) / 2, size.Width, size.Height);
            }
            StringAlignment align = text.TextAlign;
            if (rtl && align != StringAlignment.Center)
            {
                align = align == StringAlignment.Near ? StringAlignment.Far : StringAlignment.Near;
            }
            float left = align == StringAlignment.Near ? normal.X
                : align == StringAlignment.Far ? normal.Right - size.Width
                : normal.X + (normal.Width - size.Width) / 2;
            float top = text == _topText ? normal.Y - sheet.GetFontHeight() : normal.Bottom;
            return new RectangleF(left, top, size.Width, sheet.GetFontHeight());
        }

        #endregion

        #region Painting

        internal static SizeF MeasureText(Graphics g, GanttSheet sheet, string text, Font font)
        {
            if (sheet.UseCompatibleTextRendering)
            {
                return g.MeasureString(text, font);
            }
            return TextRenderer.MeasureText(g, text, font, Size.Empty, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix);
        }

        private static void DrawText(Graphics g, GanttSheet sheet, string text, Font font, Brush brush, Color color,
            RectangleF rect, StringAlignment align, StringAlignment position)
        {
            bool rtl = sheet.IsRightToLeft();
            if (sheet.UseCompatibleTextRendering)
            {
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = align;
                    format.LineAlignment = position;
                    if (rtl)
                    {
                        format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                    }
                    if (color.IsEmpty)
                    {
                        g.DrawString(text, font, brush, rect, format);
                    }
                    else
                    {
                        using (Brush b = new SolidBrush(color))
                        {
                            g.DrawString(text, font, b, rect, format);
                        }
                    }
                }
            }
            else
            {
                if (color.IsEmpty)
                {
                    SolidBrush solid = brush as SolidBrush;
                    color = solid != null ? solid.Color : sheet.ForeColor;
                }
                TextRenderer.DrawText(g, text, font, Rectangle.Round(rect), color,
                    DrawUtil.ConvertTextAlignForGDI(align, rtl) | DrawUtil.ConvertTextPositionForGDI(position) |
                    TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix);
            }
        }

        /// <summary>
        /// Paints the bar, the symbols and the texts of an object with this style.
        /// </summary>
        internal void Paint(Graphics g, ActivityBarStylePaintContext context)
        {
            GanttSheet sheet = context.sheet;
            object obj = context.Object;
            RectangleF normal = context.barBounds;
            float start, end;
            GetEnds(obj, sheet, out start, out end);
            _bar.Paint(g, context.back, DrawUtil.CropRectangle(normal));
            _startSymbol.Paint(g, DrawUtil.CropRectangle(GetSymbolRect(start, normal)), context.back);
            _endSymbol.Paint(g, DrawUtil.CropRectangle(GetSymbolRect(end, normal)), context.back);

            IGanttRowController controller = sheet.RowController;
            bool selected = sheet.ShowSelectedRows && !sheet.IsPrinting() && controller != null &&
                context.rowIndex >= 0 && context.rowIndex < controller.RowCount && controller.IsSelected(context.rowIndex);
            foreach (ActivityBarText text in new ActivityBarText[] { _insideText, _topText, _bottomText, _rightText })
            {
                if (text == _topText && !context.paintTopText)
                {
                    continue;
                }
                string s = text.GetText(obj);
                if (s == null || s.Length == 0)
                {
                    continue;
                }
                RectangleF rect = GetTextBounds(g, sheet, context.font, text, s, normal);
                object clip = text == _topText ? context.topTextClip : text == _bottomText ? context.bottomTextClip : null;
                Region saved = g.Clip;
                try
                {
                    if (text == _insideText)
                    {
                        g.IntersectClip(rect);
                    }
                    if (clip is RectangleF)
                    {
                        g.ExcludeClip(Rectangle.Round((RectangleF)clip));
                    }
                    DrawText(g, sheet, s, context.font, context.fore,
                        selected ? text.SelectionTextColor : text.TextColor, rect,
                        text == _insideText ? text.TextAlign : StringAlignment.Near,
                        text == _insideText ? text.TextPosition : StringAlignment.Center);
                }
                finally
                {
                    g.Clip = saved;
                }
            }
        }

        /// <summary>
        /// Lets the handlers of <see cref="DrawBarStyle"/> paint the bar; without handler
        /// the bar is painted as by default.
        /// </summary>
        internal void OwnerDrawPaint(Graphics g, ActivityBarStylePaintContext context)
        {
            if (DrawBarStyle != null)
            {
                DrawBarStyle(this, new DrawBarStyleEventArgs(g, this, context));
            }
            else
            {
                Paint(g, context);
            }
        }

        #endregion

        #region Hit testing

        /// <summary>
        /// Tells on which part of the bar of an object a point lies. The end of the bar
        /// answers when the to property can be dragged; the start and the bar answer only
        /// when <see cref="CanEditFromProperty"/> is true, so that a style drawn above
        /// another one lets the mouse reach the one below.
        /// </summary>
        internal HitTestInfo HitTest(Graphics g, object obj, GanttSheet sheet, int row, int yPos, Point point)
        {
            RectangleF normal = GetNormalBarBounds(g, obj, sheet, yPos, sheet.IsRightToLeft());
            if (point.Y < normal.Top || point.Y > normal.Bottom)
            {
                return new HitTestInfo(HitTestType.None);
            }
            float start, end;
            GetEnds(obj, sheet, out start, out end);
            bool wide = Math.Abs(end - start) > 2 * EdgeSize;
            if ((wide || !_canEditFromProperty) && Math.Abs(point.X - end) <= EdgeSize)
            {
                return new HitTestInfo(this, HitTestType.End);
            }
            if (_canEditFromProperty)
            {
                if (wide && Math.Abs(point.X - start) <= EdgeSize)
                {
                    return new HitTestInfo(this, HitTestType.Start);
                }
                if (GetBarAndSymbolBounds(g, obj, sheet, yPos).Contains(point))
                {
                    return new HitTestInfo(this, HitTestType.Bar);
                }
            }
            return new HitTestInfo(HitTestType.None);
        }

        /// <summary>
        /// Lets the handlers of <see cref="HitTestBarStyle"/> tell on which part of the bar
        /// the point lies; they receive the answer of the default hit testing.
        /// </summary>
        internal HitTestInfo OwnerDrawHitTest(Graphics g, object obj, GanttSheet sheet, int row, int yPos, Point point)
        {
            HitTestInfo info = HitTest(g, obj, sheet, row, yPos, point);
            if (HitTestBarStyle != null)
            {
                HitTestBarStyleEventArgs e = new HitTestBarStyleEventArgs(this, sheet, obj, row,
                    GetNormalBarBounds(g, obj, sheet, yPos, sheet.IsRightToLeft()), point, info.Type);
                HitTestBarStyle(this, e);
                info = new HitTestInfo(e.Type == HitTestType.None ? null : this, e.Type);
            }
            return info;
        }

        #endregion
    }
}
