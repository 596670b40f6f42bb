using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using ILOG.Views.Internal;

namespace ILOG.Views.Gantt.Windows.Forms {

	/// <summary>
	/// Represents a vertical line in a <see cref='ILOG.Views.Gantt.Windows.Forms.TimeControl'/>.
	/// </summary>
	[TypeConverter("ILOG.Views.Gantt.Windows.Forms.Design.DateIndicatorConverter, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340")]
	public class DateIndicator {
		TimeControl _timeControl;
		Color _color = SystemColors.WindowText;
		/// <summary>
		/// Tick 0, which is DateTime.MinValue, until a time is assigned.
		/// </summary>
		DateTime _time = new DateTime(0L);
		DashStyle _dashStyle = DashStyle.Dot;

		/// <summary>
		/// Initializes a new instance of the DateIndicator class.
		/// </summary>
		public DateIndicator() {
		}

		/// <summary>
		/// Gets or sets the color of the DateIndicator.
		/// </summary>
		[DefaultValue(typeof(Color), "WindowText")]
		public Color Color {
			get {
				return _color;
			}
			set {
				// Repaint only on a real change, so setting the same color does no extra
				// invalidation.
				if (value != _color) {
					_color = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the date displayed by the DateIndicator.
		/// </summary>
		public virtual DateTime Time {
			get {
				return _time;
			}
			set {
				if (value != _time) {
					// Invalidate both the old and the new position. Without the first call, the
					// line would stay drawn at its previous x.
					Invalidate();
					_time = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the line style.
		/// </summary>
		[DefaultValue(DashStyle.Dot)]
		public DashStyle DashStyle {
			get {
				return _dashStyle;
			}
			set {
				if (value != _dashStyle) {
					_dashStyle = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets the <see cref='ILOG.Views.Gantt.Windows.Forms.TimeControl'/> the DateIndicator is associated to.
		/// </summary>
		[Browsable(false)]
		public TimeControl TimeControl {
			get { return _timeControl; }
		}

		/// <summary>
		/// Sets the <see cref='ILOG.Views.Gantt.Windows.Forms.TimeControl'/> the DateIndicator is associated to.
		/// </summary>
		/// <remarks>
		/// For internal use only.
		/// </remarks>
		protected internal virtual void SetTimeControl(TimeControl tc) {
			_timeControl = tc;
		}

		/// <summary>
		/// Invalidates the DateIndicator.
		/// </summary>
		/// <remarks>
		/// Only the area occupied by the DateIndicator within the associated <see cref='ILOG.Views.Gantt.Windows.Forms.TimeControl'/> is invalidated.
		/// </remarks>
		public void Invalidate() {
			// A detached indicator has no area to repaint, so this is a no-op.
			if (TimeControl == null) {
				return;
			}
			Rectangle timeRect = TimeControl.TimeRectangle;
			// Must use the same Floor rounding as Paint, so the invalidated strip covers the
			// painted column.
			int x = (int)Math.Floor(TimeControl.GetLocation(Time));
			// Three pixels wide, centred on the line. For example, x = 100 invalidates columns 99
			// to 101 over the full height of the time area.
			Rectangle rect = new Rectangle(x - 1, timeRect.Y, 3, timeRect.Height);
			TimeControl.InternalInvalidate(rect);
		}

		/// <summary>
		/// Paints the DateIndicator.
		/// </summary>
		/// <param name="g">The graphics onto which the DateIndicator is drawn</param>
		/// <remarks>
		/// This method is called by an associated <see cref='ILOG.Views.Gantt.Windows.Forms.TimeControl'/>.
		/// </remarks>
		public virtual void Paint(Graphics g, RectangleF rect) {
			if (TimeControl == null) {
				return;
			}
			int x = (int)Math.Floor(TimeControl.GetLocation(Time));
			// Both ends are inclusive. A line whose column falls outside the clip rectangle is
			// skipped.
			if ((x >= rect.X) && (x <= rect.Right)) {
				using (Pen pen = new Pen(_color)) {
					pen.DashStyle = this.DashStyle;
					g.DrawLine(pen, x, rect.Y, x, rect.Bottom);
				}
			}
		}
	}

	/// <summary>
	/// Represents a collection of <see cref='ILOG.Views.Gantt.Windows.Forms.DateIndicator'/>.
	/// </summary>
	public class DateIndicatorCollection : System.Collections.CollectionBase, IList<DateIndicator> {
		/// <summary>
		/// Owner control. Every indicator in the collection is kept attached to it by the insert,
		/// set, remove and clear hooks.
		/// </summary>
		TimeControl _control;

		/// <summary>
		/// Initializes a new instance of the DateIndicatorCollection class.
		/// </summary>
		internal DateIndicatorCollection() {
			this._control = null;
		}

		/// <summary>
		/// Initializes a new instance of DateIndicatorCollection
		/// associated with the specified TimeControl.
		/// </summary>
		internal DateIndicatorCollection(TimeControl timeControl) {
			_control = timeControl;
		}

		/// <summary>
		/// Sets the <see cref='ILOG.Views.Gantt.Windows.Forms.TimeControl'/> the DateIndicators of this collection are associated to.
		/// </summary>
		internal void SetTimeControl(TimeControl control) {
			this._control = control;
			// Reattaches every current member, so changing the owner also moves all existing
			// indicators.
			foreach (DateIndicator dateIndicator in this) {
				dateIndicator.SetTimeControl(control);
			}
		}

		/// <summary>
		/// Gets or sets the element at the specified index.
		/// </summary>
		public DateIndicator this[int index] {
			get { return ((DateIndicator)(this.List[index])); }
			set { this.List[index] = value; }
		}

		/// <summary>
		/// Adds an item to the list.
		/// </summary>
		/// <param name="value">The item to add to the list</param>
		public int Add(DateIndicator value) {
			return this.List.Add(value);
		}

		/// <summary>
		/// Determines whether an item is in the list.
		/// </summary>
		/// <param name="value">The object to locate in the list</param>
		public bool Contains(DateIndicator value) {
			return this.List.Contains(value);
		}

		/// <summary>
		/// Copies the list to an array.
		/// </summary>
		/// <param name="array">The array to copy the list to</param>
		/// <param name="index">The index of the array at which to begin inserting</param>
		public void CopyTo(DateIndicator[] array, int index) {
			this.List.CopyTo(array, index);
		}

		/// <summary>
		/// Gets the index in the list of the specified item.
		/// </summary>
		/// <param name="value">The object to locate in the list</param>
		public int IndexOf(DateIndicator value) {
			return this.List.IndexOf(value);
		}

		/// <summary>
		/// Inserts an item into the list at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which value
		/// should be inserted</param>
		/// <param name="value">The item to insert into the list</param>
		public void Insert(int index, DateIndicator value) {
			this.List.Insert(index, value);
		}

		/// <summary>
		/// Removes the first item in the list that matches the specified object.
		/// </summary>
		/// <param name="value">The object to remove from the list</param>
		public void Remove(DateIndicator value) {
			this.List.Remove(value);
		}
		/// <inheritDoc />
		protected override void OnClear() {
			// Members are detached here so that each one is released from its control when the
			// collection is cleared.
			foreach (DateIndicator dateIndicator in this) {
				dateIndicator.SetTimeControl(null);
			}
			base.OnClear();
		}

		/// <inheritDoc />
		protected override void OnInsert(int index, object value) {
			((DateIndicator)value).SetTimeControl(_control);
			base.OnInsert(index, value);
		}

		/// <inheritDoc />
		protected override void OnRemove(int index, object value) {
			((DateIndicator)value).SetTimeControl(null);
			base.OnRemove(index, value);
		}

		/// <inheritDoc />
		protected override void OnSet(int index, object oldvalue, object newvalue) {
			// The old indicator is detached before the new one is attached. If the same instance
			// is stored again at its own index, it ends up attached.
			base.OnSet(index, oldvalue, newvalue);
			((DateIndicator)oldvalue).SetTimeControl(null);
			((DateIndicator)newvalue).SetTimeControl(_control);
		}
		#region IList<DateIndicator> Membres

		/// <summary>
		/// Forwards to Add so the OnInsert hook attaches the indicator.
		/// </summary>
		void System.Collections.Generic.ICollection<DateIndicator>.Add(DateIndicator item) {
			this.Add(item);
		}

		bool System.Collections.Generic.ICollection<DateIndicator>.IsReadOnly {
			get { return false; }
		}

		bool System.Collections.Generic.ICollection<DateIndicator>.Remove(DateIndicator item) {
			// Presence is tested first because Remove returns nothing.
			bool result = Contains(item);
			Remove(item);
			return result;
		}

		#endregion
		#region IEnumerable<DateIndicator> Membres

		System.Collections.Generic.IEnumerator<DateIndicator> System.Collections.Generic.IEnumerable<DateIndicator>.GetEnumerator() {
			// Reads the inner list directly and casts each element to DateIndicator.
			foreach (DateIndicator ind in this.InnerList) {
				yield return ind;
			}
		}

		#endregion
	}
}
