/*
 * Internal color spaces numbered RGB 0, HSB 1, HSL 2.
 */
namespace ILOG.Views.Internal.Drawing
{
    internal enum ColorSpaceType
    {
        RGB = 0,
        HSB = 1,
        HSL = 2
    }
}
