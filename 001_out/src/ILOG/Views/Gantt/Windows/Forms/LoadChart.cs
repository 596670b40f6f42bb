/*
 * Draws how heavily one resource is loaded over time, as filled bars against a percentage or unit
 * scale beside the chart. On each paint the resource's reservations in the visible time span
 * become a step function of (tick, summed units) points in the nested DoublePoints buffer. The
 * peak of those points sets a rounded scale step and labels. The control then draws the horizontal
 * grid, the time grids, the bars (hatched above the resource's MaxUnits), date indicators, a
 * frame, and the scale with a small resource legend. The resource is looked up lazily from
 * GanttModel and ResourceID, model events trigger repaints, and layout values are cached behind
 * bit flags that layout changes clear.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

using ILOG.Views;
using ILOG.Views.Gantt;
using ILOG.Views.Gantt.Data;
using ILOG.Views.Internal;
using ILOG.Views.Internal.Drawing;
using ILOG.Views.Windows.Forms;

namespace ILOG.Views.Gantt.Windows.Forms {
	/// <summary>
	/// Display the load of a resource along the time.
	/// </summary>
	[Description("Displays the load of a resource along the time.")]
	[Designer("ILOG.Views.Gantt.Windows.Forms.Design.LoadChartDesigner, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof (IDesigner))]
	[LicenseProvider(typeof(ILOG.Views.Internal.ILOGGanttLicenseProvider))]
	[DefaultProperty("GanttModel")]
	public class LoadChart : TimeControl, ILOG.Views.Gantt.Data.IGanttModelProvider {
		/// <summary>
		/// Bits kept in _flags. Each marks a cached value (time rectangle, scale box, step unit) as
		/// still valid, and clearing a bit makes the next read recompute it.
		/// </summary>
		private const ushort FlagTimeRectangleValid = 1;
		private const ushort FlagScaleBBoxValid = 2;
		private const ushort FlagStepUnitValid = 4;

		/// <summary>
		/// Growable pair of parallel x and y arrays with a separate count, so the arrays can be
		/// longer than the number of points in use.
		/// </summary>
		private class DoublePoints {
			/// <summary>
			/// Shared empty array. The array form of Add compares against it by reference to tell
			/// that no storage of its own has been allocated yet.
			/// </summary>
			private static double[] NULL_ARRAY = new double[0];
			/// <summary>
			/// Small bias added before truncation in ToInt, so a value a hair below a whole number,
			/// such as 2.9999995, still maps to 3.
			/// </summary>
			private static double COORD_EPSILON = 0.000001d;
			private int _count;
			private double[] _xValues;
			private double[] _yValues;

			public int Count {
				get { return _count; }
			}

			public double[] XValues {
				get { return _xValues; }
			}

			public double[] YValues {
				get { return _yValues; }
			}

			public DoublePoints() : this(0, NULL_ARRAY, NULL_ARRAY) {
			}

			public DoublePoints(int count, double[] xValues, double[] yValues) {
				_xValues = xValues;
				_yValues = yValues;
				_count = count;
			}

			/// <summary>
			/// Allocates room for count points but starts empty, so Count is zero until points are
			/// added.
			/// </summary>
			public DoublePoints(int count) {
				_count = 0;
				_xValues = new double[count];
				_yValues = new double[count];
			}

			public DoublePoints(double x, double y) : this(1) {
				Add(x, y);
			}

			/// <summary>
			/// When the buffer is full, this goes through the array overload, which grows both
			/// arrays to exactly one more slot. Appending many single points to a full buffer
			/// therefore reallocates on every call.
			/// </summary>
			public virtual void Add(double x, double y) {
				if (_xValues.Length == _count || _yValues.Length == _count) {
					Add(new double[] { x }, new double[] { y }, 1);
				}
				else {
					_xValues[_count] = x;
					_yValues[_count++] = y;
				}
			}

			public virtual void Add(double[] x, double[] y, int count) {
				int newCount = _count + count;

				// A buffer still using the shared empty arrays gets fresh arrays of exactly count
				// slots. Otherwise each array grows to exactly newCount, with no spare capacity.
				if (_xValues != NULL_ARRAY) {
					double[] tmp;

					if (newCount > _xValues.Length) {
						// grow
						tmp = new double[newCount];

						_xValues.CopyTo(tmp, 0);

						_xValues = tmp;
					}
					if (newCount > _yValues.Length) {
						// grow
						tmp = new double[newCount];

						_yValues.CopyTo(tmp, 0);

						_yValues = tmp;
					}
				}
				else {
					_xValues = new double[count];
					_yValues = new double[count];
				}

				// CopyTo copies the whole of x and y, not just count entries, so callers pass
				// arrays whose length equals count.
				x.CopyTo(_xValues, _count);
				y.CopyTo(_yValues, _count);

				_count = newCount;
			}

			/// <summary>
			/// Inserts count points before insertIdx and shifts the tail right. Example: x = [10,
			/// 20, 30] with 15 inserted at 1 gives tmp = [10, 20, 30], a new 4-slot array, 10 kept
			/// at 0, 15 at 1 and the tail 20, 30 moved to 2 and 3, so x = [10, 15, 20, 30].
			/// </summary>
			public virtual void Add(int insertIdx, double[] x, double[] y, int count) {
				if (insertIdx < 0 || insertIdx > _count) {
					throw new IndexOutOfRangeException("Insertion index out of bounds");
				}

				if (insertIdx == _count) {
					Add(x, y, count);
				}
				else {
					int newCount = _count + count;

					// The snapshot is needed because the inserted values and the shifted tail
					// overwrite slots whose old values are still to be copied. The same buffer is
					// reused for the y values.
					double[] tmp = new double[_count];

					_xValues.CopyTo(tmp, 0);

					if (newCount > _xValues.Length) {
						_xValues = new double[newCount];

						// The head is copied only when a new array was allocated. With enough
						// capacity, the entries before insertIdx are already in place.
						if (insertIdx > 0) {
							for (int i = 0; i < insertIdx; i++) {
								_xValues[i] = tmp[i];
							}
						}
					}

					for (int i = 0; i < count; i++) {
						_xValues[insertIdx + i] = x[i];
					}
					for (int i = 0; i < _count - insertIdx; i++) {
						_xValues[insertIdx + count + i] = tmp[insertIdx + i];
					}

					_yValues.CopyTo(tmp, 0);

					if (newCount > _yValues.Length) {
						_yValues = new double[newCount];
						if (insertIdx > 0) {
							for (int i = 0; i < insertIdx; i++) {
								_yValues[i] = tmp[i];
							}
						}
					}

					for (int i = 0; i < count; i++) {
						_yValues[insertIdx + i] = y[i];
					}
					for (int i = 0; i < _count - insertIdx; i++) {
						_yValues[insertIdx + count + i] = tmp[insertIdx + i];
					}

					_count = newCount;
				}
			}

			/// <summary>
			/// Closes the gap by moving the later points down. Capacity is unchanged. Example: with
			/// 5 points, start 1 and count 2 give end 3 and n 2, so points 3 and 4 move to 1 and 2
			/// and Count becomes 3.
			/// </summary>
			public virtual void Remove(int start, int count) {
				if (count <= 0) {
					throw new IndexOutOfRangeException("count must be strictly positive");
				}

				int end = start + count;
				int n = _count - end;

				if (n < 0) {
					throw new IndexOutOfRangeException("Points out of bounds");
				}
				
				if (n > 0) {
					for (int i = 0; i < n; i++) {
						_xValues[start + i] = _xValues[end + i];
						_yValues[start + i] = _yValues[end + i];
					}
				}

				_count -= count;
			}

			public void Add(DoublePoints pts) {
				Add(pts.XValues, pts.YValues, pts.Count);
			}

			public double GetX(int i) {
				return _xValues[i];
			}

			public int GetXFloor(int i) {
				return ToInt(_xValues[i]);
			}

			public double GetY(int i) {
				return _yValues[i];
			}

			public int GetYFloor(int i) {
				return ToInt(_yValues[i]);
			}

			public void SetX(int i, double x) {
				_xValues[i] = x;
			}

			public void SetY(int i, double y) {
				_yValues[i] = y;
			}

			public void Set(int idx, double x, double y) {
				_xValues[idx] = x;
				_yValues[idx] = y;
			}

			public int Size() {
				return _count;
			}

			public double[] GetXValues() {
				return _xValues;
			}

			public double[] GetYValues() {
				return _yValues;
			}

			/// <summary>
			/// Only checks against the x capacity. It can shrink the count, or grow it back up to
			/// capacity and expose old values.
			/// </summary>
			public virtual void SetSize(int count) {
				if (count > _xValues.Length) {
					throw new IndexOutOfRangeException("Number of points cannot exceed available space");
				}

				_count = count;
			}

			public virtual void Reset() {
				SetSize(0);
			}

			/// <summary>
			/// Lists points as "(x,y)". A newline follows the points at indexes 16, 32 and so on,
			/// so the first line holds 17 points.
			/// </summary>
			public override string ToString() {
				System.Text.StringBuilder buf = new System.Text.StringBuilder(_count);
				buf.Append('[');
				for (int i = 0; i < _count; i++) {
					buf.Append('(');
					buf.Append(_xValues[i]);
					buf.Append(',');
					buf.Append(_yValues[i]);
					buf.Append(')');
					if (i != _count - 1) {
						buf.Append(", ");
					}
					if (i % 16 == 0 && i > 0) {
						buf.Append('\n');
					}
				}
				buf.Append(']');
				return buf.ToString();
			}

			/// <summary>
			/// Non-negative values are biased up by the epsilon and then truncated. Negative values
			/// are floored after subtracting the epsilon.
			/// </summary>
			public static int ToInt(double coord) {
				return (int)(coord < 0 ? Math.Floor(coord - COORD_EPSILON) : (int)(coord + COORD_EPSILON));
			}
		}
		/// <summary>
		/// Model searched for ResourceID. Replacing it drops the cached resource and its event
		/// hooks.
		/// </summary>
		private IGanttModel _ganttModel;
		/// <summary>
		/// Identifier to look up. An empty string means no resource, and the Resource getter then
		/// does no lookup.
		/// </summary>
		private string _resID = string.Empty;
		/// <summary>
		/// Cached result of the lookup. It is null until Resource is read with a model and a
		/// non-empty ID, and it is reset whenever the model, the ID or the resource's presence in
		/// the model changes.
		/// </summary>
		private IResource _res;
		private GridLineStyle _gridLineStyle;
		private Color _defaultChartForeColor;
		private Color _chartForeColor;
		private Color _chartBackColor;
		private Color _gridLineColor;
		private Color _maxLineColor;
		/// <summary>
		/// Step function of the visible load, rebuilt in OnPaint. X is a DateTime tick count and Y
		/// the summed units from that tick until the next point.
		/// </summary>
		private DoublePoints _chartPoints;
		/// <summary>
		/// Row count from the last UpdateInformation, compared on the next call to skip
		/// recomputation.
		/// </summary>
		private int _chartRows;
		/// <summary>
		/// Value between scale ticks, in resource units, where 1 is shown as 100%.
		/// </summary>
		private double _stepUnit = 1;
		/// <summary>
		/// Number of scale ticks including the zero tick. The scale, the horizontal grid and the
		/// chart all divide the height by this minus one.
		/// </summary>
		private int _nbStep = 1;
		/// <summary>
		/// Extra vertical pixels between labels when counting how many fit. It is set from
		/// Font.Height.
		/// </summary>
		private int _stepsSpacing = 0;
		/// <summary>
		/// Measured height of a scale label in the current font and rendering mode. It is used for
		/// the time rectangle inset and tick spacing.
		/// </summary>
		private float _labelsHeight = 0;
		private string[] _scaleLabels = null;
		private bool _updateScale = true;
		private bool _gridsModified;
		private readonly TimeGridCollection _grids;
		private readonly DateIndicatorCollection _timeIndicators;
		private int _maxScaleValue = 1;
		private Rectangle _timeRectangle = Rectangle.Empty;
		private ushort _flags = 0;
		private int _scaleMargin = 2;
		private bool _isMaterialResource = false;
		/// <summary>
		/// Scale column. Its width is the ChartPosition property (45 by default), and its other
		/// fields are recomputed by ScaleBBox.
		/// </summary>
		private Rectangle _scaleBBox = new Rectangle(0, 0, 45, 0);
		/// <summary>
		/// While set, grid changes do not mark the grids as modified. ResetTimeGrids uses this.
		/// </summary>
		private bool _forgetGridModif;
		/// <summary>
		/// -1 means not set, so the library default applies; 0 and 1 are explicit false and true.
		/// </summary>
		private int _useCompatibleTextRendering = -1;
		
		/// <summary>
		/// Create a default load chart.
		/// </summary>
		public LoadChart() : this(true) {
		}
		
		/// <summary>
		/// The collections must exist before CreateDefaultGrids adds to TimeGrids. _gridsModified
		/// is cleared afterwards, so only later changes make ShouldSerializeTimeGrids return true.
		/// </summary>
		internal LoadChart(bool checkLicense) : base(null, checkLicense) {
			_timeIndicators = new DateIndicatorCollection(this);
			_grids = new TimeGridCollection(this);
			CreateDefaultGrids();
			_gridsModified = false;
			_gridLineStyle = GridLineStyle.Solid;

			InitColors();
		}

		/// <summary>
		/// The starting colors match the DefaultValue attributes on ForeColor, BackColor,
		/// ChartColor, GridLineColor and MaxLineColor.
		/// </summary>
		private void InitColors() {
			_defaultChartForeColor = Color.FromArgb(0, 134, 198);
			_chartForeColor = SystemColors.ActiveCaption;
			_chartBackColor = Color.Empty;
			_gridLineColor = SystemColors.Control;
			_maxLineColor = SystemColors.HotTrack;
			BackColor = SystemColors.Window;
			ForeColor = SystemColors.WindowText;
		}

		/// <summary>
		/// Unhooks from the model's Disposed event and the resource's model events before dropping
		/// them, then disposes every time grid.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (_ganttModel is IComponent) {
					((IComponent)_ganttModel).Disposed -= new EventHandler(this.DetachGanttModel);	
				}
				_ganttModel = null;
				if (_res != null) {
					DisconnectResource(_res);
					_res = null;
				}
				foreach (TimeGrid g in TimeGrids) {
					g.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void SetFlag(ushort flag, bool value) {
			if (value) {
				_flags |= flag;
			}
			else {
				_flags = (ushort)(_flags & ~flag);
			}
		}

		private bool GetFlag(ushort flag) {
			return (_flags & flag) != 0;
		}

		/// <summary>
		/// Defines the style of grid lines.
		/// </summary>
		[Category("Appearance")]
		[Description("The style of horizontal grid lines.")]
		[DefaultValue(GridLineStyle.Solid)]
		[Localizable(true)]
		public GridLineStyle GridLineStyle {
			get { return _gridLineStyle; }
			set {
				if (_gridLineStyle != value) {
					_gridLineStyle = value;
					InternalInvalidate();
				}
			}
		}
		
		/// <summary>
		/// The foreground color of this load chart.
		/// </summary>
		[Category("Colors")]
		[Description("The color of the scale labels.")]
		[DefaultValue(typeof(Color), "WindowText")]
		[Localizable(true)]
		public override Color ForeColor {
			get { return base.ForeColor; }
			set { base.ForeColor = value; }
		}
		
		/// <summary>
		/// The background color of this load chart.
		/// </summary>
		[Category("Colors")]
		[Description("The background color of the chart.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Color), "Window")]
		[Localizable(true)]
		public override Color BackColor {
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		/// <summary>
		/// The background color of the control (outside of the chart).
		/// </summary>
		[Category("Colors")]
		[Description("The color of the non-chart area of the control.")]
		[Localizable(true)]
		public Color BackgroundColor {
			get { return base.BackgroundColor; }
			set { base.BackgroundColor = value; }
		}

		/// <summary>
		/// Found by name through the ShouldSerialize pattern, so the redeclared BackgroundColor
		/// keeps the base class's serialization rule.
		/// </summary>
		private bool ShouldSerializeBackgroundColor() {
			return base.ShouldSerializeBackgroundColor();
		}
		
		/// <summary>
		/// Defines the color of bars which represent an activity.
		/// </summary>
		[Category("Colors")]
		[Description("The color of load chart bars.")]
		[DefaultValue(typeof(Color), "ActiveCaption")]
		[Localizable(true)]
		public Color ChartColor {
			get { return _chartForeColor; }
			set {
				if (_chartForeColor != value) {
					_chartForeColor = value;
					InternalInvalidate();
				}
			}
		}

		/// <summary>
		/// Defines the color of grid lines.
		/// </summary>
		[Category("Colors")]
		[Description("The color of grid lines.")]
		[DefaultValue(typeof(Color), "Control")]
		[Localizable(true)]
		public Color GridLineColor {
			get { return _gridLineColor; }
			set {
				if (_gridLineColor != value) {
					_gridLineColor = value;
					InternalInvalidate();
				}
			}
		}
		
		/// <summary>
		/// Defines the color of the max line.
		/// </summary>
		[Category("Colors")]
		[Description("The color of the maximum line.")]
		[DefaultValue(typeof(Color), "HotTrack")]
		[Localizable(true)]
		public Color MaxLineColor {
			get { return _maxLineColor; }
			set {
				if (_maxLineColor != value) {
					_maxLineColor = value;
					InternalInvalidate();
				}
			}
		}

		/// <summary>
		/// Specifies the Gantt data model containing the data to display in the chart.
		/// </summary>
		[Category("Data")]
		[Description("The Gantt data model that contains the data to display in the chart.")]
		public IGanttModel GanttModel {
			get { return _ganttModel; }
			set {
				if (_ganttModel != value) {
					if (_ganttModel is IComponent) {
						((IComponent)_ganttModel).Disposed -= new EventHandler(this.DetachGanttModel);	
					}
					if (_res != null) {
						DisconnectResource(_res);
					}
					_res = null;
					_ganttModel = value;
					if (_ganttModel is IComponent) {
						((IComponent)_ganttModel).Disposed += new EventHandler(this.DetachGanttModel);
					}
					InternalInvalidate();
				}
			}
		}

		/// <summary>
		/// Specifies the identifier of the resource to be displayed in the control.
		/// </summary>
		[Category("Data")]
		[Description("The identifier of the resource to display in the control.")]
		[DefaultValue("")]
		public string ResourceID {
			get { return _resID; }
			set {
				if (value == null) {
					throw new ArgumentNullException("ResourceID");
				}

				if (_resID != value) {
					if (_res != null) {
						DisconnectResource(_res);
					}
					_resID = value;
					_res = null;
					InternalInvalidate();
				}
			}
		}

		/// <summary>
		/// Removes the three handlers from the resource's own model. The Resource getter and setter
		/// add them through ConnectResource.
		/// </summary>
		private void DisconnectResource(IResource res) {
			if (res.GanttModel != null) {
				res.GanttModel.ResourcesChanged -= new ResourcesChangeEventHandler(this.ResourcesChanged);
				res.GanttModel.ActivitiesChanged -= new ActivitiesChangeEventHandler(this.ActivitiesChanged);
				res.GanttModel.ReservationsChanged -= new ReservationsChangeEventHandler(this.ReservationsChanged);
			}
		}

		private void ConnectResource(IResource res) {
			if (res.GanttModel != null) {
				res.GanttModel.ResourcesChanged += new ResourcesChangeEventHandler(this.ResourcesChanged);
				res.GanttModel.ActivitiesChanged += new ActivitiesChangeEventHandler(this.ActivitiesChanged);
				res.GanttModel.ReservationsChanged += new ReservationsChangeEventHandler(this.ReservationsChanged);
			}
		}

		/// <summary>
		/// Runs when a component model is disposed. Going through the GanttModel setter also
		/// unhooks the resource events.
		/// </summary>
		private void DetachGanttModel(object sender, EventArgs e) {
			GanttModel = null;
		}
		
		/// <summary>
		/// Gets or sets the current resource.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IResource Resource {
			// Looks the ID up lazily. If the model has no such resource, the cache stays null and
			// the lookup is retried on the next read. A found resource is hooked so model changes
			// repaint the chart.
			get {
				if (_res == null && _ganttModel != null && _resID.Length != 0) {
					_res = _ganttModel.FindResource(_resID);
					if (_res != null) {
						ConnectResource(_res);
					}
				}
				return _res;
			}
			// Keeps the model, the ID and the resource consistent. Setting a resource takes its
			// model and ID, and setting null clears both.
			set {
				if (_res != value) {
					if (_res != null) {
						DisconnectResource(_res);
					}
					_res = value;
					if (_res != null) {
						_ganttModel = _res.GanttModel;
						ConnectResource(_res);
						_resID = _res.ID;
					}
					else {
						_ganttModel = null;
						_resID = "";
					}
					InternalInvalidate();
				}
			}
		}

		/// <summary>
		/// When a delete or reset leaves the cached resource outside the model, the handlers are
		/// removed from the sender and the cache is dropped. _resID is kept, so the next Resource
		/// read searches again and can reconnect to a new resource with the same ID.
		/// </summary>
		private void ResourcesChanged(object sender, ResourcesChangeEventArgs e) {
			if (_res != null) {
				if ((e.Action == ResourcesAction.Delete || e.Action == ResourcesAction.Reset) && !_res.IsInModel) {
					IGanttModel model = (IGanttModel)sender;
					model.ResourcesChanged -= new ResourcesChangeEventHandler(this.ResourcesChanged);
					model.ActivitiesChanged -= new ActivitiesChangeEventHandler(this.ActivitiesChanged);
					model.ReservationsChanged -= new ReservationsChangeEventHandler(this.ReservationsChanged);
					_res = null;
					InternalInvalidate();
				}
				else if (e.Action == ResourcesAction.PropertyChange && e.Resource == _res) {
					InternalInvalidate();
				}
			}
		}

		/// <summary>
		/// Repaints only if the changed activity has a reservation on this resource. An event with
		/// no activity is treated as a broad change and always repaints.
		/// </summary>
		private void ActivitiesChanged(object sender, ActivitiesChangeEventArgs e) {
			if (_res != null) {
				if (e.Activity != null) {
					foreach (IReservation r in e.Activity.Reservations) {
						if (r.Resource == _res) {
							InternalInvalidate();
							break;
						}
					}
				}
				else {
					InternalInvalidate();
				}
			}
		}

		/// <summary>
		/// Same rule as ActivitiesChanged, applied to the changed reservations. A null list always
		/// repaints.
		/// </summary>
		private void ReservationsChanged(object sender, ReservationsChangeEventArgs e) {
			if (_res != null) {
				if (e.Reservations != null) {
					foreach (IReservation r in e.Reservations) {
						if (r.Resource == _res) {
							InternalInvalidate();
							break;
						}
					}
				}
				else {
					InternalInvalidate();
				}
			}
		}

		protected override Size DefaultSize {
			get { return new Size(300, 300); }
		}

		/// <summary>
		/// Label height is measured here because UpdateLabelHeight needs a Graphics from
		/// CreateGraphics.
		/// </summary>
		protected override void OnCreateControl() {
			base.OnCreateControl();
			UpdateLabelHeight();
		}

		/// <summary>
		/// Both cached rectangles are cleared before the base class raises the change, so handlers
		/// already see the new layout.
		/// </summary>
		protected override void OnTimeRectangleChanged(EventArgs e) {
			SetFlag(FlagTimeRectangleValid, false);
			SetFlag(FlagScaleBBoxValid, false);
			base.OnTimeRectangleChanged(e);
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Rectangle TimeRectangle {
			// Cached. In left-to-right layout the rectangle moves right by ChartPosition; in
			// right-to-left the scale sits on the right, so only the width shrinks. It is then
			// inset vertically so the top and bottom labels, centred on their ticks, fit. Example:
			// base (0,0,300,300), ChartPosition 45, label height 13 and margin 2 give X 45, width
			// 255, Y 7 and height 285.
			get {
				if (!GetFlag(FlagTimeRectangleValid)) {
					Rectangle rect = base.TimeRectangle;
					// Compute bbox for horizontal grid.
					if (this.RightToLeft == RightToLeft.No) {
						rect.X += ChartPosition;
					}
					rect.Width -= ChartPosition;
					if (rect.Width < 0) {
						rect.Width = 0;
					}
					rect.Y += (int)(_labelsHeight + _scaleMargin) / 2;
					rect.Height -= (int)_labelsHeight + _scaleMargin;
					if (rect.Height < 0) {
						rect.Height = 0;
					}
					_timeRectangle = rect;
					SetFlag(FlagTimeRectangleValid, true);
				}
				return _timeRectangle;
			}
		}

		[Browsable(false)]
		public Rectangle ScaleBBox {
			get {
				// Keeps the ChartPosition width and takes the height from the client area minus
				// the margin. A height change invalidates the step unit. In right-to-left layout
				// the box moves to the right edge.
				if (!GetFlag(FlagScaleBBoxValid)) {
					int currentWidth = _scaleBBox.Width, currentHeight = _scaleBBox.Height;
					
					_scaleBBox = ClientRectangle;
					_scaleBBox.Width = currentWidth;
					_scaleBBox.Height -= _scaleMargin;
					_scaleBBox.Y += _scaleMargin / 2;
					if (_scaleBBox.Height != currentHeight) {
						SetFlag(FlagStepUnitValid, false);
					}
					if (RightToLeft == RightToLeft.Yes) {
						_scaleBBox.X = ClientRectangle.Right - currentWidth;
					}
					SetFlag(FlagScaleBBoxValid, true);
				}
				return _scaleBBox;
			}
		}

		/// <summary>
		/// Specifies the position of the scale in pixels from the left border of the control.
		/// </summary>
		[Category("Layout")]
		[Description("The horizontal position of the chart.")]
		[RefreshProperties(RefreshProperties.All)]
		[Localizable(true)]
		public int ChartPosition {
			// Width of the scale column. Setting it clears the cached rectangles through
			// OnTimeRectangleChanged.
			get { 
				return _scaleBBox.Width;
			}
			set {
				if (_scaleBBox.Width != value) {
					_scaleBBox.Width = value;
					OnTimeRectangleChanged(EventArgs.Empty);
					InternalInvalidate();
				}
			}
		}

		/// <summary>
		/// Measures digits plus a percent sign to get a label height that fits any scale label,
		/// then clears the cached rectangles because their inset depends on it.
		/// </summary>
		private void UpdateLabelHeight() {
			using (Graphics g = CreateGraphics()) {
				SizeF size;
				if (UseCompatibleTextRendering) {
					size = g.MeasureString("0123456789%", Font);
				} else {
					size = TextRenderer.MeasureText("0123456789%", Font);
				}
				_labelsHeight = size.Height;
				OnTimeRectangleChanged(EventArgs.Empty);
			}
		}

		[DefaultValue(false)]
		[Category("Behavior")]
		[Description("Specifies if the text rendering should be compatible with old version of Gantt for .NET")]
		public bool UseCompatibleTextRendering {
			get { 
				if (_useCompatibleTextRendering == -1) {
					return DrawUtil.UseCompatibleTextRenderingDefault;
				} else {
					return _useCompatibleTextRendering == 1;
				}  
			}
			set {
				// Compares the effective value. Setting the current default while unset leaves the
				// field at -1.
				if (UseCompatibleTextRendering != value) {
					_useCompatibleTextRendering = value ? 1 : 0;
					UpdateLabelHeight();
					Invalidate();
				}
			}
		}

		protected override void OnFontChanged(EventArgs e) {
			_stepsSpacing = Font.Height; // must be more than 0
			base.OnFontChanged(e);
			this.UpdateLabelHeight();
		}

		/// <summary>
		/// Specifies whether the maximum value of the scale is calculated taking the visible reservations into account.
		/// </summary>
		[Category("Appearance")]
		[Description("Indicates whether the maximum value of the scale is calculated with the visible reservations.")]
		[DefaultValue(true)]
		[Localizable(true)]
		public bool AutoScaleUpdate {
			// The setter always invalidates the step unit and repaints, even when the value does
			// not change.
			get { return _updateScale; }
			set {
				if (_updateScale != value) {
					_updateScale = value;
				}
				SetFlag(FlagStepUnitValid, false);
				InternalInvalidate();
			}
		}
		
		/// <summary>
		/// Indicates if the displayed resource is a material resource.
		/// </summary>
		[Category("Appearance")]
		[Description("Indicates if the resource is a material.")]
		[DefaultValue(false)]
		[Localizable(true)]
		public bool IsMaterialResource {
			get { return _isMaterialResource; }
			set {
				if (_isMaterialResource != value) {
					_isMaterialResource = value;
					SetFlag(FlagStepUnitValid, false);
					InternalInvalidate();
				}
			}
		}
		
		/// <summary>
		/// Defines the maximum value for the scale.
		/// This is the value taken into account when <code>AutoScaleUpdate</code> is false.
		/// </summary>
		[Category("Appearance")]
		[Description("The maximum value for the scale when AutoScaleUpdate is false.")]
		[DefaultValue(1)]
		[Localizable(true)]
		public int MaxScaleValue {
			get { return _maxScaleValue; }
			set {
				if (_maxScaleValue != value) {
					_maxScaleValue = value;
					SetFlag(FlagStepUnitValid, false);
					InternalInvalidate();
				}
			}
		}

		/// <summary>
		/// Returns the collection of vertical grids.
		/// </summary>
		[Category("Appearance")]
		[Description("The collection of vertical grids.")]
		[Editor("ILOG.Views.Gantt.Windows.Forms.Design.TimeGridCollectionEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)] 
		[MergableProperty(false)]
		public TimeGridCollection TimeGrids {
			get { return _grids; }
		}

		/// <summary>
		/// Grids are serialized only after they change following construction or a reset.
		/// </summary>
		internal bool ShouldSerializeTimeGrids() {
			return _gridsModified;
		}

		/// <summary>
		/// Adds two grids. ResetTimeGrids calls this again after clearing the collection.
		/// </summary>
		protected virtual void CreateDefaultGrids() {
			TimeGrid g = new DefaultTimeGrid();
			TimeGrids.Add(g);
			g = new WorkingTimesGrid();
			TimeGrids.Add(g);
		}

		private void ForgetGridModification(bool forget) {
			_forgetGridModif = forget;			
		}
		
		internal bool IsGridsModified() {
			return _gridsModified;
		}

		internal void ResetTimeGrids() {
			ResetTimeGrids(this, "TimeGrids");
		}

		/// <summary>
		/// Under a designer host, the clear runs in one transaction with change notifications, and
		/// sited grids are destroyed before commit. The defaults are added after the transaction.
		/// Without a host the grids are simply cleared and recreated. Either way the change flag
		/// stays off, and the finally block restores normal tracking even on failure.
		/// </summary>
		internal void ResetTimeGrids(IComponent component, string propertyName) {
			ForgetGridModification(true);
			try {
				IDesignerHost host = null;
				if (component != null && component.Site != null) {
					host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				}
				if (host != null) {
					PropertyDescriptor prop = TypeDescriptor.GetProperties(component)[propertyName];
					using (DesignerTransaction trans = host.CreateTransaction("Reset Time Grids")) {
						IComponentChangeService cs = host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
						if (cs != null) {
							cs.OnComponentChanging(component, prop);
						}
						TimeGrid[] comps = TimeGrids.ToArray();
						TimeGrids.Clear();
						if (cs != null) {
							cs.OnComponentChanged(component, prop, null, null);
						}
						foreach (TimeGrid g in comps) {
							if (g.Site != null) {
								host.DestroyComponent(g);
							}
						}
						trans.Commit();
					}
					CreateDefaultGrids();
				}
				else {
					TimeGrids.Clear();
					CreateDefaultGrids();
				}
				_gridsModified = false;
			}
			finally {
				ForgetGridModification(false);
			}
		}
		
		/// <summary>
		/// Records a user change unless a reset is in progress, then lets the base class handle the
		/// change.
		/// </summary>
		internal override void TimeGridChanged(TimeGrid grid) {
			if (!_forgetGridModif) {
				_gridsModified = true;
			}
			base.TimeGridChanged(grid);
		}
		
		/// <summary>
		/// The collection of date indicators to be displayed in the load chart.
		/// </summary>
		[Category("Appearance")]
		[Description("The collection of date indicators.")]
		[Editor("ILOG.Views.Gantt.Windows.Forms.Design.DateIndicatorCollectionEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[MergableProperty(false)]
		public DateIndicatorCollection DateIndicators {
			get { return _timeIndicators; }
		}

		/// <summary>
		/// Indicators are serialized only when there is at least one.
		/// </summary>
		internal bool ShouldSerializeDateIndicators() {
			return (DateIndicators.Count != 0);
		}

		internal void ResetDateIndicators() {
			DateIndicators.Clear();
		}

		/// <summary>
		/// Lowers brightness, stored by HSBColor at index 3, more strongly for dark colors.
		/// Example: 0.8 becomes about 0.57 and 0.4 becomes 0.25. The result outlines the bars and
		/// hatches overloads.
		/// </summary>
		private static Color GetDarkerColor(Color c) {
			float[] hsb = HSBColor.ColortoHSB(c, null);
			float brightness = hsb[3];
			if (brightness > 0.5) {
				hsb[3] = (float)Math.Min(1.0, (double)brightness / 1.4);
			}
			else {
				hsb[3] = (float)Math.Min(1.0, (double)brightness / 1.6);
			}
			return Color.FromArgb(HSBColor.HSBtoRGB(hsb));
		}

		/// <summary>
		/// Folds each reservation's activity span and units into one step function. Each point
		/// holds the total load from its tick until the next point.
		/// </summary>
		private static DoublePoints GetDoublePoints(ICollection reservations) {
			DoublePoints pts = new DoublePoints(0);
			foreach (IReservation r in reservations) {
				IActivity activity = r.Activity;
				AddActivity(pts, activity, r.Units);
			}
			return pts;
		}
		
		/// <summary>
		/// Adds units to each point in [start, end), finds the first points at or after start and
		/// end, then inserts breakpoints. Example: [(0,1),(10,0)] plus 5..15 at 0.5 raises (10) to
		/// 0.5, inserts (5, 1 + 1) = (5, 1.5) and appends (15, 0), giving
		/// [(0,1),(5,1.5),(10,0.5),(15,0)].
		/// </summary>
		private static void AddActivity(DoublePoints points, IActivity activity, float units) {
			long startPtInTicks = activity.StartTime.Ticks;
			long endPtInTicks = activity.EndTime.Ticks;

			// A zero-length span would add a start and an end point on the same tick.
			if (startPtInTicks == endPtInTicks) {
				// skip activities with no duration
				return; 
			}
				
			int nbPoints = points.Size();
			if (nbPoints == 0) {
				points.Add(startPtInTicks, units);
				points.Add(endPtInTicks, 0);
				return;
			}
			int startIdx, endIdx, i;
			startIdx = -1;
			endIdx = -1;
			for (i = 0; i < nbPoints; i++) {
				double ptX = points.GetX(i);
				double ptY = points.GetY(i);
				
				if (startPtInTicks <= ptX && ptX < endPtInTicks) {
					points.SetY(i, ptY + units);
				}
				
				if (startPtInTicks <= ptX && startIdx == -1) {
					startIdx = i;
				}
				
				if (endPtInTicks <= ptX && endIdx == -1) {
					endIdx = i;
				}
			}
				
			// Every existing point lies before the start, so the new span is appended as a rise to
			// units and a drop to 0.
			if (startIdx == -1) {
				points.Add(startPtInTicks, units);
				points.Add(endPtInTicks, 0);
			}
			else {
				// The start breakpoint carries the load just before it plus units. The end index
				// moves along because the insertion shifts later points.
				if (startPtInTicks != points.GetX(startIdx)) {
					double y = units;
					if (startIdx > 0) {
						y += points.GetY(startIdx - 1);
					}
					InsertPoint(points, startIdx, startPtInTicks, y);
					if (endIdx >= 0) {
						endIdx++;
					}
				}
					
				if (endIdx == -1) {
					points.Add(endPtInTicks, 0);
				}
				else {
					if (endPtInTicks != points.GetX(endIdx)) {
						// The end breakpoint carries the load of the segment before it minus
						// units. Example: [(0,1),(20,0)] plus 5..10 at 1 first becomes
						// [(0,1),(5,2),(20,0)], then (10, 2 - 1) is inserted before 20.
						InsertPoint(points, endIdx, endPtInTicks, points.GetY(endIdx - 1) - units);
					}
				}
			}
		}

		private static void InsertPoint(DoublePoints points, int i, double x, double y) {
			points.Add(i, new double[] { x }, new double[] { y }, 1);
		}

		/// <summary>
		/// Returns the number of whole units the scale must cover. A fixed MaxScaleValue wins when
		/// AutoScaleUpdate is off and it is positive. Otherwise the peak load is used, at least 1
		/// and rounded up: 2.5 becomes 3 and 0.3 becomes 1. With auto-scaling off, all the
		/// resource's reservations are used, not just the visible ones.
		/// </summary>
		private int GetChartRows() {
			if (!_updateScale && _maxScaleValue > 0) {
				return _maxScaleValue;
			}
			DoublePoints points;
			if (_updateScale) {
				points = _chartPoints;
			}
			else if (_res != null) {
				points = GetDoublePoints(_res.Reservations);
			}
			else {
				points = null;
			}

			double maxResUse = 1;
			if (points != null) {
				double[] yVals = points.GetYValues();
				for (int i = 0; i < yVals.Length; i++) {
					if (yVals[i] > maxResUse) {
						maxResUse = yVals[i];
					}
				}
			}
			if (maxResUse != Math.Floor(maxResUse)) {
				maxResUse = Math.Floor(maxResUse) + 1;
			}

			return (int)(maxResUse);
		}

		/// <summary>
		/// Decimal exponent of the value: 0.25 gives floor(-0.602) = -1. The tiny bias keeps exact
		/// powers such as 1000 from landing just under their exponent.
		/// </summary>
		private static double GetUnitPrecision(double unit, double precisionBase) {
			return Math.Floor(Math.Log(Math.Abs(unit)) / Math.Log(precisionBase) + 1E-06);
		}

		private double GetPrecisionBase() {
			return 10;
		}
		
		/// <summary>
		/// Starts from the step that would fill all tick slots, then rounds it. With p the power of
		/// ten at or below it, a step in (p, 2p] is kept, (2p, 5p] becomes 5p and (5p, 10p) becomes
		/// 10p. Example: 3 rows and 9 slots give 3/8 = 0.375 and p = 0.1, so the step is 0.5 and
		/// 3/0.5 + 1 = 7 ticks fit.
		/// </summary>
		protected double ComputeStepUnit(Graphics g, int nbStep, int scaleHeight) {
			if (_stepsSpacing == 0) {
				_stepsSpacing = Font.Height;
			}
			int maxStepCount = GetMaxStepCount(scaleHeight, _stepsSpacing);

			double stepUnit = (double)nbStep / (maxStepCount - 1);
			
			double unitPrecision = GetUnitPrecision(stepUnit, GetPrecisionBase()); 
			double stepUnitPrecision = Math.Pow(GetPrecisionBase(), unitPrecision); 
			
			// Round the step to a step unit with decimal separator digits
			if (GetPrecisionBase() == 10) {   
				while (stepUnit > ((2)*stepUnitPrecision)) {
					if (stepUnit <= ((5)*stepUnitPrecision)) {
						stepUnit = (5)*stepUnitPrecision;
						break;
					}
					unitPrecision++;
					stepUnitPrecision = Math.Pow(GetPrecisionBase(), unitPrecision);
					stepUnit = stepUnitPrecision;
				}
			}
			
			if (stepUnit == _stepUnit) {
				return stepUnit;
			}
			int stepCount = (int)Math.Floor(nbStep / stepUnit) + 1;
			maxStepCount = GetMaxStepCount(scaleHeight, _stepsSpacing);
			// If the rounded step still needs more ticks than fit, it is chosen from the overflow
			// ratio when the previous step is zero; otherwise the previous step is kept.
			if (stepCount > maxStepCount) {
				if (_stepUnit == 0) {
					double ratio = stepCount / (double)maxStepCount;
					if (ratio <= 2) {
						stepUnit = 2*stepUnitPrecision;
					}
					else if (ratio <= 5) {
						stepUnit = 5*stepUnitPrecision;
					}
					else {
						stepUnit = Math.Ceiling(ratio) * stepUnitPrecision;
					}
				} 
				else {
					stepUnit = _stepUnit;
				}
			}
			
			return stepUnit;
		}

		/// <summary>
		/// Label slots that fit the height, rounded, with at least two. Example: 285 / (13 + 13)
		/// rounds to 11. The minimum of two keeps the divisor maxStepCount - 1 in ComputeStepUnit
		/// from reaching zero.
		/// </summary>
		private int GetMaxStepCount(int scaleHeight, int stepsSpacing) {
			return (int)Math.Max(Math.Round((double)(scaleHeight / (_labelsHeight + stepsSpacing))), 2);
		}

		/// <summary>
		/// Recomputes the step, tick count and labels only when the row count changes or the step
		/// flag was cleared. It must run before painting, because the grid, the chart and the scale
		/// all use _nbStep and _stepUnit.
		/// </summary>
		private void UpdateInformation(Graphics g) {
			int chartRows = GetChartRows();
			if (_chartRows == chartRows && GetFlag(FlagStepUnitValid)) {
				return;
			}
			_chartRows = chartRows;
			SetFlag(FlagStepUnitValid, true);
			_stepUnit = this.ComputeStepUnit(g, chartRows, TimeRectangle.Height);
			// Steps above 1 are rounded to whole numbers, steps above 0.1 to one decimal and
			// smaller ones to two. A step that rounds to zero becomes 0.05. Material resources are
			// counted in whole units, so their step is at least 1.
			_stepUnit = Math.Round(_stepUnit, _stepUnit > 1 ? 0 : _stepUnit > 0.1 ? 1 : 2);
			if (_stepUnit == 0) {
				_stepUnit = 0.05;
			}
			
			if (_isMaterialResource && _stepUnit < 1) {
				_stepUnit = 1;
			}
			
			// Tick count is the rows divided by the step, rounded up, plus the zero tick. Example:
			// 3 rows at 0.5 give 6 steps and 7 ticks, 0% to 300%. Because rows and the step are
			// positive, there are always at least two ticks.
			_nbStep = (int)(chartRows / _stepUnit);
			if (_nbStep * _stepUnit < chartRows) {
				_nbStep++;
			}
			_nbStep += 1;

			_scaleLabels = new string[_nbStep];
			for (int i = 0; i < _nbStep; i++) {
				_scaleLabels[i] = ComputeScaleLabel((float)(i * _stepUnit));
			}
		}
		
		/// <summary>
		/// Non-material loads are shown as percentages, so 0.5 becomes "50%". Material resources
		/// show the raw unit count. Both use the current culture.
		/// </summary>
		protected virtual string ComputeScaleLabel(float value) {
			if (!_isMaterialResource) {
				return Convert.ToString(value * 100, CultureInfo.CurrentCulture) + "%";
			} else {
				return Convert.ToString(value, CultureInfo.CurrentCulture);
			}
		}

		/// <summary>
		/// Rebuilds the load points from the reservations between the first visible time and the
		/// time at the chart's right edge. Without a time line or resource the points stay null and
		/// no bars are drawn. Grids, bars and indicators are clipped to the time rectangle, with
		/// the grids drawn once beneath the bars and once above. The clip is restored before the
		/// frame and scale are drawn outside it.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			Graphics g = e.Graphics;
			
			_chartPoints = null;
			IResource resource = this.Resource;
			if (this.TimeLine != null) {
				// Retrieve all reservations for this resource between start and end
				DateTime firstVisibleTime = this.TimeLine.FirstVisibleTime;
				DateTime end = this.TimeLine.GetTime(firstVisibleTime, this.TimeRectangle.Width);
				DateTimeInterval visibleInterval = new DateTimeInterval(firstVisibleTime, end);
				if (resource != null) {
					_chartPoints = GetDoublePoints(resource.GetReservations(visibleInterval));
				}
			}

			UpdateInformation(g);
			Region currentClip = g.Clip;
			g.IntersectClip(TimeRectangle);
			try {
				this.PaintHorizontalGrid(g);
				this.PaintGrids(g, false);
				this.PaintChart(g);
				this.PaintGrids(g, true);
				this.PaintDateIndicators(g);
			}
			finally {
				g.Clip = currentClip;
			}
			Pen pen = new Pen(ForeColor);
			try {
				Rectangle rect = TimeRectangle;
				if (RightToLeft != RightToLeft.Yes) {
					rect.X -= 1;
				}
				g.DrawRectangle(pen, rect);
			} finally {
				pen.Dispose();
			}
			this.PaintScale(g);
			base.OnPaint(e);
		}

		/// <summary>
		/// The scale is drawn as a vertical bar by default.
		/// This method displays the maximum and minimum values of the resource and draws the values needed
		/// to give the idea of the minimum-maximum range of data values.
		/// By default, the control displays the visible reservations load (in percent) 
		/// in the time interval that the chart displays.
		/// </summary>
		/// <param name="g">Graphics</param>
		protected virtual void PaintScale(Graphics g) {
			// Draws nothing until UpdateInformation has built labels. Ticks are evenly spaced from
			// the bottom, with label n at Bottom - n * dy. Example: height 285 and 7 labels give
			// dy = 47.5. Each label is centred on its tick and aligned against the tick on the
			// chart side.
			if (_scaleLabels == null) {
				return;
			}

			bool compatMode = UseCompatibleTextRendering;

			Rectangle timeRect = TimeRectangle;
			Rectangle rect = ScaleBBox;
			Rectangle r =
				new Rectangle(rect.X, timeRect.Y, ScaleBBox.Width, timeRect.Height);
			Pen pen = new Pen(ForeColor);
			Brush brush = null;
			StringFormat sf = null;
			TextFormatFlags tFormatFlags = TextFormatFlags.NoPrefix;
			if (compatMode) {
				sf = new StringFormat();
				brush = new SolidBrush(ForeColor);
			}
			try {
				bool leftToRight = RightToLeft == RightToLeft.No;
				if (compatMode) {
					if (!leftToRight) {
						sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
					}
				} else {
					if (!leftToRight) {
						tFormatFlags = TextFormatFlags.RightToLeft;
					}
				}
				int x = leftToRight ? r.Right - 1 : r.Left;
				int xt = x + (leftToRight ? -3 : 3);
				float dy = (float)(r.Height) / (_scaleLabels.Length - 1);
				float labelSize = 0;

				int n;

				// When the rectangle is shorter than one label, only the top label is drawn.
				if (r.Height < _labelsHeight) {
					n = _scaleLabels.Length - 1;
				}
				else {
					n = 0;
				}

				for (; n < _scaleLabels.Length; n++) {
					float y = r.Bottom - n * dy;
					g.DrawLine(pen, xt, y, x, y);
					y -= _labelsHeight / 2;
					float xs = xt;
					SizeF ts;
					if (compatMode) {
						ts = g.MeasureString(_scaleLabels[n], Font);
					} else {
						ts = TextRenderer.MeasureText(g, _scaleLabels[n], Font);
					}
					// Tracks the widest label so the resource legend can use the rest of the scale
					// column without overlapping the labels.
					labelSize = Math.Max(labelSize, ts.Width);
					if (leftToRight) {
						xs -= ts.Width;
					} else if (compatMode) {
						xs += ts.Width;
					}
					if (compatMode) {
						g.DrawString(_scaleLabels[n], Font, brush, xs, y, sf);
					} else {
						TextRenderer.DrawText(g, _scaleLabels[n], Font, new Point((int)xs, (int)y), ForeColor, tFormatFlags);
					}
				}

				// The legend box is the scale column inset by 10 pixels and narrowed by the widest
				// label. In right-to-left layout the labels are on the left of the column, so the
				// box moves past them.
				if (_res != null) {
					Rectangle infoRect = _scaleBBox;
					int inset = 10;
					infoRect.Width -= (int)(labelSize + 2 * inset);
					infoRect.Height -= 2 * inset;
					infoRect.X += inset;
					infoRect.Y += inset;
					if (!leftToRight) {
						infoRect.X += (int)(labelSize);
					}
					PaintResourceInformation(g, pen, infoRect);
				}
			} finally {
				if (sf != null) {
					sf.Dispose();
				}
				if (brush != null) {
					brush.Dispose();
				}
				pen.Dispose();
			}
		}

		/// <summary>
		/// Draws a box centred in rect with the resource name on one line, ellipsised when too
		/// long. If there is room, two swatches with their labels follow: solid chart color, and
		/// hatched darker color for overload. Nothing is drawn if the name plus padding is taller
		/// than rect or rect is narrower than 10 pixels.
		/// </summary>
		private void PaintResourceInformation(Graphics g, Pen pen, Rectangle rect) {
			SizeF size;
			if (UseCompatibleTextRendering) {
				size = g.MeasureString(_res.Name, Font);
			} else {
				size = TextRenderer.MeasureText(_res.Name, Font);
			}
			float resourceNameHeight = size.Height + 10;
			if (resourceNameHeight > rect.Height || 10 > rect.Width) {
				return;
			}
			string labelChartColor = GanttResourceManager.GetString("LoadChart.overallocated");
			string labelMaxColor = GanttResourceManager.GetString("LoadChart.allocated");
			SizeF labelChartColorBBox;
			SizeF labelMaxColorBBox;
			bool compatMode = UseCompatibleTextRendering;
			if (compatMode) {
				labelChartColorBBox = g.MeasureString(labelChartColor, Font);
				labelMaxColorBBox = g.MeasureString(labelMaxColor, Font);
			} else {
				labelChartColorBBox = TextRenderer.MeasureText(g, labelChartColor, Font);
				labelMaxColorBBox = TextRenderer.MeasureText(g, labelMaxColor, Font);
			}
			
			// Each swatch is a square as tall as the taller label. The details need a 25-pixel
			// indent, the swatch, 5 pixels, the wider label and 5 more.
			float colorWidth = Math.Max(labelChartColorBBox.Height, labelMaxColorBBox.Height);
			float detailsWidth = 25 + colorWidth + 5 + Math.Max(labelChartColorBBox.Width, labelMaxColorBBox.Width) + 5;
			float detailsHeight = colorWidth + 5 + colorWidth + 5;

			bool needDetails = false;
			float height = resourceNameHeight + 10;
			float width = size.Width + 10;
			if (rect.Width >= detailsWidth && rect.Height >= resourceNameHeight + detailsHeight) {
				needDetails = true;
				height = resourceNameHeight + detailsHeight;
				width = Math.Max(width, detailsWidth);
			}
			else {
				height = resourceNameHeight;
			}
			
			width = Math.Min(rect.Width, width);
			
			Rectangle r = new Rectangle(
				(int)(rect.X + (rect.Width - width) / 2),
				(int)(rect.Y + (rect.Height - height) / 2),
				(int)(width),
				(int)(height));

	    		g.DrawRectangle(pen, r);

			bool leftToRight = RightToLeft == RightToLeft.No;
			Brush resourceNameBrush = null;
			StringFormat resourceNameStringFormat = null;
			TextFormatFlags rectTFormatFlags = TextFormatFlags.Default;
			if (compatMode) {
				resourceNameBrush = new SolidBrush(ForeColor);
				resourceNameStringFormat = new StringFormat();
				if (!leftToRight) {
					resourceNameStringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}
				resourceNameStringFormat.FormatFlags |= StringFormatFlags.NoWrap;
			} else {
				rectTFormatFlags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
				if (!leftToRight) {
					rectTFormatFlags |= TextFormatFlags.RightToLeft;
				}
			}
			try {
				RectangleF resourceNameRect = 
					new RectangleF(r.X + 5, r.Y + 5,
						r.Width - 10 + 1, size.Height);

				if (compatMode) {
					resourceNameStringFormat.Trimming = StringTrimming.EllipsisCharacter;
					g.DrawString(_res.Name, Font, resourceNameBrush, resourceNameRect, resourceNameStringFormat);
				} else {
					TextFormatFlags flags = rectTFormatFlags | TextFormatFlags.EndEllipsis;
					if (!leftToRight) {
						flags |= TextFormatFlags.Right;
					}
					TextRenderer.DrawText(g, _res.Name, Font, Rectangle.Ceiling(resourceNameRect), ForeColor, flags);
				}

				if (needDetails) {
					Brush chartBrush = new SolidBrush(this.ChartColor);
					Color overAllocatedColor = GetDarkerColor(this.ChartColor);
					Pen overAllocatedPen = new Pen(overAllocatedColor);
					Brush overAllocatedBrush = new HatchBrush(HatchStyle.LightDownwardDiagonal,
						overAllocatedColor, this.ChartColor);
					try {
						float x = leftToRight ?
							r.X + 25 :
							r.Right - (25 + colorWidth);
						float y = r.Y + resourceNameHeight;

						g.FillRectangle(chartBrush, x, y, colorWidth, colorWidth);
						g.DrawRectangle(overAllocatedPen, x, y, colorWidth, colorWidth);

						y = r.Y + resourceNameHeight + colorWidth + 5;
						g.FillRectangle(overAllocatedBrush, x, y, colorWidth, colorWidth);
						g.DrawRectangle(overAllocatedPen, x, y, colorWidth, colorWidth);

						// The text under the overallocated resource key sits beside the hatched
						// swatch, and the allocated text beside the solid one.
						float xString = leftToRight ? x + colorWidth + 5 : x - 5;
						
						if (compatMode) {
							g.DrawString(labelChartColor, Font, resourceNameBrush, xString, y, resourceNameStringFormat);
							y = r.Y + resourceNameHeight;
							g.DrawString(labelMaxColor, Font, resourceNameBrush, xString, y, resourceNameStringFormat);
						} else {
							int labelX = (int)xString;
							// In right-to-left layout without compatible rendering, each label is
							// moved left by its own measured width so it ends at xString.
							if (!leftToRight) {
								labelX -= TextRenderer.MeasureText(labelChartColor, Font, 
																  new Size(int.MaxValue, int.MaxValue),
																  rectTFormatFlags).Width;
							}
							
							TextRenderer.DrawText(g, labelChartColor, Font, new Point(labelX, (int)y), ForeColor, rectTFormatFlags);
							labelX = (int)xString;
							if (!leftToRight) {
								labelX -= TextRenderer.MeasureText(labelMaxColor, Font, 
																  new Size(int.MaxValue, int.MaxValue),
																  rectTFormatFlags).Width;
							}
							y = r.Y + resourceNameHeight;
							TextRenderer.DrawText(g, labelMaxColor, Font, new Point(labelX, (int)y), ForeColor, rectTFormatFlags);
						}
					}
					finally {
						chartBrush.Dispose();
						overAllocatedBrush.Dispose();
						overAllocatedPen.Dispose();
					}
				}
			}
			finally {
				// Brush and format exist only in compatible mode, so only then are they disposed.
				if (compatMode) {
					resourceNameStringFormat.Dispose();
					resourceNameBrush.Dispose();
				}
			}
		}

		/// <summary>
		/// Draws the horizontal grid.
		/// </summary>
		/// <param name="g">Graphics</param>
		protected virtual void PaintHorizontalGrid(Graphics g) {
			// One line per scale tick from top to bottom, using the same spacing as the labels, so
			// grid lines meet the ticks.
			Rectangle rect = TimeRectangle;

			if (rect.Height <= 0 ||	_gridLineStyle == GridLineStyle.None) {
				return;
			}
			
			int leftOffset = 0;
			Pen pen = new Pen(_gridLineColor);
			switch (_gridLineStyle) {
				case GridLineStyle.Dash:
					pen.DashStyle = DashStyle.Dash;
					break;
				case GridLineStyle.Dot:
					pen.DashStyle = DashStyle.Dot;
					break;
				case GridLineStyle.DashDot:
					pen.DashStyle = DashStyle.DashDot;
					break;
				case GridLineStyle.DashDotDot:
					pen.DashStyle = DashStyle.DashDotDot;
					break;
				default:
					// nothing to do
					break;
			}

			int patternWidth = 0;
			if (pen.DashStyle != DashStyle.Solid) {
				float[] pattern = pen.DashPattern;
				foreach (float t in pattern) {
					patternWidth += (int)t;
				}
			}
			
			// Shifts the dash phase by the reference date's location modulo the pattern width, so
			// dashes stay fixed to the time axis while scrolling. The part left of the rectangle
			// is clipped away in OnPaint. Example: pattern width 4 and location 10 give -10 % 4 =
			// -2, normalised to 2.
			if (patternWidth != 0) {
				double offsetx = -this.GetLocation(this.ReferenceDate);
				leftOffset = (int)Math.Floor(offsetx) % patternWidth;
				if (leftOffset < 0) {
					leftOffset = patternWidth + leftOffset;
				}
			}
			float dy = (float)(rect.Height) / (_nbStep-1);
			try {
				for (int n = 0; n < _nbStep; n++) {
					float yy = rect.Y + n * dy;
					g.DrawLine(pen, rect.X - leftOffset, yy, rect.X + rect.Width, yy);
				}
			}
			finally {
				pen.Dispose();
			}
		}

		/// <summary>
		/// Draws the chart.
		/// </summary>
		/// <param name="g">Graphics</param>
		protected virtual void PaintChart(Graphics g) {
			// Walks the step function left to right. h is the load of the segment ending at point
			// n, and prevX is that segment's left pixel. dy converts units to pixels, so the top
			// tick value reaches the top: height 285, 7 ticks and step 0.5 give 95 pixels per
			// unit.
			if (_chartPoints == null) {
				return;
			}

			Rectangle rect = TimeRectangle;
			if (rect.Height <= 0) {
				return;
			}
			
			Brush chartBrush = new SolidBrush(this.ChartColor);
			Color overAllocatedColor = GetDarkerColor(this.ChartColor);
			Pen overAllocatedPen = new Pen(overAllocatedColor);
			Brush overAllocatedBrush = new HatchBrush(HatchStyle.LightDownwardDiagonal,
				overAllocatedColor, this.ChartColor);
			Pen maxLinePen = new Pen(_maxLineColor);
			maxLinePen.DashStyle = overAllocatedPen.DashStyle;
			try {
				float maxResUse = Resource.MaxUnits;

				Rectangle r = TimeRectangle;

				double[] xValues = _chartPoints.GetXValues();

				DateTime firstVisibleTime = TimeLine.FirstVisibleTime;

				double h = 0;
				int prevX = r.X + (int)TimeLine.GetUnits(firstVisibleTime, firstVisibleTime);
				double dy = r.Height / ((_nbStep - 1) * _stepUnit);

				bool leftToRight = RightToLeft == RightToLeft.No;
				
				for (int n = 0; n < _chartPoints.Count; n++) {
					DateTime d = new DateTime((long)(xValues[n]));
					int x = r.X + (int)TimeLine.GetUnits(firstVisibleTime, d) - prevX;
					// A point left of the visible start makes x negative and pulls prevX left of
					// the rectangle. The next segment is then cut so it starts at r.X, and
					// segments with no width are skipped.
					if (prevX < r.X) {
						x -= r.X - prevX;
						prevX = r.X;
					}
					if (x > 0) {
						int rx = leftToRight ? prevX : r.Right - prevX - x;
						float hh = (float)(dy * h);
						float yy = r.Bottom - hh;
						if (hh > 0) {
							// Segments whose load exceeds the resource's MaxUnits are filled with
							// the hatched overload brush; others use the solid chart color.
							g.FillRectangle(h <= maxResUse ? chartBrush : overAllocatedBrush, rx, yy, x, hh);
						}
						if (h > 0) {
							g.DrawLine(overAllocatedPen, rx, yy, rx + x - 1, yy);
						}

						// draw the line at the end of the current value
						float yLine = (float)(r.Bottom - dy * _chartPoints.GetY(n));
						int rxLine = leftToRight ? rx + x - 1 : rx;
						g.DrawLine(overAllocatedPen, rxLine, yLine, rxLine, yy);
					}
					prevX += x;
					h = _chartPoints.GetY(n);
				}

				// The MaxUnits level is drawn as two lines one pixel apart, so it reads as a
				// two-pixel line across the chart.
				float maxResYLine = r.Bottom - (float)((Resource.MaxUnits) * dy);
				g.DrawLine(maxLinePen, TimeRectangle.X, maxResYLine, TimeRectangle.Right, maxResYLine);
				maxResYLine += 1.0f;
				g.DrawLine(maxLinePen, TimeRectangle.X, maxResYLine, TimeRectangle.Right, maxResYLine);
			}
			finally {
				chartBrush.Dispose();
				overAllocatedBrush.Dispose();
				overAllocatedPen.Dispose();
				maxLinePen.Dispose();
			}
		}

		/// <summary>
		/// Skips an empty rectangle. Each indicator is painted with the time rectangle as its
		/// bounds, under a clip that is restored afterwards.
		/// </summary>
		private void PaintDateIndicators(Graphics g) {
			if (DateIndicators.Count != 0) {
				Region clip = g.Clip;
				RectangleF clipFloat = TimeRectangle;
				if (clipFloat.Height == 0 || clipFloat.Width == 0) {
					return;
				}
				g.IntersectClip(clipFloat);
				try {
					foreach (DateIndicator indicator in DateIndicators) {
						indicator.Paint(g, clipFloat);
					}
				} finally {
					g.Clip = clip;
				}
			}
		}
		
		/// <summary>
		/// OnPaint calls this with false before the bars and true after them, so grids can be
		/// placed beneath or on top of the chart.
		/// </summary>
		private void PaintGrids(Graphics g, bool showOnTop) {
			_grids.Paint(g, TimeRectangle, showOnTop, true, this.Resource);
		}
	}
}
