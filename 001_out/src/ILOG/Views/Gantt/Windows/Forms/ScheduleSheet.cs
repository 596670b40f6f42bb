using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using ILOG.Views.Internal;
using ILOG.Views.Internal.Collections;
using ILOG.Views.Internal.Drawing;
using ILOG.Views.Gantt.Windows.Forms;
using ILOG.Views.Gantt.Data;

namespace ILOG.Views.Gantt.Windows.Forms
{
	#region ScheduleSheet

	/// <summary>
	/// Displays a chart where each line represents activity bars for the
	/// reservations of a resource along the time.
	/// The component must be connected to a resource table.
	///
	/// Properties:
	/// <list type="bullet">
	/// <item><description><see cref="ActivityLayoutStyle"/></description></item>
	/// <item><description><see cref="CanMoveReservation"/></description></item>
	/// <item><description><see cref="CanCopyReservation"/></description></item>
	/// <item><description><see cref="RowController"/></description></item>
	/// </list>
	/// 
	/// Events:
	/// <list type="bullet">
	/// <item><description><see cref="OnActivityLayoutStyleChanged"/></description></item>
	/// <item><description><see cref="OnCanMoveReservationChanged"/></description></item>
	/// <item><description><see cref="OnCanCopyReservationChanged"/></description></item>
	/// <item><description><see cref="OnBeforeMoveReservation"/></description></item>
	/// <item><description><see cref="RowLayoutStyle"/></description></item>
	/// <item><description><see cref="QueryReservationZOrder"/></description></item>
	/// <item><description><see cref="LayoutReservations"/></description></item>
	/// </list>
	/// </summary>
	/// <seealso cref="GanttSheet"/>
	[Description("Displays a chart where each line represents activity bars for the reservations of a resource along the time. The component must be connected to a resource table.")]
	[LicenseProvider(typeof(ILOG.Views.Internal.ILOGGanttLicenseProvider))]
	public class ScheduleSheet : GanttSheet
	{
		private static readonly object EVENT_ACTIVITYLAYOUT = new object();
		private static readonly object EVENT_CANMOVERESERVATION = new object();
		private static readonly object EVENT_MOVERESERVATION_MODE = new object();
		private static readonly object EVENT_MOVERESERVATION_CURSOR = new object();
		private static readonly object EVENT_BEFORE_MOVERESERVATION = new object();
		private static readonly object EVENT_CANCOPYRESERVATION = new object();
		private static readonly object EVENT_COPYRESERVATION_CURSOR = new object();

		private const ushort FlagMovingActivity = 1;
		private const ushort FlagMovingReservation = 2;
		private const ushort FlagCopyingReservation = 4 | FlagMovingReservation;
		private const ushort FlagCanMoveReservation = 8;
		private const ushort FlagCanCopyReservation = 16;
		private const ushort FlagSelectingRows = 32;
		private const ushort FlagInteractionStart = 64;
		private const ushort FlagMovingActivityStarted = 128;
		private const ushort FlagMovingReservationAllowed = 256;

		private ushort _flags;
		private ActivityBarStyle.EditAction _activityInteractionMode;
		private IReservation _movedReservation;
		private ActivityBarStyle.HitTestInfo _movedReservationBarStyleInfo;
		private IResource _toResource;
		private Point _clickPoint;
		private DateTime _clickTime;
		private DateTimeInterval _initialTimeInterval;
		private DateTimeInterval _ghostTimeInterval;
		private float _ghostY;
		private float _ghostHeight;
		private bool _oldTimeLineAdjusting;
		private Cursor _moveReservationCursor;
		private Cursor _copyReservationCursor;
		private bool _cancelInteraction;
		private int _selectionAnchor = -1;
		private MoveReservationMode _moveReservationMode = MoveReservationMode.WithKeyboardOnly;

		internal sealed class ReservationGraphicInfo
		{
			private IReservation _reservation;
			private ScheduleSheet _sheet;
			private ScheduleSheetRow _row;

			// Used by partitioning process and as row offset for painting.
			private float _offset; // number of additional pixels above the row for the bar center.
			private int _yLevel; // internal for layout
			private int _levels; // internal for layout

			// Service variable for layout routine
			internal int zOrder;

			/// <summary>
			/// Constructor
			/// </summary>
			public ReservationGraphicInfo(ScheduleSheetRow row, IReservation reservation)
			{
				_sheet = row.Sheet;
				_row = row;
				_reservation = reservation;
			}

			/// <summary>
			/// Returns the row of this reservation graphic.
			/// </summary>
			public ScheduleSheetRow Row
			{
				get { return _row; }
			}

			/// <summary>
			/// Returns the reservation.
			/// </summary>
			public IReservation Reservation
			{
				get { return _reservation; }
			}

			/// <summary>
			/// Returns the activity.
			/// </summary>
			public IActivity Activity
			{
				get { return _reservation.Activity; }
			}

			public float Offset
			{
				get { return _offset; }
				set { _offset = value; }
			}

			public int YLevel
			{
				get { return _yLevel; }
				set { _yLevel = value; }
			}

			public int Levels
			{
				get { return _levels; }
				set { _levels = value; }
			}

			/// <summary>
			/// Returns the collection of styles that apply to this reservation.
			/// </summary>
			/// <seealso cref="ScheduleSheet.GetActivityBarStyles"/>
			public ActivityBarStyleCollection GetActivityBarStyles()
			{
				return _sheet.GetActivityBarStyles(_reservation);
			}

			/// <summary>
			/// Paints this reservation on the given graphics.
			/// </summary>
			/// <param name="g">The graphics used to paint the graphic.</param>
			/// <param name="rowIndex">The row containing the reservation.</param>
			/// <param name="rowBounds">The bounds of the row.</param>
			/// <param name="font">The font to use when painting text.</param>
			/// <param name="fore">The brush to use when painting text.</param>
			/// <param name="back">The brush to use when erasing text.</param>
			/// <param name="nextAboveTextBBox">The clipping area of text bounds for next activity bar.</param>
			/// <param name="nextBelowTextBBox">The clipping area of text bounds for next activity bar.</param>
			public void Paint(Graphics g, int rowIndex, Rectangle rowBounds, Font font, Brush fore, Brush back, object nextAboveTextBBox, object nextBelowTextBBox)
			{
				ActivityBarStyleCollection styles = _sheet.GetActivityBarStyles(_reservation);
				if (styles != null)
				{
					ActivityBarStyle.ActivityBarStylePaintContext context = 
						new ActivityBarStyle.ActivityBarStylePaintContext(_sheet, rowIndex, _reservation, font, fore, back,
						                                                  (int)(rowBounds.Y + _offset));
					context.topTextClip = nextAboveTextBBox;
					context.bottomTextClip = nextBelowTextBBox;
					context.paintTopText = (_sheet.GetActivityLayoutStyle(_reservation.Resource) ==
					                        ActivityLayoutStyle.Sequential ||
					                        (_yLevel <= 0 ||
					                         _offset >= _yLevel*_sheet.GetStyleHeight(2)));
					styles.Paint(g, context);
				}
			}

			/// <summary>
			/// Returns the text bounds of this reservation on the given graphics.
			/// </summary>
			/// <param name="g">The graphics used to compute the text bounds.</param>
			/// <param name="top">true to select the top text or false for the bottom text.</param>
			/// <returns></returns>
			public RectangleF GetTextBounds(Graphics g, bool top)
			{
				if (!_row.LayoutValid)
					_row.Layout();
				ActivityBarStyleCollection styles = _sheet.GetActivityBarStyles(_reservation);
				if (styles == null)
				{
					return Rectangle.Empty;
				}
				else
				{
					return styles.GetTextBounds(g, _reservation, _sheet, _sheet.Font, (int)(_sheet.GetRowPosition(_sheet.GetRowIndex(_reservation.Resource)) + _offset), top);
				}
			}
			
			/// <summary>
			/// Returns the bar bounds of this reservation on the given graphics.
			/// </summary>
			public RectangleF GetBarBounds(Graphics g)
			{
				if (!_row.LayoutValid)
					_row.Layout();
				ActivityBarStyleCollection styles = _sheet.GetActivityBarStyles(_reservation);
				if (styles == null)
				{
					return Rectangle.Empty;
				}
				else
				{
					return styles.GetBarAndSymbolBounds(g, _reservation, _sheet, (int)(_sheet.GetRowPosition(_sheet.GetRowIndex(_reservation.Resource)) + _offset));
				}
			}

			/// <summary>
			/// Returns the bounds of this reservation on the given graphics.
			/// </summary>
			public RectangleF GetBounds(Graphics g)
			{
				if (!_row.LayoutValid)
					_row.Layout();
				ActivityBarStyleCollection styles = _sheet.GetActivityBarStyles(_reservation);
				if (styles == null)
				{
					return RectangleF.Empty;
				}
				else
				{
					return styles.GetBounds(g, _reservation, _sheet, _sheet.Font, (int)(_sheet.GetRowPosition(_sheet.GetRowIndex(_reservation.Resource)) + _offset));
				}
			}

			/// <summary>
			/// Returns true if the point is in the reservation.
			/// </summary>
			public bool ContainsBar(Graphics g, Point point)
			{
				return GetBarBounds(g).Contains(point);
			}
		}

		internal class ScheduleSheetRow : GanttSheetRow
		{
			private IResource _resource;
			private List<ReservationGraphicInfo> _graphics;
			private bool _layoutValid;
			private bool _distributionValid;
			private int _preferredHeight = -1;

			/// <summary>
			/// Constructor.
			/// </summary>
			public ScheduleSheetRow(ScheduleSheet sheet, int height, IResource resource)
				: base(sheet, height, resource)
			{
				_resource = resource;
				ICollection reservations = resource.Reservations;
				int count = reservations.Count;
				_graphics = new List<ReservationGraphicInfo>(count);
				foreach (IReservation reservation in reservations)
				{
					AddReservation(reservation);
				}
			}

			/// <summary>
			/// Returns the resource of this row.
			/// </summary>
			public IResource Resource
			{
				get { return _resource; }
			}


			/// <summary>
			/// Returns the ScheduleSheet containing this row.
			/// </summary>
			public ScheduleSheet Sheet
			{
				get { return (ScheduleSheet)sheet; }
			}

			public IList<ReservationGraphicInfo> Graphics
			{
				get { return _graphics; }
			}

			/// <summary>
			/// Adds reservations to the collection of reservations in a row.
			/// </summary>
			public void AddReservations(ICollection reservations)
			{
				List<ReservationGraphicInfo> added = new List<ReservationGraphicInfo>(reservations.Count);
				foreach (IReservation reservation in reservations)
				{
					ReservationGraphicInfo graphic = Sheet.GetReservationGraphic(reservation);
					if (graphic == null)
					{
						graphic = new ReservationGraphicInfo(this, reservation);
						added.Add(graphic);
						Sheet.SetReservationGraphic(reservation, graphic);
					}
				}
				if (added.Count != 0)
				{
					_graphics.AddRange(added);
					InvalidateLayout();
				}
			}

			/// <summary>
			/// Adds a reservation in a row.
			/// </summary>
			/// <param name="reservation"></param>
			public void AddReservation(IReservation reservation)
			{
				ReservationGraphicInfo graphic = Sheet.GetReservationGraphic(reservation);
				if (graphic == null)
				{
					graphic = new ReservationGraphicInfo(this, reservation);
					_graphics.Add(graphic);
					Sheet.SetReservationGraphic(reservation, graphic);
					InvalidateLayout();
				}
			}

			/// <summary>
			/// Removes a reservation in a row.
			/// </summary>
			/// <param name="reservation"></param>
			public void RemoveReservation(IReservation reservation)
			{
				for (int i = 0; i < _graphics.Count; i++)
				{
					ReservationGraphicInfo current = _graphics[i];
					if (current.Reservation == reservation)
					{
						_graphics.RemoveAt(i);
						Sheet.RemoveReservationGraphic(reservation);
						InvalidateLayout();
						break;
					}
				}
			}

			/// <summary>
			/// Should be called by anything that modifies reservations which
			/// only affects the distribution of reservations.
			/// </summary>
			public void InvalidateLayoutDistribution()
			{
				_distributionValid = false;
			}

			/// <summary>
			/// Should be called by anything that modifies reservations.
			/// </summary>
			public void InvalidateLayout()
			{
				_layoutValid = false;
			}

			/// <summary>
			/// Whether the layout is still valid or not.
			/// </summary>
			public bool LayoutValid
			{
				get { return _layoutValid && _distributionValid; }
			}

			/// <summary>
			/// Computes the current layout, if invalidated.
			/// </summary>
			internal void Layout()
			{
				if (!_layoutValid)
					DoLayout();
				else if (!_distributionValid)
					UpdateReservationsDistribution();
				_layoutValid = true;
				_distributionValid = true;
			}

			/// <summary>
			/// Computes the layout.
			/// </summary>
			private void DoLayout()
			{
				int count = _graphics.Count;
				if (count != 0)
				{
					ScheduleSheet sheet = Sheet;
					for (int i = 0; i < count; i++)
					{
						ReservationGraphicInfo info = _graphics[i];
						info.Offset = 0;
						info.YLevel = 0;
						info.zOrder = sheet.GetZOrder(info.Reservation);
					}

					// Sorting mandatory for partitioning process
					MergeSort<ReservationGraphicInfo>.Sort(_graphics, sheet._startTimeComparer);

					ActivityLayoutStyle activityLayout = sheet.GetActivityLayoutStyle(Resource);
					if (activityLayout != ActivityLayoutStyle.Sequential)
					{
						LayoutReservations();
					}

					Sheet.DoLayoutReservations(this);

					// Sorting mandatory for display purpose.
					IComparer<ReservationGraphicInfo> comp = (activityLayout == ActivityLayoutStyle.Pretty) ? (IComparer<ReservationGraphicInfo>)sheet._levelComparer : sheet._zOrderComparer;
					MergeSort<ReservationGraphicInfo>.Sort(_graphics, comp);
				}

				if (Sheet.AutoSizedRows)
				{
					float maxOffset = 0f;
					int n = _graphics.Count;
					for (int j = 0; j < n; j++)
					{
						ReservationGraphicInfo info = _graphics[j];
						maxOffset = Math.Max(maxOffset, info.Offset);
					}
					// this is because an activity on the first line lies at the
					// strict middle of the row height.
					_preferredHeight = (int)Math.Ceiling(maxOffset + Sheet.GetStyleHeight(2) + 2);
					Sheet.SetRowHeight(Sheet.GetRowIndex(_resource), _preferredHeight);
				}
			}

			protected override void OnRowHeightChanged()
			{
				if (!Sheet.AutoSizedRows)
				{
					InvalidateLayoutDistribution();
					if (Sheet.LayoutReservations != null)
						InvalidateLayout();
				}
			}

			private float GetChannelHeight()
			{
				return Math.Max(0, Height - 4);
			}

			private float ComputeActivityGraphicOffset(int levels)
			{
				if (Sheet.AutoSizedRows)
				{
					return sheet.GetStyleHeight(2);
				}
				else
				{
					float offset = (levels > 1) ? (GetChannelHeight() - sheet.GetStyleHeight()) / (float)(levels - 1) : 0;
					return Math.Max(0, Math.Min(offset, sheet.GetStyleHeight(2)));
				}
			}

			private void UpdateReservationsDistribution()
			{
				int count = _graphics.Count;
				for (int i = 0; i < count; i++)
				{
					ReservationGraphicInfo info = _graphics[i];
					float levelHeight = ComputeActivityGraphicOffset(info.Levels);
					info.Offset = levelHeight * info.YLevel;
				}
			}

			private void DistributeReservations(int start, int end, int levels)
			{
				float levelHeight = ComputeActivityGraphicOffset(levels);
				for (; start <= end; start++)
				{
					ReservationGraphicInfo info = _graphics[start];
					info.Offset = levelHeight * info.YLevel;
					info.Levels = levels;
				}
			}

			// exploits start-time sorting to compute levels for us.
			private void LayoutReservations()
			{
				ArrayList levels = new ArrayList(5);

				int partitionStart = -1;
				int count = _graphics.Count;
				int preferred = 0;
				DateTime maxTime = DateTime.MinValue;
				DateTime last = DateTime.MinValue;

				for (int i = 0; i < count; i++)
				{
					ReservationGraphicInfo graphic = _graphics[i];
					IActivity activity = graphic.Activity;
					DateTime time = activity.StartTime;
					if (time > maxTime)
					{
						if (partitionStart >= 0)
						{
							DistributeReservations(partitionStart, i - 1, levels.Count);
						}
						preferred = 0;
						partitionStart = i;
						levels.Clear();
					}

					if (partitionStart == i || time > last)
					{
						preferred = 0;
					}

					int j = preferred;
					int m = levels.Count;
					for (; j < m; j++)
					{
						if (time >= (DateTime)levels[j])
							break;
					}

					graphic.YLevel = j;
					preferred = j;

					DateTime endTime = activity.EndTime;
					if (j < m)
					{
						if (endTime > (DateTime)levels[j])
						{
							levels[j] = endTime;
						}
					}
					else
					{
						levels.Add(endTime);
					}
					if (endTime > maxTime)
						maxTime = endTime;

					last = time;
				}
				if (partitionStart >= 0)
				{
					DistributeReservations(partitionStart, count - 1, levels.Count);
				}
			}

			/// <summary>
			/// Removes reservations in a row.
			/// </summary>
			public void Clear()
			{
				foreach (ReservationGraphicInfo graphic in _graphics)
				{
					Sheet.RemoveReservationGraphic(graphic.Reservation);
				}
				_graphics.Clear();
				InvalidateLayout();
			}

			/// <summary>
			/// Resets the graphics of this row 
			/// (reset must be done at component level too)
			/// </summary>
			public void Reset()
			{
				Clear();
				ICollection reservations = _resource.Reservations;
				int count = reservations.Count;
				_graphics = new List<ReservationGraphicInfo>(count);
				AddReservations(reservations);
				InvalidateLayout();
			}

			// Returns the interval used to paint this row.
			private DateTimeInterval GetPaintInterval()
			{
				DateTimeInterval visible = sheet.VisibleTimeInterval;
				TimeSpan duration = visible.Duration;
				DateTime start = visible.Start;
				visible.SetInterval(start.Subtract(duration), visible.End.Add(duration));
				return visible;
			}

			/// <summary>
			/// Returns the reservation of the row at the given point.
			/// </summary>
			public IReservation GetReservation(Point p)
			{
				if (!LayoutValid)
					Layout();

				// Note: this method does not take the offset of this row into account.
				IReservation result = null;

				using (Graphics g = Sheet.CreateGraphics())
				{
					DateTimeInterval visible = GetPaintInterval();
					for (int k = _graphics.Count - 1; k >= 0; k--)
					{
						ReservationGraphicInfo info = _graphics[k];
						if (info.Reservation.Activity.TimeInterval.Overlaps(visible))
						{
							if (info.ContainsBar(g, p))
							{
								result = info.Reservation;
								break;
							}
						}
					}
				}

				return result;
			}

			/// <summary>
			/// Paints a row of the component on the given graphics.
			/// </summary>
			/// <param name="g">The graphics used for painting the row.</param>
			/// <param name="rowIndex">The index of the row</param>
			/// <param name="rowBounds">The bounds of the row.</param>
			/// <param name="font">The font to use for painting text.</param>
			/// <param name="fore">The foreground brush to use for painting text.</param>
			/// <param name="back">The background brush to use for erasing text.</param>
			/// <param name="rightToLeft">Whether or not to paint the row from right to left.</param>
			public void Paint(Graphics g, int rowIndex, Rectangle rowBounds, Font font, Brush fore, Brush back, bool rightToLeft)
			{
				// Logically, this should be done earlier, but there are some
				//  possible optimizations inside, and we factorize the check.
				if (!LayoutValid)
					Layout();

				// Performance improvement:
				//  only consider activities overlapping the visible time interval when painting.
				// We first precompute the visible interval.
				int topLines = Sheet.ActivityBarStyles.TopLinesCount();
				int bottomLines = Sheet.ActivityBarStyles.BottomLinesCount();

				// The interval to paint
				DateTimeInterval visible = GetPaintInterval();
				for (int count = _graphics.Count, i = 0; i < count; i++)
				{
					ReservationGraphicInfo info = _graphics[i];

					// Search for available empty space within the current row but above the graphic, and below the graphic.
					object aboveTextBounds = null, belowTextBounds = null;
					if (topLines > 0 || bottomLines > 0)
					{
						int r = i + 1;
						// when false it indicates the area is already taken by text from another activity.
						bool availableTop = topLines == 0;
						bool availableBottom = bottomLines == 0;
						for (; r < count; r++)
						{
							ReservationGraphicInfo o = _graphics[r];
							IActivity otherActivity = o.Activity;
							DateTimeInterval otherTimeInterval = otherActivity.TimeInterval;
							// no need to go further, because no more activities are available for the current time interval.
							if (!otherTimeInterval.Overlaps(visible))
								break;

							if (o.Offset == info.Offset)
							{
								ActivityBarStyleCollection otherStyles = o.GetActivityBarStyles();
								if (!availableTop && otherStyles.HasTopOrBottomText(otherActivity, true))
								{
									aboveTextBounds = o.GetTextBounds(g, true);
									availableTop = true;
								}
								if (!availableBottom && otherStyles.HasTopOrBottomText(otherActivity, false))
								{
									belowTextBounds = o.GetTextBounds(g, false);
									availableBottom = true;
								}
							}
							if (availableTop)
							{
								if (availableBottom)
								{
									// nothing more to do for this activity
									break;
								}
							}
						}
					}

					if (info.Activity.TimeInterval.Overlaps(visible))
						info.Paint(g, rowIndex, rowBounds, font, fore, back, aboveTextBounds, belowTextBounds);
				}
			}
		}

		private class ScheduleSheetRowCollection : GanttSheetRowCollection
		{
			public ScheduleSheetRowCollection(ScheduleSheet sheet)
				: base(sheet)
			{
			}

			public new ScheduleSheetRow this[int index]
			{
				get { return Items[index] as ScheduleSheetRow; }
				set { Items[index] = value; }
			}

			/// <summary>
			/// Returns the ScheduleSheet containing this collection.
			/// </summary>
			public new ScheduleSheet Sheet
			{
				get { return (ScheduleSheet)base.Sheet; }
			}

			public override GanttSheetRow NewInstance(int height, object node)
			{
				if (node is IResource)
					return new ScheduleSheetRow(Sheet, height, (IResource)node);
				else
					return new GanttSheetRow(Sheet, height, node);
			}

			/// <summary>
			/// Clears the collection
			/// </summary>
			protected override void ClearItems()
			{
				base.ClearItems();
				Sheet._reservations.Clear();
			}

			/// <summary>
			/// Removes a range of rows from the collection.
			/// </summary>
			/// <param name="index"></param>
			/// <param name="count"></param>
			protected override void RemoveItems(int index, int count)
			{
				for (int i = index; i < index + count; i++)
				{
					ScheduleSheetRow row = this[i];
					if (row != null)
					{
						row.Clear();
					}
				}
				base.RemoveItems(index, count);
			}
		}

		private class LevelComparer : IComparer<ReservationGraphicInfo>
		{
			public int Compare(ReservationGraphicInfo x, ReservationGraphicInfo y)
			{
				int xZOrder = x.zOrder;
				int yZOrder = y.zOrder;

				if(xZOrder == yZOrder)
				{
					return x.YLevel.CompareTo(y.YLevel);
				}

				return xZOrder < yZOrder ? -1 : 1;
			}
		}

		private class ZOrderComparer : IComparer<ReservationGraphicInfo>
		{
			public int Compare(ReservationGraphicInfo x, ReservationGraphicInfo y)
			{
				return x.zOrder.CompareTo(y.zOrder);
			}
		}

		private class StartTimeComparer : IComparer<ReservationGraphicInfo>
		{
			public int Compare(ReservationGraphicInfo x, ReservationGraphicInfo y)
			{
				return x.Activity.StartTime.CompareTo(y.Activity.StartTime);
			}
		}
		
		private ActivityLayoutStyle _activityLayout = ActivityLayoutStyle.Pretty;

		private readonly LevelComparer _levelComparer = new LevelComparer();
		private readonly StartTimeComparer _startTimeComparer = new StartTimeComparer();
		private readonly ZOrderComparer _zOrderComparer = new ZOrderComparer();
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public ScheduleSheet() : this(true)
		{
		}

		internal ScheduleSheet(bool checkLicense)
			: base(checkLicense)
		{
			_rows = new ScheduleSheetRowCollection(this);
			_moveReservationCursor = SizeNSCursor;
			_copyReservationCursor = SizeNSPlusCursor;
			CanMoveReservation = true;
			CanCopyReservation = true;
		}

		private void SetFlag(ushort flag, bool value)
		{
			if (value)
				_flags |= flag;
			else
				_flags = (ushort)(_flags & ~flag);
		}

		private bool GetFlag(ushort flag)
		{
			return (_flags & flag) == flag;
		}

		/// <summary>
		/// Indicates how the activities of each row are laid out.
		/// </summary>
		[DefaultValue(ActivityLayoutStyle.Pretty)]
		[Browsable(true)]
		[Localizable(true)]
		[Description("The style of layout for activities in a schedule sheet row.")]
		[Category("Appearance")]
		public ActivityLayoutStyle ActivityLayoutStyle
		{
			get
			{
				return _activityLayout;
			}
			set
			{
				if (value != _activityLayout)
				{
					_activityLayout = value;
					ReLayoutRows();
					OnActivityLayoutStyleChanged(EventArgs.Empty);
				}
			}
		}

		private RowLayoutStyleEventArgs _rowLayoutStyleEventArgs;

		/// <summary>
		/// Event fired to query the layout style that will be used to layout the reservation of
		/// a specified resource.
		/// </summary>
		[Category("Appearance")]
		[Description("Event fired to query the layout style that will be used to layout the reservation of a specified resource.")]
		public event RowLayoutStyleEventHandler RowLayoutStyle;

		/// <summary>
		/// Used by code serialization: returns the activity layout style for a resource.
		/// </summary>
		/// <param name="resource">The resource.</param>
		/// <returns>The style of the resource row.</returns>
		/// <seealso cref="RowLayoutStyle"/>
		public virtual ActivityLayoutStyle GetActivityLayoutStyle(IResource resource)
		{
			if (RowLayoutStyle != null)
			{
				if (_rowLayoutStyleEventArgs == null)
				{
					_rowLayoutStyleEventArgs = new RowLayoutStyleEventArgs(resource);
				}
				else
				{
					_rowLayoutStyleEventArgs.SetResource(resource);
				}
				_rowLayoutStyleEventArgs.ActivityLayoutStyle = ActivityLayoutStyle;
				RowLayoutStyle(this, _rowLayoutStyleEventArgs);
				_rowLayoutStyleEventArgs.SetResource(null);
				return _rowLayoutStyleEventArgs.ActivityLayoutStyle;
			}
			else
			{
				return ActivityLayoutStyle;
			}
		}

		/// <summary>
		/// Invalidates the layout of all rows. Typically used after changing the activity layout style of resources.
		/// </summary>
		public void ReLayoutRows()
		{
			int n = RowCount;
			for (int i = 0; i < n; i++)
			{
				ScheduleSheetRow row = ScheduleSheetRowAt(i);
				if (row != null)
				{
					row.InvalidateLayout();
				}
			}
			InternalInvalidate();
		}

		/// <summary>
		/// Occurs when the <see cref="ActivityLayoutStyle"/> property is changed on the control.
		/// </summary>
		[Description("Occurs when the ActivityLayoutStyle property is changed on the control.")]
		[Category("Property Changed")]
		public event EventHandler ActivityLayoutStyleChanged
		{
			add { Events.AddHandler(EVENT_ACTIVITYLAYOUT, value); }
			remove { Events.RemoveHandler(EVENT_ACTIVITYLAYOUT, value); }
		}

		/// <summary>
		/// Raises the ActivityLayoutStyleChanged event.
		/// </summary>
		protected virtual void OnActivityLayoutStyleChanged(EventArgs e)
		{
			FireEvent(EVENT_ACTIVITYLAYOUT, e);
		}

		private void FireEvent(object key, EventArgs e)
		{
			EventHandler eh = (EventHandler)Events[key];
			if (eh != null)
				eh(this, e);
		}

		/// <summary>
		/// Creates the default bar styles in the activityBarStyles collection property.
		/// </summary>
		/// <seealso cref="ActivityBarStyleCollection"/>
		/// <seealso cref="ActivityBarStyle"/>
		protected override void CreateDefaultBarStyles()
		{
			ActivityBarStyle style;

			// Default style for for activities.
			style = new ActivityBarStyle();
			style.InsideText.Value = "Name";
			style.Name = GanttResourceManager.GetString("ActivityStyleName");
			style.StyleFor = "Normal";
			ActivityBarStyles.Add(style);

			// Default style for activities that are summaries.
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

			// Default style for milestone activities
			style = new ActivityBarStyle();
			style.Name = GanttResourceManager.GetString("MilestoneStyleName");
			style.ToProperty = "StartTime";
			style.StyleFor = "Milestone";
			style.Bar.TopMargin = 1.0f;
			style.StartSymbol.Color = Color.Black;
			style.StartSymbol.BorderColor = Color.Black;
			style.StartSymbol.Shape = BarSymbolShape.Diamond;
			ActivityBarStyles.Add(style);
		}

		private QueryReservationZOrderEventArgs _queryZOrderArgs;

		/// <summary>
		/// Queries the z-order of the given reservation.
		/// </summary>
		/// <param name="reservation">The reservation to use.</param>
		/// <returns>The reservation z-order.</returns>
		/// <seealso cref="QueryReservationZOrder"/>
		private int GetZOrder(IReservation reservation)
		{
			if (QueryReservationZOrder != null)
			{
				if (_queryZOrderArgs == null)
				{
					_queryZOrderArgs = new QueryReservationZOrderEventArgs(reservation);
				}
				// to avoid sorting in event handlers
				_queryZOrderArgs.ZOrder = 0;
				_queryZOrderArgs.SetReservation(reservation);
				QueryReservationZOrder(this, _queryZOrderArgs);
				_queryZOrderArgs.SetReservation(null);
				return _queryZOrderArgs.ZOrder;
			}
			return 0;
		}

		private void DoLayoutReservations(ScheduleSheetRow row)
		{
			if (LayoutReservations != null)
			{
				LayoutReservationsEventArgs args = new LayoutReservationsEventArgs(row);
				LayoutReservations(this, args);
			}
		}

		/// <summary>
		/// Event fired to query the z-order of a reservation in a row.
		/// </summary>
		[Description("Event fired to query the z-order of a reservation in a row.")]
		[Category("Appearance")]
		public event QueryReservationZOrderEventHandler QueryReservationZOrder;

		/// <summary>
		/// Event fired to layout reservations in a row.
		/// </summary>
		[Category("Appearance")]
		[Description("Event fired to layout reservations in a row.")]
		public event LayoutReservationsEventHandler LayoutReservations;
		/// <summary>
		/// Called by the system when the component needs repainting.
		/// </summary>
		/// <param name="pe"></param>
		[SecurityPermission(SecurityAction.Assert, Unrestricted = true)]
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);

			PaintCurrentInteraction(pe.Graphics);
		}
		// Paint the ghost of the current interaction
		private void PaintCurrentInteraction(Graphics g)
		{
			if (GetFlag(FlagMovingReservation) || (!InstantEditing && (GetFlag(FlagMovingActivity) || GetFlag(FlagInteractionStart))))
			{
				using (Pen pen = new Pen(new HatchBrush(HatchStyle.Percent50, SystemColors.WindowText, Color.Transparent), 2))
				{
					Rectangle bounds = GetActivityGhostBounds();
					bounds.Inflate(-1, -1);
					g.DrawRectangle(pen, bounds);
				}
			}
		}

		protected internal override void PaintRow(Graphics g, int rowIndex, Rectangle rowBounds, Font font, Brush fore, Brush back, bool rightToLeft)
		{
			ScheduleSheetRow row = ScheduleSheetRowAt(rowIndex);
			if (row != null)
			{
				row.Paint(g, rowIndex, rowBounds, font, fore, back, rightToLeft);
			}
			base.PaintRow(g, rowIndex, rowBounds, font, fore, back, rightToLeft);
		}

		/// <summary>
		/// Returns the row of a resource.
		/// </summary>
		/// <param name="resource">The resource to use.</param>
		/// <returns></returns>
		public int GetRowIndex(IResource resource)
		{
			IResourceRowController rowController = RowController;
			if (rowController == null)
				return -1;
			return rowController.IndexOfRow(resource);
		}

		/// <summary>
		/// Returns the resource of a row.
		/// </summary>
		/// <param name="rowIndex">The index of the row.</param>
		/// <returns></returns>
		public IResource GetResourceAt(int rowIndex)
		{
			IResourceRowController rowController = RowController;
			if (rowController != null)
			{
				return rowController.GetResourceAt(rowIndex);
			}
			return null;
		}

		/// <summary>
		/// The row controller for this graphical sheet.
		/// </summary>
		[DefaultValue(null)]
		[Category("Data")]
		[Description("The row controller for this schedule sheet.")]
		public new IResourceRowController RowController
		{
			get { return (IResourceRowController)base.RowController; }
			set { base.RowController = value; }
		}

		/// <summary>
		/// Checks the type of the new row controller.
		/// </summary>
		protected override void OnGanttRowControllerChanging(IGanttRowController rowController)
		{
			if (rowController != null && !(rowController is IResourceRowController))
				throw new NotSupportedException("The row controller must implement IResourceRowController");
			base.OnGanttRowControllerChanging(rowController);
		}

		#region Reset

		/// <summary>
		/// Called when the GanttModel property is changing.
		/// The default behavior removes event listeners from the previous model.
		/// </summary>
		/// <seealso cref="OnGanttModelChanged"/>
		protected override void OnGanttModelChanging()
		{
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

		/// <summary>
		/// Called immediately after the GanttModel property is changed.
		/// The default behavior registers event listeners onto the new model.
		/// </summary>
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

		// Handles changes in the _gantt model.
		private void ResourcesChanged(object sender, ResourcesChangeEventArgs e)
		{
			if (_movedReservation != null && !_movedReservation.IsInModel)
			{
				StopInteraction();
			}
			switch (e.Action)
			{
				case ResourcesAction.PropertyChange:
					ResetActivityBarStyleCache(e.Resource.Reservations);
					InvalidateResource(e.Resource);
					break;
			}
		}

		private void ResourcesChanging(object sender, ResourcesChangeEventArgs e)
		{
		}

		private void ActivitiesRemoved(ICollection<IActivity> activities)
		{
			foreach (IActivity activity in activities)
			{
				ResetActivityBarStyleCache(activity.Reservations);
				if (activity.ChildActivities.Count > 0)
				{
					ActivitiesRemoved(activity.ChildActivities);
				}
			}
		}

		private void ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
		{
			switch (e.Action)
			{
				case ActivitiesAction.Delete:
					ActivitiesRemoved(e.Children);
					break;
				case ActivitiesAction.PropertyChange:
					OnActivityPropertyChanged(e);
					break;
				case ActivitiesAction.Add:
					break;
				default: // a reset in practice
					ResetActivityBarStylesCache();
					InternalInvalidate();
					break;
			}
		}

		private void ActivitiesChanging(object sender, ActivitiesChangeEventArgs e)
		{
			switch (e.Action)
			{
				case ActivitiesAction.PropertyChange:
					OnActivityPropertyChanging(e);
					break;
			}
		}

		private void ReservationsChanging(object sender, ReservationsChangeEventArgs e)
		{
			switch (e.Action)
			{
				case ReservationsAction.Delete:
					OnReservationsDeleting(e.Reservations);
					break;
				case ReservationsAction.PropertyChange:
					if (e.Property != "Resource" )
					{
						InvalidateReservation(e.Reservation);
					}
					break;
			}
		}

		private void ReservationsChanged(object sender, ReservationsChangeEventArgs e)
		{
			_tooltipObject = null;

			switch (e.Action)
			{
				case ReservationsAction.Add:
					OnReservationsAdded(e.Reservations);
					break;
				case ReservationsAction.Delete:
					OnReservationsDeleted(e.Reservations);
					break;
				case ReservationsAction.PropertyChange:
					OnReservationPropertyChanged(e);
					break;
				case ReservationsAction.Reset:
					OnReservationsReset();
					break;
			}
		}

		private void OnReservationPropertyChanged(ReservationsChangeEventArgs e)
		{
			ResetActivityBarStyleCache(e.Reservation);
			if (e.Property == "Resource")
			{
				OnReservationResourceChanged(e.Reservation, e.Value as IResource, e.OldValue as IResource);
			}
			else
			{
				InvalidateReservation(e.Reservation);
			}
		}

		private void OnReservationResourceChanged(IReservation reservation, IResource newResource, IResource oldResource)
		{
			if (oldResource != null)
			{
				int oldRowIndex = GetRowIndex(oldResource);
				if (oldRowIndex != -1)
				{
					ScheduleSheetRow row = ScheduleSheetRowAt(oldRowIndex);
					if (row != null)
					{
						row.RemoveReservation(reservation);
						InvalidateResource(row.Resource);
					}
				}
			}
			if (newResource != null)
			{
				int newRowIndex = GetRowIndex(newResource);
				if (newRowIndex != -1)
				{
					ScheduleSheetRow row = ScheduleSheetRowAt(newRowIndex);
					if (row != null)
					{
						row.AddReservation(reservation);
						InvalidateResource(row.Resource);
					}
				}
			}
		}

		private void OnActivityPropertyChanging(ActivitiesChangeEventArgs e)
		{
			// requirement: reservations must all be sorted.
			if (!e.TimeEvent && ComputeStyleLines() == 1)
			{
				InvalidateActivity(e.Activity);
			}
		}

		private void OnActivityPropertyChanged(ActivitiesChangeEventArgs e)
		{
			ResetActivityBarStyleCache(e.Activity.Reservations);

			if (e.Property == "Reservations")
				return;

			// requirement: activity must be updated already.

			if (e.TimeEvent || ComputeStyleLines() != 1)
			{
				HashSet affected = new HashSet(2, 1.0f);
				foreach (IReservation t in e.Activity.Reservations)
				{
					int row = GetRowIndex(t.Resource);
					if (row != -1)
					{
						ScheduleSheetRow sr = ScheduleSheetRowAt(row);
						if (sr != null)
							affected.Add(sr);
					}
				}
				foreach (ScheduleSheetRow sr in affected)
				{
					sr.InvalidateLayout();
					InvalidateResource(sr.Resource);
				}
				if (GetFlag(FlagMovingActivity))
				{
					InternalUpdate();
				}
			}
			else
			{
				InvalidateActivity(e.Activity);
			}
		}

		private void OnReservationsAdded(IReservation[] reservations)
		{
			int count = reservations.Length;
			if (count > 1)
			{
				HashSet rows = new HashSet(2, 1.0f);
				ScheduleSheetRow lastRow = null;
				for (int i = 0; i < count; i++)
				{
					IReservation reservation = reservations[i];
					IResource resource = reservation.Resource;
					if (lastRow != null && lastRow.Resource == resource)
					{
						lastRow.AddReservation(reservation);
					}
					else
					{
						int rowIndex = GetRowIndex(reservation.Resource);
						if (rowIndex != -1)
						{
							ScheduleSheetRow row = ScheduleSheetRowAt(rowIndex);
							if (row != null)
							{
								lastRow = row;
								row.AddReservation(reservation);
								rows.Add(row);
							}
						}
					}
				}
				foreach (ScheduleSheetRow row in rows)
				{
					InvalidateResource(row.Resource);
				}
			}
			else if (count == 1)
			{
				IReservation reservation = reservations[0];
				int rowIndex = GetRowIndex(reservation.Resource);
				if (rowIndex != -1)
				{
					ScheduleSheetRow row = ScheduleSheetRowAt(rowIndex);
					if (row != null)
					{
						row.AddReservation(reservation);
						InvalidateResource(row.Resource);
					}
				}
			}
		}

		private void OnReservationsReset()
		{
			ResetActivityBarStylesCache();
			_reservations.Clear();
			int n = RowCount;
			for (int index = 0; index < n; index++)
			{
				ScheduleSheetRow row = ScheduleSheetRowAt(index);
				if (row != null)
				{
					row.Reset();
				}
			}
			InternalInvalidate();
		}

		private void OnReservationsDeleting(IReservation[] reservations)
		{
			for (int i = 0; i < reservations.Length; i++)
			{
				IReservation reservation = reservations[i];
				InvalidateResource(reservation.Resource);
			}
		}

		private void OnReservationsDeleted(IReservation[] reservations)
		{
			HashSet rows = new HashSet(2, 1.0f);
			for (int i = 0; i < reservations.Length; i++)
			{
				IReservation reservation = reservations[i];
				ResetActivityBarStyleCache(reservation);
				int row = GetRowIndex(reservation.Resource);
				if (row != -1)
				{
					ScheduleSheetRow r = ScheduleSheetRowAt(row);
					if (r != null)
					{
						r.RemoveReservation(reservation);
						rows.Add(r);
					}
				}
				else
				{
					// in case the resource was changed first
					if (GetReservationGraphic(reservation) != null)
					{
						RemoveReservationGraphic(reservation);
					}
				}
				foreach (ScheduleSheetRow r in rows)
				{
					InvalidateResource(r.Resource);
				}
			}
		}
		#endregion

		#region Displayed elements info

		private ScheduleSheetRow ScheduleSheetRowAt(int index)
		{
			return GetRow(index) as ScheduleSheetRow;
		}

		private readonly Hashtable _reservations = new Hashtable(10, 0.5f);

		private ReservationGraphicInfo GetReservationGraphic(IReservation reservation)
		{
			return (ReservationGraphicInfo)_reservations[reservation];
		}

		private void SetReservationGraphic(IReservation reservation, ReservationGraphicInfo info)
		{
			_reservations[reservation] = info;
		}

		private void RemoveReservationGraphic(IReservation reservation)
		{
			_reservations.Remove(reservation);
		}

		/// <summary>
		/// Invalidates the area corresponding to this resource.
		/// </summary>
		/// <param name="resource">The resource to invalidate.</param>
		public void InvalidateResource(IResource resource)
		{
			if (CanInvalidate)
			{
				int row = GetRowIndex(resource);
				if (row != -1)
					InvalidateRow(row);
			}
		}

		/// <summary>
		/// Invalidates the area corresponding to this reservation.
		/// </summary>
		/// <param name="reservation">The reservation to invalidate.</param>
		public void InvalidateReservation(IReservation reservation)
		{
			if (CanInvalidate)
			{
				RectangleF rect = GetActivityBounds(reservation);
				if (rect.IntersectsWith(TimeRectangle))
				{
					rect.Intersect(TimeRectangle);
					if (rect.Width != 0 && rect.Height != 0)
						Invalidate(DrawUtil.CropRectangle(rect));
				}
			}
		}

		/// <summary>
		/// Invalidates the area corresponding to the reservation of this activity.
		/// </summary>
		/// <param name="activity">The reservation to invalidate.</param>
		public void InvalidateActivity(IActivity activity)
		{
			if (CanInvalidate)
			{
				foreach (IReservation reservation in activity.Reservations)
				{
					InvalidateReservation(reservation);
				}
			}
		}

		/// <summary>
		/// Returns the bounds of a reservation. The method does not take the time line clipping into account.
		/// </summary>
		public RectangleF GetActivityBounds(IReservation reservation)
		{
			using (Graphics g = CreateGraphics())
			{
				return GetActivityBounds(g, reservation);
			}
		}

		/// <summary>
		/// Returns the strict bounds of a reservation on the given graphics.
		/// The bounds have no additional margins.
		/// The method does not take the time line clipping into account.
		/// </summary>
		public RectangleF GetActivityBounds(Graphics g, IReservation reservation)
		{
			ReservationGraphicInfo elt = GetReservationGraphic(reservation);
			if (elt == null)
			{
				return RectangleF.Empty;
			}
			return elt.GetBounds(g);
		}

		/// <summary>
		/// Returns the bounds of a reservation. The bounds are strict, and do not take the text into account.
		/// The method does not take the time line clipping into account.
		/// </summary>
		public RectangleF GetActivityBarBounds(IReservation reservation)
		{
			using (Graphics g = CreateGraphics())
			{
				return GetActivityBarBounds(g, reservation);
			}
		}

		/// <summary>
		/// Returns the strict bounds of a reservation on the given graphics.
		/// The bounds have no additional margins, and do not take the text into account.
		/// The method does not take the time line clipping into account.
		/// </summary>
		public RectangleF GetActivityBarBounds(Graphics g, IReservation reservation)
		{
			ReservationGraphicInfo elt = GetReservationGraphic(reservation);
			if (elt == null)
			{
				return RectangleF.Empty;
			}
			return elt.GetBarBounds(g);
		}

		/// <summary>
		/// Returns the strict bounds (without any margins) of the representation
		/// of this reservation based on its reservation graphic and the row height.
		/// </summary>
		internal RectangleF GetStrictReservationBounds(IReservation reservation, ActivityBarStyle style, int row)
		{
			ReservationGraphicInfo elt = GetReservationGraphic(reservation);
			if (elt == null)
			{
				return RectangleF.Empty;
			}

			RectangleF bbox;
			using (Graphics g = CreateGraphics())
			{
				bbox = style.GetBarAndSymbolBounds(g, reservation, this, (int)(GetRowPosition(row) + elt.Offset));
			}
			return bbox;
		}

		/// <summary>
		/// Performs a hit test at the given position.
		/// </summary>
		public override HitTestInfo HitTest(Point point)
		{
			HitTestInfo info = new HitTestInfo();

			info.type = HitTestType.None;
			info.date = GetTime(point.X);
			info.rowIndex = TimeRectangle.Contains(point) ? RowFromPosition(point.Y) : -1;
			if (info.rowIndex != -1)
			{
				ScheduleSheetRow row = ScheduleSheetRowAt(info.rowIndex);
				if (row != null)
				{
					// Find activity.
					IReservation reservation = row.GetReservation(point);
					if (reservation != null)
					{
						ActivityBarStyleCollection styles = GetActivityBarStyles(reservation);
						if (styles != null)
						{
							ReservationGraphicInfo graphic = GetReservationGraphic(reservation);
							if (graphic != null)
							{
								using (Graphics g = CreateGraphics())
								{
									info.styleInfo = styles.HitTest(
										g, reservation, this, info.rowIndex, (int)graphic.Offset, point);
								}
							}
						}
						if (info.styleInfo.Type != ActivityBarStyle.HitTestType.None)
						{
							info.type = HitTestType.Reservation;
							info.reservation = reservation;
						}
					}
				}
			}

			return info;
		}
		#endregion Displayed elements info

		private bool InInteraction()
		{
			return GetFlag(FlagInteractionStart) || GetFlag(FlagCopyingReservation) || GetFlag(FlagMovingActivity)
			       || GetFlag(FlagMovingReservation) || GetFlag(FlagSelectingRows);
		}

		// for auto sized rows
		internal override void CheckRowSizes()
		{
			ReLayoutRows();
		}

		#region CanMoveReservation

		/// <summary>
		/// Indicates whether reservations can have their resource changed interactively.
		/// </summary>
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Indicates whether reservations can have their resource changed interactively.")]
		public bool CanMoveReservation
		{
			get
			{
				return GetFlag(FlagCanMoveReservation);
			}
			set
			{
				if (value != CanMoveReservation)
				{
					SetFlag(FlagCanMoveReservation, value);
					OnCanMoveReservationChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Occurs when the <see cref="CanMoveReservation"/> property is changed on the control.
		/// </summary>
		[Category("Property Changed")]
		[Description("Occurs when the CanMoveReservation property is changed on the control.")]
		public event EventHandler CanMoveReservationChanged
		{
			add { Events.AddHandler(EVENT_CANMOVERESERVATION, value); }
			remove { Events.RemoveHandler(EVENT_CANMOVERESERVATION, value); }
		}

		/// <summary>
		/// Raises the CanMoveReservationChanged event.
		/// </summary>
		protected virtual void OnCanMoveReservationChanged(EventArgs e)
		{
			FireEvent(EVENT_CANMOVERESERVATION, e);
		}

		#endregion CanMoveReservation

		#region MoveReservationMode

		/// <summary>
		/// Indicates how reservations can be assigned to new resources during an interaction.
		/// </summary>
		[DefaultValue(MoveReservationMode.WithKeyboardOnly)]
		[Category("Behavior")]
		[Description("Indicates how reservations can be assigned to new resources during an interaction.")]
		public MoveReservationMode MoveReservationMode
		{
			get
			{
				return _moveReservationMode;
			}
			set
			{
				if (value != MoveReservationMode)
				{
					_moveReservationMode = value;
					OnMoveReservationModeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Occurs when the <see cref="MoveReservationMode"/> property is changed on the control.
		/// </summary>
		[Category("Property Changed")]
		[Description("Occurs when the MoveReservationMode property is changed on the control.")]
		public event EventHandler CanMoveReservationModeChanged
		{
			add { Events.AddHandler(EVENT_MOVERESERVATION_MODE, value); }
			remove { Events.RemoveHandler(EVENT_MOVERESERVATION_MODE, value); }
		}

		/// <summary>
		/// Raises the MoveReservationModeChanged event.
		/// </summary>
		protected virtual void OnMoveReservationModeChanged(EventArgs e)
		{
			FireEvent(EVENT_MOVERESERVATION_MODE, e);
		}

		#endregion MoveReservationMode

		#region MoveReservationCursor

		/// <summary>
		/// The cursor used when changing the resource of a reservation.
		/// </summary>
		[Category("Appearance")]
		[Description("The cursor used when changing the resource of a reservation.")]
		[Browsable(true)]
		public Cursor MoveReservationCursor
		{
			get
			{
				return _moveReservationCursor;
			}
			set
			{
				if (!value.Equals(_moveReservationCursor))
				{
					_moveReservationCursor = value;
					OnMoveReservationCursorChanged(EventArgs.Empty);
				}
			}
		}

		internal void ResetMoveReservationCursor()
		{
			_moveReservationCursor = SizeNSCursor;
		}

		internal bool ShouldSerializeMoveReservationCursor()
		{
			return !_moveReservationCursor.Equals(SizeNSCursor);
		}

		/// <summary>
		/// Occurs when the <see cref="MoveReservationCursor"/> property is changed on the control.
		/// </summary>
		[Category("Property Changed")]
		[Description("Occurs when the MoveReservationCursor property is changed on the control.")]
		public event EventHandler MoveReservationCursorChanged
		{
			add { Events.AddHandler(EVENT_MOVERESERVATION_CURSOR, value); }
			remove { Events.RemoveHandler(EVENT_MOVERESERVATION_CURSOR, value); }
		}

		/// <summary>
		/// Raises the MoveReservationCursorChanged event.
		/// </summary>
		protected virtual void OnMoveReservationCursorChanged(EventArgs e)
		{
			FireEvent(EVENT_MOVERESERVATION_CURSOR, e);
		}

		#endregion MoveReservationCursor

		#region BeforeMoveReservation

		/// <summary>
		/// Event fired before a reservation is moved to another resource using the mouse pointer.
		/// </summary>
		[Category("Behavior")]
		[Description("Event fired before a reservation is moved to another resource using the mouse pointer.")]
		public event BeforeMoveReservationEventHandler BeforeMoveReservation;

		/// <summary>
		/// Raises the BeforeMoveReservation event.
		/// </summary>
		/// <param name="e">Information about the event.</param>
		protected virtual void OnBeforeMoveReservation(BeforeMoveReservationEventArgs e)
		{
			if (BeforeMoveReservation != null)
				BeforeMoveReservation(this, e);
		}

		#endregion BeforeMoveReservation

		#region CanCopyReservation

		/// <summary>
		/// Indicates whether reservations can be copied to other resources interactively.
		/// </summary>
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Indicates whether reservations can be copied to other resources interactively.")]
		public bool CanCopyReservation
		{
			get
			{
				return GetFlag(FlagCanCopyReservation);
			}
			set
			{
				if (value != CanCopyReservation)
				{
					SetFlag(FlagCanCopyReservation, value);
					OnCanCopyReservationChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Occurs when the <see cref="CanCopyReservation"/> property is changed on the control.
		/// </summary>
		[Category("Property Changed")]
		[Description("Occurs when the CanCopyReservation property is changed on the control.")]
		public event EventHandler CanCopyReservationChanged
		{
			add { Events.AddHandler(EVENT_CANCOPYRESERVATION, value); }
			remove { Events.RemoveHandler(EVENT_CANCOPYRESERVATION, value); }
		}

		/// <summary>
		/// Raises the CanCopyReservationChanged event.
		/// </summary>
		protected virtual void OnCanCopyReservationChanged(EventArgs e)
		{
			FireEvent(EVENT_CANCOPYRESERVATION, e);
		}

		#endregion CanCopyReservation

		#region CopyReservationCursor

		/// <summary>
		/// The cursor used when copying a reservation.
		/// </summary>
		[Category("Appearance")]
		[Description("The cursor used when copying a reservation.")]
		[Browsable(true)]
		public Cursor CopyReservationCursor
		{
			get
			{
				return _copyReservationCursor;
			}
			set
			{
				if (!value.Equals(_copyReservationCursor))
				{
					_copyReservationCursor = value;
					OnCopyReservationCursorChanged(EventArgs.Empty);
				}
			}
		}

		internal void ResetCopyReservationCursor()
		{
			_copyReservationCursor = SizeNSPlusCursor;
		}

		internal bool ShouldSerializeCopyReservationCursor()
		{
			return !_copyReservationCursor.Equals(SizeNSPlusCursor);
		}

		/// <summary>
		/// Occurs when the <see cref="CopyReservationCursor"/> property is changed on the control.
		/// </summary>
		[Category("Property Changed")]
		[Description("Occurs when the CopyReservationCursor property is changed on the control.")]
		public event EventHandler CopyReservationCursorChanged
		{
			add { Events.AddHandler(EVENT_COPYRESERVATION_CURSOR, value); }
			remove { Events.RemoveHandler(EVENT_COPYRESERVATION_CURSOR, value); }
		}

		/// <summary>
		/// Raises the CopyReservationCursorChanged event.
		/// </summary>
		protected virtual void OnCopyReservationCursorChanged(EventArgs e)
		{
			FireEvent(EVENT_COPYRESERVATION_CURSOR, e);
		}

		#endregion CopyReservationCursor

		#region Interaction with elements

		// Invalidates the ghost of the current moved reservation.
		private void InvalidateActivityGhost()
		{
			Invalidate(GetActivityGhostBounds());
		}

		// Returns the bounds of the ghost of the current moved reservation.
		private Rectangle GetActivityGhostBounds()
		{
			RectangleF result = GetIntervalBounds(_ghostTimeInterval);
			result.Y = _ghostY;
			result.Height = _ghostHeight;
			Rectangle bounds = DrawUtil.CropRectangle(result);

			// make sure we always have some horizontal extent in the presence of zero-duration activities
			if (bounds.Width < 6)
			{
				bounds.Inflate(Math.Max(1, (6 - bounds.Width) / 2), 0);
			}

			return bounds;
		}

		/// <summary>
		/// Returns the reservation involved in current user interaction (moving or resizing).
		/// </summary>
		[Browsable(false)]
		public IReservation InteractiveReservation
		{
			get { return _movedReservation; }
		}

		/// <summary>
		/// Returns the current style info (for the reservation involved in user interaction).
		/// </summary>
		[Browsable(false)]
		public ActivityBarStyle.HitTestInfo InteractiveBarStyleInfo
		{
			get { return _movedReservationBarStyleInfo; }
		}

		private void OnReservationMouseMove(MouseEventArgs e, HitTestInfo hti)
		{
			// Logically, there is only activity for now.
			IReservation reservation = hti.Reservation;
			IActivity activity = reservation.Activity;
			ActivityBarStyle style = hti.StyleInfo.Style;

			// cursor
			if (CanEditActivities && IsActivityEditable(activity))
			{
				ActivityBarStyle.EditAction editAction = GetStyleEditAction(reservation, style, hti.StyleInfo.Type);
				Cursor cursor = GetStyleCursor(reservation, style, editAction);
				if (cursor != null)
				{
					SetTemporaryCursor(cursor);
				}
				else
				{
					RestoreCursor();
				}
			}
			else
			{
				RestoreCursor();
			}

			// tool tip
			if (ShowTooltips)
			{
				if (_tooltipObject.HasValue)
				{
					if (_tooltipObject.Value.StyleInfo.Style == style)
					{
						if (_tooltipObject.Value.Reservation == reservation)
						{
							return;
						}
					}
				}
				_tooltip.Active = false;
				string tip = null;
				if (EnableStyleToolTips)
				{
					if (hti.StyleInfo.style.ShowToolTip)
						tip = GetStyleToolTip(reservation, hti.StyleInfo.Style);
				}
				else
				{
					tip = GetActivityToolTip(activity);
				}
				if (tip != null && tip.Length != 0)
				{
					_tooltip.SetToolTip(this, tip);
					_tooltip.Active = true;
				}
				else
				{
					_tooltip.SetToolTip(this, null);
				}

				_tooltipObject = hti;
			}
		}

		private void OnReservationMouseDown(MouseEventArgs e, HitTestInfo hti)
		{
			bool shift = (Control.ModifierKeys & Keys.Shift) != 0;
			bool ctrl = (Control.ModifierKeys & Keys.Control) != 0;

			// to copy
			if (ctrl && CanCopyReservation || shift && CanMoveReservation)
			{
				if (ctrl)
					SetTemporaryCursor(CopyReservationCursor);
				else
					SetTemporaryCursor(MoveReservationCursor);
				// Select at the start of the interaction.
				RowController.SetSelectionInterval(hti.Row, hti.Row);

				SetFlag(FlagInteractionStart, true);

				IReservation reservation = hti.Reservation;
				RectangleF bounds = GetActivityBarBounds(reservation);
				_movedReservation = reservation;
				_movedReservationBarStyleInfo = hti.StyleInfo;
				_toResource = reservation.Resource;
				_ghostTimeInterval = _movedReservationBarStyleInfo.Style.GetTimeInterval(_movedReservation);
				_ghostY = bounds.Y;
				_ghostHeight = bounds.Height;
				_initialTimeInterval = _ghostTimeInterval;
				InvalidateActivityGhost();
			}
			else if (CanEditActivities)
			{
				IReservation reservation = hti.Reservation;
				RowController.CurrentRow = RowController.IndexOfRow(reservation.Resource);
				_activityInteractionMode = GetStyleEditAction(reservation, hti.StyleInfo.Style, hti.StyleInfo.Type);
				bool go = IsActivityEditable(reservation.Activity) &&
				          (_activityInteractionMode != ActivityBarStyle.EditAction.None);
				if (!go)
					return;

				_movedReservation = reservation;
				_movedReservationBarStyleInfo = hti.StyleInfo;

				_initialTimeInterval = _movedReservationBarStyleInfo.Style.GetTimeInterval(_movedReservation);

				RectangleF bounds = GetStrictReservationBounds(reservation, _movedReservationBarStyleInfo.Style, hti.Row);
				_ghostY = bounds.Y;
				_ghostHeight = bounds.Height;
				_ghostTimeInterval = _initialTimeInterval;
				if (!InstantEditing)
					InvalidateActivityGhost();

				SetFlag(FlagInteractionStart, true);

				//-------------------------------------
				// tool tip options.

				// this one first
				_oldTimeLineAdjusting = TimeLine.Adjusting;
				TimeLine.Adjusting = true;

				if (ShowEditingToolTips && _movedReservationBarStyleInfo.Style.ShowEditingToolTip)
					EditingToolTip.ShowToolTip(this, _movedReservation, new Point(e.X, GetRowPosition(hti.Row)),
					                           _movedReservationBarStyleInfo.Style, _activityInteractionMode,
					                           _initialTimeInterval);
			}
		}

		/// <summary>
		/// Overriden for handling of events.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			const int WM_CANCELMODE = 0x001F;
			const int WM_CONTEXTMENU = 0x007B;
			switch (m.Msg)
			{
				case WM_CANCELMODE:
					if (InInteraction())
					{
						StopInteraction(false); // no validation in this case: it does not have any sense
						InternalInvalidate();
					}
					_cancelInteraction = true;
					break;
				case WM_CONTEXTMENU:
					// no menu popup when we are editing activities
					if (InInteraction())
					{
						return;
					}
					break;
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// Called for mouse down event.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			try
			{
				_cancelInteraction = false;
				if (!InInteraction())
					base.OnMouseDown(e); // may call WndProc and cancel.
				if (_cancelInteraction)
					return;

				if ((e.Button != MouseButtons.Left) || (e.Clicks != 1))
				{
					// We only consider simple clicks beyond this point
					return;
				}
				_clickPoint = new Point(e.X, e.Y);

				HitTestInfo hti = HitTest(_clickPoint);
				_clickTime = hti.Date;
				switch (hti.Type)
				{
					case HitTestType.Reservation:
						OnReservationMouseDown(e, hti);
						break;
					default:
						if (TimeRectangle.Contains(_clickPoint))
						{
							// the mouse was pressed in the time area
							_selectionAnchor = hti.Row;
							bool shift = (Control.ModifierKeys & Keys.Shift) != 0;
							bool ctrl = (Control.ModifierKeys & Keys.Control) != 0;
							if (_selectionAnchor != -1 && MultiSelect && !shift && !ctrl )
							{
								SetFlag(FlagInteractionStart, true);
							}
						}
						break;
				}
			}
			catch (Exception ex)
			{
				UnhandledExceptionEventArgs uee = new UnhandledExceptionEventArgs(ex, false);
				OnInteractionException(uee);
			}
		}

		// Can we drop the activity of this reservation in this resource row.
		// An activity can be dropped in a row if the activity has no reservation on the resource,
		// or if the reservation is on the resource.
		private bool CanDropReservation(IReservation reservation, IResource resource)
		{
			if (reservation.Resource == resource)
				return true;
			return CanDropReservation(reservation.Activity, resource);
		}

		// Can we drop this activity in this resource row.
		// An activity can be dropped in a row if the activity has no reservation on the resource.
		private bool CanDropReservation(IActivity activity, IResource resource)
		{
			foreach (IReservation reservation in resource.Reservations)
				if (reservation.Activity == activity)
					return false;
			return true;
		}

		/// <summary>
		/// Moves or copies a reservation from one resource to another.
		/// </summary>
		/// <param name="reservation">The activity.</param>
		/// <param name="resource">Source resource.</param>
		/// <param name="copy">true to copy the reservation or false to move the reservation.</param>
		internal void MoveReservation(IReservation reservation, IResource resource, bool copy)
		{
			if (resource != null && reservation.Resource != resource)
			{
				BeforeMoveReservationEventArgs args = new BeforeMoveReservationEventArgs(reservation, resource, copy);
				OnBeforeMoveReservation(args);
				if (!args.Cancel)
				{
					bool canAssign = CanDropReservation(reservation.Activity, resource);
					if (copy)
					{
						if (canAssign)
						{
							IReservation newReservation = GanttModel.NewReservation(reservation.Activity, resource);
							GanttModel.Reservations.Add(newReservation);
						}
					}
					else
					{
						if (canAssign)
						{
							reservation.Resource = resource;
						}
						else
						{
							GanttModel.Reservations.Remove(reservation);
						}
					}
				}
			}
		}

		// to safely cancel the interaction from Windows messages
		private void StopInteraction()
		{
			StopInteraction(true);
		}

		private void StopInteraction(bool validate)
		{
			bool stopped = false;
			try
			{
				if (GetFlag(FlagInteractionStart))
				{
					SetFlag(FlagInteractionStart, false);
					TimeLine.Adjusting = _oldTimeLineAdjusting;
					InvalidateActivityGhost();
					_movedReservation = null;
					_movedReservationBarStyleInfo.Reset();
					_toResource = null;
				}
				else if (GetFlag(FlagMovingReservation))
				{
					stopped = true;
					bool copying = GetFlag(FlagCopyingReservation);
					if (copying)
						SetFlag(FlagCopyingReservation, false);
					else
						SetFlag(FlagMovingReservation, false);
					InvalidateActivityGhost();
					if (validate)
					{
						MoveReservation(_movedReservation, _toResource, copying);
					}
					_movedReservation = null;
					_movedReservationBarStyleInfo.Reset();
					_toResource = null;
				}
				else if (GetFlag(FlagMovingActivity))
				{
					stopped = true;
					SetFlag(FlagMovingActivity, false);
					TimeLine.Adjusting = _oldTimeLineAdjusting;
					if (!InstantEditing)
					{
						InvalidateActivityGhost();
						if (validate)
						{
							BeforeEditActivityEventArgs e = new BeforeEditActivityEventArgs(_movedReservation.Activity, _initialTimeInterval, _ghostTimeInterval, _movedReservationBarStyleInfo.Style, _activityInteractionMode);
							OnBeforeEditActivity(e);
							if (!e.Cancel)
							{
								switch(e.Action)
								{
									case ActivityBarStyle.EditAction.FromAndToProperties:
										_movedReservationBarStyleInfo.Style.SetFromAndToPropertyValue(_movedReservation, e.NewTimeInterval);
										break;
									case ActivityBarStyle.EditAction.FromProperty:
										_movedReservationBarStyleInfo.Style.SetFromPropertyValue(_movedReservation, e.NewTimeInterval.Start);
										break;
									case ActivityBarStyle.EditAction.ToProperty:
										_movedReservationBarStyleInfo.Style.SetToPropertyValue(_movedReservation, e.NewTimeInterval.End);
										break;
								}
							}
							MoveReservation(_movedReservation, _toResource, false); // trivial move
						}
					}
					else
					{
						_movedReservation.Activity.Adjusting = false;
					}
					_movedReservation = null;
					_movedReservationBarStyleInfo.Reset();
					_toResource = null;
				}
				else if (GetFlag(FlagSelectingRows))
				{
					stopped = true;
					_selectionAnchor = -1;
					SetFlag(FlagSelectingRows, false);
				}
			}
			finally
			{
				EditingToolTip.HideToolTip(this);
				if (stopped)
					OnEndInteraction(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called for mouse up event.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			try
			{
				base.OnMouseUp(e);
				if ((e.Button == MouseButtons.Left))
				{
					// These "moves" are finalized in the mouse-up handler.
					StopInteraction();
				}
			}
			catch (Exception ex)
			{
				UnhandledExceptionEventArgs uee = new UnhandledExceptionEventArgs(ex, false);
				OnInteractionException(uee);
			}
		}

		/// <summary>
		/// Called for mouse move event.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			try 
			{
				base.OnMouseMove(e);
				if (GetFlag(FlagInteractionStart))
				{
					EnsureVisible(GetTime(e.X));
					int distanceX = Math.Abs(e.X - _clickPoint.X);
					int distanceY = Math.Abs(e.Y - _clickPoint.Y);
					Size size = SystemInformation.DragSize;
					if (distanceX > size.Width || distanceY > size.Height)
					{
						if (_movedReservation != null)
						{
							// Conditions
							bool canEditActivity = IsActivityEditable(_movedReservation.Activity) &&
							                       (_activityInteractionMode !=
							                        ActivityBarStyle.EditAction.None);
							bool shiftDown = (Control.ModifierKeys & Keys.Shift) != 0;
							bool controlDown = (Control.ModifierKeys & Keys.Control) != 0;

							SetFlag(FlagInteractionStart, false);
							if (controlDown && CanCopyReservation || shiftDown && CanMoveReservation)
							{
								if (controlDown)
								{
									SetTemporaryCursor(CopyReservationCursor);
									SetFlag(FlagCopyingReservation, true);
								}
								else
								{
									SetFlag(FlagMovingReservation, true);
									SetTemporaryCursor(MoveReservationCursor);
								}

								EditingToolTip.HideToolTip(this);
								OnBeginInteraction(EventArgs.Empty);
							}
							else if (canEditActivity)
							{
								if (_activityInteractionMode == ActivityBarStyle.EditAction.FromAndToProperties)
									SetTemporaryCursor(MoveActivityCursor);
								SetFlag(FlagMovingActivity, true);
								switch (_moveReservationMode)
								{
									case MoveReservationMode.WithKeyboardOnly:
										SetFlag(FlagMovingActivityStarted, true);
										SetFlag(FlagMovingReservationAllowed, false);
										break;
									case MoveReservationMode.Automatic:
										SetFlag(FlagMovingActivityStarted, false);
										SetFlag(FlagMovingReservationAllowed, false);
										break;
									case MoveReservationMode.Free:
										SetFlag(FlagMovingActivityStarted, true);
										SetFlag(FlagMovingReservationAllowed, true);
										break;
								}
								if (InstantEditing)
								{
									_movedReservation.Activity.Adjusting = true;
								}
								else
								{
									InvalidateActivityGhost();
									_ghostTimeInterval = _movedReservationBarStyleInfo.Style.GetTimeInterval(_movedReservation);
									InvalidateActivityGhost();
								}
								OnBeginInteraction(EventArgs.Empty);
							}
						}
						else
						{
							SetFlag(FlagInteractionStart, false);
							SetFlag(FlagSelectingRows, true);
							OnBeginInteraction(EventArgs.Empty);
						}
					}
				}
				else if (GetFlag(FlagMovingReservation))
				{
					// Find the resource at the mouse position
					int rowIndex = RowFromPosition(e.Y);
					if (rowIndex != -1)
					{
						IResource resource = GetResourceAt(rowIndex);
						if (resource != null)
						{
							bool copying = GetFlag(FlagCopyingReservation);
							bool changed = _toResource != resource &&
							               (!copying || CanDropReservation(_movedReservation, resource));
							if (changed)
							{
								_toResource = resource;
								InvalidateActivityGhost();
							}

							EnsureRowVisible(rowIndex);

							if (changed)
							{
								// Do the rest *after* scroll and update
								_ghostY = GetRowPosition(rowIndex) + 2 +
								          ActivityBarStyles.TopLinesCount() * GetFontHeight();
								InvalidateActivityGhost();
							}
						}
						else
						{
							EnsureRowVisible(rowIndex);
						}
					}
				}
				else if (GetFlag(FlagMovingActivity))
				{
					bool canChangeResource = true;

					if (GetFlag(FlagMovingActivityStarted))
					{
						canChangeResource = GetFlag(FlagMovingReservationAllowed);
					}
					if(!CanMoveReservation) {
						canChangeResource = false;
					}
					//----------------------------------------
					// step 1. Scroll if we are in border areas.
					EnsureVisible(GetTime(e.X));

					//----------------------------------------
					// step 2. Compute time interval.
					//  get drag offset from activity
					double posX = GetLocation(_clickTime);
					double offsetX = e.X - posX;

					DateTimeInterval interval;

					// do not take the _movedReservation style but
					// the one in interaction.
					if (InstantEditing)
						interval = _movedReservationBarStyleInfo.Style.GetTimeInterval(_movedReservation);
					else
						interval = _ghostTimeInterval;

					DateTime start, end;
					// instead of trying to compute the right offset for time precision
					// we can prioritize the use of the initial time interval to compute the
					// new interval.
					switch (_activityInteractionMode)
					{
						case ActivityBarStyle.EditAction.FromAndToProperties:
						case ActivityBarStyle.EditAction.FromProperty:
							if (canChangeResource && (Control.ModifierKeys & Keys.Shift) != 0 && _activityInteractionMode == ActivityBarStyle.EditAction.FromAndToProperties)
							{
								start = _initialTimeInterval.Start;
								end = _initialTimeInterval.End;
								EnsureVisible(start);
								EnsureVisible(end);
							}
							else
							{
								double initPosX = GetLocation(_initialTimeInterval.Start);
								start = SnapTime(GetTime((int)(initPosX + offsetX)), _movedReservation, _movedReservationBarStyleInfo.Style, _activityInteractionMode);
								end = start.Add(interval.Duration);
							}
						
							break;
						case ActivityBarStyle.EditAction.ToProperty:
							double initEndPosX = GetLocation(_initialTimeInterval.End);
							end = SnapTime(GetTime((int)(initEndPosX + offsetX)), _movedReservation, _movedReservationBarStyleInfo.Style, _activityInteractionMode);
							start = interval.Start;
							if (!InstantEditing && end < start)
							{
								end = start;
							}
							break;
						default:
							start = interval.Start;
							end = interval.End;
							break;
					}
					interval = new DateTimeInterval(start, end);

					//----------------------------------------
					// step 3. Change resource if needed.
					int toRowIndex = -1;

					if (InstantEditing)
					{
						BeforeEditActivityEventArgs ev = new BeforeEditActivityEventArgs(_movedReservation.Activity, _movedReservationBarStyleInfo.Style.GetTimeInterval(_movedReservation), interval, _movedReservationBarStyleInfo.Style, _activityInteractionMode);
						OnBeforeEditActivity(ev);
						if (!ev.Cancel)
						{
							switch(ev.Action)
							{
								case ActivityBarStyle.EditAction.FromAndToProperties:
									_movedReservationBarStyleInfo.Style.SetFromAndToPropertyValue(_movedReservation, ev.NewTimeInterval);
									break;
								case ActivityBarStyle.EditAction.FromProperty:
									_movedReservationBarStyleInfo.Style.SetFromPropertyValue(_movedReservation, ev.NewTimeInterval.Start);
									break;
								case ActivityBarStyle.EditAction.ToProperty:
									_movedReservationBarStyleInfo.Style.SetToPropertyValue(_movedReservation, ev.NewTimeInterval.End);
									break;
							}
						}
						// Validate and get the right value.
						interval = _movedReservationBarStyleInfo.Style.GetTimeInterval(_movedReservation);
						if (canChangeResource && _activityInteractionMode == ActivityBarStyle.EditAction.FromAndToProperties)
						{
							int rowIndex = RowFromPosition(e.Y);
							if (rowIndex != -1)
							{
								EnsureRowVisible(rowIndex);
								IResource resource = GetResourceAt(rowIndex);
								if (resource != null && CanDropReservation(_movedReservation, resource)
								) {
									BeforeMoveReservationEventArgs args = new BeforeMoveReservationEventArgs(_movedReservation, resource, false);
									OnBeforeMoveReservation(args);
									if (!args.Cancel && _movedReservation.Resource != resource)
									{
										toRowIndex = rowIndex;
										_movedReservation.Resource = resource;
									}
								}
							}
						}
					}
					else
					{
						InvalidateActivityGhost();

						// Modify ghost
						_ghostTimeInterval = interval;
						if (canChangeResource && _activityInteractionMode == ActivityBarStyle.EditAction.FromAndToProperties)
						{
							int rowIndex = RowFromPosition(e.Y);
							if (rowIndex != -1)
							{
								EnsureRowVisible(rowIndex);
								IResource resource = GetResourceAt(rowIndex);
								if (resource != null)
								{
									if (resource != _toResource)
									{
										toRowIndex = rowIndex;
									}
									_toResource = resource;
									_ghostY = GetRowPosition(rowIndex) + 2 +
									          ActivityBarStyles.TopLinesCount() * GetFontHeight();
								}
							}
						}

						InvalidateActivityGhost();
					}

					if (toRowIndex != -1)
						// In any case the previous assignment was "invalidating"
						// the rows, simply update them now when all we changed.
						EditingToolTip.UpdateToolTipPosition(GetRowPosition(toRowIndex));
					else
						EditingToolTip.Update(this, _activityInteractionMode, interval);

					//----------------------------------------
					// step 4. Update Value.
					if (!GetFlag(FlagMovingActivityStarted))
					{
						if (canChangeResource)
						{
							if (toRowIndex == -1 && Math.Abs(_clickPoint.Y - e.Y) >= RowHeight * 2/3)
							{
								SetFlag(FlagMovingActivityStarted, true);
								SetFlag(FlagMovingReservationAllowed, true);
							}
							else
							{
								// Test also with horizontal displacement only
								double posX1 = GetLocation(_initialTimeInterval.Start);
								double posX2 = GetLocation(interval.Start);
								if (Math.Abs(posX1 - posX2) > 40)
								{
									SetFlag(FlagMovingActivityStarted, true);
									SetFlag(FlagMovingReservationAllowed, false);
								}
							}
						}
						else
						{
							SetFlag(FlagMovingActivityStarted, true);
							SetFlag(FlagMovingReservationAllowed, false);
						}
					}

					InternalUpdate();
				}
				else if(GetFlag(FlagSelectingRows))
				{
					int position = RowIndexFromPosition(e.Y + VerticalOffset - TimeRectangle.Y);
					if (position < 0)
					{
						position = 0;
					}
					else if (position >= RowCount)
					{
						position = RowCount - 1;
					}
					RowController.SetSelectionInterval(_selectionAnchor, position);
					// disable temporary for right ensure visible.
					bool oldAdjusting = RowController.FirstVisibleRowAdjusting;
					RowController.FirstVisibleRowAdjusting = true;
					EnsureRowVisible(position);
					RowController.FirstVisibleRowAdjusting = oldAdjusting;
					InternalUpdate();
				}
				else
				{
					HitTestInfo hti = HitTest(new Point(e.X, e.Y));
					switch (hti.Type)
					{
						case HitTestType.Reservation:
							OnReservationMouseMove(e, hti);
							break;
						case HitTestType.None:
						default:
							_tooltip.SetToolTip(this, null);
							_tooltipObject = null;
							RestoreCursor();
							break;
					}
				}
			}
			catch (Exception ex)
			{
				UnhandledExceptionEventArgs uee = new UnhandledExceptionEventArgs(ex, false);
				OnInteractionException(uee);
			}
		}

		#endregion

		#region Templates

		/// <summary>
		/// Overriden to create the default type for the time model defined
		/// by the system.
		/// </summary>
		protected override ITimeRange CreateDefaultTimeRange()
		{
			return new ReservationsTimeRange(GanttModel);
		}

		#endregion
	}

	#endregion
}
