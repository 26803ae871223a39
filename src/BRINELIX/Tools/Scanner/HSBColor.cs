using System;
using System.Drawing;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// Represents a color defined by hue, saturation, and brightness.
    /// </summary>
    public class HSBColor
    {
        public const int HUEMAX = 360;
        public const float SATMAX = 1;
        public const float BRIGHTMAX = 1;
        public const int RGBMAX = 255;

        private Color _color = Color.Empty;

        public HSBColor() : this(Color.Empty) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="HSBColor"/> class.
        /// </summary>
        /// <param name="color"></param>
        public HSBColor(Color color)
        {
            _color = color;
        }

        /// <summary>
        /// Gets the <see cref="Color"/> object for this <see cref="HSBColor"/>.
        /// </summary>
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public byte Red
        {
            get { return _color.R; }
            set { _color = Color.FromArgb(value, Green, Blue); }
        }

        public byte Green
        {
            get { return _color.G; }
            set { _color = Color.FromArgb(Red, value, Blue); }
        }

        public byte Blue
        {
            get { return _color.B; }
            set { _color = Color.FromArgb(Red, Green, value); }
        }

        public float Hue
        {
            get { return _color.GetHue(); }
            // Saturation and brightness here come from Color.GetSaturation and GetBrightness, not
            // from the Saturation and Brightness properties of this class, so a round trip can
            // give different values.
            set { _color = HSBToRGB(value, _color.GetSaturation(), _color.GetBrightness()); }
        }

        public float Saturation
        {
            get
            {
                // Brightness 0 means all channels are 0, so max would be 0 below; returning early
                // avoids dividing by zero.
                if (0.0f == Brightness)
                    return 0.0f;

                float max = Math.Max(Red, Math.Max(Green, Blue));
                float min = Math.Min(Red, Math.Min(Green, Blue));

                // Example: R=200, G=100, B=50 gives (200 - 50) / 200 = 0.75.
                return (max - min) / max;
            }
            set { _color = HSBToRGB(_color.GetHue(), value, _color.GetBrightness()); }
        }

        public float Brightness
        {
            // Example: the largest channel 255 gives 1.0, and 51 gives 0.2.
            get { return Math.Max(Red, Math.Max(Green, Blue)) / (float)RGBMAX; }
            set { _color = HSBToRGB(_color.GetHue(), _color.GetSaturation(), value); }
        }

        /// <summary>
        /// Creates a <see cref="Color"/> object given the specified 
        /// hue, saturation, and brightness.
        /// </summary>
        /// <param name="hue">
        /// The hue of the new <see cref="HSBColor"/>.
        /// </param>
        /// <param name="saturation">
        /// The saturation of the new <see cref="HSBColor"/>.
        /// </param>
        /// <param name="brightness">
        /// The brightness of the new <see cref="HSBColor"/>.
        /// </param>
        /// <returns>
        /// The <see cref="Color"/> object for this <see cref="HSBColor"/>.
        /// </returns>
        public static Color HSBToRGB(float hue, float saturation, float brightness)
        {
            return HSBToRGB((byte)RGBMAX, hue, saturation, brightness);
        }

        public static Color HSBToRGB(byte alpha, float hue, float saturation, float brightness)
        {
            // These max and min values apply for brightness up to 0.5; the branch below replaces
            // them for brighter colours.
            float max = brightness + (brightness * saturation);
            float min = brightness - (brightness * saturation);

            if (0.5 < brightness)
            {
                max = brightness - (brightness * saturation) + saturation;
                min = brightness + (brightness * saturation) - saturation;
            }

            // i is the 60-degree sector of the hue, 0 to 5 for hue in [0, 360); hue 360 gives 6
            // and falls to the default case.
            int i = (int)Math.Floor((double)(hue / 60));

            // Shifting hues from 300 up to negative values keeps the offset inside sector 5
            // between -1 and 0, measured from red.
            if (300 <= hue) hue -= 360;

            hue /= 60;
            // Example: hue 90 gives i=1, 90/60 = 1.5, then 1.5 - 2 = -0.5, the offset from green.
            hue -= 2 * (float)Math.Floor(((i + 1) % 6) / (float)2);
            
            float adjust = min - (hue * (max - min));

            // On even sectors the middle channel rises with hue; on odd sectors it falls.
            if (0 == i % 2)
                adjust = (hue * (max - min)) + min;

            // Convert.ToInt32 rounds to the nearest integer, and halfway values go to the even
            // one. Color.FromArgb throws if a result is outside 0 to 255.
            int bright = Convert.ToInt32(max * 255);
            int main = Convert.ToInt32(adjust * 255);
            int under = Convert.ToInt32(min * 255);

            // create the color on hue location
            switch (i)
            {
                case 1:
                    return Color.FromArgb(alpha, main, bright, under);
                case 2:
                    return Color.FromArgb(alpha, under, bright, main);
                case 3:
                    return Color.FromArgb(alpha, under, main, bright);
                case 4:
                    return Color.FromArgb(alpha, main, under, bright);
                case 5:
                    return Color.FromArgb(alpha, bright, under, main);
                default:
                    return Color.FromArgb(alpha, bright, main, under);
            }
        }
    }
}
