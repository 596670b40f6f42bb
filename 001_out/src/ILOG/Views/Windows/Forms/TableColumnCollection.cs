namespace ILOG.Views.Windows.Forms
{
    using System;
    using System.Collections;
    using System.ComponentModel;

    /// <summary>
    /// The collection of the columns of a <see cref="TreeTable"/>.
    /// </summary>
    /// <remarks>
    /// Each change of the collection is notified to the table, then to the
    /// <see cref="CollectionChanged"/> handlers.
    /// </remarks>
    [ListBindable(false)]
    public class TableColumnCollection : CollectionBase
    {
        private TreeTable _table;
        private TableColumnsChangeEventArgs _change;
        private TableColumnsChangeEventHandler _collectionChanged;

        internal TableColumnCollection(TreeTable table)
        {
            _table = table;
        }

        /// <summary>
        /// Occurs when columns are added, removed, replaced or moved.
        /// </summary>
        public event TableColumnsChangeEventHandler CollectionChanged
        {
            add { _collectionChanged += value; }
            remove { _collectionChanged -= value; }
        }

        /// <summary>
        /// Gets or sets the column at the specified index.
        /// </summary>
        public TableColumn this[int index]
        {
            get { return (TableColumn)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Adds a column at the end of the collection.
        /// </summary>
        /// <returns>The index of the column.</returns>
        public int Add(TableColumn column)
        {
            return List.Add(column);
        }

        /// <summary>
        /// Adds a set of columns at the end of the collection, with a single notification.
        /// </summary>
        public void AddRange(TableColumn[] columns)
        {
            if (columns == null)
                throw new ArgumentNullException("columns");
            if (columns.Length == 0)
                return;
            foreach (TableColumn column in columns)
                OnValidate(column);
            columns = (TableColumn[])columns.Clone();
            OnChanging(new TableColumnsChangeEventArgs(TableColumnsChangeAction.ColumnsAdded, columns));
            InnerList.AddRange(columns);
            OnChanged();
        }

        /// <summary>
        /// Removes a column from the collection.
        /// </summary>
        public void Remove(TableColumn column)
        {
            List.Remove(column);
        }

        /// <summary>
        /// Moves the column at <paramref name="oldIndex"/> to <paramref name="newIndex"/>.
        /// </summary>
        public void Move(int oldIndex, int newIndex)
        {
            if (oldIndex < 0 || oldIndex >= Count)
                throw new ArgumentOutOfRangeException("oldIndex");
            if (newIndex < 0 || newIndex >= Count)
                throw new ArgumentOutOfRangeException("newIndex");
            if (oldIndex == newIndex)
                return;
            TableColumn column = this[oldIndex];
            OnChanging(new TableColumnsChangeEventArgs(TableColumnsChangeAction.ColumnMoved, new TableColumn[] { column }));
            InnerList.RemoveAt(oldIndex);
            InnerList.Insert(newIndex, column);
            OnChanged();
        }

        /// <summary>
        /// Returns the index of a column, or -1.
        /// </summary>
        public int IndexOf(TableColumn column)
        {
            return List.IndexOf(column);
        }

        /// <summary>
        /// Returns the columns displaying the property of the given name.
        /// </summary>
        public TableColumn[] FindColumnsByMappingName(string mappingName)
        {
            ArrayList result = new ArrayList();
            foreach (TableColumn column in InnerList)
            {
                if (column.MappingName == mappingName)
                    result.Add(column);
            }
            return (TableColumn[])result.ToArray(typeof(TableColumn));
        }

        /// <summary>
        /// Copies the columns to an array.
        /// </summary>
        public TableColumn[] ToArray()
        {
            return (TableColumn[])InnerList.ToArray(typeof(TableColumn));
        }

        /// <summary>
        /// Raises the <see cref="CollectionChanged"/> event.
        /// </summary>
        protected virtual void OnCollectionChanged(TableColumnsChangeEventArgs e)
        {
            if (_collectionChanged != null)
                _collectionChanged(this, e);
        }

        private void OnChanging(TableColumnsChangeEventArgs e)
        {
            _change = e;
            _table.ColumnCollectionChanging(e);
        }

        private void OnChanged()
        {
            TableColumnsChangeEventArgs e = _change;
            _change = null;
            _table.ColumnCollectionChanged(e);
            OnCollectionChanged(e);
        }

        /// <summary>Checks that an added column is a <see cref="TableColumn"/>.</summary>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            if (!(value is TableColumn))
                throw new ArgumentException("The value is not a TableColumn.", "value");
        }

        /// <summary>Notifies the table that the columns will be cleared.</summary>
        protected override void OnClear()
        {
            OnChanging(new TableColumnsChangeEventArgs(TableColumnsChangeAction.ColumnsCleared, ToArray()));
        }

        /// <summary>Notifies the table and the handlers that the columns were cleared.</summary>
        protected override void OnClearComplete()
        {
            OnChanged();
        }

        /// <summary>Notifies the table that a column will be added.</summary>
        protected override void OnInsert(int index, object value)
        {
            OnChanging(new TableColumnsChangeEventArgs(TableColumnsChangeAction.ColumnsAdded, new TableColumn[] { (TableColumn)value }));
        }

        /// <summary>Notifies the table and the handlers that a column was added.</summary>
        protected override void OnInsertComplete(int index, object value)
        {
            OnChanged();
        }

        /// <summary>Notifies the table that a column will be removed.</summary>
        protected override void OnRemove(int index, object value)
        {
            OnChanging(new TableColumnsChangeEventArgs(TableColumnsChangeAction.ColumnsRemoved, new TableColumn[] { (TableColumn)value }));
        }

        /// <summary>Notifies the table and the handlers that a column was removed.</summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            OnChanged();
        }

        /// <summary>Notifies the table that a column will be replaced.</summary>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            OnChanging(new TableColumnsChangeEventArgs((TableColumn)oldValue, (TableColumn)newValue));
        }

        /// <summary>Notifies the table and the handlers that a column was replaced.</summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            OnChanged();
        }
    }
}
