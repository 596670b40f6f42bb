namespace ILOG.Views.Util.Collections
{
    using System;
    using System.Collections;
    using System.Windows.Forms;

    /// <summary>
    /// A simple collection base class.
    /// </summary>
    public class SimpleCollectionBase: CollectionBase
    {
        /// <seealso cref='ILOG.Views.Util.Collections.SimpleCollectionBase.InsertRange'/>
        public void AddRange(ICollection value) {
            // Appending is insertion at Count, so the same validation and hooks apply.
            InsertRange(Count, value);
        }
        /// <summary>
        /// Adds the elements of a collection in the list.
        /// </summary>
        /// <param name="index">Index of the first element added.</param>
        /// <param name="value">A collection.</param>
        public void InsertRange(int index, ICollection value) {
            // An index equal to Count is allowed and means append.
            if (index < 0 || index > Count) {
                throw new System.IndexOutOfRangeException("index is out of range !");
            }
			// An empty collection does nothing: no validation and no hooks.
			if (value.Count > 0)
			{
				// Every element is validated before anything is inserted, so one rejected element
				// leaves the list unchanged.
				foreach(object o in value)
				{
                    OnValidate(o);
				}
                // Runs before the list changes; an exception here also leaves the list unchanged.
                OnInsertRange(index, value);
                InnerList.InsertRange(index, value);
                // If the completion hook throws, the inserted elements are removed again and the
                // exception rethrown, restoring the previous list.
                try {
                    OnInsertRangeComplete(index, value);
                }
                catch(Exception) {
                    InnerList.RemoveRange(index, value.Count);
                    throw;
                }
            }
        }
        /// <summary>
        /// Removes the specified range of element in the list.
        /// </summary>
        /// <param name="index">Index of the first element to remove.</param>
        /// <param name="count">Number of elements to remove.</param>
        public void RemoveRange(int index, int count) {
            if (index < 0 || index > Count) {
                throw new System.IndexOutOfRangeException("index is out of range !");
            }
            // Count minus index is the number of elements from index on. Example: Count 5 and
            // index 3 allow at most 2.
            if (count < 0 || Count - index < count) {
                throw new ArgumentOutOfRangeException("Argument length out of range !");
            }
            if (count > 0) {
                // Elements are copied out first so both hooks receive them; a throwing completion
                // hook does not put them back.
                object[] olds = new object[count];
                for (int i = 0; i < count; i++) {
                    olds[i] = InnerList[index+i];
                    OnValidate(olds[i]);
                }
                OnRemoveRange(index, olds);
                InnerList.RemoveRange(index, count);
                OnRemoveRangeComplete(index, olds);
            }
        }
        /// <summary>
        /// Moves element from an index to another index.
        /// </summary>
        /// <param name="oldIndex">Index where's the element to move.</param>
        /// <param name="newIndex">New index of the element.</param>
        public void Move(int oldIndex, int newIndex) {
            if (oldIndex < 0 || oldIndex > Count ||
                newIndex < 0 || newIndex > Count) 
            {
                throw new System.IndexOutOfRangeException(
                    "oldIndex or newIndex is out of range !");
            }
            if (oldIndex != newIndex) {
                OnMove(oldIndex, newIndex);
                object toMove = InnerList[oldIndex];
                InnerList.RemoveAt(oldIndex);
                // After RemoveAt the list is one shorter, so a target at the old Count is clamped.
                // Example: Count 4, moving 1 to 4 inserts at 3, the last slot.
                InnerList.Insert(Math.Min(newIndex, InnerList.Count), toMove);
                OnMoveComplete(oldIndex, newIndex);
            }
        }
		
        /// <summary>
        /// Called when a range insertion is performed.
        /// </summary>
        protected virtual void OnInsertRange(int index, ICollection value) {}
	    
        
        /// <summary>
        /// Called when a range insertion is completed.
        /// </summary>
        protected virtual void OnInsertRangeComplete(int index, ICollection value) {}

        
        /// <summary>
        /// Called when a range removal is performed.
        /// </summary>
        protected virtual void OnRemoveRange(int index, ICollection value) {}
    
        
        /// <summary>
        /// Called when a range removal is completed.
        /// </summary>
        protected virtual void OnRemoveRangeComplete(int index, ICollection value) {}
        

        /// <summary>
        /// Called when a element will be moved in the collection.
        /// </summary>
        protected virtual void OnMove(int oldIndex, int newIndex) {}

        /// <summary>
        /// Called when a element has been moved in the collection.
        /// </summary>
        protected virtual void OnMoveComplete(int oldIndex, int newIndex) {}

        /// <summary>
        /// Constructs a SimpleCollectionBase.
        /// </summary>
		public SimpleCollectionBase() {}
	}

}
