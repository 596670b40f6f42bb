namespace ILOG.Views.Gantt.Windows.Forms
{
	using System;
    using System.ComponentModel.Design.Serialization;
    using System.Collections;
    using System.Collections.Generic;
    
	/// <summary>
    /// A collection of CalendarViewBarStyle.
	/// </summary>
	[DesignerSerializer("ILOG.Views.Gantt.Windows.Forms.Design.CalendarStyleCollectionSerializer, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(CodeDomSerializer))]
	public class CalendarViewBarStyleCollection : CollectionBase, IList<CalendarViewBarStyle>
	{
        /// <summary>
        /// An event is fired when the collection is modified.
        /// </summary>
        public event EventHandler CollectionChanged;
        internal event EventHandler StyleChanged;
        internal event EventHandler LayoutChanged;

		/// <summary>
		/// Creates a CalendarViewBarStyleCollection.
		/// </summary>
		public CalendarViewBarStyleCollection(){}

        internal bool ListenToStylesModifications
        {
            get { return _listenToStyleModif; }
            set { _listenToStyleModif = value; }
        }

        /// <summary>
        /// Gets/sets a boolean accessible by gantt layout to specify if gantt layout has to
        /// register the CalendarViewBarStyle contained in the collection or not.
        /// </summary>
        private bool _listenToStyleModif;

        /// <summary>
        /// Gets the CalendarViewBarStyle at position "index" in the collection.
        /// </summary>
        public CalendarViewBarStyle this[int index] {
            get { return ((CalendarViewBarStyle)List[index]); }
            set { List[index] = value; }
        }		
		
        private void StyleHasChanged(object sender, System.EventArgs e) {
            this.OnStyleChanged(System.EventArgs.Empty);
        }

        private void LayoutHasChanged(object sender, System.EventArgs e) {
            this.OnLayoutChanged(System.EventArgs.Empty); 
        }

        /// <summary>
        /// Raises the CollectionChanged event.
        /// </summary>
        protected virtual void OnCollectionChanged(EventArgs e) {
            if (CollectionChanged != null) {
                CollectionChanged(this, e);
            }        
        }
       
        internal void OnStyleChanged(EventArgs e) {
            if (StyleChanged != null) {
                StyleChanged(this, e);
            }             
        }

        internal void OnLayoutChanged(EventArgs e) {
            if (LayoutChanged != null) {
                LayoutChanged(this, e);
            }
        }

        /// <summary>
        /// Set the collection.
        /// </summary>
        /// <param name="collection">An array.</param>
        public void Set(CalendarViewBarStyle[] collection) {
            OnClear();
            InnerList.Clear();
            AddRange(collection);
        }
        /// <summary>
        /// Set the collection.
        /// </summary>
        public void Set(CalendarViewBarStyleCollection collection) {
            OnClear();
            InnerList.Clear();
            AddRange(collection);
        }
        /// <summary>
        /// Add a CalendarViewBarStyle at the end of the collection.
        /// </summary>
		public int Add(CalendarViewBarStyle value)
		{
			return List.Add(value);
		}
        /// <summary>
        /// Add an array of CalendarViewBarStyle at the end of the collection.
        /// </summary>
		public void AddRange(CalendarViewBarStyle[] value)
		{
            InsertRange( Count, value );
		}
        /// <summary>
        /// Add all the CalendarViewBarStyle of a CalendarViewBarStyleCollection at 
        /// the end of the collection.
        /// </summary>
		public void AddRange(CalendarViewBarStyleCollection value)
		{
			CalendarViewBarStyle[] styles = new CalendarViewBarStyle[value.Count];
			value.CopyTo(styles, 0);
			InsertRange(Count, styles);
		}
        /// <summary>
        /// Test if the collection contains a CalendarViewBarStyle.
        /// </summary>
		public bool Contains(CalendarViewBarStyle value)
		{
			return List.Contains(value);
		}
        /// <summary>
        /// Copy the content of the collection into an array.
        /// </summary>
        /// <param name="array">A CalendarViewBarStyle array.</param>
        /// <param name="index">The first position.</param>
		public void CopyTo(CalendarViewBarStyle[] array, int index)
		{
			List.CopyTo(array, index);
		}
        /// <summary>
        /// Gets the index of the CalendarViewBarStyle in the collection.
        /// </summary>
        public int IndexOf(CalendarViewBarStyle value)
		{
			return List.IndexOf(value);
		}
        /// <summary>
        /// Insert a CalendarViewBarStyle at the specified index.
        /// </summary>
        public void Insert(int index, CalendarViewBarStyle value)
		{
			List.Insert(index, value);
		}
        /// <summary>
        /// Remove the specified CalendarViewBarStyle.
        /// </summary>
        public void Remove(CalendarViewBarStyle value)
		{
			List.Remove(value);
		}
        /// <summary>
        /// Remove the specified range of CalendarViewBarStyle.
        /// </summary>
		public void RemoveRange(int index, int count)
		{
            CalendarViewBarStyle[] removed = new CalendarViewBarStyle[count];
            InnerList.CopyTo( index, removed, 0, count);
            OnRemoveRange(index, removed);
			InnerList.RemoveRange(index, count);
			OnRemoveRangeComplete(index, removed);
		}
        /// <summary>
        /// Insert the specified range of CalendarViewBarStyle at the specified index.
        /// </summary>
        public void InsertRange(int index, CalendarViewBarStyle[] value)
		{
			OnInsertRange(index, value);
			InnerList.InsertRange(index, value);
			OnInsertRangeComplete(index, value);
		}
        /// <summary>
        /// Clear the collection.
        /// </summary>
		protected override void OnClear()
		{
            if (ListenToStylesModifications)
            {
                foreach (CalendarViewBarStyle s in this) UnRegisterEvent(s);
            }
			base.OnClear();
		}
        /// <summary>
        /// Called when the clear method is done.
        /// </summary>
        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            OnCollectionChanged(EventArgs.Empty);
        }
        /// <summary>
        /// Called when an element is inserted.
        /// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
            base.OnInsertComplete(index, value);
            if (ListenToStylesModifications)
            {
                CalendarViewBarStyle s = (CalendarViewBarStyle)value;
                RegisterEvent(s);
            }
            OnCollectionChanged(EventArgs.Empty);
        }
        /// <summary>
        /// Called when an element is removed.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            if (ListenToStylesModifications)
            {
                CalendarViewBarStyle s = (CalendarViewBarStyle)value;
                UnRegisterEvent(s);
            }
            base.OnRemoveComplete( index, value );
            OnCollectionChanged( EventArgs.Empty );
        }
        /// <summary>
        /// Calld when a set operation is done.
        /// </summary>
        protected override void OnSetComplete(int index, object oldvalue, object newvalue)
        {
            if (ListenToStylesModifications)
            {
                CalendarViewBarStyle s =(CalendarViewBarStyle)oldvalue;
                UnRegisterEvent(s);
                s = (CalendarViewBarStyle)newvalue;
                RegisterEvent(s);
            }
            base.OnSetComplete(index, oldvalue, newvalue);
            OnCollectionChanged(EventArgs.Empty);
        }
        /// <summary>
        /// Called when a range insertion is done.
        /// </summary>
		protected virtual void OnInsertRangeComplete(int index, CalendarViewBarStyle[] objects)
		{
            if (ListenToStylesModifications)
            {
                foreach (CalendarViewBarStyle s in objects) RegisterEvent(s);
            }
			OnCollectionChanged( EventArgs.Empty );
		}

        private void RegisterEvent(CalendarViewBarStyle s) {
            s.StyleChanged += new System.EventHandler(this.StyleHasChanged);
            s.StyleForChanged += new System.EventHandler(this.LayoutHasChanged);
            s.BarRoundingChanged += new System.EventHandler(this.LayoutHasChanged);
        }

        private void UnRegisterEvent(CalendarViewBarStyle s) {
            s.StyleChanged -= new System.EventHandler(this.StyleHasChanged);
            s.StyleForChanged -= new System.EventHandler(this.LayoutHasChanged);
            s.BarRoundingChanged -= new System.EventHandler(this.LayoutHasChanged);
        }
        /// <summary>
        /// Called when a range removal is done.
        /// </summary>
		protected virtual void OnRemoveRangeComplete(int index, CalendarViewBarStyle[] objects){
            if (ListenToStylesModifications)
            {
                foreach (CalendarViewBarStyle s in objects) UnRegisterEvent(s);
            }
			OnCollectionChanged( EventArgs.Empty );
		}

        /// <summary>
        /// Called when a range insertion is performed.
        /// </summary>
		protected virtual void OnInsertRange(int index, ICollection objects){}
	    /// <summary>
        /// Called when a range removal is performed.
	    /// </summary>
		protected virtual void OnRemoveRange(int index, ICollection objects){}
		
		void ICollection<CalendarViewBarStyle>.Add(CalendarViewBarStyle item)
		{
			this.Add(item);
		}
		
		bool ICollection<CalendarViewBarStyle>.IsReadOnly
		{
			get
			{
				return false;
			}
		}
		
		bool ICollection<CalendarViewBarStyle>.Remove(CalendarViewBarStyle item)
		{
			bool contained = Contains(item);
			this.Remove(item);
			return contained;
		}
		
		IEnumerator<CalendarViewBarStyle> IEnumerable<CalendarViewBarStyle>.GetEnumerator()
        {
            foreach (CalendarViewBarStyle element in InnerList) {
                yield return element;
            }
        }
	}
}
