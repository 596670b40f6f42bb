namespace ILOG.Views.Windows.Forms.Printing
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Printing;

    /// <summary>
    /// A print document that prints its content over a set of pages.
    /// </summary>
    /// <remarks>
    /// Each page raises <see cref="PrintPageContent"/> through
    /// <see cref="OnPrintPageContent"/>, with <see cref="PageIndex"/> set to the page
    /// and <see cref="ClientPrintingArea"/> to its margin bounds; then the frame is drawn
    /// when <see cref="MustPrintFrame"/> is set. The number of pages is given by
    /// <see cref="SetPages"/>, from <c>OnBeginPrint</c> or while the first page prints.
    /// </remarks>
    public class ExtendedPrintDocument : PrintDocument
    {
        private int _pageIndex;
        private int _pageCount = 1;
        private bool _mustPrintFrame;
        private bool _overThenDownOrder = true;
        private RectangleF _clientPrintingArea = RectangleF.Empty;
        private RectangleF _frameSize = RectangleF.Empty;

        /// <summary>
        /// Occurs when the content of a page is printed.
        /// </summary>
        public event PrintPageContentEventHandler PrintPageContent;

        /// <summary>
        /// The index of the page being printed.
        /// </summary>
        [Browsable(false)]
        public int PageIndex {
            get { return _pageIndex; }
        }

        /// <summary>
        /// The area of the page where the content is printed: the margin bounds of the page,
        /// or of the default page settings out of printing.
        /// </summary>
        [Browsable(false)]
        public RectangleF ClientPrintingArea {
            get {
                if (_clientPrintingArea.IsEmpty) {
                    PageSettings settings = DefaultPageSettings;
                    Rectangle bounds = settings.Bounds;
                    Margins margins = settings.Margins;
                    return new RectangleF(margins.Left, margins.Top,
                                          bounds.Width - margins.Left - margins.Right,
                                          bounds.Height - margins.Top - margins.Bottom);
                }
                return _clientPrintingArea;
            }
        }

        /// <summary>
        /// The frame drawn around the content of the current page; it is the
        /// <see cref="ClientPrintingArea"/> unless the content sets it.
        /// </summary>
        [Browsable(false)]
        public RectangleF FrameSize {
            get { return _frameSize; }
            set { _frameSize = value; }
        }

        /// <summary>
        /// Indicates whether a frame is drawn around the content of each page.
        /// </summary>
        [Category("Appearance"), DefaultValue(false)]
        [Description("Indicates whether a frame is drawn around the content of each page.")]
        public bool MustPrintFrame {
            get { return _mustPrintFrame; }
            set { _mustPrintFrame = value; }
        }

        /// <summary>
        /// Indicates whether the pages go across a band first, then down to the next band.
        /// </summary>
        [Category("Behavior"), DefaultValue(true)]
        [Description("Indicates whether the pages are printed over, then down.")]
        public bool IsOverThenDownOrder {
            get { return _overThenDownOrder; }
            set { _overThenDownOrder = value; }
        }

        /// <summary>
        /// Sets the number of pages to print.
        /// </summary>
        /// <param name="count">The number of pages.</param>
        protected void SetPages(int count)
        {
            _pageCount = count;
        }

        /// <summary>
        /// Starts the printing at the first page.
        /// </summary>
        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            _pageIndex = 0;
        }

        /// <summary>
        /// Prints the content and the frame of the current page.
        /// </summary>
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            _clientPrintingArea = e.MarginBounds;
            _frameSize = _clientPrintingArea;
            OnPrintPageContent(e);
            if (_mustPrintFrame) {
                e.Graphics.DrawRectangle(Pens.Black, _frameSize.X, _frameSize.Y, _frameSize.Width, _frameSize.Height);
            }
            _pageIndex++;
            e.HasMorePages = _pageIndex < _pageCount;
        }

        /// <summary>
        /// Ends the printing.
        /// </summary>
        protected override void OnEndPrint(PrintEventArgs e)
        {
            _clientPrintingArea = RectangleF.Empty;
            base.OnEndPrint(e);
        }

        /// <summary>
        /// Raises the <see cref="PrintPageContent"/> event.
        /// </summary>
        /// <param name="e">The page to print.</param>
        protected virtual void OnPrintPageContent(PrintPageEventArgs e)
        {
            if (PrintPageContent != null) {
                PrintPageContent(this, e);
            }
        }
    }
}
