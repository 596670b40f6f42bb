using System;
using System.Drawing;

namespace ILOG.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// Provides data for drawing a <see cref="TimeScaleRow"/> of a <see cref="TimeScale"/>.
    /// </summary>
    public class DrawTimeScaleRowEventArgs : System.EventArgs
    {
        private System.Drawing.Graphics _graphics;
        private TimeScaleRow _row;
        private RectangleF _bounds;

        /// <summary>
        /// Created empty. Initialize fills it and Clean empties it, so one instance can serve
        /// several rows in turn.
        /// </summary>
        internal DrawTimeScaleRowEventArgs()
        {
        }

        /// <summary>
        /// Graphics and row must not be null. Bounds is a value type and is copied as given.
        /// </summary>
        internal void Initialize(System.Drawing.Graphics g, TimeScaleRow row, RectangleF bounds)
        {
            if (g == null)
                throw new System.ArgumentNullException("g");
            if(row == null)
                throw new System.ArgumentNullException("row");

            _graphics = g;
            _row = row;
            _bounds = bounds;
        }

        /// <summary>
        /// Clears the graphics and row references but keeps the last bounds. After this, Graphics
        /// and Row return null, and both DrawRow overloads fail on the null row.
        /// </summary>
        internal void Clean()
        {
            _graphics = null;
            _row = null;
        }

        /// <summary>
        /// Gets the <see cref="System.Drawing.Graphics"/> object used to draw the row.
        /// </summary>
        /// <remarks>
        /// You can't dispose this object and you should preserve its original state 
        /// after you have finished using it.  
        /// </remarks>
        public Graphics Graphics
        {
            get
            {
                return _graphics;
            }
        }

        /// <summary>
        /// Gets the <see cref="TimeScaleRow"/> to draw.
        /// </summary>
        public TimeScaleRow Row
        {
            get
            {
                return _row;
            }
        }

        /// <summary>
        /// Gets the <see cref="System.Drawing.RectangleF"/> used to draw the row.
        /// </summary>
        /// <remarks>
        /// You should not modify this rectangle.
        /// </remarks>
        public RectangleF Bounds
        {
            get
            {
                return _bounds;
            }
        }

        /// <summary>
        /// Draws the <see cref="TimeScaleRow"/> within the <see cref="TimeScale"/> bounds according 
        /// to the <see cref="TimeScaleRow"/> settings.
        /// </summary>
        public void DrawRow()
        {
            _row.Paint(_graphics, _bounds);
        }

        /// <summary>
        /// Draws the <see cref="TimeScaleRow"/> within the <see cref="TimeScale"/> bounds using the  
        /// specified <see cref="System.Drawing.Brush"/>, <see cref="System.Drawing.Font"/> and  
        /// tick <see cref="System.Drawing.Pen"/> objects.
        /// </summary>
        public void DrawRow(Brush backBrush, Brush foreBrush, Font font, Pen tickPen)
        {
            // Draws with the caller's brushes, font and pen instead of the row's own settings. The
            // graphics and bounds are still those passed to Initialize.
            _row.InternalPaintRow(_graphics, backBrush, foreBrush, font, tickPen, _bounds);
        }
    }
}
