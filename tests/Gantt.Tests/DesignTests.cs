using System;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using ILOG.Views.Gantt.Windows.Forms;
using Xunit;
using Fill = ILOG.Views.Gantt.Windows.Forms.ActivityBarStylesDialog.DialogBarFillStyle;

namespace Gantt.Tests
{
    public class DesignTests
    {
        static readonly int Blank = Color.Magenta.ToArgb();

        // Paints a value into a 20x12 bitmap cleared to magenta; returns the brightness of each pixel, -1 where unpainted.
        static Func<int, int, float> Paint(UITypeEditor editor, object value)
        {
            Assert.Equal(UITypeEditorEditStyle.None, editor.GetEditStyle());
            Assert.True(editor.GetPaintValueSupported());
            Bitmap bmp = new Bitmap(20, 12);
            using (Graphics g = Graphics.FromImage(bmp)) {
                g.Clear(Color.Magenta);
                editor.PaintValue(value, g, new Rectangle(0, 0, 20, 12));
            }
            return (x, y) => bmp.GetPixel(x, y).ToArgb() == Blank ? -1 : bmp.GetPixel(x, y).GetBrightness();
        }

        [Fact]
        public void EditorsPaintTheirValues()
        {
            // the enums name their editors
            var size = Paint((UITypeEditor)TypeDescriptor.GetEditor(typeof(BarSize), typeof(UITypeEditor)), BarSize.HalfUp);
            Assert.True(size(0, 0) >= 0 && size(10, 3) >= 0, "upper half painted");
            Assert.Equal(-1, size(10, 9));
            var shape = Paint((UITypeEditor)TypeDescriptor.GetEditor(typeof(BarSymbolShape), typeof(UITypeEditor)), BarSymbolShape.Square);
            Assert.True(shape(9, 5) >= 0, "centre painted");
            Assert.Equal(-1, shape(0, 0));

            var hatch = Paint(new HatchStyleEditor(), HatchStyle.Horizontal);
            Assert.True(hatch(0, 0) >= 0 && hatch(19, 11) >= 0, "the whole box hatched");
            Assert.True(Enumerable.Range(0, 12).Select(y => hatch(5, y)).Distinct().Count() > 1, "lines across the box");

            var h = Paint(new GradientStyleEditor(), Fill.GradientH);
            Assert.True(h(1, 6) < h(18, 6), "dark to light, left to right");
            var v = Paint(new GradientStyleEditor(), Fill.GradientV);
            Assert.True(v(10, 1) < v(10, 10), "dark to light, top to bottom");
            var relief = Paint(new GradientStyleEditor(), Fill.VerticalRelief);
            Assert.True(relief(10, 1) < relief(10, 6) && relief(10, 11) < relief(10, 6), "light in the middle");
        }

        [Fact]
        public void TimeScaleDesignerAssociatesItsRowsWhoseEditorNeedsManualRows()
        {
            using (TimeScale scale = new TimeScale(false))
            using (Container container = new Container()) {
                container.Add(scale, "timeScale1");
                IDesigner designer = TypeDescriptor.CreateDesigner(scale, typeof(IDesigner));
                Assert.IsType<TimeScaleDesigner>(designer);
                designer.Initialize(scale);
                Assert.Same(scale.Rows, ((TimeScaleDesigner)designer).AssociatedComponents);

                UITypeEditor editor = (UITypeEditor)TypeDescriptor.GetProperties(scale)["Rows"].GetEditor(typeof(UITypeEditor));
                scale.RowPolicy = TimeScaleRowPolicy.TwoRows;
                Assert.Throws<NotSupportedException>(() => editor.EditValue(null, null, scale.Rows));
                scale.RowPolicy = TimeScaleRowPolicy.Manual;
                Assert.Same(scale.Rows, editor.EditValue(null, null, scale.Rows));
                designer.Dispose();
            }
        }
    }
}
