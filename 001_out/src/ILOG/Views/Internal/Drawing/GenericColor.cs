using System;
using System.Drawing;

namespace ILOG.Views.Internal.Drawing
{
    /// <summary>
    /// A color whose components can be read and changed in the RGB, HSB and HSL
    /// color spaces. All components are between 0 and 1.
    /// </summary>
    internal struct GenericColor
    {
        private float _a, _r, _g, _b;

        private GenericColor(float a, float r, float g, float b)
        {
            _a = a;
            _r = r;
            _g = g;
            _b = b;
        }

        internal static GenericColor FromColor(Color color)
        {
            return new GenericColor(color.A / 255f, color.R / 255f, color.G / 255f, color.B / 255f);
        }

        internal Color ToColor()
        {
            return Color.FromArgb(ToByte(_a), ToByte(_r), ToByte(_g), ToByte(_b));
        }

        internal float GetColorComponent(ColorComponentType type)
        {
            float max = Math.Max(_r, Math.Max(_g, _b));
            float min = Math.Min(_r, Math.Min(_g, _b));
            switch (type)
            {
                case ColorComponentType.Alpha: return _a;
                case ColorComponentType.Red: return _r;
                case ColorComponentType.Green: return _g;
                case ColorComponentType.Blue: return _b;
                case ColorComponentType.Hue: return GetHue(max, min);
                case ColorComponentType.HSBSaturation: return max == 0 ? 0 : (max - min) / max;
                case ColorComponentType.Brightness: return max;
                case ColorComponentType.Luminance: return (max + min) / 2;
                default:
                    float l = (max + min) / 2;
                    return max == min ? 0 : (max - min) / (l <= 0.5f ? max + min : 2 - max - min);
            }
        }

        /// <summary>
        /// Returns this color with one component changed; the other components of the
        /// component's color space are kept.
        /// </summary>
        internal GenericColor SetColorComponent(ColorComponentType type, float value)
        {
            value = Math.Max(0, Math.Min(1, value));
            GenericColor c = this;
            switch (type)
            {
                case ColorComponentType.Alpha: c._a = value; return c;
                case ColorComponentType.Red: c._r = value; return c;
                case ColorComponentType.Green: c._g = value; return c;
                case ColorComponentType.Blue: c._b = value; return c;
            }
            float h = GetColorComponent(ColorComponentType.Hue);
            if (type == ColorComponentType.Brightness || type == ColorComponentType.HSBSaturation)
            {
                float s = type == ColorComponentType.HSBSaturation ? value : GetColorComponent(ColorComponentType.HSBSaturation);
                float v = type == ColorComponentType.Brightness ? value : GetColorComponent(ColorComponentType.Brightness);
                c.SetRGB(h, v * s, v - v * s);
            }
            else
            {
                float s = type == ColorComponentType.HSLSaturation ? value : GetColorComponent(ColorComponentType.HSLSaturation);
                float l = type == ColorComponentType.Luminance ? value : GetColorComponent(ColorComponentType.Luminance);
                if (type == ColorComponentType.Hue)
                {
                    h = value;
                }
                float chroma = (1 - Math.Abs(2 * l - 1)) * s;
                c.SetRGB(h, chroma, l - chroma / 2);
            }
            return c;
        }

        private float GetHue(float max, float min)
        {
            if (max == min)
            {
                return 0;
            }
            float d = max - min;
            float h = max == _r ? (_g - _b) / d : max == _g ? 2 + (_b - _r) / d : 4 + (_r - _g) / d;
            return (h < 0 ? h + 6 : h) / 6;
        }

        // Sets the RGB components from a hue, a chroma and the value of the smallest component.
        private void SetRGB(float hue, float chroma, float min)
        {
            float h = hue * 6;
            float x = chroma * (1 - Math.Abs(h % 2 - 1));
            float r = 0, g = 0, b = 0;
            switch ((int)h % 6)
            {
                case 0: r = chroma; g = x; break;
                case 1: r = x; g = chroma; break;
                case 2: g = chroma; b = x; break;
                case 3: g = x; b = chroma; break;
                case 4: r = x; b = chroma; break;
                default: r = chroma; b = x; break;
            }
            _r = r + min;
            _g = g + min;
            _b = b + min;
        }

        private static int ToByte(float value)
        {
            return (int)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
        }
    }
}
