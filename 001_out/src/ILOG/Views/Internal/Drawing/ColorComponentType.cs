/*
 * Color components numbered 0 to 8, with separate HSL and HSB saturation entries.
 */
namespace ILOG.Views.Internal.Drawing
{
    internal enum ColorComponentType
    {
        Alpha = 0,
        Red = 1,
        Green = 2,
        Blue = 3,
        Hue = 4,
        HSLSaturation = 5,
        HSBSaturation = 6,
        Brightness = 7,
        Luminance = 8
    }
}
