/*
 * Describes a symbol drawn inside an activity bar: a shape, a fill color and a border color, each
 * setter notifying the owning ActivityBarStyle only when the value actually changes. Every shape
 * is built by the static GetPath as a GraphicsPath centered on the origin, with a half-extent of
 * half the smaller side of the target rectangle; the shape editor in this namespace calls GetPath
 * too. Paint and GetBounds both trim the rectangle's sides to odd lengths, take its integer
 * center, and place the origin-centered path there. Paint does this by translating the Graphics,
 * and GetBounds by offsetting the path bounds. Clone copies the settings but detaches the copy
 * from the style.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.ComponentModel;
    using ILOG.Views.Internal.Drawing;


    /// <summary>
    /// Represents a symbol drawn on an activity bar.
    /// The symbol determines the shape, color, and border color of the activity bars. 
    /// The shapes and colors can be customized by the user.
    /// </summary>
    public class BarSymbol : ICloneable
    {
        /// <summary>
        /// Style that receives OnStyleChanged whenever a visible property changes; null while the
        /// symbol is not attached, in which case changes notify nobody.
        /// </summary>
        private ActivityBarStyle _style;
	
	/// <summary>
	/// Assigning the owner through this property raises no change notification itself.
	/// </summary>
	internal ActivityBarStyle Style
	{
	    get
	    {
		return _style;
	    }
	    set
	    {
		_style= value;
	    }
	}
	
        /// <summary>
        /// With None, Paint draws nothing and GetBounds returns a zero-width rectangle.
        /// </summary>
        private BarSymbolShape 
	    _type = BarSymbolShape.None;
	

        /// <summary>
        /// Paint and GetPath both read this value, so a change here alters both the geometry and
        /// which color fills the inner figure.
        /// </summary>
        [Localizable(false)]
	[DefaultValue(BarSymbolShape.None)]
	/// <summary>
	/// Get or set the current shape of the symbol (e.g. Diamond...). 
	/// It can be <see cref="BarSymbolShape.None"/> as well.
	/// </summary>
	/// <value>The shape of the symbol.</value>
        public BarSymbolShape Shape
	{
	    get
	    {
		return _type;
	    }
	    set
	    {
                if (_type != value)
                {
		    _type = value;
		    BarSymbolChanged();
                }
	    }
        }

        /// <summary>
        /// Used for the outline of every figure and, for the FilledCircle shapes, also as the fill
        /// of the inner figure.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
	[Localizable(false)]
	/// <summary>
	/// The border color used in the symbol drawing. 
	/// The default value is black.
	/// </summary>
	/// <value>The <see cref="T:Color"/> of the symbol border.</value>
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                if (_borderColor != value)
                {
		    _borderColor = value;
		    BarSymbolChanged();
                }
            }
        }


	/// <summary>
	/// Fill color; when it is Transparent, Paint skips the Winding pre-fill that covers the circle
	/// area of composite shapes.
	/// </summary>
	[Localizable(false)]
	[DefaultValue(typeof(Color), "Black")]
	/// <summary>
	/// The color used in the symbol drawing. 
        /// The default value is black.
	/// </summary>
	/// <value>The <see cref="T:Color"/> of the symbol.</value>
        public Color Color
	{
	    get
	    {
		return _color;
	    }
	    set
	    {
                if (_color != value)
                {
		    _color = value;
		    BarSymbolChanged();
                }
	    }
	}
	
	/// <summary>
	/// Called only after a setter has detected a real change, so assigning the same value twice
	/// raises one notification at most.
	/// </summary>
	protected void BarSymbolChanged()
	{
	    if (_style != null) 
		_style.OnStyleChanged(EventArgs.Empty);
	}

	/// <summary>
	/// These defaults match the DefaultValue attributes on Color and BorderColor, so a designer
	/// treats black as unchanged.
	/// </summary>
	private Color _color = Color.Black;
	private Color _borderColor = Color.Black;

	/// <summary>
	/// Gets the rectangle that frames the symbol.
	/// </summary>
	/// <param name="rect"> The rectangle in which
	/// the symbol is drawn.
	/// </param>
	/// <returns>The bounding rectangle.</returns>
	public virtual RectangleF GetBounds(RectangleF rect) 
	{ 
	    // For None the result has zero width, starts at the horizontal and vertical center and
	    // keeps the full height; e.g. rect (0,0,20,10) gives (10,5,0,10).
	    if (_type == BarSymbolShape.None)
	    {
		return new RectangleF
		    (rect.X+rect.Width/2,
		     rect.Y+rect.Height/2,
		     0,
		     rect.Height);
	    }
	    Rectangle r = DrawUtil.CropRectangle(rect);
	    // Odd sides make the integer center (X + Width/2) leave the same number of pixels on each
	    // side, as Paint does; e.g. width 10 becomes 9 with center X+4.
	    if ((r.Height)%2 == 0) r.Height -= 1;
	    if ((r.Width)%2 == 0) r.Width -= 1;
	    GraphicsPath p =  GetPath(_type,r);
	    RectangleF path = p.GetBounds();
	    // The path was built around the origin, so its bounds are shifted by the same center Paint
	    // translates to, keeping the reported box in line with what is drawn.
	    path.Offset((r.X + r.Width / 2), (r.Y + r.Height / 2));
	    return path;
	}


	/// <summary>
	/// Paints the symbol.
	/// </summary>
	/// <param name="g">The graphics
	/// object.</param>
	/// <param name="rect">The rectangle in which
	/// the symbol is drawn.</param>
	/// <param name="back">The brush of the bar area
	/// in which the symbol is drawn.</param>
	public virtual void Paint(Graphics g, 
				   Rectangle rect, 
				   Brush back)
	{
            // Returning early keeps GetPath's null result for None away from the drawing calls.
            if (_type == BarSymbolShape.None) return;
	    // Trimmed in the same way as GetBounds so the painted symbol and its reported bounds share
	    // one center.
	    if ((rect.Height)%2 == 0) rect.Height -= 1;
	    if ((rect.Width)%2 == 0) rect.Width -= 1;
	    GraphicsPath graphicsPath = GetPath(_type,rect);
            Point center = 
		new Point(rect.X + rect.Width / 2, 
                          rect.Y + rect.Height / 2);

	    Brush colorBrush = new SolidBrush(Color);
	    Brush lineBrush = new SolidBrush(BorderColor);
	    Pen pen = new Pen(BorderColor);
	    // Saved so the translation below can be undone in finally, even if drawing throws.
	    Matrix transform = g.Transform;
	    
	    try
	    {
		g.TranslateTransform(center.X, center.Y);

		// A default GraphicsPath uses Alternate, under which areas enclosed an even number of
		// times, such as the doubly added circle around an inner figure, stay unfilled; a
		// temporary Winding fill paints the whole outline with Color first. The star is built with
		// Winding, so it skips this step.
		if( Color != Color.Transparent &&
		    graphicsPath.FillMode == FillMode.Alternate)
		{
		    
		    graphicsPath.FillMode = FillMode.Winding;
		    g.FillPath(colorBrush, graphicsPath);
		    // Back to Alternate so the fill below covers only the inner figure of a composite
		    // shape.
		    graphicsPath.FillMode = FillMode.Alternate;
		}
		// FilledCircle shapes paint their inner figure in the border color over the Color disc;
		// every other shape fills with Color.
		if(_type == BarSymbolShape.FilledCircleDiamond ||
		   _type == BarSymbolShape.FilledCircleDownTriangle||
		   _type == BarSymbolShape.FilledCircleUpTriangle||
		   _type == BarSymbolShape.FilledCircleDownArrow||
		   _type == BarSymbolShape.FilledCircleUpArrow)
		    g.FillPath(lineBrush, graphicsPath);
		else g.FillPath(colorBrush, graphicsPath);
		// The outline is drawn last so the fills do not cover it.
		g.DrawPath(pen, graphicsPath);
	    }
	    finally
	    {				
		// Restoring the saved transform undoes the translation for later drawing on the same
		// Graphics; the brushes, pen and path were created here and are released here.
		g.Transform = transform;
                lineBrush.Dispose();
		colorBrush.Dispose();
		pen.Dispose();
		graphicsPath.Dispose();
	    }
	}
	
	/// <summary>
	/// The size passed to every builder is half the smaller side; e.g. a 21x11 rectangle gives h =
	/// 11 and size 5, so a diamond spans -5..5. Returns null for None and for values not listed.
	/// </summary>
	internal static GraphicsPath GetPath(BarSymbolShape type, Rectangle rect)
	{					 
	    int h = Math.Min(rect.Width,rect.Height);
            switch (type)
            {
		case BarSymbolShape.Diamond:
		    return  BarSymbol.GetDiamondShape(h / 2);



		// Callers must handle this null; Paint returns before calling, and GetBounds checks for
		// None first.
		case BarSymbolShape.None:

		    return null;
         
		case BarSymbolShape.UpPentagon:

		    return BarSymbol.GetUpPentagonShape(h / 2);


		    
		case BarSymbolShape.DownPentagon:
		    return BarSymbol.GetDownPentagonShape(h / 2);

		    


		case BarSymbolShape.SmallUpPentagon:
		    return BarSymbol.GetSmallUpPentagonShape(h / 2);
		    


		    
		case BarSymbolShape.SmallDownPentagon:
		    return BarSymbol.GetSmallDownPentagonShape(h / 2);
		    


		    
		case BarSymbolShape.Circle:

		    return BarSymbol.GetCircleShape(h / 2);
		    


		    
		case BarSymbolShape.UpTriangle:
		    return BarSymbol.GetUpTriangleShape(h / 2);
		    
		    

		case BarSymbolShape.DownTriangle:
		    return BarSymbol.GetDownTriangleShape(h / 2);
		    

		    
		case BarSymbolShape.RightTriangle:
		    return BarSymbol.GetRightTriangleShape(h / 2);
		    
		    

		case BarSymbolShape.LeftTriangle:
		    return BarSymbol.GetLeftTriangleShape(h / 2);
		    

		    
		case BarSymbolShape.SmallSquare:
		    return BarSymbol.GetSmallSquareShape(h / 2);
		    

		    
		case BarSymbolShape.DownArrow:
		    return BarSymbol.GetDownArrowShape(h / 2);
		    

		    
		case BarSymbolShape.UpArrow:
		    return BarSymbol.GetUpArrowShape(h / 2);
		    
		    
                    
		case BarSymbolShape.Square:
		    return BarSymbol.GetSquareShape(h / 2);
		    


		case BarSymbolShape.VerticalBar:
		    return BarSymbol.GetVerticalBarShape(h / 2);



		case BarSymbolShape.Star:

		    return BarSymbol.GetStarShape(h / 2);



		// Each Circle shape and its FilledCircle twin share one geometry; only Paint tells them
		// apart by the fill color.
		case BarSymbolShape.CircleUpTriangle:
		case BarSymbolShape.FilledCircleUpTriangle:

		    return BarSymbol.GetCircleUpTriangleShape(h / 2);


		    
		case BarSymbolShape.CircleDownTriangle:
		case BarSymbolShape.FilledCircleDownTriangle:

		    return BarSymbol.GetCircleDownTriangleShape(h / 2);
		    




		case BarSymbolShape.CircleDiamond:
		case BarSymbolShape.FilledCircleDiamond:
		    return BarSymbol.GetCircleDiamondShape(h / 2);
		    



		case BarSymbolShape.CircleUpArrow:
		case BarSymbolShape.FilledCircleUpArrow:
		    return BarSymbol.GetCircleUpArrowShape(h / 2);
		    


		case BarSymbolShape.CircleDownArrow:
		case BarSymbolShape.FilledCircleDownArrow:
		    return BarSymbol.GetCircleDownArrowShape(h / 2);
		    
		default :
		    return null;
            }
	}

	/// <summary>
	/// Nine-point arrow pointing down: tip at (0,size), head corners at x = ±size between y = 0 and
	/// -size/4, and a shaft of half-width size/2 reaching y = -size. For size 8: tip (0,8), head
	/// (±8,0)-(±8,-2), shaft x ±4 up to y -8.
	/// </summary>
	private static GraphicsPath GetDownArrowShape(int size)
	{
	    GraphicsPath shape = new GraphicsPath();

	    Point[] pts = new Point[9]
	    {
		new Point(0, size),
		new Point(size, 0),
		new Point(size, -size/4),
		new Point(size/2, -size/4),
		
		new Point(size/2, -size),
		new Point(-size/2, -size),
		
		new Point(-size/2, -size/4),
		new Point(-size, -size/4),
		new Point(-size, 0)
	    };
	    shape.AddPolygon(pts);
	    shape.CloseFigure();
	    return shape;
	}

	/// <summary>
	/// The diamond has half-size size/2 inside a circle of radius size.
	/// </summary>
	private static GraphicsPath GetCircleDiamondShape(int size)
	{
	    GraphicsPath shape = new GraphicsPath();
	    Point[] pts = new Point[4]
	    {
		new Point(0, -size/2),
		new Point(size/2, 0),
		new Point(0 , size/2),
		new Point(-size/2, 0)
	    };
	    shape.AddPolygon(pts);
	    shape.CloseFigure();
	    
	    // The circle is added twice, so points inside it but outside the diamond are enclosed
	    // twice: Alternate fill then covers only the diamond while Winding covers the whole disc,
	    // as Paint relies on.
	    shape.AddPath(GetCircleShape(size),true);
	    shape.AddPath(GetCircleShape(size),true);
	    return shape;
	}


	private static GraphicsPath 
            GetCircleUpTriangleShape
	    (int size)
	{
            GraphicsPath shape = new GraphicsPath();
	    // Three quarters of size gives the triangle's height. When half of it is even it is raised
	    // by one, which changes the half only when size34 is odd: size 12 gives 9, then 10 and
	    // half 5; size 10 gives 7, whose half 3 is odd, so it stays.
	    int size34 = (3 * size) / 4;
	    if ((size34 / 2) % 2 == 0) size34 += 1;
	    Point[] pts = new Point[3]
	    {
		new Point(0, -size34/2),
		new Point(size/2, size34/2),
		new Point(-size/2, size34/2)
	    };
	    shape.AddPolygon(pts);
	    shape.CloseFigure();
	    // Circle added twice for the same Alternate/Winding fill behavior as the diamond variant.
	    shape.AddPath(GetCircleShape(size),true);
	    shape.AddPath(GetCircleShape(size),true);
	    return shape;
	}
	
	private static GraphicsPath GetCircleDownTriangleShape(int size)
	{
            GraphicsPath shape = new GraphicsPath();
	    // Same rounding as the up triangle, with the vertices mirrored so the tip points down.
	    int size34 = (3 * size) / 4;
	    if ((size34 / 2) % 2 == 0) size34 += 1;
	    Point[] pts = new Point[3]
	    {
		new Point(0, size34/2),
		new Point(size/2, -size34/2),
		new Point(-size/2, -size34/2)
	    };
	    shape.AddPolygon(pts);
	    shape.CloseFigure();
	    shape.AddPath(GetCircleShape(size),true);
	    shape.AddPath(GetCircleShape(size),true);
	    return shape;
	} 

	private static GraphicsPath GetStarShape(int size)
	{ 
            // Winding mode fills the central pentagon that the crossing edges enclose; with
            // Alternate it would be left empty.
            GraphicsPath shape = new GraphicsPath(FillMode.Winding);

            // The vertices lie on a circle of radius size at 72-degree steps starting straight up.
            // Visiting them in the order top, lower right, upper left, upper right, lower left
            // makes the edges cross into a five-pointed star.
            double cosx54 = Math.Cos(Math.PI * 54 / 180);
            double sinx54 = Math.Sin(Math.PI * 54 / 180);
            double cosx18 = -Math.Cos(Math.PI * 18 / 180);
            double sinx18 = -Math.Sin(Math.PI * 18 / 180);

            Point[] pts = new Point[5]
            {
                new Point(0, -size),
                new Point((int)Math.Ceiling(cosx54 * size), (int)Math.Ceiling(sinx54 * size)),
                new Point((int)Math.Ceiling(cosx18 * size), (int)Math.Ceiling(sinx18 * size)),
                new Point(-(int)Math.Ceiling(cosx18 * size), (int)Math.Ceiling(sinx18 * size)),
                new Point(-(int)Math.Ceiling(cosx54 * size), (int)Math.Ceiling(sinx54 * size))
            };
            shape.AddPolygon(pts);
            shape.CloseFigure();
	    return shape;
	}

        private static GraphicsPath  
	    GetCircleUpArrowShape(int size)
	{
	    GraphicsPath shape;
	    // The arrow is built at half size so it fits inside the circle of radius size.
	    shape = GetUpArrowShape(size / 2);
	    shape.AddPath(GetCircleShape(size),true);
	    shape.AddPath(GetCircleShape(size),true);
	    return shape;
	}
	
	private static GraphicsPath 
            GetCircleDownArrowShape(int size)
	{
	    GraphicsPath shape;
	    // Half-size arrow inside the circle, as in the up variant.
	    shape = GetDownArrowShape(size / 2);
	    shape.AddPath(GetCircleShape(size),true);
	    shape.AddPath(GetCircleShape(size),true);
	    return shape;
	}
	
	/// <summary>
	/// Mirror of GetDownArrowShape across the horizontal axis: tip at (0,-size), shaft down to y =
	/// size.
	/// </summary>
	private static GraphicsPath GetUpArrowShape(int size)
	{
            GraphicsPath shape = new GraphicsPath();
	    Point[] pts = new Point[9]
	    {
		new Point(0, -size),
		new Point(size, 0),
                new Point(size, size/4),
		new Point(size/2, size/4),
		
		new Point(size/2, size),
		new Point(-size/2, size),
		
		new Point(-size/2, size/4),
		new Point(-size, size/4),
		new Point(-size, 0)
	    };
	    shape.AddPolygon(pts);
	    shape.CloseFigure();
	    return shape;
	}

	private static GraphicsPath GetVerticalBarShape(int size)
	{
            GraphicsPath path = new GraphicsPath();
            // Width is size/2 and height 2*size, centered; e.g. size 8 gives x -2..2 and y -8..8.
            path.AddRectangle(new Rectangle(-size / 4, -size, size / 2, 2 * size));
	    return path;
	}
	
	private static GraphicsPath GetSquareShape(int size)
	{
            GraphicsPath path = new GraphicsPath();
            // Square with side 2*size centered on the origin, filling the whole h-by-h area.
            path.AddRectangle(new Rectangle(-size, -size, 2 * size, 2 * size));
	    return path;
	}

	private static GraphicsPath GetSmallSquareShape(int size)
	{
            GraphicsPath path = new GraphicsPath();
            // Side is size, half that of GetSquareShape.
            path.AddRectangle(new Rectangle(-size / 2, -size / 2, size, size));
	    return path;
	}
	
	private static GraphicsPath GetDownTriangleShape(int size)
	{
            GraphicsPath shape = new GraphicsPath();
            // Flat edge at y = -size, tip at (0,size).
            Point[] pts = new Point[]
            {
                new Point(size, -size),
                new Point(0, size),
                new Point(-size, -size)
            };
            shape.AddPolygon(pts);
            shape.CloseFigure();
	    return shape;
	}
	
	private static GraphicsPath GetUpTriangleShape(int size)
	{
            GraphicsPath shape = new GraphicsPath();
            Point[] pts = new Point[]
            {
                new Point(0, -size),
                new Point(size, size),
                new Point(-size, size)
            };
            shape.AddPolygon(pts);
            shape.CloseFigure();
	    return shape;
	}

	private static GraphicsPath GetLeftTriangleShape(int size)
	{
            GraphicsPath shape = new GraphicsPath();
            // Tip at (-size,0) with the vertical edge on x = 0, so the triangle covers only the
            // left half of the area.
            Point[] pts = new Point[]
            {
                new Point(-size, 0), 
                new Point(0, -size),
                new Point(0, size)
            };
            shape.AddPolygon(pts);
            shape.CloseFigure();
	    return shape;
	}

	private static GraphicsPath GetRightTriangleShape(int size)
	{
            GraphicsPath shape = new GraphicsPath();
            // Mirror of the left triangle: it covers only the right half.
            Point[] pts = new Point[]
            {
                new Point(size, 0), 
                new Point(0, -size),
                new Point(0, size)
            };
            shape.AddPolygon(pts);
            shape.CloseFigure();
	    return shape;
	}

	private static GraphicsPath GetDiamondShape(int size)
	{
            GraphicsPath shape = new GraphicsPath();
            Point[] pts = new Point[]
            {
                new Point(0, -size), 
                new Point(size, 0), 
                new Point(0, size), 
                new Point(-size, 0)
            };
            shape.AddPolygon(pts);
            shape.CloseFigure();
	    return shape;
	}
	
	/// <summary>
	/// Spans y from -size to 0 with the tip at the origin, so the whole figure lies above the
	/// center.
	/// </summary>
	private static GraphicsPath GetSmallDownPentagonShape(int size)
	{
	    GraphicsPath shape = new GraphicsPath();
	    Point[] pts = new Point[5]
	    {
		new Point(-size / 2, -size),		
		new Point(size / 2, -size),		
		new Point(size / 2, -size / 2),		
		new Point(0, 0),
		new Point(-size / 2, -size / 2)
	    };
	    shape.AddPolygon(pts);
	    shape.CloseFigure();
	    return shape;
	}

	private static GraphicsPath GetSmallUpPentagonShape(int size)
	{
	    GraphicsPath shape = new GraphicsPath();
	    // PointF is used, but size / 2 is integer division done before conversion, so coordinates
	    // are still whole numbers. This figure also spans y from -size to 0.
	    PointF[] pts = new PointF[5]
	    {
		new PointF(size / 2, 0),		
		new PointF(-size / 2, 0),		
		new PointF(-size / 2, -size / 2),		
		new PointF(0, -size),
		new PointF(size / 2, -size / 2)
	    };
	    shape.AddPolygon(pts);
	    shape.CloseFigure();
	    return shape;
	}
	    
	private static GraphicsPath  GetDownPentagonShape(int size)
	{
	    GraphicsPath shape = new GraphicsPath();
	    // Square top half from y = -size to 0 with a point down to (0,size).
	    Point[] pts = new Point[5]
	    {
		new Point(-size, -size),		
		new Point(size, -size),		
		new Point(size, 0),		
		new Point(0, size),
		new Point(-size, 0)
	    };
	    shape.AddPolygon(pts);
	    shape.CloseFigure();
	    return shape;
	}

	private static GraphicsPath  GetUpPentagonShape(int size)
	{
	    GraphicsPath shape = new GraphicsPath();
	    // Upside-down form of the down pentagon: flat bottom at y = size, point up at (0,-size).
	    PointF[] pts = new PointF[5]
	    {
		new PointF(size, size),		
		new PointF(-size, size),		
		new PointF(-size, 0),		
		new PointF(0, -size),
		new PointF(size, 0)
	    };
	    shape.AddPolygon(pts);
	    shape.CloseFigure();
	    return shape;
	}

	private static GraphicsPath  GetCircleShape(int size)
	{
	    GraphicsPath shape = new GraphicsPath();
	    // Bounding box of side 2*size centered on the origin, so size is the radius.
	    shape.AddEllipse(-size, -size, 2 * size, 2 * size);
	    return shape;
	}

	/// <summary>
	/// Returns a copy of this symbol.
	/// </summary>
	/// <returns>A clone of this symbol.</returns>
	public virtual object Clone()
	{
	    // MemberwiseClone copies the shape and both colors; _style is reset so changes to the copy
	    // do not notify the original's style until a style is assigned through Style.
	    BarSymbol clone = (BarSymbol) MemberwiseClone();
	    clone._style = null;
	    return clone;
	}
    }
}
