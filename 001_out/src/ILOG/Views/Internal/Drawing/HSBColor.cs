using System;
using System.Drawing;

namespace ILOG.Views.Internal.Drawing
{
    /// <summary>
    /// Converts colors to and from their alpha, hue, saturation and brightness
    /// components, between 0 and 1, in an array of four floats in that order.
    /// </summary>
    internal sealed class HSBColor
    {
        private HSBColor()
        {
        }

        /// <summary>
        /// Returns the alpha, hue, saturation and brightness of a color, in
        /// <paramref name="hsb"/> when it is given, else in a new array.
        /// </summary>
        internal static float[] ColortoHSB(Color color, float[] hsb)
        {
            if (hsb == null)
            {
                hsb = new float[4];
            }
            GenericColor c = GenericColor.FromColor(color);
            hsb[0] = c.GetColorComponent(ColorComponentType.Alpha);
            hsb[1] = c.GetColorComponent(ColorComponentType.Hue);
            hsb[2] = c.GetColorComponent(ColorComponentType.HSBSaturation);
            hsb[3] = c.GetColorComponent(ColorComponentType.Brightness);
            return hsb;
        }

        /// <summary>
        /// Returns the ARGB value of the color of the given alpha, hue,
        /// saturation and brightness.
        /// </summary>
        internal static int HSBtoRGB(float[] hsb)
        {
            // From a pure red, set the hue, then the saturation and brightness
            // that keep it.
            GenericColor c = GenericColor.FromColor(Color.Red)
                .SetColorComponent(ColorComponentType.Hue, hsb[1])
                .SetColorComponent(ColorComponentType.HSBSaturation, hsb[2])
                .SetColorComponent(ColorComponentType.Brightness, hsb[3])
                .SetColorComponent(ColorComponentType.Alpha, hsb[0]);
            return c.ToColor().ToArgb();
        }
    }
}
