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
			if (SelectedRow > -1 && SelectedRow<source.List.Count)
			{
				DataGridTableStyle.DataGrid.UnSelect (SelectedRow);
			}
			SelectedRow = rowNum;
			DataGridTableStyle.DataGrid.Select (SelectedRow);
		}

		private int SelectedRow = -1;

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum,
			Brush backBrush, Brush foreBrush, bool alignToRight)
		{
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
				int hs = bounds.Height-4;
				g.SetClip (bounds);
				Rectangle bounds2 = new Rectangle (bounds.X +5+hs,
					bounds.Y+2, bounds.Width-10-(2*hs), bounds.Height-4);
				if (bounds2.Height%2==0)
					bounds2.Height-=1;
				style.Bar.Paint (g, null, bounds2);
				Rectangle startr = new Rectangle (bounds2.X - bounds2.Height/2,
					bounds2.Y, bounds2.Height, bounds2.Height);
				Rectangle endr = new Rectangle (bounds2.Right - bounds2.Height/2,
					bounds2.Y, bounds2.Height, bounds2.Height);
				if (alignToRight)
				{
					style.StartSymbol.Paint (g, endr, backBrush);
				}
				else 
				{
					style.StartSymbol.Paint (g, startr, backBrush);
				}
				if (alignToRight)
				{
					style.EndSymbol.Paint (g, startr, backBrush);
				}
				else 
				{
					style.EndSymbol.Paint (g, endr, backBrush);
				}
			} 
			finally 
			{	
				g.Clip = region;
			}
		}
	}
}
