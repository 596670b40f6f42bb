/*
 * Bar symbol shapes numbered from None at 0 through 26 with no gaps; a UITypeEditor type named by
 * string gives them design-time editing, so renaming that type breaks the editor without a compile
 * error.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    using System.ComponentModel;
    using System.Drawing.Design;

    [Editor("ILOG.Views.Gantt.Windows.Forms.BarSymbolShapeEditor", typeof(UITypeEditor))]
    public enum BarSymbolShape
    {
        None = 0,
        UpPentagon = 1,
        DownPentagon = 2,
        Circle = 3,
        Diamond = 4,
        UpTriangle = 5,
        DownTriangle = 6,
        RightTriangle = 7,
        LeftTriangle = 8,
        Square = 9,
        SmallSquare = 10,
        DownArrow = 11,
        UpArrow = 12,
        CircleUpArrow = 13,
        FilledCircleUpArrow = 14,
        CircleDownArrow = 15,
        /// <summary>
        /// Hex literals continue the decimal run: 0x10 is 16 and the last, 0x1a, is 26, while Star
        /// is written as decimal 20.
        /// </summary>
        FilledCircleDownArrow = 0x10,
        SmallUpPentagon = 0x11,
        SmallDownPentagon = 0x12,
        VerticalBar = 0x13,
        Star = 20,
        CircleUpTriangle = 0x15,
        FilledCircleUpTriangle = 0x16,
        CircleDownTriangle = 0x17,
        FilledCircleDownTriangle = 0x18,
        CircleDiamond = 0x19,
        FilledCircleDiamond = 0x1a
    }
}
