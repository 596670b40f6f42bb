using System;
using System.Collections;
using System.ComponentModel;

namespace ILOG.Views.Util.Collections {
	/// <summary>
	/// a Basic IBindingList.
	/// </summary>
	internal class SimpleBindingCollectionBase : SimpleCollectionBase, IBindingList {
		bool _allowNew = false;
		public event ListChangedEventHandler ListChanged;
		static ListChangedEventArgs ResetEvent = new ListChangedEventArgs(ListChangedType.Reset, -1);

		public SimpleBindingCollectionBase(bool allowNew) {
			_allowNew = allowNew;
		}

		#region IBindingList Members

		bool IBindingList.AllowEdit {
			get {
				return true;
			}
		}

		bool IBindingList.AllowNew {
			get {
				return _allowNew;
			}
		}

		bool IBindingList.AllowRemove {
			get {
				return true;
			}
		}

		bool IBindingList.SupportsChangeNotification {
			get {
				return true;
			}
		}

		bool IBindingList.SupportsSearching {
			get {
				return false;
			}
		}

		bool IBindingList.SupportsSorting {
			get {
				return false;
			}
		}

		/// <inheritdoc />
		public virtual object AddNew() {
			return null;
		}

		bool IBindingList.IsSorted {
			get {
				throw new NotSupportedException();
			}
		}

		ListSortDirection IBindingList.SortDirection {
			get {
				throw new NotSupportedException();
			}
		}

		PropertyDescriptor IBindingList.SortProperty {
			get {
				throw new NotSupportedException();
			}
		}

		void IBindingList.AddIndex(PropertyDescriptor property) {
			throw new NotSupportedException();
		}

		void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) {
			throw new NotSupportedException();
		}

		int IBindingList.Find(PropertyDescriptor property, object key) {
			throw new NotSupportedException();
		}

		void IBindingList.RemoveIndex(PropertyDescriptor property) {
			throw new NotSupportedException();
		}

		void IBindingList.RemoveSort() {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Fire the ListChanged event, to notify the subscribers that the list is modified.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnListChanged(ListChangedEventArgs e) {
			if (ListChanged != null) {
				ListChanged(this, e);
			}
		}

		/// <inheritdoc />
		protected override void OnClearComplete() {
			OnListChanged(ResetEvent);
		}

		/// <inheritdoc />
		protected override void OnInsertComplete(int index, object value) {
			OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
		}

		/// <inheritdoc />
		protected override void OnRemoveComplete(int index, object value) {
			OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
		}

		/// <inheritdoc />
		protected override void OnInsertRangeComplete(int index, ICollection value) {
			// If more than 50% of the elements are added, trigger a reset event 
			// rather than triggering a change event for every added item.
			if (((float)value.Count / (float)Count) > .5f) {
				OnListChanged(ResetEvent);
			} else {
				for (int i = 0; i < value.Count; i++) {
					OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, i + index));
				}
			}
		}

		/// <inheritdoc />
		protected override void OnRemoveRangeComplete(int index, ICollection value) {
			// If more than 50% of the elements are removed, trigger a reset event 
			// rather than triggering a change event for every removed item.
			if (((float)value.Count / (float)Count) > .5f) {
				OnListChanged(ResetEvent);
			} else {
				for (int i = 0; i < value.Count; i++) {
					OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
				}
			}
		}

		/// <inheritdoc />
		protected override void OnMoveComplete(int oldIndex, int newIndex) {
			OnListChanged(ResetEvent);
		}

		#endregion
	}

}
