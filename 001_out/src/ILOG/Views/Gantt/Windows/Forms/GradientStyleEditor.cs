namespace ILOG.Views.Gantt.Windows.Forms
{
	using System.Design;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.ComponentModel;

	/// <summary>
	/// GradientStyleEditor.
	/// </summary>
	internal class GradientStyleEditor : UITypeEditor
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
			ActivityBarStylesDialog.DialogBarFillStyle gradientStyle = (ActivityBarStylesDialog.DialogBarFillStyle)e.Value;
			LinearGradientMode gradientMode = (gradientStyle==ActivityBarStylesDialog.DialogBarFillStyle.GradientH ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical );
			Rectangle bounds = e.Bounds;
			Rectangle gradientBounds = bounds;
			if (gradientStyle == ActivityBarStylesDialog.DialogBarFillStyle.VerticalRelief)
			{
				gradientBounds.Height = gradientBounds.Height/2;
			}
			LinearGradientBrush brush= new LinearGradientBrush(gradientBounds, SystemColors.WindowText, SystemColors.Window, gradientMode); 
			if (gradientStyle == ActivityBarStylesDialog.DialogBarFillStyle.VerticalRelief)
			{
				brush.WrapMode = WrapMode.TileFlipX;
			}

			try 
			{
				GraphicsState state = e.Graphics.Save();
				e.Graphics.RenderingOrigin = new Point (bounds.X, bounds.Y);
				e.Graphics.FillRectangle (brush, bounds);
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
