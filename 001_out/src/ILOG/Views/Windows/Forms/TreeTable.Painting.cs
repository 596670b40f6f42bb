/*
 * Paints a tree-table control's data area, row headers, column headers and focus cue, and turns
 * client points back into rows, columns and hit zones. PaintGrid walks rows from the one at the
 * vertical scroll offset and columns in collection order. It gives each cell a brush pair and
 * hands the cell to the DrawTableCell handler or to the column's own Paint, then draws horizontal
 * grid lines per row and vertical ones in a second pass. Painting, bounds queries and hit tests
 * all share one geometry: the row header width, the column header height, the horizontal offset
 * and right-to-left mirroring, with the printing context's rectangle and offsets used while
 * printing. Column positions are always found by summing widths from column 0. The editing state
 * stored here is read by PaintGrid so that the cell being edited does not get selection colors.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ILOG.Views.Internal;
using ILOG.Views.Internal.Drawing;
using System.Drawing.Drawing2D;

namespace ILOG.Views.Windows.Forms {
    #region Public API
    public partial class TreeTable : Control, IRowController, ISupportInitialize {

      #region Painting

      /// <summary>
      /// Fills the corner between the scroll bars with the system control color, and does nothing
      /// when GetRectangleBetweenScrollBars returns an empty rectangle.
      /// </summary>
      void PaintRectangleBetweenScrollBars(Graphics g) {
        Rectangle rect = GetRectangleBetweenScrollBars();
        if (!rect.IsEmpty) {
          g.FillRectangle(SystemBrushes.Control, rect);
        }
      }

      /// <summary>
      /// Draws a dotted one-pixel focus frame. When X+Y is odd the dash offset shifts by one, so
      /// the dots fall on the same checkerboard of pixels wherever the rectangle starts.
      /// </summary>
      internal static void DrawFocusRectangle(Graphics g, Rectangle focus, Color foreColor, Color backColor) {
        bool oddFocus = ((focus.X + focus.Y) % 2 == 1);
        // Because with the -1 adjustment in GetCellBound, the rectangle bottom
        // right coordinates are always set to the first pixel outside the rectangle,
        // we need to adjust.
        focus.Width-=1;
        focus.Height-=1;
        Color backPen = Color.Transparent;
        Color frontPen = Color.Black;
        // On a dark background (brightness at most 0.5), a solid black frame is drawn first and
        // the dots use the inverted RGB of the background. For example, back color (0,0,128) gives
        // dots of (255,255,127). On a light background the underlay stays transparent and the dots
        // are black.
        if (backColor.GetBrightness() <= .5) {
          backPen = frontPen;
          frontPen = Color.FromArgb(backColor.A, 255-backColor.R, 255-backColor.G, 255-backColor.B);
        }
        // A transparent underlay has alpha 0, so on light backgrounds this step is skipped
        // entirely.
        if (backPen.A != 0) {
          using (Pen pen = new Pen(backPen)) {
            g.DrawRectangle(pen, focus);
          }
        }
        using (Pen pen = new Pen(frontPen)) {
          pen.DashStyle = DashStyle.Dot;
          if (oddFocus) {
            pen.DashOffset = 1;
          }
          // Flushes the last pixel
          g.DrawLine(pen, focus.X, focus.Y, focus.Right, focus.Y);
          g.DrawLine(pen, focus.X, focus.Bottom, focus.Right, focus.Bottom);
          g.DrawLine(pen, focus.X, focus.Y, focus.X, focus.Bottom);
          g.DrawLine(pen, focus.Right, focus.Y, focus.Right, focus.Bottom);
        }
      }

      internal bool IsTableFocused {
        get {
          return Focused;
        }
      }

      /// <summary>
      /// Returns null for GridLineStyle.None. Any other style gets a pen in _gridLineColor, and a
      /// style not listed in the switch keeps the pen's default solid dash. The caller owns the pen
      /// and must dispose it, as PaintGrid does in its finally block.
      /// </summary>
      internal Pen CreateGridPen(GridLineStyle style) {
        if (style != GridLineStyle.None) {
          Pen pen = new Pen(_gridLineColor);
          switch (style) {
            case GridLineStyle.Dash:
              pen.DashStyle = DashStyle.Dash;
              break;
            case GridLineStyle.Dot:
              pen.DashStyle = DashStyle.Dot;
              break;
            case GridLineStyle.DashDot:
              pen.DashStyle = DashStyle.DashDot;
              break;
            case GridLineStyle.DashDotDot:
              pen.DashStyle = DashStyle.DashDotDot;
              break;
          }
          return pen;
        }
        return null;
      }

      /// <summary>
      /// Invoked by PaintGrid for each visible cell only when _ownerDraw is set, with the shared
      /// _ownerDrawArgs instance.
      /// </summary>
      protected virtual void OnDrawTableCell(DrawTableCellEventArgs e) {
        if (drawCell != null) {
          drawCell(this, e);
        }
      }

      protected virtual void PaintGrid(Graphics g) {
        // Painting refuses to proceed and throws when no license object is held.
        if (_license == null) {
          throw new LicenseException(GetType(), this, "Invalid License");
        }
        // With no rows, nothing is painted here, not even row headers or grid lines.
        if (RowCount == 0) {
          return;
        }
        Rectangle clipRect = IsPrinting() ? _printingContext.ClientRect : ClientRectangle;
        Color backColor = BackColor;
        Color altRowBackColor = AlternatingBackColor;
        Color altGroupColor = GroupBackColor;
        Color foreColor = ForeColor;
        Color selBack = SelectionBackColor;
        Color selFore = SelectionForeColor;
        Color headerBackColor = HeaderBackColor;
        Color headerForeColor = HeaderForeColor;
        Color gridColor = GridLineColor;
        // With a background image, the plain and alternating row backgrounds become transparent so
        // the image shows through. Selection, group and header colors stay opaque.
        if (BackgroundImage != null) {
          backColor = Color.Transparent;
          altRowBackColor = Color.Transparent;
        }
        // System colors map to shared SystemBrushes, which must not be disposed. The finally block
        // disposes only the brushes created here, so its IsSystemColor checks must stay in step
        // with these lines.
        Brush backBrush = backColor.IsSystemColor ? SystemBrushes.FromSystemColor(backColor) : new SolidBrush(backColor);
        Brush altRowBackBrush = altRowBackColor.IsSystemColor ? SystemBrushes.FromSystemColor(altRowBackColor) : new SolidBrush(altRowBackColor);
        Brush altGroupBrush = altGroupColor.IsSystemColor ? SystemBrushes.FromSystemColor(altGroupColor) : new SolidBrush(altGroupColor);
        Brush foreBrush = foreColor.IsSystemColor ? SystemBrushes.FromSystemColor(foreColor) : new SolidBrush(foreColor);
        Brush selBackBrush = selBack.IsSystemColor ? SystemBrushes.FromSystemColor(selBack) : new SolidBrush(selBack);
        Brush selForeBrush = selFore.IsSystemColor ? SystemBrushes.FromSystemColor(selFore) : new SolidBrush(selFore);
        Brush headerBackBrush = headerBackColor.IsSystemColor ? SystemBrushes.FromSystemColor(headerBackColor) : new SolidBrush(headerBackColor);
        Brush headerForeBrush = headerForeColor.IsSystemColor ? SystemBrushes.FromSystemColor(headerForeColor) : new SolidBrush(headerForeColor);
        Pen outerPen = new Pen(ControlPaint.ContrastControlDark);
        Font font = Font;
        Pen gridPen = CreateGridPen(GridLineStyle);
        // The dash length is used to keep the dash pattern anchored to the content origin, so
        // dashes move with the content instead of restarting at the visible edge.
        int dashLength = gridPen != null ? DrawUtil.GetDashLength(gridPen) : 0;
        try {
          Size size = clipRect.Size;
          bool isRightToLeft = IsRightToLeft();
          bool isFocused = Focused;
          int vRowHeaderWidth = VisibleRowHeaderWidth;
          int hOffset = IsPrinting() ? _printingContext.HorizontalOffset : HorizontalOffset;
          // x is the screen position of column 0's leading edge. With width 500, row header 40 and
          // offset 30, x is 10 in left-to-right mode and 490 (the right edge of column 0) in
          // right-to-left mode.
          int x = isRightToLeft ? (IsPrinting() ? _printingContext.ClientRect.Width : ClientSize.Width) - vRowHeaderWidth + hOffset : vRowHeaderWidth - hOffset;
          int y = VisibleColumnHeaderHeight;
          int initialX = x;
          int totalColumnsWidth = GetColumnsWidth();
          Rectangle clipBounds = Rectangle.Round(g.ClipBounds);
          int rowCount = RowCount;
          int columnCount = _columns.Count;
          // In right-to-left mode, horizontal grid lines start at the left end of the columns,
          // clamped to 0. In left-to-right mode they start just past the row header.
          int startX = isRightToLeft ? Math.Max(0, initialX - totalColumnsWidth) : vRowHeaderWidth;
          if (dashLength != 0) {
            if (isRightToLeft) {
              if ((initialX - totalColumnsWidth) < 0) {
                // When the columns run past the left edge, the line starts at a negative x so that
                // its dash phase matches the columns' true left end. For example, with total 600,
                // initialX 490 and dash 6, startX is -(110 % 6) = -2.
                startX = - ((totalColumnsWidth - initialX) % dashLength);
              }
            } else {
              // Example: dash 6 and hOffset 14 give startX = rowHeaderWidth - 2, which is initialX
              // + 12, a whole number of dashes from column 0's edge.
              startX -= (hOffset % dashLength);
            }
          }
          Rectangle cellRect = new Rectangle();
          int verticalOffset = IsPrinting() ? _printingContext.VerticalOffset : VerticalOffset;
          // The first row is drawn at the bottom of the column header. No partial-row offset is
          // applied to y.
          int firstRow = RowIndexFromPosition(verticalOffset);
          for (int row = firstRow; row < rowCount; row++) {
            int rowHeight = GetRowHeight(row);
            cellRect.Height = rowHeight;
            cellRect.Y = y;
            // Rows wholly above the clip are skipped, but y still advances by their height at the
            // end of the loop.
            if (y + rowHeight >= clipBounds.Top) {
              bool isSelectedRow = IsSelected(row) && !IsPrinting();
              bool isGroupRow = !IsLeaf(row);
              for (int column = 0; column < columnCount; column++) {
                TableColumn col = _columns[column];
                int cellWidth = col.Width;
                cellRect.Width = cellWidth;
                cellRect.X = isRightToLeft ? x - cellWidth : x;
                // Cells outside the clip are not painted, but x still advances so later cells keep
                // their positions.
                if (g.IsVisible(cellRect)) {
                  Brush backgroundBrush;
                  Brush foregroundBrush;
                  // Brush priority is: selected (except the cell being edited, which keeps normal
                  // colors), then group rows when a group color is set, then odd rows, then the
                  // plain background. For example, unselected leaf row 3 gets the alternating
                  // brush. Selection is ignored while printing.
                  if (isSelectedRow && !(IsEditing() && EditingRow == row && EditingColumn == column)) {
                    backgroundBrush = selBackBrush;
                    foregroundBrush = selForeBrush;
                  } else if (isGroupRow && !_groupBackColor.IsEmpty) {
                    backgroundBrush = altGroupBrush;
                    foregroundBrush = foreBrush;
                  } else if (row % 2 != 0) {
                    backgroundBrush = altRowBackBrush;
                    foregroundBrush = foreBrush;
                  }
                  else {
                    backgroundBrush = backBrush;
                    foregroundBrush = foreBrush;
                  }
                  if (_ownerDraw) {
                    // One args object is reused for every cell and cleared in the finally block
                    // even if the handler throws, so handlers must not keep it. Owner-drawn cells
                    // get no focus rectangle from this method.
                    _ownerDrawArgs.Initialize(g, this, row, column, cellRect, backgroundBrush, foregroundBrush, font, isRightToLeft);
                    try {
                      OnDrawTableCell(_ownerDrawArgs);
                    } finally {
                      _ownerDrawArgs.Clean();
                    }
                  } else {
                    col.Paint(g, cellRect, row, backgroundBrush, foregroundBrush, font, isRightToLeft);
                    if (isFocused && row == _currentRow && column == _currentCol) {
                      Rectangle focus = cellRect;
                      // With grid lines, the focus frame shrinks by one pixel so it stays clear of
                      // the lines. In right-to-left mode it also moves right by one, because the
                      // vertical grid line there is at the cell's left pixel (see the vertical
                      // pass below).
                      if (GridLineStyle != GridLineStyle.None) {
                        focus.Width-=1;
                        focus.Height-=1;
                        if (isRightToLeft) {
                          focus.X+=1;
                        }
                      }
                      // The two colors given as the background argument are SelectionBackColor for
                      // selected rows and ForeColor otherwise. That argument alone decides the
                      // frame's dot color through its brightness.
                      if (isSelectedRow) {
                        DrawFocusRectangle(g, focus, SelectionForeColor, SelectionBackColor);
                      } else {
                        DrawFocusRectangle(g, focus, BackColor, ForeColor);
                      }
                    }
                  }
                }
                // The column loop stops once x passes the clip edge. x is reset to initialX after
                // each row.
                if (isRightToLeft) {
                  x -= cellWidth;
                  if (x < clipBounds.X) {
                    break;
                  }
                }
                else {
                  x += cellWidth;
                  if (x > clipBounds.Right) {
                    break;
                  }
                }
              }
              // The horizontal grid line sits on the last pixel row of each row (y + rowHeight -
              // 1). In left-to-right mode it ends at the last column's right pixel; in
              // right-to-left mode it ends at the row header's left edge.
              if (gridPen != null) {
                if (isRightToLeft) {
                  g.DrawLine(gridPen, startX, y + rowHeight - 1, size.Width - vRowHeaderWidth, y + rowHeight - 1);
                } else {
                  g.DrawLine(gridPen, startX, y + rowHeight - 1, initialX + totalColumnsWidth - 1, y + rowHeight - 1);
                }
              }
              // The row header is painted after the cells, so cells scrolled under the header area
              // are covered by it.
              if (vRowHeaderWidth != 0) {
                Rectangle rowHeaderRect;
                if (isRightToLeft) {
                  rowHeaderRect = new Rectangle(size.Width - vRowHeaderWidth, y, vRowHeaderWidth, rowHeight);
                }
                else {
                  rowHeaderRect = new Rectangle(0, y, vRowHeaderWidth, rowHeight);
                }
                g.FillRectangle(headerBackBrush, rowHeaderRect);
                if (!FlatMode) {
                  VisualStyleElement element = VisualStyleElement.ToolBar.SeparatorVertical.Normal;
                  // The themed path draws a 3-pixel separator across the header's bottom edge.
                  // Otherwise the header gets a plain outline when printing or a raised 3D border
                  // on screen, plus two short touch-up lines in the contrast color.
                  if (!IsPrinting() && _flatStyle == FlatStyle.System && Application.RenderWithVisualStyles && VisualStyleRenderer.IsElementDefined(element)) {
                    VisualStyleRenderer renderer = new VisualStyleRenderer(element);
                    renderer.DrawBackground(g, new Rectangle(rowHeaderRect.X, rowHeaderRect.Bottom - 2, rowHeaderRect.Width, 3));
                  } else {
                    if (IsPrinting()) {
                      g.DrawRectangle(outerPen, rowHeaderRect);
                    } else {
                      ControlPaint.DrawBorder3D(g, rowHeaderRect, Border3DStyle.RaisedInner);
                    }
                    g.DrawLine(outerPen, new Point(rowHeaderRect.Right - 1, rowHeaderRect.Top), new Point(rowHeaderRect.Right - 1, rowHeaderRect.Top - 1));
                    g.DrawLine(outerPen, new Point(rowHeaderRect.Left, rowHeaderRect.Bottom - 1), new Point(rowHeaderRect.Left + 1, rowHeaderRect.Bottom - 1));
                  }
                }
                // The current-row arrow appears only on screen, never in printed output.
                if (row == CurrentRow && !IsPrinting()) {
                  PaintCurrentRowArrow(g, rowHeaderRect, isRightToLeft, headerForeBrush);
                }
              }
            }
            // Once y passes the clip bottom, the row loop ends. y is left at the bottom of the
            // last row reached, and the vertical pass uses it as its height.
            y += rowHeight;
            x = initialX;
            if (y > clipBounds.Bottom) {
              break;
            }
          }

          // Vertical grid lines run from the column header down to the last row painted. Their top
          // is moved up by verticalOffset % dashLength to keep the dash phase. For example, dash 4
          // and offset 10 start them 2 pixels above the header bottom, which the header painting
          // covers.
          if (gridPen != null) {
            x = initialX;
            cellRect.Y = VisibleColumnHeaderHeight;
            if (dashLength != 0) {
              cellRect.Y -= verticalOffset % dashLength;
            }
            cellRect.Height = (y - cellRect.Y);
            for (int column = 0; column < columnCount; column++) {
              TableColumn col = _columns[column];
              int cellWidth = col.Width;
              cellRect.Width = cellWidth;
              if (isRightToLeft) {
                cellRect.X = x - cellWidth;
                x -= cellWidth;
                if (x < clipBounds.X) {
                  break;
                }
                // Lines that would fall inside the row header strip are skipped: in right-to-left
                // mode those right of the strip's edge, and in left-to-right mode those left of
                // vRowHeaderWidth.
                if (x <= size.Width - vRowHeaderWidth) {
                  g.DrawLine(gridPen, cellRect.X, cellRect.Top, cellRect.X, cellRect.Bottom - 1);
                }
              } else {
                cellRect.X = x;
                x += cellWidth;
                if (x > clipBounds.Right) {
                  break;
                }
                if (x >= vRowHeaderWidth) {
                  g.DrawLine(gridPen, cellRect.Right - 1, cellRect.Top, cellRect.Right - 1, cellRect.Bottom - 1);
                }
              }
            }
          }
        }
        finally
        {
          // Only pens and brushes created in this method are disposed here; shared system brushes
          // are left alone.
          if (gridPen != null) { gridPen.Dispose(); }
          outerPen.Dispose();
          if (!headerForeColor.IsSystemColor) { headerForeBrush.Dispose(); }
          if (!headerBackColor.IsSystemColor) { headerBackBrush.Dispose(); }
          if (!backColor.IsSystemColor) { backBrush.Dispose(); }
          if (!foreColor.IsSystemColor) { foreBrush.Dispose(); }
          if (!selBack.IsSystemColor) { selBackBrush.Dispose(); }
          if (!selFore.IsSystemColor) { selForeBrush.Dispose(); }
          if (!altRowBackColor.IsSystemColor) { altRowBackBrush.Dispose(); }
          if (!altGroupColor.IsSystemColor) { altGroupBrush.Dispose(); }
        }
      }

      /// <summary>
      /// Fills a 10-pixel-tall triangle centred vertically in the row header, 5 to 10 pixels in
      /// from the leading edge. It points right in left-to-right mode and left in right-to-left
      /// mode. Outside flat mode, the clip excludes the header's last 2 pixels of width, so the
      /// arrow cannot overdraw that edge. The previous clip is restored in the finally block.
      /// Headers 2 pixels wide or narrower get no arrow.
      /// </summary>
      void PaintCurrentRowArrow(Graphics g, Rectangle rowHeaderRect, bool rightToLeft, Brush brush) {
        if (rowHeaderRect.Width > 2) {
          Region oldClip = g.Clip;
          if (!FlatMode) {
            rowHeaderRect.Width -= 2;
          }
          g.IntersectClip(rowHeaderRect);
          try {
            if (rightToLeft) {
              g.FillPolygon(brush, new Point[] {
                                     new Point(rowHeaderRect.Right - 5, rowHeaderRect.Y + rowHeaderRect.Height / 2 - 5),
                                     new Point(rowHeaderRect.Right - 10, rowHeaderRect.Y + rowHeaderRect.Height / 2),
                                     new Point(rowHeaderRect.Right - 5, rowHeaderRect.Y + rowHeaderRect.Height / 2 + 5)
                                   });
            } else {
              g.FillPolygon(brush, new Point[] {
                                     new Point(rowHeaderRect.X + 5, rowHeaderRect.Y + rowHeaderRect.Height / 2 - 5),
                                     new Point(rowHeaderRect.X + 10, rowHeaderRect.Y + rowHeaderRect.Height / 2),
                                     new Point(rowHeaderRect.X + 5, rowHeaderRect.Y + rowHeaderRect.Height / 2 + 5)
                                   });
            }
          }
          finally {
            g.Clip = oldClip;
          }
        }
      }

      /// <summary>
      /// On screen with FlatStyle.System and visual styles available, draws a themed header item
      /// and ignores the brush. Otherwise fills with the brush and, unless in flat mode, adds an
      /// outline when printing or a raised 3D border on screen.
      /// </summary>
      void Paint3DRect(Graphics g, Rectangle r, Brush back) {
        VisualStyleElement element = VisualStyleElement.Header.Item.Normal;
        if (!IsPrinting() && _flatStyle == FlatStyle.System && Application.RenderWithVisualStyles && VisualStyleRenderer.IsElementDefined(element)) {
          VisualStyleRenderer renderer = new VisualStyleRenderer(element);
          renderer.DrawBackground(g, r);
          return;
        }
        g.FillRectangle(back, r);
        if (!FlatMode) {
          if (IsPrinting()) {
            using (Pen pen = new Pen(ControlPaint.ContrastControlDark)) {
              g.DrawRectangle(pen, r);
            }
          } else {
            ControlPaint.DrawBorder3D(g, r, Border3DStyle.RaisedInner);
          }
        }
      }

      /// <summary>
      /// Used for the header of a column being dragged. It has a flat border instead of a raised
      /// one.
      /// </summary>
      void PaintInverted3DRect(Graphics g, Rectangle r, Brush back) {
        g.FillRectangle(back, r);
        if (!FlatMode) {
          ControlPaint.DrawBorder3D(g, r, Border3DStyle.Flat);
        }
      }

      /// <summary>
      /// A header rectangle of zero width starts at column 0's leading edge. In right-to-left mode
      /// its X moves left by each column's width before that column is painted; in left-to-right
      /// mode it moves right afterwards. All drawing is clipped to the header strip beside the row
      /// header, so columns scrolled under the row header stay hidden.
      /// </summary>
      protected virtual void PaintColumnHeaders(Graphics g) {
        int visibleColumnHeaderHeight = VisibleColumnHeaderHeight;
        int visibleRowHeaderWidth = VisibleRowHeaderWidth;
        if (visibleColumnHeaderHeight == 0) {
          return;
        }
        Brush foreBrush = new SolidBrush(HeaderForeColor);
        Brush backBrush = new SolidBrush(HeaderBackColor);
        Rectangle clipRect = IsPrinting() ? _printingContext.ClientRect : ClientRectangle;
        try {
          bool isRightToLeft = IsRightToLeft();
          Size size = clipRect.Size;
          Rectangle headerRect = clipRect;
          Rectangle rect;
          int hOffset = IsPrinting() ? _printingContext.HorizontalOffset : HorizontalOffset;
          if (isRightToLeft) {
            // Example: width 500, row header 40 and offset 30 put column 0's right edge at 490.
            rect = new Rectangle(size.Width - (visibleRowHeaderWidth - hOffset), 0, 0, visibleColumnHeaderHeight);
          } else {
            rect = new Rectangle(visibleRowHeaderWidth - hOffset, 0, 0, visibleColumnHeaderHeight);
            headerRect.X += visibleRowHeaderWidth;
          }
          headerRect.Width -= visibleRowHeaderWidth;
          headerRect.Height = visibleColumnHeaderHeight;
          headerRect.Intersect(clipRect);
          if (headerRect.Width > 0) {
            bool movingColumn = GetFlag(FlagMovingColumn);
            Region oldClip = g.Clip;
            g.IntersectClip(headerRect);
            int columnCount = Columns.Count;
            Rectangle movedRect = new Rectangle();
            for (int c = 0; c < columnCount; c++) {
              TableColumn col = Columns[c];
              rect.Width = col.Width;
              if (isRightToLeft) {
                rect.X -= rect.Width;
              }
              // The dragged column's slot is drawn inverted, and its rectangle is kept so the
              // translucent ghost can be placed relative to it.
              if (movingColumn && (_movedColumn == c)) {
                PaintInverted3DRect(g, rect, backBrush);
                movedRect = rect;
              }
              else {
                Paint3DRect(g, rect, backBrush);
              }
              // The drop target is marked by a 2-pixel line on the leading edge of the destination
              // column.
              if (movingColumn && (_destinationColumnIndex == c)) {
                using (Pen pen = new Pen(HeaderForeColor, 2)) {
                  if (isRightToLeft) {
                    g.DrawLine(pen, rect.Right, 0, rect.Right, rect.Height);
                  }
                  else {
                    g.DrawLine(pen, rect.X, 0, rect.X, rect.Height);
                  }
                }
              }
              Rectangle cellRect = rect;
              // Header content is inset by 2 pixels to stay off the border, and is skipped when
              // the inset leaves nothing.
              cellRect.Inflate(-2, -2);
              if (cellRect.Width > 0 && cellRect.Height > 0) {
                Region region = g.Clip;
                try {
                  g.IntersectClip(cellRect);
                  col.PaintHeader(g, cellRect, foreBrush, backBrush, isRightToLeft);
                } finally {
                  g.Clip = region;
                }
              }
              if (!isRightToLeft) {
                rect.X += col.Width;
              }
            }
            // A destination equal to the column count means a drop after the last column. rect
            // then lies past the last column in left-to-right mode (hence X - 1), or at the last
            // column's left edge in right-to-left mode.
            if (movingColumn && _destinationColumnIndex == columnCount) {
              using (Pen pen = new Pen(HeaderForeColor, 2)) {
                if (isRightToLeft) {
                  g.DrawLine(pen, rect.X, 0, rect.X, rect.Height);
                } else {
                  g.DrawLine(pen, rect.X - 1, 0, rect.X - 1, rect.Height);
                }
              }
            }
            // The ghost color takes the header background's luminance, cuts it to a third when
            // above 0.5, and otherwise triples it, capped at 1. Zero is first treated as 1.
            // Examples: 0.8 gives 0.264, 0.2 gives 0.6, and 0 gives 0.33. Both ghost brushes use
            // alpha 50.
            if (GetFlag(FlagMovingColumn)) {
              TableColumn col = Columns[_movedColumn];
              GenericColor genericColor = GenericColor.FromColor(HeaderBackColor);
              float lum = genericColor.GetColorComponent(ColorComponentType.Luminance);
              if (lum == 0) lum = 1;
              genericColor = genericColor.SetColorComponent(ColorComponentType.Luminance, lum > 0.5 ? (float)(lum * .33) : Math.Min(lum * 3, 1));
              Brush fore = new SolidBrush(Color.FromArgb(50, HeaderForeColor));
              Brush back = new SolidBrush(Color.FromArgb(50, genericColor.ToColor()));
              try {
                // The ghost follows the mouse: it is the moved column's slot shifted by the drag
                // distance, _movedColumnPos - _initialMoveColumnPos.
                Rectangle cellRect = new Rectangle(movedRect.X + _movedColumnPos - _initialMoveColumnPos, 0, col.Width, visibleColumnHeaderHeight);
                g.FillRectangle(back, cellRect);

                Region region = g.Clip;
                try {
                  g.IntersectClip(cellRect);
                  col.PaintHeader(g, cellRect, fore, back, isRightToLeft);
                } finally {
                  g.Clip = region;
                }
              } finally {
                back.Dispose(); fore.Dispose();
              }
            }
            // Restores the clip saved before the column loop, so the corner cell below is drawn
            // unclipped.
            g.Clip = oldClip;
          }
          // Paints the corner cell above the row headers, on the leading side.
          if (visibleRowHeaderWidth != 0) {
            Rectangle rowHeaderRect = isRightToLeft ? new Rectangle(size.Width - visibleRowHeaderWidth, 0, visibleRowHeaderWidth, visibleColumnHeaderHeight) : new Rectangle(0, 0, visibleRowHeaderWidth, visibleColumnHeaderHeight);
            Paint3DRect(g, rowHeaderRect, backBrush);
          }
        }
        finally
        {
          foreBrush.Dispose();
          backBrush.Dispose();
        }
      }

      /// <summary>
      /// Converts the coordinates of the client position to an index in the row set.
      /// </summary>
      internal int ClosestRowFromPosition(int y) {
        // Unlike RowFromPosition, this clamps: points above the first row give 0, and points below
        // the last row give RowCount - 1.
        y -= VisibleColumnHeaderHeight;
        int row = RowIndexFromPosition(y + VerticalOffset);
        if (row < 0)
          return 0;
        else if (row >= RowCount)
          return RowCount - 1;
        return row;
      }

      /// <summary>
      /// Converts the coordinates of the client position to an index in the row set.
      /// </summary>
      protected int RowFromPosition(int position) {
        // Returns -1 for positions outside the rows, so callers can tell a miss from a hit.
        position -= VisibleColumnHeaderHeight;
        int row = RowIndexFromPosition(position + VerticalOffset);
        if (row<0)
          return -1;
        else if (row >= RowCount)
          return -1;
        return row;
      }

      #endregion

      #region Querying

      /// <summary>
      /// Returns the bounding rectangle of a row of cells.
      /// </summary>
      /// <param name="row">The index in the row set of the row whose position is queried.</param>
      /// <returns>Returns the rectangle, in client coordinates, that represents the bounds of the specified row.</returns>
      public Rectangle GetRowBounds(int row) {
        // The rectangle spans the full client width, row header included, with y taken from
        // GetRowPosition.
        return new Rectangle(0, GetRowPosition(row), ClientSize.Width, GetRowHeight(row));
      }

      /// <summary>
      /// Returns the bounding rectangle of a column of cells.
      /// </summary>
      public Rectangle GetColumnBounds(int column) {
        // Example in left-to-right mode: widths 100 and 80, column 1, row header 40 and offset 0
        // give x = 140. The height is the full client height, column header included.
        int x = 0;
        for (int i = 0; i < column; i++) {
          x += _columns[i].Width;
        }
        int actualX = IsRightToLeft() ? ClientSize.Width - x + 1 - _columns[column].Width - (VisibleRowHeaderWidth - HorizontalOffset) : x + VisibleRowHeaderWidth - HorizontalOffset;
        return new Rectangle(actualX, 0, _columns[column].Width, ClientSize.Height);
      }

      /// <summary>
      /// Returns the bounding rectangle of a list of rows.
      /// </summary>
      /// <param name="fromIndex">The starting row of the list.</param>
      /// <param name="toIndex">The end row of the list.</param>
      /// <returns>Returns the rectangle, in client coordinates, that represents the bounds of the set of rows.</returns>
      public Rectangle GetRowBounds(int fromIndex, int toIndex) {
        // When toIndex is not after fromIndex, only fromIndex's bounds are returned; otherwise the
        // union of the two end rows.
        Rectangle rect = GetRowBounds(fromIndex);
        if (toIndex <= fromIndex) {
          return rect;
        }
        Rectangle end = GetRowBounds(toIndex);
        return Rectangle.Union(rect, end);
      }

      /// <summary>
      /// Returns the bounding rectangle of a cell.
      /// </summary>
      /// <param name="rowIndex">The row where the cell is.</param>
      /// <param name="columnIndex">The column where the cell is.</param>
      /// <returns>Returns the rectangle, in client coordinates, that represents the bounds of the cell identified by
      /// the specified row and column.</returns>
      public Rectangle GetCellBounds(int rowIndex, int columnIndex) {
        int x = 0;
        for (int i = 0; i < columnIndex; i++) {
          x += _columns[i].Width;
        }
        bool rightToLeft = IsRightToLeft();
        // Example in right-to-left mode: client right 500, row header 40, offset 0, widths 100 and
        // 80, column 1 gives 500 - 40 - 100 - 80 = 280, so the cell covers 280 to 360.
        int actualX = rightToLeft ? ClientRectangle.Right - (VisibleRowHeaderWidth - HorizontalOffset) - x - _columns[columnIndex].Width : x + VisibleRowHeaderWidth - HorizontalOffset;
        int y = GetRowPosition(rowIndex);
        Rectangle rect = new Rectangle(actualX, y, _columns[columnIndex].Width, GetRowHeight(rowIndex));
        // With grid lines, the width and height are reduced by one so the cell excludes its
        // grid-line pixels. DrawFocusRectangle relies on this.
        if (GridLineStyle != GridLineStyle.None) {
          rect.Height-=1;
          rect.Width-=1;
        }
        return rect;
      }

      #endregion

      #region Mouse support

      /// <summary>
      /// The column-header hit zone beside the row header is as wide as the total column width
      /// minus the horizontal offset, and sits on the leading side in either direction.
      /// </summary>
      Rectangle HeaderBounds {
        get {
          if (!IsRightToLeft())
            return new Rectangle(VisibleRowHeaderWidth, 0, GetColumnsWidth() - HorizontalOffset, VisibleColumnHeaderHeight);
          else
            return new Rectangle(ClientSize.Width - VisibleRowHeaderWidth - GetColumnsWidth() + HorizontalOffset, 0, GetColumnsWidth() - HorizontalOffset, VisibleColumnHeaderHeight);
        }
      }

      /// <summary>
      /// A point within 2 pixels of a row's top (except the first row) resizes the row above, and
      /// one within 2 pixels of its bottom resizes that row. Example: a row at 100 with height 20
      /// gives the previous row for y = 101 and this row for y = 119.
      /// </summary>
      bool HitTestResizeRow(Point p, out int rowIndex) {
        rowIndex = -1;
        int y = p.Y;
        int row = RowIndexFromPosition(y + VerticalOffset - VisibleColumnHeaderHeight);
        if (row < 0) {
          return false;
        }
        else if (row >= RowCount) {
          return false;
        }
        int position = GetRowPosition(row);
        if (row > 0 && y - position <= 2) {
          rowIndex = row - 1;
          return true;
        }
        else if (position + GetRowHeight(row) - y <= 2) {
          rowIndex = row;
          return true;
        }
        return false;
      }

      /// <summary>
      /// The point is turned into a content coordinate and compared with running column edges. In
      /// left-to-right mode, the first column whose right edge exceeds x is returned. Example: row
      /// header 40, offset 20, widths 100 and 80, x = 150 gives content x 130, which is column 1.
      /// Points past the last column return -1.
      /// </summary>
      public int ColumnFromPoint(int x) {
        bool isRightToLeft = IsRightToLeft();
        int offset;
        if (isRightToLeft) {
          Size curClientSize = ClientSize;
          if (x > curClientSize.Width) {
            return -1;
          }
          x -= HorizontalOffset;
          offset = curClientSize.Width - VisibleRowHeaderWidth;
        } else {
          x -= VisibleRowHeaderWidth;
          if (x < 0) {
            return -1;
          }
          x += HorizontalOffset;
          offset = 0;
        }
        TableColumnCollection columns = Columns;
        int count = columns.Count;
        int i;
        for (i = 0; i < count; ++i) {
          // In right-to-left mode, offset walks left from the row header edge, and the first
          // column whose left edge is less than the shifted x wins.
          if (isRightToLeft) {
            offset -= columns[i].Width;
          } else {
            offset += columns[i].Width;
          }
          if (isRightToLeft && x > offset) {
            return i;
          } else if (!isRightToLeft && x < offset) {
            return i;
          }
        }
        return -1;
      }

      /// <summary>
      /// Reports a hit when x is within 2 pixels of any column's trailing edge, with col set to
      /// that column. On a miss, col holds the last column index, which HitTest replaces with
      /// ColumnFromPoint.
      /// </summary>
      bool HitTestResizeColumn(Point p, out int col) {
        col = -1;
        if (VisibleColumnHeaderHeight == 0) {
          return false;
        }
        bool isRightToLeft = IsRightToLeft();
        int offset;
        int x = p.X;
        if (isRightToLeft) {
          Size curClientSize = ClientSize;
          if (x > curClientSize.Width) {
            return false;
          }
          x -= HorizontalOffset;
          offset = curClientSize.Width - VisibleRowHeaderWidth;
        } else {
          x -= VisibleRowHeaderWidth;
          if (x < 0) {
            return false;
          }
          x += HorizontalOffset;
          offset = 0;
        }
        TableColumnCollection columns = Columns;
        int count = columns.Count;
        int i;
        for (i = 0; i < count; ++i) {
          if (isRightToLeft) {
            offset -= columns[i].Width;
          } else {
            offset += columns[i].Width;
          }
          col = i;
          if (Math.Abs(x - offset) <= 2) {
            return true;
          }
        }
        return false;
      }

      /// <summary>
      /// True only for points inside the client area, below the column header and within the row
      /// header strip on the leading side.
      /// </summary>
      bool HitTestRowHeaders(Point p) {
        if (VisibleRowHeaderWidth == 0) {
          return false;
        }
        if (!ClientRectangle.Contains(p)) {
          return false;
        }
        if (p.Y <= VisibleColumnHeaderHeight) {
          return false;
        }
        if (IsRightToLeft()) {
          if (p.X <= ClientSize.Width - VisibleRowHeaderWidth) {
            return false;
          }
        } else if (p.X >= VisibleRowHeaderWidth) {
          return false;
        }
        return true;
      }

      /// <summary>
      /// The column header is tested first, and only when it is shown. A resize edge there beats a
      /// header hit. Next come row headers (resize edge, then header), and anything else is a cell
      /// only when both a column and a row are found; otherwise the type stays None.
      /// </summary>
      public HitTestInfo HitTest(Point point) {
        HitTestInfo info = new HitTestInfo();
        info.type = HitTestType.None;
        if (ColumnHeadersVisible) {
          if (HeaderBounds.Contains(point)) {
            int col;
            if (HitTestResizeColumn(point, out col)) {
              info.type = HitTestType.ColumnResize;
            } else {
              info.type = HitTestType.ColumnHeader;
              col = ColumnFromPoint(point.X);
            }
            info.column = col;
            return info;
          }
        }
        if (HitTestRowHeaders(point)) {
          int row = -1;
          if (HitTestResizeRow(point, out row)) {
            info.type = HitTestType.RowResize;
          } else {
            row = RowFromPosition(point.Y);
            if (row != -1) {
              info.type = HitTestType.RowHeader;
            }
          }
          // The row is stored even when it is -1 and the type stays None.
          info.row = row;
        } else {
          int col = ColumnFromPoint(point.X);
          if (col != -1) {
            int row = RowFromPosition(point.Y);
            if (row != -1) {
              info.type = HitTestType.Cell;
              info.row = row;
              info.column = col;
            }
          }
        }
        return info;
      }

      #endregion

      #region Events

      /// <summary>
      /// Handlers are stored in the control's Events list under EventQueryNewRow and raised through
      /// FireEvent by OnQueryNewRow.
      /// </summary>
      [Category("Behavior")]
      [Description("Event fired to create a new row.")]
      public event EventHandler QueryNewRow {
        add {
          Events.AddHandler(EventQueryNewRow, value);
        }
        remove {
          Events.RemoveHandler(EventQueryNewRow, value);
        }
      }

      /// <summary>
      /// Raises the <see cref="QueryNewRow"/> event.
      /// </summary>
      /// <param name="args">The options for the event.</param>
      protected virtual void OnQueryNewRow(EventArgs args) {
        FireEvent(EventQueryNewRow, args);
      }

      #endregion

      #region CellEdition EditingNavigation

      [Category("Behavior")]
      [Description("Indicates whether the current cell and selection should be moved after validating a cell being edited.")]
      [DefaultValue(true)]
      [Localizable(true)]
      public bool EditingNavigation {
        get { return _editingNavigation; }
        // The change event fires only on an actual change, so setting the same value again is
        // silent.
        set {
          if (_editingNavigation != value) {
            _editingNavigation = value;
            OnEditingNavigationChanged(EventArgs.Empty);
          }
        }
      }

      [Category("Property Changed")]
      [Description("Occurs when the EditingNavigation property is changed on the control.")]
      public event EventHandler EditingNavigationChanged {
        add {
          Events.AddHandler(EventEditingNavigationChanged, value);
        }
        remove {
          Events.RemoveHandler(EventEditingNavigationChanged, value);
        }
      }

      /// <summary>
      /// Raises the <see cref="EditingNavigationChanged"/> event.
      /// </summary>
      /// <param name="args">The options for the event.</param>
      protected virtual void OnEditingNavigationChanged(EventArgs args) {
        FireEvent(EventEditingNavigationChanged, args);
      }

      #endregion

      #region Editing

      /// <summary>
      /// Reports the column set by SetEditingCell. PaintGrid compares it with the painted cell to
      /// keep the edited cell out of selection colors.
      /// </summary>
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public int EditingColumn {
        get {
          return _editingColumn;
        }
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public int EditingRow {
        get {
          return _editingRow;
        }
      }

      /// <summary>
      /// Row and column are always set together so they describe a single cell.
      /// </summary>
      void SetEditingCell(int row, int col) {
        _editingRow = row;
        _editingColumn = col;
      }

      ITreeTableCellEditor CellEditor {
        get {
          return _cellEditor;
        }
        set {
          _cellEditor = value;
        }
      }

      /// <summary>
      /// Returns true if a cell is actually being edited.
      /// </summary>
      public bool IsEditing() {
        // Editing is defined by a cell editor being assigned, not by EditingRow or EditingColumn.
        return (CellEditor != null);
      }

      /// <summary>
      /// Edits the content of a cell identified by <paramref name="row"/> and <paramref name="col"/>.
      /// </summary>
      /// <param name="row">The row containing the ITreeTableCell to edit.</param>
      /// <param name="col">The column containing the ITreeTableCell to edit.</param>
      public bool EditCell(int row, int col) {
        // Passes null as the third argument of the three-argument overload.
        return EditCell(row, col, null);
      }

      [Category("Behavior")]
      [Description("Occurs when the table starts editing a cell.")]
      public event EventHandler BeginEdit {
        add {
          Events.AddHandler(EventBeginEdit, value);
        }
        remove {
          Events.RemoveHandler(EventBeginEdit, value);
        }
      }

      /// <summary>
      /// Raises the <see cref="BeginEdit"/> event.
      /// </summary>
      /// <param name="args">The options for the event.</param>
      protected virtual void OnBeginEdit(EventArgs args) {
        FireEvent(EventBeginEdit, args);
      }

      [Category("Behavior")]
      [Description("Occurs when the table stops editing a cell.")]
      public event EventHandler EndEdit {
        add {
          Events.AddHandler(EventEndEdit, value);
        }
        remove {
          Events.RemoveHandler(EventEndEdit, value);
        }
      }

      /// <summary>
      /// Raises the <see cref="EndEdit"/> event.
      /// </summary>
      /// <param name="args">The options for the event.</param>
      protected virtual void OnEndEdit(EventArgs args) {
        FireEvent(EventEndEdit, args);
      }

      #endregion
    }

    #endregion
}
