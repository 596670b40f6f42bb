/*
 * Draws a preview swatch for a BarSize value in a property grid. PaintValue maps each value to the
 * fractions of the cell height trimmed from the top and from the bottom. It then fills the
 * remaining strip with a 50% hatch and outlines it. Returning true from GetPaintValueSupported
 * makes the host call PaintValue, and returning None from GetEditStyle offers no dropdown or
 * dialog.
 */
using System;

namespace ILOG.Views.Gantt.Windows.Forms
{
	using System.Design;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.ComponentModel;

	/// <summary>
	/// BarSizeEditor.
	/// </summary>
	internal class BarSizeEditor : UITypeEditor
	{
		/// <summary>
		/// Returns a boolean indicating if this Editor support the PaintValue method
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context) 
		{
			return true;
		}

		/// <summary>
		/// PaintValue
		/// </summary>
		/// <param name="e"></param>
		public override void PaintValue(PaintValueEventArgs e) 
		{
			if (e.Value == null)
			{
				return;
			}
			BarSize barSize = (BarSize)e.Value;
			float proportionUp = 0.0f;
			float proportionDown = 0.0f;
			// proportionUp is the share cut from the top and proportionDown the share cut from the
			// bottom, so HalfDown keeps the lower half; a value with no case keeps both at 0 and
			// draws full height, like Normal.
			switch(barSize)
			{
				case BarSize.HalfCenter:
					proportionUp = 0.25f;
					proportionDown = 0.25f;
					break;
				case BarSize.HalfDown:
					proportionUp = 0.5f;
					proportionDown = 0f;
					break;
				case BarSize.HalfUp :
					proportionUp = 0f;
					proportionDown = 0.5f;
					break;
				case BarSize.None :
					proportionUp = 1f;
					proportionDown = 1f;
					break;
				case BarSize.Normal :
					proportionUp = 0f;
					proportionDown = 0f;
					break;
				case BarSize.ThirdCenter :
					proportionUp = 0.33333334f;
					proportionDown = 0.33333334f;
					break;
				case BarSize.ThirdDown :
					proportionUp = 0.6666667f;
					proportionDown = 0f;
					break;
				case BarSize.ThirdUp :
					proportionUp = 0f;
					proportionDown = 0.6666667f;
					break;
				
			}
			Rectangle bounds = e.Bounds;
			// For Height 20 with ThirdCenter, yoff is (int)6.67 = 6 and heightOff is (int)13.33 =
			// 13, giving a 7-pixel strip starting 6 pixels down.
			int yoff = (int)(bounds.Height * proportionUp);
			int heightOff = (int)(bounds.Height * (proportionDown + proportionUp));
			bounds.Y = bounds.Y + yoff;
			// None trims twice the height, so the clamp yields 0 and the check below returns
			// without drawing.
			bounds.Height = Math.Max(0, bounds.Height - heightOff);
			if (bounds.Height == 0)
			{
				return;
			}
			Brush brush = new HatchBrush(HatchStyle.Percent50, SystemColors.WindowText, SystemColors.Window);
			try 
			{
				e.Graphics.FillRectangle (brush, bounds);
				// Width and height are reduced by one so the outline's right and bottom edges stay
				// inside the cell.
				e.Graphics.DrawRectangle (SystemPens.WindowText, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			}
			finally 
			{
				brush.Dispose ();
			}
		}

		/// <summary>
		/// Returns an editing style that uses automatic events.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override UITypeEditorEditStyle GetEditStyle (ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.None;
		}
	}
} // ILOG.Views.Gantt.Windows.Forms
