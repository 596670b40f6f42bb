/*
 * Handler for printing page content, reusing the standard PrintPageEventArgs from
 * System.Drawing.Printing.
 */
namespace ILOG.Views.Windows.Forms.Printing
{
    using System.Drawing.Printing;

    public delegate void PrintPageContentEventHandler(object sender, PrintPageEventArgs e);
}
