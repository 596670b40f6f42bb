/*
 * Prints a hierarchy chart as a grid of pages, each showing a slice of the table (column headers
 * and rows), the time scale and the Gantt sheet. Pages form PagesPerBand horizontal columns by
 * _vPages vertical bands, and PageIndex maps to a column and a band according to
 * IsOverThenDownOrder. For each page, OnPrintPageContent calls InitializeAreas, which lays out the
 * page rectangles and, on the first page of a job only, the full content sizes, page count and
 * time context. Each part is then drawn under its own clip and translation so that only that
 * page's slice shows. TimePrintContext maps one date interval onto a pixel width shared by the
 * time scale and the sheet.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using ILOG.Views.Windows.Forms.Printing;

namespace ILOG.Views.Gantt.Windows.Forms.Printing
{
    /// <summary>
    /// This class computes all parameters of the time axis that are going to be printed.
    /// </summary>
    /// <remarks>
    /// <para>
    ///   It is built around a GanttDateTimeInterval representing the first date and the
    ///   last date and a width in pixel.
    /// </para>
    /// </remarks>
    public class TimePrintContext
    {
        /// <summary>
        /// Internal so that InitTimeContext can swap in the margin-widened interval, which keeps
        /// StartTime and EndTime matching the time line it resets.
        /// </summary>
        internal DateTimeInterval _interval;


        /// <summary>
        /// Set once in the constructor and never reassigned; callers such as InitTimeContext may
        /// change its interval later through SetTimeInterval.
        /// </summary>
        ITimeLine _timeLine;

        /// <summary>
        ///    Constructs a GanttTimePrintContext.
        /// </summary>
        /// <param name="interval">Interval between first date to print and last date to print.</param>
        /// <param name="width">Width of the context in pixel.</param>
        public TimePrintContext(DateTimeInterval interval, float width)
        {
            _interval = interval;
            _timeLine = new LinearTimeLine();
            // Maps Start..End linearly onto 0..width pixels; the time scale and the sheet both
            // draw through this line, so their dates align.
            _timeLine.SetTimeInterval(_interval.Start, _interval.End, width);
        }

        /// <summary>
        /// Returns the time line associated with this print context.
        /// </summary>
        public ITimeLine TimeLine
        {
            get
            {
                return _timeLine;
            }
        }

        /// <summary>
        /// Returns the first date.
        /// </summary>
        public System.DateTime StartTime
        {
            get
            {
                return _interval.Start;
            }
        }

        /// <summary>
        /// Returns the last date.
        /// </summary>
        public System.DateTime EndTime
        {
            get
            {
                return _interval.End;
            }
        }
    }

    /// <summary>
    /// The GanttPrintDocument  is used to print a HierarchyChart.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The GanttPrintDocument print a Gantt Chart with a table part a time scale part and a Gantt sheet part.
    /// </para>
    /// <para>
    /// By default GanttPrintDocument print the part of the Gantt chart
    /// displayed and set up a page accordingly to the resolution.
    /// </para>
    /// <para>
    /// This ExtendedPrintDocument may be also extend to be used to
    /// print a report, by redefining the method
    /// <code>OnPrintPageContent()</code>. For instance :
    /// </para>
    /// <para>
    /// <code>
    /// public class ReportDocument : ExtendedPrintDocument {
    ///   protected override void OnBeginPrint(PrintEventArgs e) {
    ///     base.OnBeginPrint(e);
    ///     SetPages(MyProvider.Pages);
    ///   }
    ///   protected override void OnPrintPageContent(
    ///       PrintPageEventArgs ppea) {
    ///     Graphics g = ppea.Graphics;
    ///     GraphicsState state = g.Save();
    ///     g.IntersectClip(YourFrameBounds);
    ///     g.TranslateTransform(
    ///       YourComputeOffsetBypage(PageIndex)
    ///     );
    ///     MyProvider.Paint(g, PageIndex);
    ///     g.Restore(state);
    ///   }
    /// }
    /// </code>
    /// </para>
    /// </remarks>
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    public class GanttPrintDocument : ExtendedPrintDocument
    {
        /// <summary>
        /// Must be set before printing, because nearly every layout and print method dereferences
        /// it.
        /// </summary>
        private HierarchyChart _chart;

        /// <summary>
        /// The "Area" rectangles are in page coordinates inside ClientPrintingArea and are
        /// recomputed on every page, because the table may be present on one page and absent on the
        /// next.
        /// </summary>
        private RectangleF _ganttTableAreaBounds = RectangleF.Empty;
        private RectangleF _ganttTableGridAreaBounds = RectangleF.Empty;
        private RectangleF _ganttTableHeaderAreaBounds = RectangleF.Empty;
        private RectangleF _timeScaleAreaBounds = RectangleF.Empty;
        private RectangleF _ganttSheetAreaBounds = RectangleF.Empty;

        /// <summary>
        /// The plain "Bounds" rectangles sit at origin 0,0 and cover the whole content (all rows,
        /// the full band width); they are computed once per print job.
        /// </summary>
        private RectangleF _ganttTableGridBounds = RectangleF.Empty;
        private RectangleF _ganttTableHeaderBounds = RectangleF.Empty;

        private RectangleF _timeScaleBounds = RectangleF.Empty;
        private RectangleF _ganttSheetBounds = RectangleF.Empty;
        /// <summary>
        /// Table width captured on the first page of a job; ComputePageOffsetX adds it back on
        /// later columns when the table is not repeated, since the current table area width is then
        /// 0.
        /// </summary>
        private float _ganttTableAreaWidth;

        /// <summary>
        /// Number of pages across one band; must stay positive because it divides PageIndex.
        /// </summary>
        private int _pagesPerBand = 2;
        private bool _repeatTable = false;
        private bool _printAllTimeRange = true;
        private System.DateTime _firstDate;
        private System.DateTime _lastDate;
        private int _columnNumber = 2;

        private TimePrintContext _timeContext;

        /// <summary>
        /// Number of vertical bands, set by ComputeVerticalPagesCount; stays 1 when the grid area
        /// has no height.
        /// </summary>
        private int _vPages = 1;
        /// <summary>
        /// First row index of each band, as boxed ints; the same index listed for consecutive bands
        /// means a row taller than a page is split across them.
        /// </summary>
        private ArrayList _firstRowsIndices;

        /// <summary>
        /// Height of the current band's rows that fit on the page, set by ComputeActualHeightClip
        /// in InitializeAreas before any part is printed.
        /// </summary>
        private float _actualClipHeight;
        /// <summary>
        /// Cleared in OnBeginPrint so that the first page of each job redoes the once-per-job
        /// layout.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Constructs an empty GanttPrintDocument object.
        /// </summary>
        public GanttPrintDocument()
        {
            _chart = null;
            // Without a chart the dates default to now; assigning Chart replaces them with the
            // chart's visible range.
            _firstDate = System.DateTime.Now;
            _lastDate = System.DateTime.Now;
            MustPrintFrame = true;
        }

        /// <summary>
        /// Constructs a GanttPrintDocument object for the given HierarchyChart object.
        /// </summary>
        /// <param name="chart">The HierarchyChart object to print.</param>
        public GanttPrintDocument(HierarchyChart chart)
        {
            _chart = chart;
            _firstDate = chart.FirstVisibleTime;
            _lastDate = chart.LastVisibleTime;
            MustPrintFrame = true;
        }

        /// <summary>
        /// <para>
        ///   Called only once at the beginning of the PrintDocument.
        /// </para>
        /// <para>
        ///   If setting this property has any effect on another control, be sure to reset it to its
        ///   previous value in OnEndPrint().
        /// </para>
        /// </summary>
        /// <param name="ev"> The event parameter containing the printing parameters.</param>
        protected override void OnBeginPrint(PrintEventArgs ev)
        {
            base.OnBeginPrint(ev);
            // Makes the next InitializeAreas recompute content bounds, page count and time context
            // for this job.
            _initialized = false;
        }

        /// <summary>
        /// Lets a caller learn the page count before printing; it needs Chart set and only the
        /// table area bounds, since the band count depends on the grid area height.
        /// </summary>
        public void ComputeNumberOfPages()
        {
            ComputeTableAreaBounds();
            UpdatePages();
        }

        private void InitializeAreas()
        {
            // The area rectangles are recomputed on every page, because MustPrintGanttTable
            // depends on PageIndex when RepeatTable is false.
            ComputeTableAreaBounds();
            ComputeTimeScaleAreaBounds();
            ComputeGanttSheetAreaBounds();

            if (!_initialized) {
                _initialized = true;
                // Runs on the first page of the job, which is column 0, so the table width here is
                // the width the table takes whenever it is printed.
                _ganttTableAreaWidth = _ganttTableAreaBounds.Width;
                

                ComputeGanttTableHeaderBounds();
                ComputeGanttTableGridBounds();
                ComputeTimeScaleBounds();
                ComputeGanttSheetBounds();

                // Must run before ComputeActualHeightClip below, which indexes _firstRowsIndices
                // by band.
                UpdatePages();
                InitTimeContext();
            }
            // When the band's whole rows fill less than the sheet area, the frame on every band
            // but the last is shortened so that its bottom edge sits under the last printed row.
            _actualClipHeight = ComputeActualHeightClip();
            if (_actualClipHeight != _ganttSheetAreaBounds.Height) {
                // Over-then-down fills a band's columns first, so band = PageIndex / PagesPerBand;
                // otherwise pages run down a column, so band = PageIndex % _vPages. With
                // PagesPerBand 2, _vPages 3 and PageIndex 3, the first gives band 1 and the second
                // band 0.
                int band = IsOverThenDownOrder ? PageIndex / PagesPerBand : PageIndex % _vPages;
                if (band != _vPages - 1) {
                    RectangleF r;
                    r = new RectangleF(ClientPrintingArea.Location, ClientPrintingArea.Size);
                    // Example: sheet area height 500 and actual clip 480 make the frame 20 pixels
                    // shorter.
                    r.Height += (_actualClipHeight - _ganttSheetAreaBounds.Height);
                    FrameSize = r;
                }
            }
        }

        /// <summary>
        /// Called when a page is printed.
        /// </summary>
        /// <param name="ppea">The event parameter containing the printing parameters.</param>
        protected override void OnPrintPageContent(PrintPageEventArgs ppea)
        {
            base.OnPrintPageContent(ppea);

            // Must come before any drawing, because every clip and offset below reads the
            // rectangles and _actualClipHeight that it sets.
            InitializeAreas();

            Graphics g = ppea.Graphics;
            // The outer save and restore undo any graphics state the parts leave behind; the
            // splitter is drawn after the restore so that no part's clip or translation applies to
            // it.
            GraphicsState state = g.Save();
            if (MustPrintGanttTable()) {
                PrintGanttGridTable(ppea);
                PrintGanttHeaderTable(ppea);
            }
            PrintTimeScale(ppea);
            PrintGanttSheet(ppea);
            g.Restore(state);
            PrintSplitterLine(ppea);
        }

        private void PrintSplitterLine(PrintPageEventArgs ppea)
        {
            if (MustPrintGanttTable()) {
                Graphics g = ppea.Graphics;
                // The splitter sits on the table's inner edge, one pixel left of the table in
                // right-to-left layout and at its right edge otherwise, and runs down to the frame
                // bottom.
                float splitX = _chart.GanttSheet.IsRightToLeft() ? _ganttTableAreaBounds.X - 1 : _ganttTableAreaBounds.Right;
                g.DrawLine(Pens.Black, splitX, _ganttTableAreaBounds.Top, splitX, FrameSize.Bottom);
            }
        }

        private void PrintGanttHeaderTable(PrintPageEventArgs ppea)
        {
            Graphics g = ppea.Graphics;
            GraphicsState state = g.Save();
            try {
                // The header is translated only to the table origin, with no band offset, so the
                // same column headers appear at the top of every vertical band.
                g.IntersectClip(_ganttTableHeaderAreaBounds);
                ApplyGanttTableHeaderTransformer(g);
                _chart.GanttTable.PrintColumnsHeaders(ppea, _ganttTableHeaderBounds);
            }
            finally {
                g.Restore(state);
            }
        }


        private void PrintGanttGridTable(PrintPageEventArgs ppea)
        {
            Graphics g = ppea.Graphics;
            GraphicsState state = g.Save();
            try {
                // The clip starts at the table area top rather than at the grid area, so its
                // height is the column header height plus the rows that fit; partly fitting rows
                // are left out. The header is printed afterwards over the top.
                RectangleF clipRect = new RectangleF(_ganttTableAreaBounds.X,
                                                     _ganttTableAreaBounds.Y,
                                                     _ganttTableAreaBounds.Width,
                                                     ComputeGanttTableGridClipHeight());
                g.IntersectClip(clipRect);
                ApplyGanttTableGridTransformer(g);
                _chart.GanttTable.PrintGrid(ppea, _ganttTableGridBounds);
            }
            finally {
                g.Restore(state);
            }
        }

        private void PrintTimeScale(PrintPageEventArgs ppea)
        {
            Graphics g = ppea.Graphics;
            GraphicsState state = g.Save();
            try {
                // Only a horizontal page offset applies here; the time scale uses the same
                // TimePrintContext as the sheet, so each column's dates line up with its bars.
                g.IntersectClip(_timeScaleAreaBounds);
                ApplyTimeScaleTransformer(g);
                _chart.TimeScale.Print(ppea, this.TimePrintContext, _timeScaleBounds);
            }
            finally {
                g.Restore(state);
            }
        }

        private void PrintGanttSheet(PrintPageEventArgs ppea)
        {
            Graphics g = ppea.Graphics;
            GraphicsState state = g.Save();
            try {
                RectangleF clipRect = new RectangleF(_ganttSheetAreaBounds.X,
                                                     _ganttSheetAreaBounds.Y,
                                                     _ganttSheetAreaBounds.Width,
                                                     ComputeGanttSheetClipHeight());
                // The clip height comes from ComputeGanttSheetClipHeight, which limits bands other
                // than the last to their whole rows.
                g.IntersectClip(clipRect);


                ApplyGanttSheetTransformer(g);
                RectangleF r = _ganttSheetBounds;

                // Same band formula as InitializeAreas; on the last band the rectangle passed to
                // Print gets twice the clip height instead of the full content height.
                int band = IsOverThenDownOrder ? PageIndex / PagesPerBand : PageIndex % _vPages;
                if (band == _vPages - 1) {
                    r.Height = clipRect.Height * 2f;
                }
                _chart.GanttSheet.Print(ppea, this.TimePrintContext, r);
            }
            finally {
                g.Restore(state);
            }
        }

        /// <summary>
        /// The number of horizontal pages for the sheet.
        /// </summary>
        /// <value>
        ///   integer(2)
        /// </value>
        [Description("The number of horizontal pages for the sheet.")]
        [Category("Appearance"), Browsable(true)]
        public int PagesPerBand {
            get
            {
                return _pagesPerBand;
            }
            set
            {
                // Zero or negative values throw, which keeps the divisions and modulos by
                // PagesPerBand in the band and column formulas defined.
                if (value > 0)
                    _pagesPerBand = value;
                else
                    throw new System.ArgumentOutOfRangeException("PagesPerBand");
            }
        }

        /// <summary>
        /// Indicates whether the Gantt table has to be printed on every page.
        /// </summary>
        /// <value>
        ///    false
        /// </value>
        /// <remarks>
        ///   Default value is <c>false</c>
        /// </remarks>
        [Browsable(true), Description("Indicates whether the table should be printed repeatedly on every page.")]
        [Category("Appearance"), DefaultValue(false)]
        public bool RepeatTable {
            get
            {
                return _repeatTable;
            }
            set
            {
                _repeatTable = value;
            }
        }

        /// <summary>
        /// The number of columns to be printed from the Gantt table.
        /// </summary>
        /// <value>
        ///    2
        /// </value>
        /// <remarks>
        /// Make sure this number is not greater than the actual number of columns.
        /// The default value is <c>2</c>
        /// </remarks>
        [Category("Appearance"), DefaultValue(2), Browsable(true)]
        [Description("The number of columns to be printed.")]
        public int TableColumnCount {
            get
            {
                return _columnNumber;
            }
            set
            {
                // Zero is accepted and turns table printing off through MustPrintGanttTable; the
                // count is also capped at the chart's column count in ComputeGanttTableAreaWidth.
                if (value >= 0)
                    _columnNumber = value;
                else
                    throw new System.ArgumentOutOfRangeException("ColumnsNumber");
            }
        }

        /// <summary>
        /// The first date of the chart to print.
        /// </summary>
        /// <value>
        /// DateTime (First visible date)
        /// </value>
        /// <remarks>
        /// This property is meaningful only if the <see cref="PrintAllTimeRange"/> property is
        /// set to <c>false</c>.
        /// </remarks>
        [Browsable(false)]
        public DateTime FirstDate {
            get {
                // With PrintAllTimeRange the stored date is ignored and the chart's time bounds
                // start is returned instead, so the setter has no effect until PrintAllTimeRange
                // is false.
                if (_printAllTimeRange) {
                    return _chart.TimeBounds.StartTime;
                }
                else {
                    return _firstDate;
                }
            }
            set { _firstDate = value; }
        }

        /// <summary>
        /// The last date of the chart to print.
        /// </summary>
        /// <value>
        /// DateTime (Last visible date)
        /// </value>
        /// <remarks>
        /// This property is meaningful only if the <see cref="PrintAllTimeRange"/> property is
        /// set to <c>false</c>.
        /// </remarks>
        [Browsable(false)]
        public DateTime LastDate {
            get {
                if (_printAllTimeRange) {
                    // Reads the end from the sheet's TimeBounds, whereas FirstDate reads the start
                    // from the chart's TimeBounds.
                    return _chart.GanttSheet.TimeBounds.EndTime;
                }
                else {
                    return _lastDate;
                }
            }
            set { _lastDate = value; }
        }

        /// <summary>
        /// Indicates whether the whole time axis has to be printed.
        /// </summary>
        /// <value>
        /// true
        /// </value>
        /// <remarks>
        /// <para>If <c>true</c>, all the time interval managed by the chart will be
        /// printed out.</para>
        /// <para>Default value: <c>true</c></para>
        /// </remarks>
        [Browsable(true)]
        [Description("Indicates whether the whole range of dates must be printed.")]
        [Category("Appearance"), DefaultValue(true)]
        public bool PrintAllTimeRange {
            get {
                return _printAllTimeRange;
            }
            set { _printAllTimeRange = value; }
        }

        /// <summary>
        /// Internal use. Returns the GanttTableArea RectangleF object.
        /// </summary>
        [Browsable(false)]
        internal RectangleF GanttTableAreaBounds {
            get {
                return _ganttTableAreaBounds;
            }
        }

        /// <summary>
        /// Internal use. Returns the TimeScaleArea RectangleF object.
        /// </summary>
        [Browsable(false)]
        internal RectangleF TimeScaleAreaBounds {
            get {
                return _timeScaleAreaBounds;
            }
        }

        /// <summary>
        /// Internal use. Returns the GanttSheetArea RectangleF object.
        /// </summary>
        [Browsable(false)]
        internal RectangleF GanttSheetAreaBounds {
            get {
                return _ganttSheetAreaBounds;
            }
        }

        /// <summary>
        /// Returns or sets the associated Gantt chart.
        /// </summary>
        /// <value>
        ///  HierarchyChart instance
        /// </value>
        /// <remarks>
        ///  At initialization of this object the first and the last date
        ///  to print are set to the first and the last visible dates.
        /// </remarks>
        [Description("The associated HierarchyChart.")]
        [Browsable(true)]
        [Category("Data")]
        public HierarchyChart Chart {
            get { return _chart; }
            set {
                // Dates are reset only when a different chart is assigned; assigning null keeps
                // the old dates.
                if (_chart != value) {
                    _chart = value;
                    if (_chart != null) {
                        _firstDate = _chart.FirstVisibleTime;
                        _lastDate = _chart.LastVisibleTime;
                    }
                }
            }
        }

        /// <summary>
        /// Internal property
        /// </summary>
        [Browsable(false)]
        private TimePrintContext TimePrintContext {
            get { return _timeContext; }
        }

        /// <summary>
        /// The table spans the full client height; in right-to-left layout it is placed against the
        /// right edge. Example: client area at (50,50) sized 800x1000, table width 300, header
        /// height 40: left-to-right table X is 50, grid Y 90 and grid height 960; right-to-left
        /// table X is 850 - 300 = 550.
        /// </summary>
        private void ComputeTableAreaBounds()
        {
            RectangleF clientPrintingArea = ClientPrintingArea;
            _ganttTableAreaBounds.Width = ComputeGanttTableAreaWidth();
            _ganttTableAreaBounds.Height = ClientPrintingArea.Height;
            _ganttTableAreaBounds.X = _chart.GanttSheet.IsRightToLeft() ? clientPrintingArea.Right - _ganttTableAreaBounds.Width : clientPrintingArea.X;
            _ganttTableAreaBounds.Y = clientPrintingArea.Y;

            _ganttTableHeaderAreaBounds = _ganttTableAreaBounds;
            _ganttTableHeaderAreaBounds.Height = _chart.GanttTable.ColumnHeaderHeight;

            _ganttTableGridAreaBounds.X = _ganttTableHeaderAreaBounds.X;
            _ganttTableGridAreaBounds.Y = _ganttTableHeaderAreaBounds.Bottom;
            _ganttTableGridAreaBounds.Width = _ganttTableHeaderAreaBounds.Width;
            // Clamped at 0 so that a header taller than the page gives an empty grid area, which
            // ComputeVerticalPagesCount treats as one band.
            _ganttTableGridAreaBounds.Height = Math.Max(0, _ganttTableAreaBounds.Height - _ganttTableHeaderAreaBounds.Height);
        }

        private void ComputeTimeScaleAreaBounds()
        {
            // Left-to-right, the time scale begins one pixel past the table to leave room for the
            // splitter, or at the table X when no table is printed; right-to-left, it begins at
            // the client left edge. Its height equals the header height, so it lines up with the
            // column headers.
            _timeScaleAreaBounds.X = _chart.GanttSheet.IsRightToLeft() ? ClientPrintingArea.X : _ganttTableAreaBounds.X +
                (_ganttTableAreaBounds.Width == 0 ? 0 : _ganttTableAreaBounds.Width + 1);
            _timeScaleAreaBounds.Y = _ganttTableAreaBounds.Y;
            _timeScaleAreaBounds.Width = ComputeTimeScaleAreaWidth();
            _timeScaleAreaBounds.Height = _ganttTableHeaderAreaBounds.Height;
        }

        /// <summary>
        /// The sheet sits under the time scale with the same width and the grid area's height, so
        /// sheet rows line up with table rows.
        /// </summary>
        private void ComputeGanttSheetAreaBounds()
        {
            _ganttSheetAreaBounds.X = _timeScaleAreaBounds.X;
            _ganttSheetAreaBounds.Y = _timeScaleAreaBounds.Bottom;
            _ganttSheetAreaBounds.Width = _timeScaleAreaBounds.Width;
            _ganttSheetAreaBounds.Height = _ganttTableGridAreaBounds.Height;
        }

        private void ComputeGanttTableHeaderBounds()
        {
            _ganttTableHeaderBounds.X = 0;
            _ganttTableHeaderBounds.Y = 0;
            _ganttTableHeaderBounds.Width = _ganttTableAreaBounds.Width;
            _ganttTableHeaderBounds.Height = _chart.GanttTable.ColumnHeaderHeight;
        }

        private void ComputeGanttTableGridBounds()
        {
            _ganttTableGridBounds.X = 0;
            _ganttTableGridBounds.Y = 0;
            _ganttTableGridBounds.Width = _ganttTableAreaBounds.Width;
            // Full content height of all rows, independent of page size.
            _ganttTableGridBounds.Height = _chart.GanttTable.GetRowHeightSum();
        }

        private void ComputeTimeScaleBounds()
        {
            _timeScaleBounds.X = 0;
            _timeScaleBounds.Y = 0;
            // The time scale content spans every horizontal page of a band, so each page shows one
            // slice of it.
            _timeScaleBounds.Width = ComputeTimeScaleWidth();
            _timeScaleBounds.Height = _timeScaleAreaBounds.Height;
        }

        private void ComputeGanttSheetBounds()
        {
            _ganttSheetBounds.X = 0;
            _ganttSheetBounds.Y = 0;
            // The sheet content shares the time scale's width and the grid's height, keeping dates
            // and rows aligned.
            _ganttSheetBounds.Width = _timeScaleBounds.Width;
            _ganttSheetBounds.Height = _ganttTableGridBounds.Height;
        }

        private void ApplyGanttTableGridTransformer(Graphics g)
        {
            // The vertical offset moves the content up so that the band's first row lands at the
            // top of the grid area.
            g.TranslateTransform(_ganttTableGridAreaBounds.X, ComputeGanttTableGridPageOffsetY());
        }

        private void ApplyGanttTableHeaderTransformer(Graphics g)
        {
            g.TranslateTransform(_ganttTableAreaBounds.X, _ganttTableAreaBounds.Y);
        }

        private void ApplyTimeScaleTransformer(Graphics g)
        {
            // The horizontal page offset shifts the content left so that this column's slice of
            // time appears in the time scale area.
            g.TranslateTransform(ComputePageOffsetX(), _timeScaleAreaBounds.Y);
        }

        private void ApplyGanttSheetTransformer(Graphics g)
        {
            g.TranslateTransform(ComputePageOffsetX(), ComputeGanttSheetPageOffsetY());
        }

        private bool IsFirstColumn()
        {
            // Same column formula as ComputePageOffsetX: PageIndex % PagesPerBand for
            // over-then-down order, otherwise PageIndex / _vPages.
            int column = IsOverThenDownOrder ? PageIndex % PagesPerBand : PageIndex / _vPages;
            return column == 0;
        }

        private bool MustPrintGanttTable()
        {
            // The table is printed only when columns are requested and the chart has some, and
            // then either on every page or only on the first column of each band.
            return TableColumnCount != 0
                && _chart.TableColumns.Count != 0
                && (RepeatTable || IsFirstColumn());
        }

        /// <summary>
        /// Splits the rows greedily into bands no taller than the grid area. Example: height 100,
        /// rows of 30 at positions 0, 30, 60, 90, 120: the inner loop stops at i = 4 with a span of
        /// 120, so band 1 begins at row 3, row 3 being the one that overflowed.
        /// </summary>
        private void ComputeVerticalPagesCount()
        {
            _firstRowsIndices = new ArrayList();
            _vPages = 1;
            GanttTable gridTable = _chart.GanttTable;
            _firstRowsIndices.Add(0);
            int currentRow = 0;
            float verticalHeight = _ganttTableGridAreaBounds.Height;
            // Without this return a zero height would make the splitting loop below run forever
            // whenever a row has positive height.
            if (verticalHeight == 0)
                return;
            int i = 1;
            int rowCount = gridTable.RowCount;
            int currentHeight;
            while (i < rowCount) {
                currentHeight = gridTable.GetRowPosition(i) - gridTable.GetRowPosition(currentRow);
                while (currentHeight < verticalHeight && i < rowCount) {
                    i++;
                    currentHeight = gridTable.GetRowPosition(i) - gridTable.GetRowPosition(currentRow);
                }
                // A single row taller than a page is split. Example: height 100 and row 0 of
                // height 250: 0 is added twice more, _vPages grows by 3 and row 1 is added, giving
                // [0,0,0,1] with four bands, three of them showing successive 100-pixel slices of
                // row 0.
                if (gridTable.GetRowPosition(i) - gridTable.GetRowPosition(i - 1) > verticalHeight) {
                    int k = 1;
                    for (; currentHeight > k * verticalHeight; k++) {
                        _firstRowsIndices.Add(currentRow);
                    }
                    _vPages += k;
                    currentRow = i;
                    _firstRowsIndices.Add(currentRow);
                }
                else
                    if (currentHeight >= verticalHeight) {
                        // An exact fit starts the next band at row i; otherwise row i-1, which
                        // crossed the page bottom, moves to the next band.
                        currentRow = currentHeight == verticalHeight ? i : i - 1;
                        _firstRowsIndices.Add(currentRow);
                        _vPages++;
                    }
            }
            // Height left from row i to the end of the rows; when it exceeds a page, extra bands
            // are added that start at row i.
            int d = gridTable.GetRowPosition(0) + gridTable.GetRowHeightSum() - gridTable.GetRowPosition(i);
            if (d > verticalHeight) {
                int j = 1;
                for (; d > j * verticalHeight; j++) {
                    _firstRowsIndices.Add(i);
                }
                _vPages += j;
            }
        }

        private void UpdatePages()
        {
            ComputeVerticalPagesCount();
            // The total is one page per column per band. Example: 2 pages per band and 3 bands
            // give 6 pages.
            SetPages(PagesPerBand * _vPages);
        }

        private float ComputeGanttTableAreaWidth()
        {
            if (MustPrintGanttTable()) {
                // Row header width, if visible, plus the widths of the first TableColumnCount
                // columns, capped at the client width. Example: header 40 and columns 100 and 150
                // give 290.
                float w = _chart.RowHeadersVisible ? _chart.RowHeaderWidth : 0;
                int n = Math.Min(_columnNumber, _chart.TableColumns.Count);
                for (int k = 0; k < n; k++) {
                    w += _chart.TableColumns[k].Width;
                }
                return Math.Min(w, ClientPrintingArea.Width);
            }
            else {
                return 0;
            }
        }

        private float ComputeTimeScaleAreaWidth()
        {
            float result = ClientPrintingArea.Width;
            if (MustPrintGanttTable()) {
                // Subtracts the table and its one-pixel splitter, matching the time scale X set in
                // ComputeTimeScaleAreaBounds.
                result -= (_ganttTableAreaBounds.Width) + 1;
            }
            return result;
        }

        private float ComputeTimeScaleWidth()
        {
            // The sheet width across a band is the client width times the page count, minus the
            // table on every page when it repeats or once otherwise. Example: client 800, 3 pages,
            // table 200: 1800 when repeated, 2200 otherwise.
            float result = ClientPrintingArea.Width * PagesPerBand;
            result -= RepeatTable ? _ganttTableAreaBounds.Width * PagesPerBand : _ganttTableAreaBounds.Width;
            return result;
        }

        private float ComputePageOffsetX()
        {
            float x = _timeScaleAreaBounds.X;
            int column = IsOverThenDownOrder ? PageIndex % PagesPerBand : PageIndex / _vPages;
            if (_chart.GanttSheet.IsRightToLeft()) {
                float offset;
                if (RepeatTable)
                    offset = _timeScaleAreaBounds.Width;
                else
                    offset = ClientPrintingArea.Width;
                // Right-to-left columns count from the right, so the last column gets no shift and
                // each earlier column moves one page width further left.
                x -= ((PagesPerBand - 1 - column) * offset);
            }
            else {
                if (RepeatTable) {
                    x -= column * _timeScaleAreaBounds.Width;
                }
                else {
                    // Without a repeated table, column 0 showed the table beside less content, so
                    // the table width is added back. Example: client X 0 and width 800, table 200:
                    // column 1 gets x = 0 - 800 + 200 = -600, so it starts at content position
                    // 600.
                    x -= column * ClientPrintingArea.Width;
                    if (column > 0)
                        x += _ganttTableAreaWidth;
                }
            }
            return x;
        }

        private float GetFirstRowOffset()
        {
            GanttTable gridTable = _chart.GanttTable;
            // Column header height when headers are visible, otherwise 0.
            return gridTable.ColumnHeadersVisible ? gridTable.ColumnHeaderHeight : 0;
        }

        /// <summary>
        /// A band's content offset is the position of its first row relative to row 0, plus one
        /// page height for each earlier band that starts on the same split row. Example: [0,0,0,1]
        /// and height 100 give band 2 the offset 0 + 2 * 100 = 200.
        /// </summary>
        private float ComputeDeltaPageOffsetY(int vIndex)
        {
            int firstRow = (int)_firstRowsIndices[vIndex];
            float result = _chart.GanttTable.GetRowPosition(firstRow) - _chart.GanttTable.GetRowPosition(0);
            for (int j = vIndex - 1; j >= 0 && firstRow == (int)_firstRowsIndices[j]; j--) {
                result += _ganttTableGridAreaBounds.Height;
            }
            return result;
        }

        private float ComputeGanttSheetPageOffsetY()
        {
            float offset = _ganttSheetAreaBounds.Y;
            int band = IsOverThenDownOrder ? PageIndex / PagesPerBand : PageIndex % _vPages;
            offset -= ComputeDeltaPageOffsetY(band);
            return offset;
        }

        private float ComputeGanttTableGridPageOffsetY()
        {
            int band = IsOverThenDownOrder ? PageIndex / PagesPerBand : PageIndex % _vPages;
            float offset = _ganttTableGridAreaBounds.Y;
            // Unlike the sheet, the grid offset also subtracts the header height returned by
            // GetFirstRowOffset.
            offset -= GetFirstRowOffset();
            offset -= ComputeDeltaPageOffsetY(band);
            return offset;
        }

        private void InitTimeContext()
        {
            DateTime firstDate = FirstDate;
            DateTime lastDate = LastDate;
            // The full sheet content width, so the whole date range spreads over every page of a
            // band.
            float width = _ganttSheetBounds.Width;
            _timeContext = new TimePrintContext(new DateTimeInterval(firstDate, lastDate), width);
            LinearTimeLine timeLine = _timeContext.TimeLine as LinearTimeLine;
            if (timeLine != null) {
                // The zoom limits are set to 0 and Single.MaxValue before any interval and width
                // are reset on this line.
                timeLine.MinZoom = 0;
                timeLine.MaxZoom = Single.MaxValue;
            }
            if (PrintAllTimeRange) {
                int timeMargin = _chart.GanttSheet.TimeMargin;
                double endTicks = lastDate.Ticks;
                double startTicks = firstDate.Ticks;
                // Solves for a symmetric interval that places the original start TimeMargin pixels
                // from the left and the end TimeMargin pixels from the right. Example: width 1000,
                // margin 100, start 0, end 800 ticks: new start = (100*800 + (-900)*0) / (200 -
                // 1000) = -100, new end = 900.
                double newStartTicks = ((timeMargin * endTicks) + ((timeMargin - width) * startTicks)) / (2 * timeMargin - width);
                double newEndTicks = endTicks + startTicks - newStartTicks;
                firstDate = new System.DateTime((long)newStartTicks);
                lastDate = new System.DateTime((long)newEndTicks);
                _timeContext.TimeLine.SetTimeInterval(firstDate, lastDate, width);
                // Keeps StartTime and EndTime consistent with the widened time line.
                _timeContext._interval = new DateTimeInterval(firstDate, lastDate);
            }
        }

        private float ComputeActualHeightClip()
        {
            int band = IsOverThenDownOrder ? PageIndex / PagesPerBand : PageIndex % _vPages;
            float actualHeight;
            int firstRow = (int)_firstRowsIndices[band];
            // If the next band starts on the same row, that row is split and this band gets a full
            // page height; otherwise the band ends where the next band's first row begins. The
            // last band ends after all rows. Example: rows of 30 with band 1 starting at row 3
            // give band 0 the height 90 - 0 = 90.
            if (band + 1 < _firstRowsIndices.Count) {
                int next = (int)_firstRowsIndices[band + 1];
                if (next == firstRow)
                    actualHeight = _chart.GanttTable.GetRowPosition(firstRow) + _ganttTableGridAreaBounds.Height;
                else
                    actualHeight = _chart.GanttTable.GetRowPosition(next);
            }
            else {
                actualHeight = _chart.GanttTable.GetRowHeightSum();
                actualHeight += _chart.GanttTable.GetRowPosition(0);
            }
            float gap = _chart.GanttTable.GetRowPosition(firstRow);
            float result = actualHeight - gap;
            // Capped at the table area height, so the clip never goes past the page.
            if (result <= _ganttTableAreaBounds.Height)
                return result;
            return _ganttTableAreaBounds.Height;
        }

        private float ComputeGanttTableGridClipHeight()
        {
            // The grid clip starts at the table area top, so the header height is added to the row
            // height.
            float result = _chart.GanttTable.ColumnHeaderHeight;
            result += _actualClipHeight;
            return result;
        }

        private float ComputeGanttSheetClipHeight()
        {
            int band = IsOverThenDownOrder ? PageIndex / PagesPerBand : PageIndex % _vPages;
            // On the last band the clip is the sheet area height times the band count. Example: 3
            // bands and area height 500 return 1500, whereas other bands use _actualClipHeight.
            if (band == _vPages - 1) {
                return _ganttSheetAreaBounds.Height * (band + 1);
            }
            return _actualClipHeight;
        }
    }
}
