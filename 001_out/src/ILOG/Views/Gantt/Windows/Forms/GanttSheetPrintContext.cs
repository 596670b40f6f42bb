namespace ILOG.Views.Gantt.Windows.Forms
{
    using System.Drawing;
    using ILOG.Views.Gantt.Windows.Forms.Printing;

    /// <summary>
    /// The print context of a <see cref="GanttSheet"/>: all its rows over the time
    /// interval of the print, in the printed rectangle.
    /// </summary>
    internal class GanttSheetPrintContext : TimeControl.PrintContext
    {
        internal GanttSheetPrintContext(TimePrintContext timeContext, RectangleF bounds, int rowCount)
            : base(timeContext, Rectangle.Round(bounds), rowCount)
        {
        }
    }
}
