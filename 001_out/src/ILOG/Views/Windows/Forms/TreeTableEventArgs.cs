using System;
using System.Drawing;

namespace ILOG.Views.Windows.Forms
{
	/// <summary>
	/// Event argument passed as parameter to this delegate for a <c>DrawTableCellEvent</c>.
	/// <seealso cref="TreeTable.DrawCell"/> 
	/// <seealso cref="DrawTableCellEventHandler"/>
	/// </summary>
	public class DrawTableCellEventArgs : EventArgs
	{
		/// <summary>
		/// The constructor is internal, so instances are created only inside this assembly. One
		/// instance is filled by Initialize before each use and emptied by Clean afterwards.
		/// </summary>
		private Brush _backBrush;
		private Brush _foreBrush;
		private Font _font;
		private Graphics _graphics;
		private TreeTable _treeTable;
		private int _column;
		private int _row;
		private Rectangle _bounds;
		private bool _rightToLeft;

		/// <summary>
		/// Creates a new instance of a <c>DrawTableCellEventArgs</c>.
		/// </summary>
		internal DrawTableCellEventArgs()
		{
		}

		/// <summary>
		/// g and treeTable are required. The brushes and font are stored as given and may be null.
		/// </summary>
		internal void Initialize(Graphics g,
								 TreeTable treeTable, int row, int column,
								 Rectangle bounds, Brush backBrush,
								 Brush foreBrush,
								 Font font, bool rightToLeft)
		{
			if (g == null)
				throw new ArgumentNullException("g");

			if (treeTable == null)
				throw new ArgumentNullException("treeTable");

			_graphics = g;
			_treeTable = treeTable;
			_row = row;
			_column = column;
			_bounds = bounds;
			_backBrush = backBrush;
			_foreBrush = foreBrush;
			_font = font;
			_rightToLeft = rightToLeft;
		}

		/// <summary>
		/// Only the references are dropped, so graphics, brushes and font are not held between
		/// paints. Row, column, bounds and orientation keep their last values. The drawing methods
		/// dereference _treeTable, so they must not be called after Clean.
		/// </summary>
		internal void Clean()
		{
			_graphics = null;
			_treeTable = null;
			_backBrush = null;
			_foreBrush = null;
			_font = null;
		}

		/// <summary>
		/// The Graphics on which the TreeTable is drawn.
		/// </summary>
		public Graphics Graphics { get { return _graphics; } }

		/// <summary>
		/// The TreeTable in which the cell belongs.
		/// </summary>
		public TreeTable TreeTable { get { return _treeTable; } }

		/// <summary>
		/// The Row of the cell.
		/// </summary>
		public int Row { get { return _row; } }

		/// <summary>
		/// The Column of the cell.
		/// </summary>
		public int Column { get { return _column; } }

		/// <summary>
		/// The bounds of the cell.
		/// </summary>
		public Rectangle Bounds { get { return _bounds; } }

		/// <summary>
		/// The background brush of the cell.
		/// </summary>
		public Brush BackBrush { get { return _backBrush; } }

		/// <summary>
		/// The foreground brush of the cell.
		/// </summary>
		public Brush ForeBrush { get { return _foreBrush; } }

		/// <summary>
		/// The font of the cell.
		/// </summary>
		public Font Font { get { return _font; } }

		/// <summary>
		/// Queries the orientation of the cell contents.
		/// </summary>
		public bool IsRightToLeft { get { return _rightToLeft; } }

		/// <summary>
		/// Draws the actual cell contents in the TreeTable. This should be used
		/// when overriding the TreeTable.DrawCell method if the base
		/// implementation is to be performed last.
		/// </summary>
		public void DrawCell()
		{
			DrawCell(_bounds, _backBrush, _foreBrush, _font);
		}

		/// <summary>
		/// Draws the actual cell contents in the TreeTable. This should be used
		/// when overriding the TreeTable.DrawCell method in order to
		/// change the appearance of the cell.
		/// </summary>
		/// <param name="bounds">The cell bounds.</param>
		/// <param name="backBrush">The background brush.</param>
		/// <param name="foreBrush">The foreground brush.</param>
		/// <param name="font">The cell font.</param>
		public void DrawCell(Rectangle bounds, Brush backBrush,
			Brush foreBrush, Font font)
		{
			// The cell is painted by the column at index _column, using the given arguments in
			// place of the stored brushes and font.
			_treeTable.Columns[_column].Paint(_graphics, bounds,
				_row, backBrush, foreBrush,
				font, _rightToLeft);
		}

		/// <summary>
		/// Draws a focus rectangle around a row. 
		/// </summary>
		public void DrawFocusRectangle()
		{
			Rectangle bounds = _bounds;
			// When grid lines are drawn, the rectangle is trimmed by one pixel so it stays inside
			// them. For right-to-left it is also shifted right, so the pixel is trimmed on the
			// left. For example, (10, 20, 100, 18) becomes (10, 20, 99, 17), or (11, 20, 99, 17)
			// when right-to-left.
			if (_treeTable.GridLineStyle != GridLineStyle.None)
			{
				bounds.Width -= 1;
				bounds.Height -= 1;
				if (IsRightToLeft)
				{
					bounds.X += 1;
				}
			}

			bool isSel = _treeTable.IsSelected(_row);
			Color foreColor = isSel ? _treeTable.SelectionBackColor :
									  _treeTable.ForeColor;
			Color backColor = isSel ? _treeTable.SelectionForeColor :
									  _treeTable.BackColor;
			DrawFocusRectangle(bounds, backColor, foreColor);
		}

		/// <summary>
		/// Draws a rectangle around the specified bounding rectangle.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The rectangle is drawn inside <c>bounds</c>. This method can be used
		/// to change the appearance of the focus rectangle for the TreeTable.
		/// </para>
		/// </remarks>
		/// <param name="bounds">The rectangle that provides its bounding.</param>
		/// <param name="backColor">Background color of the rectangle.</param>
		/// <param name="foreColor">Foreground color of the rectangle.</param>
		/// See Also: <seealso cref="DrawTableCellEventArgs.ShouldDrawFocusRectangle()"/>
		public void DrawFocusRectangle(Rectangle bounds,
			Color backColor,
			Color foreColor)
		{
			TreeTable.DrawFocusRectangle(_graphics, bounds,
				foreColor, backColor);
		}

		/// <summary>
		/// Determines wether to draw a focus rectangle around the TreeTable.
		/// </summary>
		/// <returns><c>true</c> if the focus rectangle should be drawn,
		/// <c>false</c> otherwise.</returns>
		/// <remarks>
		/// This method takes into account whether the cell is the current cell
		/// and whether the TreeTable has focus.
		/// </remarks>
		public bool ShouldDrawFocusRectangle()
		{
			// All three conditions must hold: the table has focus, and this cell is both the
			// current row and the current column.
			return _treeTable.IsTableFocused &&
				_row == _treeTable.CurrentRow &&
				 _column == _treeTable.CurrentColumn;
		}
	}

	/// <summary>
	/// Defines a <c>TableSelectionChangedEvent</c> delegate event argument.
	/// See Also:<seealso cref="TableSelectionChangedEventHandler"/>
	/// </summary>
	public class TableSelectionChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The constructor stores the indices exactly as given and checks neither their range nor
		/// their order.
		/// </summary>
		private bool _adjusting;
		private int _firstIndex;
		private int _lastIndex;

		/// <summary>
		/// Constructs a new instance of <c>TableSelectionChangedEventArgs</c>.
		/// </summary>
		/// <param name="firstIndex">The first index.</param>
		/// <param name="lastIndex">The last index.</param>
		/// <param name="isAdjusting">Whether the selection is adjusting.</param>
		public TableSelectionChangedEventArgs(int firstIndex, int lastIndex,
			bool isAdjusting)
		{
			_firstIndex = firstIndex;
			_lastIndex = lastIndex;
			_adjusting = isAdjusting;
		}

		/// <summary>
		/// The first index of the selected object.
		/// </summary>
		public int FirstIndex { get { return _firstIndex; } }

		/// <summary>
		/// The last index of the selected object.
		/// </summary>
		public int LastIndex { get { return _lastIndex; } }

		/// <summary>
		/// Indicates whether the selection event is part of
		/// a multi-selection event
		/// </summary>
		public bool IsAdjusting { get { return _adjusting; } }
	}

	/// <summary>
	/// Defines a <c>NodeExpandsChangeEvent</c> delegate event argument.
	/// See Also:<see cref="NodeExpandsChangeEventHandler"/>
	/// </summary>
	public class NodeStateChangeEventArgs : EventArgs
	{
		private object _node;
		/// <summary>
		/// This starts false and changes only when a handler sets Cancel.
		/// </summary>
		private bool _cancel;
		private bool _expanded;

		/// <summary>
		/// Constructs a new instance of <c>NodeStateChangeEventArgs</c>.
		/// </summary>
		/// <param name="node">The involved node.</param>
		/// <param name="expanded">
		/// Whether the involved node is expanded or collapsed.
		/// </param>
		public NodeStateChangeEventArgs(object node, bool expanded)
		{
			_node = node;
			_expanded = expanded;
		}

		/// <summary>
		/// The changing node.
		/// </summary>
		public object Node { get { return _node; } }

		/// <summary>
		/// Whether the changing node is expanded or collapsed.
		/// </summary>
		public bool Expanded { get { return _expanded; } }

		/// <summary>
		/// Whether the operation is canceled.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return _cancel;
			}
			set
			{
				_cancel = value;
			}
		}
	}

	/// <summary>
	/// An exception thrown when a TreeTable validation fails.
	/// </summary>
	public class TreeTableValidationException : Exception
	{

		/// <summary>
		/// Constructs a new instance of TreeTableValidationException.
		/// </summary>
		/// <param name="str">The message that describes the error.</param>
		public TreeTableValidationException(string str)
			: base(str)
		{
		}

		/// <summary>
		/// Constructs a new instance of TreeTableValidationException.
		/// </summary>
		/// <param name="str">The message that describes the error.</param>
		/// <param name="innerException">
		/// The exception that is the cause of this exception.
		/// </param>
		public TreeTableValidationException(string str, Exception innerException)
			: base(str, innerException)
		{

		}
	}
}
