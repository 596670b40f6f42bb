namespace ILOG.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// A row of a <see cref="GanttSheet"/>: the object that the row controller shows in
    /// the row, and the height of the row.
    /// </summary>
    internal class GanttSheetRow
    {
        protected GanttSheet sheet;
        private object _value;
        private int _height;

        public GanttSheetRow(GanttSheet sheet, int height, object value)
        {
            this.sheet = sheet;
            _height = height;
            _value = value;
        }

        /// <summary>
        /// Gets the object shown in the row.
        /// </summary>
        public object Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Gets the height of the row; the sheet sets it when the row controller resizes the row.
        /// </summary>
        public int Height
        {
            get { return _height; }
            internal set
            {
                if (value != _height)
                {
                    _height = value;
                    sheet.InvalidateRowPositions();
                    OnRowHeightChanged();
                }
            }
        }

        /// <summary>
        /// Called when the height of the row has changed.
        /// </summary>
        protected virtual void OnRowHeightChanged()
        {
        }
    }
}
