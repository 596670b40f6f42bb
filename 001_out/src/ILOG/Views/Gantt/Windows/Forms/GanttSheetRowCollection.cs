namespace ILOG.Views.Gantt.Windows.Forms
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// The rows of a <see cref="GanttSheet"/>, kept in step with its row controller.
    /// The sheets derive it to follow the insertion and the removal of rows.
    /// </summary>
    internal class GanttSheetRowCollection : Collection<GanttSheetRow>
    {
        private readonly GanttSheet _sheet;
        private readonly List<GanttSheetRow> _list;

        public GanttSheetRowCollection(GanttSheet sheet)
            : this(sheet, new List<GanttSheetRow>())
        {
        }

        private GanttSheetRowCollection(GanttSheet sheet, List<GanttSheetRow> list)
            : base(list)
        {
            _sheet = sheet;
            _list = list;
        }

        /// <summary>
        /// Gets the sheet of the rows.
        /// </summary>
        public GanttSheet Sheet
        {
            get { return _sheet; }
        }

        /// <summary>
        /// Creates the row that shows an object of the row controller.
        /// </summary>
        public virtual GanttSheetRow NewInstance(int height, object node)
        {
            return new GanttSheetRow(_sheet, height, node);
        }

        /// <summary>
        /// Inserts rows at an index.
        /// </summary>
        protected virtual void InsertItems(int index, IEnumerable<GanttSheetRow> collection)
        {
            _list.InsertRange(index, collection);
            _sheet.InvalidateRowPositions();
        }

        /// <summary>
        /// Removes a range of rows.
        /// </summary>
        protected virtual void RemoveItems(int index, int count)
        {
            _list.RemoveRange(index, count);
            _sheet.InvalidateRowPositions();
        }

        /// <summary>
        /// Removes all the rows.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            _sheet.InvalidateRowPositions();
        }

        internal void InsertRows(int index, IEnumerable<GanttSheetRow> rows)
        {
            InsertItems(index, rows);
        }

        internal void RemoveRows(int index, int count)
        {
            RemoveItems(index, count);
        }
    }
}
