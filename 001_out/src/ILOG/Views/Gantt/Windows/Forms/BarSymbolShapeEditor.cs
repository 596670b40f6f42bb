namespace ILOG.Views.Gantt.Windows.Forms
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Design;
    using System.ComponentModel;

    /// <summary>
    /// Provides a drawing editor for BarSymbolShape values.
    /// </summary>
    class BarSymbolShapeEditor : UITypeEditor
    {
	/// <summary>
	/// Creates a new BarSymbolShapeEditor
	/// </summary>
	public BarSymbolShapeEditor(){}
	
	/// <summary>
	/// Overrides UITypeEditor GetPaintValueSupported.
	/// </summary>
	/// <param name="context"></param>
	/// <returns>True</returns>
	public override bool GetPaintValueSupported (ITypeDescriptorContext context)
	{
	    return true;
	}
	
	/// <summary>
	/// Overrides UITypeEditor PaintValue
	/// </summary>
	/// <param name="e"></param>
	public override void PaintValue(PaintValueEventArgs e)
	{
	    object o = e.Value;
	    if (o == null) return;
	    BarSymbolShape shape = (BarSymbolShape) o;
	    Rectangle bounds = e.Bounds;
	    // Odd sizes give an exact middle pixel: a width of 16 becomes 15, so the center sits 7
	    // pixels from each edge.
	    if ((bounds.Height)%2 == 0) bounds.Height -= 1;
	    if ((bounds.Width)%2 == 0) bounds.Width -= 1;
	    Graphics g = e.Graphics;
	    GraphicsPath p = BarSymbol.GetPath(shape, bounds);
	    // Shapes without a path paint nothing.
	    if (p == null) return;
            Point center = 
		new Point(bounds.X + bounds.Width / 2, 
			  bounds.Y + bounds.Height / 2);

            // Restored in the finally block so the caller's later painting is not shifted by the
            // translation.
            Matrix transform = g.Transform;
	    try
	    {
		g.TranslateTransform(center.X, center.Y);
		g.DrawPath(SystemPens.WindowText, p);
		// The five circle-with-symbol shapes are only outlined; every other shape is also filled.
		if (shape != BarSymbolShape.CircleDiamond &&
		    shape != BarSymbolShape.CircleDownTriangle &&
		    shape != BarSymbolShape.CircleUpTriangle &&
		    shape != BarSymbolShape.CircleDownArrow &&
		    shape != BarSymbolShape.CircleUpArrow) 
		    g.FillPath(SystemBrushes.WindowText, p);
	    }
	    
	    finally
	    {
		g.Transform = transform; 
		p.Dispose();
	    }
	}
	
	/// <summary>
	/// Overrides UITypeEditor GetEditStyle
	/// </summary>
	/// <param name="context"></param>
	/// <returns>None</returns>
	public override UITypeEditorEditStyle GetEditStyle (ITypeDescriptorContext context)
	{
	    return UITypeEditorEditStyle.None;
	}
    }
}
