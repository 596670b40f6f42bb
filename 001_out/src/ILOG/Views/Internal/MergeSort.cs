using System;
using System.Collections.Generic;

namespace ILOG.Views.Internal {
	internal class MergeSort<T> {
		T[] tempArray;
		IList<T> array;
		IComparer<T> comparer;

		MergeSort(IList<T> array, IComparer<T> comparer) {
			this.comparer = comparer;
			this.array = array;
			// Sized to the whole list and indexed with the same positions as the list.
			this.tempArray = new T[array.Count];
		}

		public static void Sort(IList<T> array, IComparer<T> comparer) {
			MergeSort<T> ms = new MergeSort<T>(array, comparer);
			// An empty list gives right = -1, and a single element gives right = 0. Both leave the
			// list untouched.
			ms.Sort(0, array.Count - 1);
			ms.tempArray = null;
			ms.comparer = null;
		}

		protected void Sort(int left, int right) {
			if (left < right) {
				int middle = (left + right) / 2;
				Sort(left, middle); // sort lower half of list
				Sort(middle + 1, right); // sort upper half of list
				int dest = left; // next empty spot in tempArray
				// i and j will iterate through halves of list looking for minimal values
				int i = left;
				int j = middle + 1;
				while ((i <= middle) && (j <= right)) {
					// Using <= takes equal elements from the lower half first, which keeps the
					// sort stable.
					if (this.comparer.Compare(this.array[i], array[j]) <= 0) {
						this.tempArray[dest++] = this.array[i++];
					} else {
						this.tempArray[dest++] = this.array[j++];
					}
				}
				// Handle remaining elements from lower half
				while (i <= middle) {
					this.tempArray[dest++] = this.array[i++];
				}
				// Update array with newly sorted list
				for (dest = left; dest < j; dest++) {
					// Copying stops at j. Upper-half elements from j to right were never moved and
					// already sit in their final places.
					this.array[dest] = this.tempArray[dest];
				}
			}
		}
	}
}
