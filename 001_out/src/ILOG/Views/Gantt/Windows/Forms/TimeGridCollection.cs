namespace ILOG.Views.Gantt.Windows.Forms {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;

    using System.ComponentModel.Design.Serialization;
    /// <summary>
    /// Holds the time grids of one TimeControl. Every grid added is attached to that control, every
    /// grid removed is detached, and each change notifies the control. The designer writes this
    /// collection through the named serializer instead of the default CodeDom one.
    /// </summary>
    [Serializable, DesignerSerializer("ILOG.Views.Gantt.Windows.Forms.Design.TimeGridCollectionSerializer, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof( CodeDomSerializer ) )]
    public class TimeGridCollection : CollectionBase, IList<TimeGrid> {
#region Constructors
        /// <summary>
        /// With no control, added grids are attached to null and changes notify nobody.
        /// </summary>
        internal TimeGridCollection() {
            _control = null;
        }
        internal TimeGridCollection(TimeControl timeControl) {
            _control = timeControl;
        }
#endregion
#region Synchronisation methods
        // synchronize with higher layer, giving grids a higher priority
        public void Synchronize( TimeGridCollection grids ) {
            // Pairs the n-th DefaultTimeGrid here with the n-th DefaultTimeGrid in grids, skipping
            // other grids on both sides, and stops when either side runs out. For example, with
            // this = [X, D1, D2] and grids = [Da, Y, Db, Dc], D1 takes Da, D2 takes Db, and Dc is
            // ignored.
            int i = 0;
            int j = 0;
            while ( i < Count && j < grids.Count ) {
                // find first default grid
                while ( i < Count && !( this[i] is DefaultTimeGrid ) ) {
                    i++;
                }
                // no more default grids
                if ( i == Count ) {
                    break;
                }
                // find first default grid
                while ( j < grids.Count && !( grids[j] is DefaultTimeGrid ) ) {
                    j++;
                }
                // no more default grids
                if ( j == grids.Count ) {
                    break;
                }
                // synchronize
                DefaultTimeGrid grid1 = (DefaultTimeGrid) this[i];
                DefaultTimeGrid grid2 = (DefaultTimeGrid) grids[j];
                // TimeUnit.None means the source is defined by a raw duration, so the duration is
                // copied instead of the unit. Steps is copied in both cases.
                if ( grid2.TimeUnit == TimeUnit.None ) {
                    grid1.SetUnitDuration( grid2.UnitDuration, grid2.Steps );
                } else {
                    grid1.SetTimeUnit( grid2.TimeUnit, grid2.Steps );
                }
                // Both sides advance so that a matched pair is not used again.
                i++; j++;
            }
        }
        // reversed from bottom to top
        public void Synchronize( TimeScaleRowCollection rows ) {
            // Rows are used from last to first, and no row is skipped. With 3 rows and 2 default
            // grids, grid 0 takes row 2, grid 1 takes row 1, and row 0 is unused.
            int i = 0;
            int j = rows.Count-1;
            while ( i < Count && j >= 0 ) {
                // find first default grid
                while ( i < Count && !( this[i] is DefaultTimeGrid ) ) {
                    i++;
                }
                // no more default grids
                if ( i == Count ) {
                    break;
                }
                // synchronize
                if ( rows[j].TimeUnit == TimeUnit.None ) {
                    ((DefaultTimeGrid)this[i]).SetUnitDuration( rows[j].UnitDuration, rows[j].Steps );
                } else {
                    ((DefaultTimeGrid)this[i]).SetTimeUnit( rows[j].TimeUnit, rows[j].Steps );
                }
                i++; j--;
            }
        }
#endregion
#region IList methods
        /// <summary> Gets or sets the <see cref="TimeGrid"/> at a given index. </summary>
        public TimeGrid this[int index] {
            get {
                // The cast holds because OnValidate rejects non-TimeGrid values on every path
                // through List.
                return ( TimeGrid ) List[index];
            }
            set {
                List[index] = value;
            }
        }

        /// <summary> Adds a <see cref="TimeGrid"/>. </summary>
        /// <param name="value"> The grid to add. </param>
        /// <returns> The index of the newly added grid. </returns>
        public int Add( TimeGrid value ) {
            // Going through List, not InnerList, runs OnValidate, OnInsert and OnInsertComplete,
            // so the grid is attached and the control is notified.
            return List.Add( value );
        }

        /// <summary>
        /// Adds a set of <see cref="TimeGrid"/> instances to this collection.
        /// </summary>
        public void AddRange( TimeGrid[] value ) {
            // Each grid is added on its own, so the control is notified once per grid. A null
            // element throws from OnValidate, and the grids added before it stay.
            foreach( TimeGrid grid in value ) {
                Add( grid );
            }
        }

        /// <summary>
        /// Adds a set of <see cref="TimeGrid"/> instances to this collection.
        /// </summary>
        public void AddRange( TimeGridCollection value ) {
            foreach( TimeGrid grid in value ) {
                Add( grid );
            }
        }

        /// <summary>
        /// Indicates whether this collection contains a particular grid.
        /// </summary>
        /// <param name="value"> The grid to check. </param>
        /// <returns> <code>true</code> if the grid was found in the collection, otherwise
        /// <code>false</code>.
        /// </returns>
        public bool Contains( TimeGrid value ) {
            return List.Contains( value );
        }

        /// <summary>
        /// Copies the <see cref="TimeGrid"/>instances in this collection to a given array.
        /// </summary>
        public void CopyTo( TimeGrid[] array, int index ) {
            List.CopyTo( array, index );
        }

        /// <summary>
        /// Obtains the index in this collection of a given grid.
        /// </summary>
        /// <param name="value"> The grid to search the index for. </param>
        /// <returns> The index of the grid if found, otherwise <code>-1</code> . </returns>
        public int IndexOf( TimeGrid value ) {
            return List.IndexOf( value );
        }

        /// <summary> Inserts a grid to this collection at a given index. </summary>
        /// <param name="index"> The 0-based index to insert the grid at. </param>
        /// <param name="value"> The grid to insert. </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when <code>index</code> is less than zero or greater than
        /// the number of grids in this collection.
        /// </exception>
        public void Insert( int index, TimeGrid value ) {
            List.Insert( index, value );
        }

        /// <summary> Removes a given grid from this collection. </summary>
        /// <param name="value"> The grid to remove. </param>
        public void Remove( TimeGrid value ) {
            List.Remove( value );
        }
#endregion

        #region Event methods
        /// <summary>Called before the CollectionBase.Clear method is executed.</summary>
        protected override void OnClear() {
            // OnClear runs before the list is emptied, so every grid can still be detached here.
            foreach( TimeGrid t in this ) {
                // deconnect all time grids
                t.SetTimeControl( null );
            }
            base.OnClear();
        }

        /// <summary>Called before the CollectionBase.Insert method is executed.</summary>
        protected override void OnInsert( int index, Object value ) {
            ((TimeGrid) value).SetTimeControl( _control );
            base.OnInsert( index, value );
        }

        /// <summary>Called before the CollectionBase.Remove method is executed.</summary>
        protected override void OnRemove( int index, object value ) {
            ((TimeGrid) value).SetTimeControl( null );
            base.OnRemove( index, value );
        }

        /// <summary>Called before the CollectionBase.Set method is executed.</summary>
        protected override void OnSet( int index, Object oldvalue, Object newvalue ) {
            base.OnSetComplete( index, oldvalue, newvalue );

            ((TimeGrid) oldvalue).SetTimeControl( null );
            ((TimeGrid) newvalue).SetTimeControl( _control );
        }

        /// <summary>
        /// The completion hooks run only after the list has changed, so the control sees the new
        /// content.
        /// </summary>
        protected override void OnSetComplete( int index, object oldValue, object newValue ) {
            OnCollectionChanged( EventArgs.Empty );
        }
        protected override void OnInsertComplete( int index, object value ) {
            OnCollectionChanged( EventArgs.Empty );
        }

        protected override void OnClearComplete() {
            OnCollectionChanged( EventArgs.Empty );
        }

        protected override void OnRemoveComplete( int index, object value ) {
            OnCollectionChanged( EventArgs.Empty );
        }

        /// <summary>Called to make additional validation before adding time grids.</summary>
        protected override void OnValidate( Object value ) {
            base.OnValidate( value );
            // Values arriving through the untyped IList are checked here before any other hook
            // runs. This keeps the casts in OnInsert, OnRemove and OnSet valid.
            if( !(value is TimeGrid) ) {
                throw new System.InvalidCastException("Object is not a TimeGrid instance !");
            }
        }
        /// <summary>Raised whenever the time grids collection has changed.</summary>
        protected virtual void OnCollectionChanged( EventArgs e ) {
            // A collection built without a control raises nothing.
            if( _control != null ) {
                _control.TimeGridChanged( null );
            }
        }
#endregion

        /// <summary>
        /// Paints only the visible grids whose ShowOnTop matches showOnTop, clipped to rect.
        /// </summary>
        internal void Paint(Graphics g, RectangleF rect, bool showOnTop, bool useDataContext, object context) {
            // A zero-width or zero-height area paints nothing and leaves the clip untouched.
            if( rect.Height==0.0F || rect.Width == 0.0F ) { return; }
            // The clip is restored in finally even if a grid throws.
            System.Drawing.Region savedClip = g.Clip;
            g.IntersectClip( rect );
            try {
                foreach( TimeGrid grid in this ) {
                    if( grid.Visible && grid.ShowOnTop == showOnTop ) {
                        // if usedatacontext==true, only paint grids that are associated to the
                        // same context
                        if( !useDataContext || grid.UseDataContext == (context!=null) ) {
                            try {
                                // The context is cleared in finally so the grid does not keep it
                                // after this call.
                                grid.SetDataContext( context );
                                grid.Paint( g, rect );
                            } finally {
                                grid.SetDataContext( null );
                            }
                        }
                    }
                }
            } finally {
                g.Clip = savedClip;
            }
        }
        
        /// <summary>Converts the content of this collection to a compatible array.</summary>
        public TimeGrid[] ToArray() {
            // Returns a snapshot, so later changes to the collection are not reflected. An empty
            // collection gives a zero-length array.
            TimeGrid[] grids = new TimeGrid[ Count ];
            CopyTo( grids, 0 );
            return grids;
        }

        #region ICollection<TimeGrid> Members

        void ICollection<TimeGrid>.Add( TimeGrid item ) {
            Add( item );
        }

        bool ICollection<TimeGrid>.IsReadOnly {
            get { return false; }
        }

        bool ICollection<TimeGrid>.Remove( TimeGrid item ) {
            // CollectionBase.Remove throws when the item is absent. Checking Contains first
            // returns false instead, including for null.
            bool contained = Contains( item );
            if( contained ) {
                Remove( item );
            }
            return contained;
        }

        #endregion

        #region IEnumerable<TimeGrid> Members

        IEnumerator<TimeGrid> IEnumerable<TimeGrid>.GetEnumerator() {
            // Changing the collection while enumerating makes the next step throw.
            foreach (TimeGrid grid in InnerList) {
                yield return grid;
            }
        }

        #endregion

#region Fields
        private TimeControl _control;
#endregion
    }
}
