/*
 * A DataGrid column that paints each row's ActivityBarStyle as a sample bar with its start and end
 * symbols instead of text. Edit selects the clicked row rather than opening a text box, and keeps
 * that row in _selectedRow so the next edit can unselect it.
 */
using System.Drawing;
using System.Windows.Forms;
using ILOG.Views.Gantt;
using ILOG.Views.Internal;

namespace ILOG.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Summary description for DataGridAppearenceColumn.
	/// </summary>
	internal class DataGridAppearanceColumn : DataGridTextBoxColumn
	{
		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds,
			bool readOnly, string instantText, bool cellIsVisible)
		{
			// The list may have shrunk since the row was stored, so it is unselected only while
			// still in range.
			if (_selectedRow > -1 && _selectedRow<source.List.Count)
			{
				DataGridTableStyle.DataGrid.UnSelect (_selectedRow);
			}
			_selectedRow = rowNum;
			DataGridTableStyle.DataGrid.Select (_selectedRow);
		}

		/// <summary>
		/// -1 means no row has been selected yet.
		/// </summary>
		private int _selectedRow = -1;

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum,
			Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			// The background is filled first, so rows without a style show as blank cells.
			g.FillRectangle (backBrush, bounds);
			object value = source.List[rowNum];
			if (value == null || !(value is ActivityBarStyle) )
			{
				return;
			}
			ActivityBarStyle style = (ActivityBarStyle)value;
			if (style == null)
			{
				return;
			}
			Region region = g.Clip;
			try 
			{
				int symbolSize = bounds.Height-4;
				g.SetClip (bounds);
				// A margin of 5 + symbolSize on each side leaves room for the symbols; for a
				// 100x20 cell, symbolSize is 16, the bar starts 21 pixels in and is 58 wide.
				Rectangle barBounds = new Rectangle (bounds.X +5+symbolSize,
					bounds.Y+2, bounds.Width-10-(2*symbolSize), bounds.Height-4);
				// An odd height lets Height/2 center the symbols exactly on the bar's ends, so 16
				// becomes 15.
				if (barBounds.Height%2==0)
					barBounds.Height-=1;
				style.Bar.Paint (g, null, barBounds);
				Rectangle startBounds = new Rectangle (barBounds.X - barBounds.Height/2,
					barBounds.Y, barBounds.Height, barBounds.Height);
				Rectangle endBounds = new Rectangle (barBounds.Right - barBounds.Height/2,
					barBounds.Y, barBounds.Height, barBounds.Height);
				// In right-to-left layout the start and end symbols swap sides.
				if (alignToRight)
				{
					style.StartSymbol.Paint (g, endBounds, backBrush);
				}
				else 
				{
					style.StartSymbol.Paint (g, startBounds, backBrush);
				}
				if (alignToRight)
				{
					style.EndSymbol.Paint (g, startBounds, backBrush);
				}
				else 
				{
					style.EndSymbol.Paint (g, endBounds, backBrush);
				}
			} 
			finally 
			{	
				// The clip saved before SetClip is restored even if painting throws.
				g.Clip = region;
			}
		}
	}
}
