using System;
using System.Drawing;

namespace BRINELIX.Tools.Scanner
{
	/// <summary>
	/// Utility class for manipulating colors
	/// </summary>
	internal static class ColorUtil
	{
		/// <summary>
		/// Lighten a color by a percentage
		/// </summary>
		public static Color Lighten(Color color, float luminance)
		{
			// Keeps the source alpha; the overload below treats luminance as a percentage from 0
			// to 100.
			return Lighten(color, luminance, color.A);
		}
		/// <summary>
		/// Lighten a color by a percentage
		/// </summary>
		public static Color Lighten(Color color, float luminance, byte alpha)
		{
			// 100 or more skips the HSB round trip entirely, so hue and the passed alpha are
			// dropped for opaque white.
			if(luminance >= 100.0)
			{
				return Color.White;
			}
			if(luminance <= 0.0)
			{
				return color;
			}
			float brightness = color.GetBrightness();
			
			//Return original color if brightness is already maxed out
			if (brightness == 1)
			{
				return color;
			}

			//Convert luminance into a percentage of the total available luminance
			luminance /= 100.0f;
			// Moves brightness that fraction of the way toward 1, e.g. brightness 0.4 at 50 gives
			// 0.4 + 0.6 * 0.5 = 0.7.
			luminance = brightness + (1.0f - brightness) * luminance;
			
			return Luminate(color, luminance, alpha);
		}

		/// <summary>
		/// Darken a color by a percentage
		/// </summary>
		public static Color Darken(Color color, float luminance)
		{
			return Darken(color, luminance, color.A);
		}
		/// <summary>
		/// Darken a color by a percentage
		/// </summary>
		public static Color Darken(Color color, float luminance, byte alpha)
		{
			// 100 or more returns opaque black regardless of the passed alpha.
			if(luminance >= 100.0)
			{
				return Color.Black;
			}
			if(luminance <= 0.0)
			{
				return color;
			}
			float brightness = color.GetBrightness();

			//Return original if color already at lowest brightness
			if(brightness == 0.0)
			{
				return color;
			}
			luminance /= 100.0f;
			// Scales brightness toward 0, e.g. brightness 0.6 at 25 gives 0.6 - 0.6 * 0.25 = 0.45.
			luminance = brightness - brightness * luminance;
			
			return Luminate(color, luminance, alpha);
		}
		/// <summary>
		/// Set luminance of a color
		/// </summary>
		public static Color Luminate(Color color, float luminate)
		{
			return Luminate(color,luminate,color.A);
		}
		public static Color Luminate(Color color, float luminate, byte alpha)
		{
			// Clamps to the 0 to 1 range, so callers may pass slightly out of range results
			// without error.
			if(luminate > 1.0)
			{
				luminate = 1.0f;
			}
			if(luminate < 0.0)
			{
				luminate = 0.0f;
			}
			// Hue and saturation are kept from the source; only the brightness channel is
			// replaced.
			return HSBColor.HSBToRGB(alpha, color.GetHue(), color.GetSaturation(), luminate);
		}
		/// <summary>
		/// Converts a color to grayscale
		/// </summary>
		public static Color GrayScale(Color color)
		{
			return GrayScale(color,color.A);
		}
		/// <summary>
		/// Converts a color to grayscale
		/// </summary>
		public static Color GrayScale(Color color, byte alpha)
		{
			// Zero saturation leaves only the brightness, so every hue at the same brightness maps
			// to the same gray.
			return HSBColor.HSBToRGB(alpha, color.GetHue(), 0, color.GetBrightness());
		}
		/// <summary>
		/// Multiply the RGB component of a color by a scale
		/// </summary>
		/// <param name="scale">Scale value</param>
		public static Color ScaleRgb(Color color, double scale)
		{
			return ScaleRgb(color,scale,color.A);		
		}
		/// <summary>
		/// Multiply the RGB component of a color by a scale
		/// </summary>
		/// <param name="scale">Scale value</param>
		public static Color ScaleRgb(Color color, double scale, byte alpha)
		{
			// Scale is a percentage, so 100 leaves the channel unchanged and 150 turns 200 into
			// 300, clamped to 255.
			double p = scale / 100.0;
			
			//Scale R
			int r = (int)(color.R*p);
			// The cast truncates toward zero before clamping, so 0.9 of a level is lost rather
			// than rounded.
			if(r > 255) r = 255;
			// Negative scales would give negative channels; clamping keeps Color.FromArgb from
			// throwing.
			if(r < 0) r = 0;
			
			//Scale G
			int g = (int)(color.G*p);
			if(g > 255) g = 255;
			if(g < 0) g = 0;
			
			//Scale B
			int b = (int)(color.B*p);
			if(b > 255) b = 255;
			if(b < 0) b = 0;
			// Uses the source alpha, so the alpha argument does not affect the result.
			return Color.FromArgb(color.A, r, g, b);
		}

		/// <summary>
		/// Multiply the R component of a color by a scale
		/// </summary>
		/// <param name="rScale">Scale value</param>
		public static Color ScaleR(Color color, double rScale)
		{
			return ScaleR(color,rScale,color.A);		
		}
		/// <summary>
		/// Multiply the R component of a color by a scale
		/// </summary>
		/// <param name="rScale">Scale value</param>
		public static Color ScaleR(Color color, double rScale, byte alpha)
		{
			// Same percentage rule as ScaleRgb, applied only to red; green and blue pass through.
			double p = rScale / 100.0;
			
			//Scale R
			int r = (int)(color.R*p);
			if(r > 255) r = 255;
			if(r < 0) r = 0;

			return Color.FromArgb(color.A, r, color.G, color.B);
		}

		/// <summary>
		/// Multiply the G component of a color by a scale
		/// </summary>
		/// <param name="gScale">Scale value</param>
		public static Color ScaleG(Color color, double gScale)
		{
			return ScaleG(color,gScale,color.A);		
		}
		/// <summary>
		/// Multiply the G component of a color by a scale
		/// </summary>
		/// <param name="gScale">Scale value</param>
		public static Color ScaleG(Color color, double gScale, byte alpha)
		{
			double p = gScale / 100.0;
			
			//Scale G
			int g = (int)(color.G*p);
			if(g > 255) g = 255;
			if(g < 0) g = 0;

			return Color.FromArgb(color.A, color.R, g, color.B);
		}

		/// <summary>
		/// Multiply the B component of a color by a scale
		/// </summary>
		/// <param name="bScale">Scale value</param>
		public static Color ScaleB(Color color, double bScale)
		{
			return ScaleB(color,bScale,color.A);		
		}
		/// <summary>
		/// Multiply the B component of a color by a scale
		/// </summary>
		/// <param name="bScale">Scale value</param>
		public static Color ScaleB(Color color, double bScale, byte alpha)
		{
			double p = bScale / 100.0;
			
			//Scale B
			int b = (int)(color.B * p);
			if(b > 255) b = 255;
			if(b < 0) b = 0;

			return Color.FromArgb(color.A, color.R, color.G, b);
		}
	}
}
