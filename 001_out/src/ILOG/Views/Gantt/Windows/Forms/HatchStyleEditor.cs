namespace ILOG.Views.Gantt.Windows.Forms
{
	using System.Design;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.ComponentModel;

	/// <summary>
	/// HatchStyleEditor.
	/// </summary>
	internal class HatchStyleEditor : UITypeEditor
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
			// A null value paints nothing.
			if (e.Value == null)
			{
				return;
			}
			HatchStyle hatchStyle = (HatchStyle)e.Value;
			Rectangle rectangle = e.Bounds;
			Brush brush = new HatchBrush(hatchStyle, SystemColors.WindowText, SystemColors.Window);
			try 
			{
				// The graphics state is saved and restored so that the changed rendering origin
				// does not affect the caller's later painting.
				GraphicsState state = e.Graphics.Save();
				// Anchoring the hatch at the swatch corner makes every swatch start the pattern at
				// the same phase.
				e.Graphics.RenderingOrigin = new Point (rectangle.X, rectangle.Y);
				e.Graphics.FillRectangle (brush, rectangle);
				e.Graphics.Restore(state);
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
