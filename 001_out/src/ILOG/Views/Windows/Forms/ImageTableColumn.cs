namespace ILOG.Views.Windows.Forms
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A table column that displays a row of images in each cell.
    /// </summary>
    /// <remarks>
    /// Subclasses give the images of a row through <see cref="GetImages"/>.
    /// The images are drawn side by side from the leading edge of the cell,
    /// vertically centered; each image is an area of its own for tool tips.
    /// </remarks>
    public abstract class ImageTableColumn : TableColumn
    {
        private const int ImageSpacing = 2;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageTableColumn" /> class.
        /// </summary>
        protected ImageTableColumn()
        {
        }

        /// <summary>
        /// Returns the images to display in the cell at the specified row index,
        /// or <c>null</c> for none.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        protected abstract Image[] GetImages(int rowIndex);

        /// <summary>
        /// Returns the image displayed at the specified point of the cell
        /// at the specified row index, or <c>null</c> if there is none.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="p">The point, relative to the cell.</param>
        protected Image PointToImage(int rowIndex, Point p)
        {
            Image[] images = GetImages(rowIndex);
            Rectangle[] bounds = GetImageBounds(images, GetCellArea(rowIndex), IsRightToLeft());
            for (int i = 0; i < bounds.Length; i++)
            {
                if (bounds[i].Contains(p))
                    return images[i];
            }
            return null;
        }

        /// <summary>
        /// Returns the bounds of the images of the cell at the specified row index,
        /// relative to the cell.
        /// </summary>
        public override Rectangle[] GetToolTipAreas(int rowIndex)
        {
            return GetImageBounds(GetImages(rowIndex), GetCellArea(rowIndex), IsRightToLeft());
        }

        /// <summary>
        /// Returns the width of the images of the row.
        /// </summary>
        protected internal override int GetPreferredWidth(Graphics g, int row)
        {
            Image[] images = GetImages(row);
            int width = ImageSpacing;
            if (images != null)
            {
                foreach (Image image in images)
                    width += image.Width + ImageSpacing;
            }
            return width;
        }

        /// <summary>
        /// Paints the images of the cell.
        /// </summary>
        protected internal override void Paint(Graphics g, Rectangle bounds,
            int rowIndex, Brush background, Brush foreground, Font font,
            bool isRightToLeft)
        {
            if (background != null)
                g.FillRectangle(background, bounds);
            Image[] images = GetImages(rowIndex);
            Rectangle[] imageBounds = GetImageBounds(images, bounds, isRightToLeft);
            for (int i = 0; i < imageBounds.Length; i++)
                g.DrawImage(images[i], imageBounds[i]);
        }

        private Rectangle GetCellArea(int rowIndex)
        {
            return new Rectangle(0, 0, Width, Table.GetRowHeight(rowIndex));
        }

        private bool IsRightToLeft()
        {
            return Table.RightToLeft == RightToLeft.Yes;
        }

        private static Rectangle[] GetImageBounds(Image[] images, Rectangle cell, bool rightToLeft)
        {
            if (images == null)
                return new Rectangle[0];
            Rectangle[] bounds = new Rectangle[images.Length];
            int x = ImageSpacing;
            for (int i = 0; i < images.Length; i++)
            {
                Size size = images[i].Size;
                int left = rightToLeft ? cell.Right - x - size.Width : cell.X + x;
                bounds[i] = new Rectangle(left, cell.Y + (cell.Height - size.Height) / 2, size.Width, size.Height);
                x += size.Width + ImageSpacing;
            }
            return bounds;
        }
    }
}
