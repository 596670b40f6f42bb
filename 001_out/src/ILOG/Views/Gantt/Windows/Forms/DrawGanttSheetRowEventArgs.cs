/*
 * Carries what a handler needs to draw one GanttSheet row, and lets it fall back to the sheet's
 * own painting. Initialize fills the fields for a row and records whether that row is selected.
 * Clean drops the graphics, sheet, brushes and font. DrawRow forwards to the sheet's background or
 * full-row painter, depending on which pass is running.
 */
using ILOG.Views;

namespace ILOG.Views.Gantt.Windows.Forms {
	
	using System;
	using System.Drawing;
	
	/// <summary>
	/// Sheet row drawing event arguments
	/// </summary>
	public class DrawGanttSheetRowEventArgs : EventArgs {
	
		private Brush _backBrush;
		private Brush _foreBrush;
		private Font _font;
		private Graphics _graphics;
		private GanttSheet _sheet;
		private int _row;
		private Rectangle _bounds;
		private bool _paintBackground;
		private bool _rightToLeft;
		private bool _selected;
		
		internal DrawGanttSheetRowEventArgs() {
		}
		
		internal void Initialize(Graphics g, GanttSheet sheet,  int row, Rectangle bounds, Brush backBrush, Brush foreBrush, Font font, bool paintBackground, bool rightToLeft) {
			if (g == null) {
				throw new ArgumentNullException("g");
			}
			if (sheet == null) {
				throw new ArgumentNullException("sheet");
			}
			
			_graphics = g;
			_sheet = sheet;
			_row = row;
			_bounds = bounds;
			_backBrush = backBrush;
			_foreBrush = foreBrush;
			_font = font;
			_paintBackground = paintBackground;
			_rightToLeft = rightToLeft;
			// Selection is read once here, so IsRowSelected does not follow later selection
			// changes.
			_selected = sheet.RowController.IsSelected(_row);
		}
		
		/// <summary>
		/// Row, bounds and the boolean flags keep their last values; only the reference fields are
		/// released.
		/// </summary>
		internal void Clean() {
			this._graphics = null;
			this._sheet = null;
			this._backBrush = null;
			this._foreBrush = null;
			this._font = null;
		}
		
		public System.Drawing.Graphics Graphics {
			get {return _graphics;}
		}


		public GanttSheet GanttSheet {
			get {return _sheet;}
		}
		
		public int Row {
			get {return _row;}
		}
		
		public Rectangle Bounds {
			get {return _bounds;}
		}
		
		public Brush BackBrush {
			get {return _backBrush;}
		}
		
		public Brush ForeBrush {
			get {return _foreBrush;}
		}
		
		public Font Font {
			get {return _font;}
		}
		
		public bool IsRightToLeft {
			get {return _rightToLeft;}
		}
		
		
		public bool IsPaintingBackground {
			get {return _paintBackground;}
		}
		
		public bool IsRowSelected {
			get {return _selected;}
		}
		
		
		///<summary>Default drawing method, perform default drawing when called</summary>
		public void DrawRow() {
			// Uses the values given to Initialize, so it must run between Initialize and Clean.
			DrawRow(_bounds, _backBrush, _foreBrush, _font);
		}

		///<summary>Alternate drawing method that allow to specify custom properties</summary>
		public void DrawRow(Rectangle bounds, Brush backBrush, Brush foreBrush, Font font) {
			// In the background pass, a null back brush means nothing is drawn. Font and fore
			// brush matter only in the foreground pass, which also passes the stored right-to-left
			// flag.
			if (IsPaintingBackground) {
				if (backBrush != null) {
					_sheet.PaintRowBackground(_graphics, _row, bounds, backBrush);
				}
			}
			else {
				_sheet.PaintRow(_graphics, _row, bounds, font, foreBrush, backBrush, _rightToLeft);
			}
		}
	}	
}
