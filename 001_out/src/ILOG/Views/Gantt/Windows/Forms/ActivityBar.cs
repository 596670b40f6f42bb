namespace ILOG.Views.Gantt.Windows.Forms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// Represents the bar drawn by an <see cref="ActivityBarStyle"/> between the times of
    /// its from and to properties. The margins are fractions of the bar height left empty
    /// above and below the bar.
    /// </summary>
    public class ActivityBar : ICloneable
    {
        private ActivityBarStyle _style;
        private Color _color = Color.LightSkyBlue;
        private Color _borderColor = Color.Black;
        private float _topMargin;
        private float _bottomMargin;

        internal ActivityBar(ActivityBarStyle style)
        {
            _style = style;
        }

        /// <summary>
        /// Gets or sets the color that fills the bar.
        /// </summary>
        [DefaultValue(typeof(Color), "LightSkyBlue")]
        [Localizable(false)]
        public Color Color
        {
            get { return _color; }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    OnBarChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the contour of the bar.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [Localizable(false)]
        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                if (_borderColor != value)
                {
                    _borderColor = value;
                    OnBarChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the part of the bar height (between 0 and 1) left empty above the bar.
        /// </summary>
        [DefaultValue(0f)]
        [Localizable(false)]
        public float TopMargin
        {
            get { return _topMargin; }
            set
            {
                if (value < 0f || value > 1f)
                {
                    throw new ArgumentOutOfRangeException("value", value, "The margin must be between 0 and 1.");
                }
                if (_topMargin != value)
                {
                    _topMargin = value;
                    OnBarChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the part of the bar height (between 0 and 1) left empty below the bar.
        /// </summary>
        [DefaultValue(0f)]
        [Localizable(false)]
        public float BottomMargin
        {
            get { return _bottomMargin; }
            set
            {
                if (value < 0f || value > 1f)
                {
                    throw new ArgumentOutOfRangeException("value", value, "The margin must be between 0 and 1.");
                }
                if (_bottomMargin != value)
                {
                    _bottomMargin = value;
                    OnBarChanged();
                }
            }
        }

        private void OnBarChanged()
        {
            if (_style != null)
            {
                _style.OnStyleChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the rectangle of the bar drawn in a rectangle of the full bar height,
        /// that is without the margins; it is empty when the margins leave no bar.
        /// </summary>
        public virtual RectangleF GetBounds(RectangleF rect)
        {
            float top = rect.Y + rect.Height * _topMargin;
            float bottom = rect.Bottom - rect.Height * _bottomMargin;
            if (bottom <= top || rect.Width <= 0f)
            {
                return RectangleF.Empty;
            }
            return new RectangleF(rect.X, top, rect.Width, bottom - top);
        }

        /// <summary>
        /// Paints the bar in a rectangle of the full bar height.
        /// </summary>
        /// <param name="g">The graphics.</param>
        /// <param name="back">The brush of the area in which the bar is drawn.</param>
        /// <param name="rect">The rectangle of the full bar height.</param>
        public virtual void Paint(Graphics g, Brush back, Rectangle rect)
        {
            RectangleF bounds = GetBounds(rect);
            if (bounds.IsEmpty)
            {
                return;
            }
            Rectangle r = Rectangle.Round(bounds);
            if (r.Height == 0)
            {
                r.Height = 1;
            }
            using (Brush brush = new SolidBrush(_color))
            {
                g.FillRectangle(brush, r);
            }
            if (_borderColor != Color.Transparent && r.Width > 1 && r.Height > 1)
            {
                using (Pen pen = new Pen(_borderColor))
                {
                    g.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
                }
            }
        }

        /// <summary>
        /// Returns a copy of this bar.
        /// </summary>
        public virtual object Clone()
        {
            ActivityBar clone = (ActivityBar)MemberwiseClone();
            clone._style = null;
            return clone;
        }
    }
}
