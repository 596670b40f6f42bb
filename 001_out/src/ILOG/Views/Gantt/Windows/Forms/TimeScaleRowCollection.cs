/*
 * Holds the ordered rows of one TimeScale and keeps each row's TimeScale back-reference in step
 * with membership. Inserts and sets attach the new row to the owner and refuse a row that already
 * has a TimeScale. Removes, sets and clears detach the rows they drop. Each completed change calls
 * the owner's TimeScaleRowCollectionChanged. Set and AddRange write InnerList directly, run the
 * attach and detach hooks themselves, and notify once.
 */
using System;
using System.Collections;
using ILOG.Views.Internal;
using System.Collections.Generic;

namespace ILOG.Views.Gantt.Windows.Forms {
	/// <summary>
	/// A collection used to store <see cref="ILOG.Views.Gantt.Windows.Forms.TimeScaleRow">TimeScaleRows</see>.<br/>
	/// Usually this collection is read only but the <see cref="ILOG.Views.Gantt.Windows.Forms.TimeScaleRowCollection.Set"/>
	/// methods can be used to updates its content.
	/// </summary>
	/// <seealso cref="TimeScaleRowCollection.Set"/>
	/// <seealso cref="TimeScale.TimeScaleRows"/>
	[Serializable]
	public class TimeScaleRowCollection : CollectionBase, IList<TimeScaleRow> {
		
		private TimeScale _owner;
		
		/// <summary>
		/// With no owner, added rows are attached to null and change notifications go nowhere.
		/// </summary>
		internal TimeScaleRowCollection() {
			_owner = null;
		}
		
		internal TimeScaleRowCollection(TimeScale scale) {
			if (scale == null) {
				throw new ArgumentNullException("scale");
			}
			_owner = scale;
		}
		
		internal TimeScale TimeScale {
			get {
				return _owner;
			}
		}
		
		internal void InvalidateDateTextCaches() {
			foreach (TimeScaleRow r in this) {
				r.InvalidateDateTextCache();
			}
		}
		
		/// <value>
		/// Return the element at the specified position
		/// </value>
		public TimeScaleRow this[int index] {
			get {
				return (TimeScaleRow)List[index];
			}
			set {
				List[index] = value;
			}
		}
		
		
		/// <summary>
		/// This method is used to updates the collection content.<br/>
		/// Since this collection is usually read-only, this method is the only way
		/// to change its content.
		/// </summary>
		/// <param name="collection">New collection content</param>
		public void Set(TimeScaleRow[] collection) {
			// OnClear is called by hand because InnerList.Clear skips the CollectionBase hooks. It
			// detaches the old rows but sends no notification, so an empty array leaves the
			// collection cleared without one.
			OnClear();
			InnerList.Clear();
			AddRange(collection);
		}
		public int Add(TimeScaleRow value) {
			return List.Add(value);
		}
		
		public void AddRange(TimeScaleRow[] value) {
			if (value.Length > 0) {
				int i = 0;
				foreach (var r in value) {
					this.OnValidate(r);
					// The index counts from 0, not from the real position; OnInsert uses only the
					// row. Every row is validated and attached before any is stored, and one
					// notification covers the whole batch.
					this.OnInsert(i++, r);
				}
				InnerList.AddRange(value);
				this.OnCollectionChanged();
			}
		}
		
		public bool Contains(TimeScaleRow value) {
			return List.Contains(value);
		}
		
		public void CopyTo(TimeScaleRow[] array, int index) {
			List.CopyTo(array, index);
		}
		
		public int IndexOf(TimeScaleRow value) {
			return List.IndexOf(value);
		}
		
		public void Insert(int index, TimeScaleRow value) {
			List.Insert(index, value);
		}
		
		public void Remove(TimeScaleRow value) {
			List.Remove(value);
		}
		
		#region Validate handlers
		
		protected override void OnSet(int index, object oldValue, object newValue) {
			TimeScaleRow r = (TimeScaleRow)newValue;
			// A row owned by any TimeScale is refused, this one included, so a row must be removed
			// before it is placed again.
			if (r.TimeScale != null) {
				throw new ArgumentException("The TimeScaleRow being added is already in a TimeScale !");
			}
			((TimeScaleRow)oldValue).SetTimeScale(null);
			r.SetTimeScale(_owner);
		}
		
		protected override void OnSetComplete(int index, object oldValue, object newValue) {
			this.OnCollectionChanged();
		}
		
		protected override void OnInsert(int index, object value) {
			TimeScaleRow r = (TimeScaleRow)value;
			if (r.TimeScale != null) {
				throw new ArgumentException("The TimeScaleRow being added is already in a TimeScale !");
			}
			r.SetTimeScale(_owner);
		}
		
		protected override void OnInsertComplete(int index, object value) {
			this.OnCollectionChanged();
		}
		
		protected override void OnClear() {
			foreach (TimeScaleRow r in InnerList) {
				r.SetTimeScale(null);
			}
		}
		
		protected override void OnClearComplete() {
			this.OnCollectionChanged();
		}
		
		
		protected override void OnRemove(int index, object value) {
			((TimeScaleRow)value).SetTimeScale(null);
		}
		
		protected override void OnRemoveComplete(int index, object value) {
			this.OnCollectionChanged();
		}
		
		protected override void OnValidate(object value) {
			// The base check rejects null, so null rows never enter the collection.
			base.OnValidate(value);
			if (!(value is TimeScaleRow))
				throw new InvalidCastException("Object is not a TimeScaleRow instance !");
		}
		
		protected virtual void OnCollectionChanged() {
			if (_owner != null)
				_owner.TimeScaleRowCollectionChanged();
		}
		
		#endregion Validate handlers
		
		#region ICollection<TimeScaleRow> members

		void ICollection<TimeScaleRow>.Add(TimeScaleRow item) {
			this.Add(item);
		}
		
		bool ICollection<TimeScaleRow>.IsReadOnly {
			get {
				return false;
			}
		}
		
		bool ICollection<TimeScaleRow>.Remove(TimeScaleRow item) {
			// Contains is checked first because the interface must report whether anything was
			// removed.
			bool ret = this.Contains(item);
			if (ret)
				this.Remove(item);
			return ret;
		}
		
		#endregion
		
		#region IEnumerable<TimeScaleRow> members

		IEnumerator<TimeScaleRow> IEnumerable<TimeScaleRow>.GetEnumerator() {
			// Walks InnerList directly, so the typed enumerator yields rows in indexer order.
			foreach (TimeScaleRow r in this.InnerList) {
				yield return r;
			}
		}
		
		#endregion
	}
}
