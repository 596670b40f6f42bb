namespace ILOG.Views.Windows.Forms
{
    using System;

    /// <summary>
    /// Provides data for the <see cref="TableColumnCollection.CollectionChanged"/> event.
    /// </summary>
    public class TableColumnsChangeEventArgs : EventArgs
    {
        private TableColumnsChangeAction _action;
        private TableColumn[] _columns;
        private TableColumn _oldColumn;
        private TableColumn _newColumn;

        /// <summary>
        /// Initializes the arguments of the addition, removal or move of columns,
        /// or of the clearing of the collection.
        /// </summary>
        /// <param name="action">The kind of change.</param>
        /// <param name="columns">The columns added, removed, moved or cleared.</param>
        public TableColumnsChangeEventArgs(TableColumnsChangeAction action, TableColumn[] columns)
        {
            _action = action;
            _columns = columns;
        }

        /// <summary>
        /// Initializes the arguments of the replacement of a column.
        /// </summary>
        /// <param name="oldColumn">The replaced column.</param>
        /// <param name="newColumn">The column that replaces it.</param>
        public TableColumnsChangeEventArgs(TableColumn oldColumn, TableColumn newColumn)
            : this(TableColumnsChangeAction.ColumnReplaced, new TableColumn[] { newColumn })
        {
            _oldColumn = oldColumn;
            _newColumn = newColumn;
        }

        /// <summary>
        /// Gets the kind of change.
        /// </summary>
        public TableColumnsChangeAction Action
        {
            get { return _action; }
        }

        /// <summary>
        /// Gets the columns concerned by the change.
        /// </summary>
        public TableColumn[] Columns
        {
            get { return _columns; }
        }

        /// <summary>
        /// Gets the replaced column (<see cref="TableColumnsChangeAction.ColumnReplaced"/>).
        /// </summary>
        public TableColumn OldColumn
        {
            get { return _oldColumn; }
        }

        /// <summary>
        /// Gets the column that replaces another one (<see cref="TableColumnsChangeAction.ColumnReplaced"/>).
        /// </summary>
        public TableColumn NewColumn
        {
            get { return _newColumn; }
        }
    }
}
