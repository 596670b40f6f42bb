using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using ILOG.Views.Gantt;
using ILOG.Views.Gantt.Data;
using ILOG.Views.Gantt.Windows.Forms;
using ILOG.Views.Gantt.Windows.Forms.Printing;
using Xunit;

namespace Gantt.Tests
{
    public class PrintingTests
    {
        // PrintDocument.Print() needs an installed printer even with a PreviewPrintController
        // (Mono and .NET check PrinterSettings.IsValid); this runs the same page loop on bitmaps.
        class Doc : GanttPrintDocument
        {
            public List<RectangleF> Frames = new List<RectangleF>();
            public Doc(HierarchyChart chart) : base(chart) { }

            public void Preview(Rectangle margins)
            {
                OnBeginPrint(new PrintEventArgs());
                PrintPageEventArgs e;
                do {
                    using (Bitmap page = new Bitmap(margins.Right + 50, margins.Bottom + 50))
                    using (Graphics g = Graphics.FromImage(page)) {
                        e = new PrintPageEventArgs(g, margins, new Rectangle(Point.Empty, page.Size), DefaultPageSettings);
                        OnPrintPage(e);
                        Frames.Add(FrameSize);
                    }
                } while (e.HasMorePages && Frames.Count < 50);
                OnEndPrint(new PrintEventArgs());
            }
        }

        [Fact]
        public void GanttChartPrintsOverBandsOfPages()
        {
            SimpleGanttModel m = new SimpleGanttModel();
            DateTime d0 = new DateTime(2024, 1, 1);
            for (int i = 0; i < 10; i++) {
                IActivity a = m.NewActivity();
                a.ID = "A" + i;
                a.TimeInterval = new DateTimeInterval(d0.AddDays(i), TimeSpan.FromDays(2));
                m.Activities.Add(a);
            }
            using (GanttChart chart = new GanttChart(false)) {
                chart.Size = new Size(600, 400);
                chart.GanttModel = m;
                chart.CreateControl();
                GanttTable table = chart.GanttTable;
                int h = table.GetRowPosition(1) - table.GetRowPosition(0), header = table.ColumnHeaderHeight;
                Assert.Equal(10, table.RowCount);
                Rectangle margins = new Rectangle(40, 30, 500, header + 4 * h + h / 2);   // 4 rows a page

                // the table is printed on the first page of each band; unlicensed, it refuses
                Assert.Throws<LicenseException>(() => new Doc(chart).Preview(margins));

                Doc doc = new Doc(chart);
                doc.TableColumnCount = 0;
                List<int> pages = new List<int>();
                doc.PrintPageContent += (s, e) => pages.Add(doc.PageIndex);
                doc.Preview(margins);
                // 3 bands of rows (4, 4, 2) over 2 pages each, over then down
                Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, pages);
                Assert.Equal(new RectangleF(margins.X, margins.Y, margins.Width, header), doc.TimeScaleAreaBounds);
                Assert.Equal(new RectangleF(margins.X, margins.Y + header, margins.Width, margins.Height - header), doc.GanttSheetAreaBounds);
                // the frame stops under the last whole row of a band; the last band keeps the page's area
                for (int p = 0; p < 4; p++) {
                    Assert.Equal(new RectangleF(margins.X, margins.Y, margins.Width, header + 4 * h), doc.Frames[p]);
                }
                Assert.Equal(margins, Rectangle.Round(doc.Frames[5]));

                // a row taller than two pages goes on over the next pages, a page lower on each
                int page = margins.Height - header;
                table.SetRowHeight(5, (int)(2.5 * page));
                doc = new Doc(chart);
                doc.TableColumnCount = 0;
                doc.PagesPerBand = 1;
                SortedDictionary<int, float> offsets = new SortedDictionary<int, float>();
                chart.GanttSheet.OwnerDraw = true;
                chart.GanttSheet.DrawRow += (s, e) => { if (!offsets.ContainsKey(doc.PageIndex)) offsets[doc.PageIndex] = e.Graphics.Transform.Elements[5]; };
                doc.Preview(margins);
                Assert.Equal(new[] { offsets[1] - page, offsets[2] - page }, new[] { offsets[2], offsets[3] });
            }
        }
    }
}
