namespace ILOG.Views.Windows.Forms
{
    using System;

    /// <summary>
    /// Provides data for the <see cref="IRowController.RowControllerChanged"/> event.
    /// </summary>
    public class RowControllerChangeEventArgs : EventArgs
    {
        private RowControllerAction _action;
        private int _index;
        private int _count;
        private int _height = -1;

        /// <summary>
        /// Initializes the arguments of a change of all the rows (<see cref="RowControllerAction.Reset"/>).
        /// </summary>
        public RowControllerChangeEventArgs()
            : this(RowControllerAction.Reset, -1, 0)
        {
        }

        /// <summary>
        /// Initializes the arguments of a scrolling (<see cref="RowControllerAction.Scroll"/>).
        /// </summary>
        /// <param name="firstVisibleRow">The new first visible row.</param>
        public RowControllerChangeEventArgs(int firstVisibleRow)
            : this(RowControllerAction.Scroll, firstVisibleRow, 0)
        {
        }

        /// <summary>
        /// Initializes the arguments of the resizing of a row (<see cref="RowControllerAction.Resize"/>).
        /// </summary>
        /// <param name="row">The index of the resized row.</param>
        /// <param name="height">The new height of the row.</param>
        public RowControllerChangeEventArgs(int row, int height)
            : this(RowControllerAction.Resize, row, 1)
        {
            _height = height;
        }

        /// <summary>
        /// Initializes the arguments of a change that concerns no particular row.
        /// </summary>
        public RowControllerChangeEventArgs(RowControllerAction action)
            : this(action, -1, 0)
        {
        }

        /// <summary>
        /// Initializes the arguments of a change of one row.
        /// </summary>
        public RowControllerChangeEventArgs(RowControllerAction action, int index)
            : this(action, index, 1)
        {
        }

        /// <summary>
        /// Initializes the arguments of a change of <paramref name="count"/> rows
        /// starting at <paramref name="index"/>.
        /// </summary>
        public RowControllerChangeEventArgs(RowControllerAction action, int index, int count)
        {
            _action = action;
            _index = index;
            _count = count;
        }

        /// <summary>
        /// Gets the kind of change.
        /// </summary>
        public RowControllerAction Action
        {
            get { return _action; }
        }

        /// <summary>
        /// Gets the index of the first changed row, or of the first visible row
        /// for <see cref="RowControllerAction.Scroll"/>; -1 when no row is concerned.
        /// </summary>
        public int Index
        {
            get { return _index; }
        }

        /// <summary>
        /// Gets the number of changed rows.
        /// </summary>
        public int Count
        {
            get { return _count; }
        }

        /// <summary>
        /// Gets the new height of the row for <see cref="RowControllerAction.Resize"/>, otherwise -1.
        /// </summary>
        public int Height
        {
            get { return _height; }
        }
    }
}
