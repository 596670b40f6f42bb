namespace ILOG.Views.Internal.Drawing
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Works on a scroll bar from outside its window: paints it into an image of its
    /// parent and replays a click at a point of that image.
    /// </summary>
    internal sealed class ScrollBarWrapper : IDisposable
    {
        private ScrollBar _scrollBar;

        public ScrollBarWrapper(ScrollBar scrollBar)
        {
            _scrollBar = scrollBar;
        }

        public void Dispose()
        {
            _scrollBar = null;
        }

        private bool Vertical
        {
            get { return _scrollBar is VScrollBar; }
        }

        private int Length
        {
            get { return Vertical ? _scrollBar.Height : _scrollBar.Width; }
        }

        private int ArrowLength
        {
            get
            {
                int arrow = Vertical ? SystemInformation.VerticalScrollBarArrowHeight
                    : SystemInformation.HorizontalScrollBarArrowWidth;
                return Math.Min(arrow, Length / 2);
            }
        }

        // Computes the position and the length of the thumb along the scroll bar.
        private void GetThumb(out int position, out int length)
        {
            int arrow = ArrowLength;
            int track = Math.Max(0, Length - 2 * arrow);
            int range = _scrollBar.Maximum - _scrollBar.Minimum + 1;
            int large = Math.Max(1, Math.Min(_scrollBar.LargeChange, range));
            length = Math.Min(track, Math.Max(8, (int)((long)track * large / Math.Max(1, range))));
            int scroll = range - large;
            position = arrow + (scroll <= 0 ? 0 :
                (int)((long)(track - length) * (_scrollBar.Value - _scrollBar.Minimum) / scroll));
        }

        private Rectangle Part(int start, int length, Point location)
        {
            return Vertical
                ? new Rectangle(location.X, location.Y + start, _scrollBar.Width, length)
                : new Rectangle(location.X + start, location.Y, length, _scrollBar.Height);
        }

        /// <summary>
        /// Paints the scroll bar at the given location.
        /// </summary>
        public void Paint(Graphics g, Point location)
        {
            int arrow = ArrowLength;
            int thumb, thumbLength;
            GetThumb(out thumb, out thumbLength);
            ButtonState state = _scrollBar.Enabled ? ButtonState.Normal : ButtonState.Inactive;
            g.FillRectangle(SystemBrushes.ScrollBar, new Rectangle(location, _scrollBar.Size));
            ControlPaint.DrawScrollButton(g, Part(0, arrow, location),
                Vertical ? ScrollButton.Up : ScrollButton.Left, state);
            ControlPaint.DrawScrollButton(g, Part(Length - arrow, arrow, location),
                Vertical ? ScrollButton.Down : ScrollButton.Right, state);
            if (_scrollBar.Enabled && thumbLength > 0)
                ControlPaint.DrawButton(g, Part(thumb, thumbLength, location), ButtonState.Normal);
        }

        /// <summary>
        /// Returns the scrolling that a click at the given point (relative to the
        /// scroll bar) performs.
        /// </summary>
        public ScrollEventType HitTest(Point p)
        {
            int pos = Vertical ? p.Y : p.X;
            int arrow = ArrowLength;
            int thumb, thumbLength;
            GetThumb(out thumb, out thumbLength);
            if (pos < 0 || pos >= Length)
                return ScrollEventType.EndScroll;
            if (pos < arrow)
                return ScrollEventType.SmallDecrement;
            if (pos >= Length - arrow)
                return ScrollEventType.SmallIncrement;
            if (pos < thumb)
                return ScrollEventType.LargeDecrement;
            if (pos >= thumb + thumbLength)
                return ScrollEventType.LargeIncrement;
            return ScrollEventType.ThumbTrack;
        }

        /// <summary>
        /// Performs the scrolling of a click at the given point (relative to the scroll bar).
        /// </summary>
        public void OnClick(Point p)
        {
            int value = _scrollBar.Value;
            switch (HitTest(p))
            {
                case ScrollEventType.SmallDecrement: value -= _scrollBar.SmallChange; break;
                case ScrollEventType.SmallIncrement: value += _scrollBar.SmallChange; break;
                case ScrollEventType.LargeDecrement: value -= _scrollBar.LargeChange; break;
                case ScrollEventType.LargeIncrement: value += _scrollBar.LargeChange; break;
                default: return;
            }
            int max = Math.Max(_scrollBar.Minimum, _scrollBar.Maximum - _scrollBar.LargeChange + 1);
            _scrollBar.Value = Math.Max(_scrollBar.Minimum, Math.Min(max, value));
        }
    }
}
