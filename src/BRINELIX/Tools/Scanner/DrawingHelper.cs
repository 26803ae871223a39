/*
 * Static GDI+ and GDI drawing routines for painting custom controls: backgrounds, single and
 * three-dimensional borders, button frames, images, text and 14x14 check boxes. Most public
 * methods are overload chains that fill in defaults, such as a control's client area or size,
 * FixedSingle style, a 1-pixel solid pen or Near alignment, and end in one full overload that does
 * the drawing. Several overloads take ownership of a Brush or Pen and dispose it, so callers must
 * pass a fresh object and not reuse it. Image and text placement share CalcContentRect, which
 * turns a ContentAlignment into a top-left point inside a client rectangle. Disabled images are
 * greyed copies made by CreateDisabledImage and disposed after drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using BRINELIX.Tools.Scanner.Win32;
using Gdi32 = BRINELIX.Tools.Scanner.Win32.Gdi32;

namespace BRINELIX.Tools.Scanner
{
	public static class DrawingHelper
	{
		/// <summary>
		/// Returns a new greyscale bitmap of the same size, which the caller owns and must dispose.
		/// A non-Bitmap source is first copied into a temporary Bitmap so that GetPixel can read
		/// it. Every output pixel is opaque, because FromArgb with three components sets alpha to
		/// 255, so any transparency in the source is dropped.
		/// </summary>
		public static Bitmap CreateDisabledImage(Image imgSrc)
		{
			Bitmap bmpSrc = (imgSrc is Bitmap) ? (Bitmap)imgSrc : new Bitmap(imgSrc);
			Bitmap bmpRet = new Bitmap(imgSrc.Width, imgSrc.Height);

			for (int y = 0; y < bmpRet.Height; y++)
			{
				for (int x = 0; x < bmpRet.Width; x++)
				{
					Color color = bmpSrc.GetPixel(x, y);
					// These are the standard luma weights. Pure red (255,0,0) gives 76.245, which
					// is truncated to 76.
					int gray = (int)((color.R * 0.299) + (color.G * 0.587) + (color.B * 0.114));
					bmpRet.SetPixel(x, y, Color.FromArgb(gray, gray, gray));
				}
			}

			// A temporary copy made from a non-Bitmap image is released here.
			if (bmpSrc != imgSrc)
				bmpSrc.Dispose();

			return bmpRet;
		}

		/// <summary>
		/// Fills the whole client area with the control's BackColor. Nothing is drawn when
		/// BackColor is Empty or Transparent.
		/// </summary>
		public static void DrawBackground(Graphics gx, Control control)
		{
			DrawBackground(gx, control.BackColor, control.ClientRectangle);
		}

		public static void DrawBackground(Graphics gx, Color backColor, Rectangle rcBackground)
		{
			// Skipping Empty and Transparent leaves the pixels already on the surface untouched.
			if (backColor != Color.Empty && backColor != Color.Transparent)
			{
				DrawBackground(gx, new SolidBrush(backColor), rcBackground);
			}
		}

		/// <summary>
		/// Takes ownership of the brush and disposes it after filling. This lets the Color overload
		/// pass a new SolidBrush without leaking it, and it means callers must not reuse a brush
		/// they pass here.
		/// </summary>
		public static void DrawBackground(Graphics gx, Brush brush, Rectangle rcBackground)
		{
			using (brush)
			{
				gx.FillRectangle(brush, rcBackground);
			}
		}

		public static void DrawBorder(Graphics gx, Control control)
		{
			// GDI+ DrawRectangle with a 1-pixel pen covers Width+1 by Height+1 pixels, so
			// subtracting one from the control size keeps the right and bottom edges inside the
			// control. For a 100x20 control, the outline runs from 0 to 99 across and from 0 to 19
			// down.
			DrawBorder(gx, BorderColor.FixedSingle, BorderStyle.FixedSingle, new Rectangle(0, 0, control.Width - 1, control.Height - 1), 1.0F, DashStyle.Solid);
		}

		public static void DrawBorder(Graphics gx, Control control, Color borderColor)
		{
			DrawBorder(gx, borderColor, BorderStyle.FixedSingle, new Rectangle(0, 0, control.Width - 1, control.Height - 1), 1.0F, DashStyle.Solid);
		}

		public static void DrawBorder(Graphics gx, Control control, BorderStyle borderStyle)
		{
			// Color.Empty lets the full overload choose the color: BorderColor.FixedSingle for
			// FixedSingle and BorderColor.Fixed3D for Fixed3D.
			DrawBorder(gx, Color.Empty, borderStyle, new Rectangle(0, 0, control.Width - 1, control.Height - 1), 1.0F, DashStyle.Solid);
		}

		public static void DrawBorder(Graphics gx, Size szBorder)
		{
			// Here the size is used without subtracting one, so the outline reaches column Width
			// and row Height. Callers pass one less than the area they want to frame, as
			// Draw3DButtonBorderEx does.
			DrawBorder(gx, BorderColor.FixedSingle, BorderStyle.FixedSingle, new Rectangle(0, 0, szBorder.Width, szBorder.Height), 1.0F, DashStyle.Solid);
		}

		public static void DrawBorder(Graphics gx, Rectangle rcBorder)
		{
			DrawBorder(gx, BorderColor.FixedSingle, BorderStyle.FixedSingle, rcBorder, 1.0F, DashStyle.Solid);
		}

		public static void DrawBorder(Graphics gx, Color borderColor, Size szBorder)
		{
			DrawBorder(gx, borderColor, BorderStyle.FixedSingle, new Rectangle(0, 0, szBorder.Width, szBorder.Height), 1.0F, DashStyle.Solid);
		}

		public static void DrawBorder(Graphics gx, Color borderColor, Rectangle rcBorder)
		{
			DrawBorder(gx, borderColor, BorderStyle.FixedSingle, rcBorder, 1.0F, DashStyle.Solid);
		}

		public static void DrawBorder(Graphics gx, BorderStyle borderStyle, Size szBorder)
		{
			DrawBorder(gx, Color.Empty, borderStyle, new Rectangle(0, 0, szBorder.Width, szBorder.Height), 1.0F, DashStyle.Solid);
		}

		public static void DrawBorder(Graphics gx, BorderStyle borderStyle, Rectangle rcBorder)
		{
			DrawBorder(gx, Color.Empty, borderStyle, rcBorder, 1.0F, DashStyle.Solid);
		}

		/// <summary>
		/// Draws a plain rectangle outline only for FixedSingle and Fixed3D; BorderStyle.None falls
		/// through the switch and draws nothing. The pen's width and dash style come from the
		/// caller, and the pen is created and disposed here.
		/// </summary>
		public static void DrawBorder(Graphics gx, Color borderColor, BorderStyle borderStyle, Rectangle rcBorder, float width, DashStyle style)
		{
			switch (borderStyle)
			{
				case BorderStyle.FixedSingle:
				case BorderStyle.Fixed3D:

					// For Fixed3D the caller's color is always replaced by BorderColor.Fixed3D, so
					// a custom color only takes effect with FixedSingle.
					if (borderStyle == BorderStyle.Fixed3D)
					{
						borderColor = BorderColor.Fixed3D;
					}

					// An Empty color, as passed by the BorderStyle-only overloads, falls back to
					// BorderColor.FixedSingle.
					if (borderColor == Color.Empty)
					{
						borderColor = BorderColor.FixedSingle;
					}

					using (Pen pen = new Pen(borderColor, width))
					{
						pen.DashStyle = style;
						gx.DrawRectangle(pen, rcBorder);
					}
					break;
			}
		}

		public static void DrawButtonBorder(Graphics gx, Control control, Color borderColor, BorderStyle borderStyle, ButtonState buttonState)
		{
			DrawButtonBorder(gx, control.Width, control.Height, borderColor, borderStyle, buttonState);
		}

		/// <summary>
		/// Fixed3D draws a bevel from system and fixed colors and ignores borderColor. FixedSingle
		/// draws a one-pixel rectangle in borderColor. None draws nothing.
		/// </summary>
		public static void DrawButtonBorder(Graphics gx, int width, int height, Color borderColor, BorderStyle borderStyle, ButtonState buttonState)
		{
			switch (borderStyle)
			{
				case BorderStyle.Fixed3D:
					Draw3DButtonBorder(gx, width, height, buttonState);
					break;

				case BorderStyle.FixedSingle:
					Draw2DButtonBorder(gx, width, height, borderColor);
					break;
			}
		}

		public static void Draw2DButtonBorder(Graphics gx, int width, int height, Color borderColor)
		{
			// The new pen is disposed by the Pen overload.
			Draw2DButtonBorder(gx, width, height, new Pen(borderColor));
		}

		/// <summary>
		/// Disposes the pen it is given, so the caller hands over ownership.
		/// </summary>
		public static void Draw2DButtonBorder(Graphics gx, int width, int height, Pen pen)
		{
			using (pen)
			{
				gx.DrawRectangle(pen, 0, 0, width - 1, height - 1);
			}
		}

		/// <summary>
		/// Draws a two-pixel bevel inside a width by height area whose last pixel column and row
		/// are width-1 and height-1.
		/// </summary>
		public static void Draw3DButtonBorder(Graphics gx, int width, int height, ButtonState buttonState)
		{
			using (Pen pen = new Pen(SystemColors.ControlDark))
			{
				// ButtonState is a flags enumeration, so any state containing Pushed, such as
				// Pushed combined with Flat, draws the flat pressed outline.
				if ((buttonState & ButtonState.Pushed) > 0)
				{
					gx.DrawRectangle(pen, 0, 0, width - 1, height - 1);
				}
				else
				{
					// The raised look starts with an inner dark line at column width-2 and row
					// height-2, followed by a black outer line on the last column and row.
					gx.DrawLine(pen, width - 2, 1, width - 2, height - 2);
					gx.DrawLine(pen, 1, height - 2, width - 2, height - 2);

					pen.Color = Color.Black;
					gx.DrawLine(pen, width - 1, 0, width - 1, height - 1);
					gx.DrawLine(pen, 0, height - 1, width - 1, height - 1);

					// Light inner and white outer lines go on the top and left. The white lines
					// are drawn last, so they win at the top-left corner, and they stop one pixel
					// short of the black edge so its corner pixels stay black.
					pen.Color = SystemColors.ControlLight;
					gx.DrawLine(pen, 1, 1, width - 3, 1);
					gx.DrawLine(pen, 1, 1, 1, height - 3);

					pen.Color = Color.White;
					gx.DrawLine(pen, 0, 0, width - 2, 0);
					gx.DrawLine(pen, 0, 0, 0, height - 2);
				}
			}
		}

		/// <summary>
		/// Draws a Fixed3D outline around the whole area, then two-pixel colored bands inside it on
		/// each side. When pressed, the Outer colors go on the right and bottom bands and the
		/// InnerBorder colors on the left and top. When released, the Outer colors go on the left
		/// and top, and the Inner and InnerBorder colors go on the right and bottom.
		/// </summary>
		public static void Draw3DButtonBorderEx(Graphics gx, int width, int height, ButtonState buttonState)
		{
			// Passing width-1 and height-1 keeps the outline inside the area, since DrawRectangle
			// covers one pixel more than the size it is given.
			DrawBorder(gx, BorderStyle.Fixed3D, new Size(width - 1, height - 1));

			Color clrOuterTop = Color.FromArgb(247, 247, 247);
			Color clrOuterBottom = Color.White;
			Color clrInnerTop = Color.FromArgb(239, 231, 222);
			Color clrInnerBottom = Color.FromArgb(239, 239, 231);
			Color clrInnerBorderTop = Color.FromArgb(214, 211, 198);
			Color clrInnerBorderBottom = Color.FromArgb(231, 223, 214);

			// The pen color is set before each group of lines, so its initial Empty color is never
			// drawn.
			using (Pen pen = new Pen(Color.Empty))
			{
				if ((buttonState & ButtonState.Pushed) > 0)
				{
					pen.Color = clrOuterTop;
					gx.DrawLine(pen, width - 2, 1, width - 2, height - 2);
					gx.DrawLine(pen, width - 3, 1, width - 3, height - 2);

					pen.Color = clrOuterBottom;
					gx.DrawLine(pen, 1, height - 2, width - 2, height - 2);
					gx.DrawLine(pen, 1, height - 3, width - 2, height - 3);

					pen.Color = clrInnerBorderTop;
					gx.DrawLine(pen, 1, 1, 1, height - 2);
					gx.DrawLine(pen, 2, 1, 2, height - 2);

					pen.Color = clrInnerBorderBottom;
					gx.DrawLine(pen, 1, 1, width - 2, 1);
					gx.DrawLine(pen, 1, 2, width - 2, 2);
				}
				else
				{
					pen.Color = clrInnerTop;
					gx.DrawLine(pen, width - 2, 1, width - 2, height - 2);

					pen.Color = clrInnerBottom;
					gx.DrawLine(pen, width - 3, 1, width - 3, height - 2);

					pen.Color = clrInnerBorderTop;
					gx.DrawLine(pen, 1, height - 2, width - 2, height - 2);

					pen.Color = clrInnerBorderBottom;
					gx.DrawLine(pen, 1, height - 3, width - 2, height - 3);

					pen.Color = clrOuterTop;
					gx.DrawLine(pen, 1, 1, 1, height - 2);
					gx.DrawLine(pen, 2, 1, 2, height - 2);

					pen.Color = clrOuterBottom;
					gx.DrawLine(pen, 1, 1, width - 2, 1);
					gx.DrawLine(pen, 1, 2, width - 2, 2);
				}
			}
		}

		/// <summary>
		/// Draws at the control's client origin at the image's own size, greyed when the control is
		/// disabled.
		/// </summary>
		public static void DrawImage(Graphics gx, Image image, Control control)
		{
			DrawImage(gx, image, control.ClientRectangle, ImageLayout.None, control.Enabled, true);
		}

		public static void DrawImage(Graphics gx, Image image, Control control, ImageLayout layout)
		{
			DrawImage(gx, image, control.ClientRectangle, layout, control.Enabled, true);
		}

		public static void DrawImage(Graphics gx, Image image, Rectangle rcDest)
		{
			DrawImage(gx, image, rcDest, ImageLayout.None, true, true);
		}

		public static void DrawImage(Graphics gx, Image image, int x, int y, int width, int height, ImageLayout layout)
		{
			DrawImage(gx, image, new Rectangle(x, y, width, height), layout, true, true);
		}

		public static void DrawImage(Graphics gx, Image image, int x, int y, int width, int height, ImageLayout layout, bool enabled)
		{
			DrawImage(gx, image, new Rectangle(x, y, width, height), layout, enabled, true);
		}

		public static void DrawImage(Graphics gx, Image image, Rectangle rcDest, ImageLayout layout)
		{
			DrawImage(gx, image, rcDest, layout, true, true);
		}

		public static void DrawImage(Graphics gx, Image image, Rectangle rcDest, bool enabled)
		{
			DrawImage(gx, image, rcDest, ImageLayout.None, enabled, true);
		}

		/// <summary>
		/// Full overload for layout-based drawing: it resolves the destination rectangle from
		/// layout, then draws once or tiles. Stretch, and any layout not handled, leaves rcDest as
		/// given, so the image is scaled to fill it. Nothing happens for a null image.
		/// </summary>
		public static void DrawImage(Graphics gx, Image image, Rectangle rcDest, ImageLayout layout, bool enabled, bool transparent)
		{
			if (image != null)
			{
				// A disabled draw works on a grey copy, and the color key below is then taken from
				// that copy's corner pixel.
				Image applyImage = enabled ? image : CreateDisabledImage(image);
				ImageAttributes imageAttrs = GetImageAttributes(applyImage, transparent);

				switch (layout)
				{
					case ImageLayout.None:
					case ImageLayout.Center:
					case ImageLayout.Zoom:

						// Example with a 32x32 image in rcDest (10,10,100,60). None keeps (10,10)
						// and sets the size to 32x32. Center moves the image to (44,24). Zoom
						// makes a 60x60 square at (30,10), so Zoom ignores the image's own
						// proportions.
						int width = applyImage.Width, height = applyImage.Height;

						if (layout == ImageLayout.Zoom)
						{
							width = height = Math.Min(rcDest.Width, rcDest.Height);
						}

						if (layout != ImageLayout.None)
						{
							rcDest.X += (rcDest.Width - width) / 2;
							rcDest.Y += (rcDest.Height - height) / 2;
						}

						rcDest.Width = width;
						rcDest.Height = height;
						break;
				}

				if (layout == ImageLayout.Tile)
				{
					// Tiles row by row from rcDest's top-left at the image's size: the inner loop
					// walks right, and the outer step resets X and moves down. Each tile is drawn
					// whole, so the last column and row can extend past rcDest's right and bottom.
					// For example, a 100-wide area with 32-wide tiles draws at offsets 0, 32, 64
					// and 96.
					for (Rectangle rcTile = new Rectangle(rcDest.Left, rcDest.Top, applyImage.Width, applyImage.Height); rcTile.Top < rcDest.Bottom; )
					{
						for (; rcTile.Left < rcDest.Right; rcTile.X += applyImage.Width)
						{
							gx.DrawImage(
								applyImage,
								rcTile,
								0,
								0,
								applyImage.Width,
								applyImage.Height,
								GraphicsUnit.Pixel,
								imageAttrs
								);
						}

						rcTile.X = rcDest.Left;
						rcTile.Y += applyImage.Height;
					}
				}
				else
				{
					gx.DrawImage(
						applyImage,
						rcDest,
						0,
						0,
						applyImage.Width,
						applyImage.Height,
						GraphicsUnit.Pixel,
						imageAttrs
						);
				}

				// The attributes and a grey copy made here are released after the draw.
				imageAttrs.Dispose();
				if (applyImage != image)
					applyImage.Dispose();
			}
		}

		public static void DrawImage(Graphics gx, Image image, Rectangle rcClient, ContentAlignment alignment)
		{
			DrawImage(gx, image, rcClient, alignment, true, true);
		}

		public static void DrawImage(Graphics gx, Image image, Rectangle rcClient, ContentAlignment alignment, bool enabled)
		{
			DrawImage(gx, image, rcClient, alignment, enabled, true);
		}

		/// <summary>
		/// Places the image at its own size using CalcContentRect, so the image is never scaled.
		/// Content larger than rcClient is pinned to its top-left corner and may spill beyond it.
		/// </summary>
		public static void DrawImage(Graphics gx, Image image, Rectangle rcClient, ContentAlignment alignment, bool enabled, bool transparent)
		{
			if (image != null)
			{
				Image applyImage = enabled ? image : CreateDisabledImage(image);
				ImageAttributes imageAttrs = GetImageAttributes(applyImage, transparent);

				Rectangle rcDest = CalcContentRect(alignment, ToSizeF(applyImage.Size), rcClient);

				// CalcContentRect returns a rectangle that stretches to rcClient's bottom-right,
				// so it is cut back to the image size here to avoid scaling.
				rcDest.Width = applyImage.Width;
				rcDest.Height = applyImage.Height;

				gx.DrawImage(
					applyImage,
					rcDest,
					0,
					0,
					applyImage.Width,
					applyImage.Height,
					GraphicsUnit.Pixel,
					imageAttrs
					);

				imageAttrs.Dispose();
				if (applyImage != image)
					applyImage.Dispose();
			}
		}

		/// <summary>
		/// Draws the control's Text over its client area, aligned top-left, in GrayText when the
		/// control is disabled.
		/// </summary>
		public static void DrawString(Graphics gx, Control control)
		{
			DrawString(gx, control.Text, control.Font, GetForeColor(control), control.ClientRectangle, DefaultStringFormat);
		}

		public static void DrawString(Graphics gx, Control control, Rectangle rcText)
		{
			DrawString(gx, control.Text, control.Font, GetForeColor(control), rcText, DefaultStringFormat);
		}

		public static void DrawString(Graphics gx, Control control, StringFormat format)
		{
			DrawString(gx, control.Text, control.Font, GetForeColor(control), control.ClientRectangle, format);
		}

		public static void DrawString(Graphics gx, Control control, string text, StringFormat format)
		{
			DrawString(gx, text, control.Font, GetForeColor(control), control.ClientRectangle, format);
		}

		public static void DrawString(Graphics gx, Control control, Rectangle rcText, StringFormat format)
		{
			DrawString(gx, control.Text, control.Font, GetForeColor(control), rcText, format);
		}

		/// <summary>
		/// Uses SystemColors.ControlText regardless of any control state.
		/// </summary>
		public static void DrawString(Graphics gx, string text, Font font, Rectangle rcText)
		{
			DrawString(gx, text, font, new SolidBrush(SystemColors.ControlText), rcText, DefaultStringFormat);
		}

		public static void DrawString(Graphics gx, string text, Font font, Color foreColor, Rectangle rcText)
		{
			DrawString(gx, text, font, new SolidBrush(foreColor), rcText, DefaultStringFormat);
		}

		public static void DrawString(Graphics gx, string text, Font font, Color foreColor, Rectangle rcText, StringFormat format)
		{
			DrawString(gx, text, font, new SolidBrush(foreColor), rcText, format);
		}

		/// <summary>
		/// Disposes the brush after drawing. Each Color overload's new SolidBrush is released here,
		/// and callers passing their own brush give it up.
		/// </summary>
		public static void DrawString(Graphics gx, string text, Font font, Brush brush, Rectangle rcText, StringFormat format)
		{
			using (brush)
			{
				gx.DrawString(text, font, brush, rcText, format);
			}
		}

		public static void DrawString(Graphics gx, string text, Font font, Color foreColor, Rectangle rcSrc, ContentAlignment alignment)
		{
			DrawString(gx, text, font, new SolidBrush(foreColor), rcSrc, alignment);
		}

		/// <summary>
		/// Measures the text, positions it with CalcContentRect and draws it with default
		/// formatting. The drawing rectangle runs from that point to rcSrc's bottom-right, so long
		/// text can wrap within it.
		/// </summary>
		public static void DrawString(Graphics gx, string text, Font font, Brush brush, Rectangle rcSrc, ContentAlignment alignment)
		{
			Rectangle rcContent = CalcContentRect(alignment, gx.MeasureString(text, font), rcSrc);

			using (brush)
			{
				gx.DrawString(text, font, brush, rcContent);
			}
		}

		/// <summary>
		/// Draws with the Win32 DrawText call on an existing device context, adding one horizontal
		/// alignment flag to the fixed base flags.
		/// </summary>
		public static void DrawText(IntPtr hdc, string text, ref Gdi32.RECT rcText, HorizontalAlignment textAlign)
		{
			// single line, vertically centred, no prefix, end ellipsis, modify string
			uint uiFormat = 0x18824;

			switch (textAlign)
			{
				case HorizontalAlignment.Center:
					uiFormat |= DrawTextFormatFlags.Center;
					break;

				case HorizontalAlignment.Left:
					uiFormat |= DrawTextFormatFlags.Left;
					break;

				case HorizontalAlignment.Right:
					uiFormat |= DrawTextFormatFlags.Right;
					break;
			}

			// Moves the rectangle up by 2 before drawing. Because rcText is passed by reference,
			// the caller's rectangle moves too, so calling twice with the same variable shifts it
			// by 4.
			rcText.Y -= 2;

			User32.DrawText(hdc, text, text.Length, ref rcText, uiFormat);
		}

		public static void DrawText(Graphics gx, string text, Font font, Color textColor, Rectangle rcText, StringFormat stringFormat)
		{
			DrawText(gx, text, font, textColor, Color.Transparent, rcText, stringFormat);
		}

		/// <summary>
		/// Renders text with GDI rather than GDI+. It takes the Graphics' device context, sets the
		/// background mode and colors, selects an HFONT made from font, converts the StringFormat
		/// into DrawText flags, draws, and restores everything in finally. The Graphics must not be
		/// used for other drawing between GetHdc and ReleaseHdc.
		/// </summary>
		public static void DrawText(Graphics gx, string text, Font font, Color textColor, Color backColor, Rectangle rcText, StringFormat stringFormat)
		{
			IntPtr hdc = IntPtr.Zero;
			IntPtr hFont = IntPtr.Zero;
			IntPtr hFontPrev = IntPtr.Zero;

			try
			{
				hdc = gx.GetHdc();
				// An Empty or Transparent backColor gives a transparent background; any other
				// color fills behind the text with backColor.
				int backMode = (backColor == Color.Empty || backColor == Color.Transparent) ? Gdi32.TRANSPARENT : Gdi32.OPAQUE;
				Gdi32.SetBkMode(hdc, backMode);
				Gdi32.SetTextColor(hdc, ColorTranslator.ToWin32(textColor));

				if (backMode == Gdi32.OPAQUE)
				{
					Gdi32.SetBkColor(hdc, ColorTranslator.ToWin32(backColor));
				}

				// ToHfont creates a GDI font that this method owns. Finally deletes it only after
				// the previous font is selected back, because a font still selected into a DC
				// should not be deleted.
				hFont = font.ToHfont();
				hFontPrev = Gdi32.SelectObject(hdc, hFont);

				// single line, no prefix
				uint format = 0x820;

				// LineAlignment maps Near, Center and Far to top, vertical centre and bottom.
				switch (stringFormat.LineAlignment)
				{
					case StringAlignment.Center:
						format |= DrawTextFormatFlags.VCenter;
						break;

					case StringAlignment.Far:
						format |= DrawTextFormatFlags.Bottom;
						break;

					case StringAlignment.Near:
						format |= DrawTextFormatFlags.Top;
						break;
				}

				switch (stringFormat.Alignment)
				{
					case StringAlignment.Center:
						format |= DrawTextFormatFlags.Center;
						break;

					case StringAlignment.Far:
						format |= DrawTextFormatFlags.Right;
						break;

					case StringAlignment.Near:
						format |= DrawTextFormatFlags.Left;
						break;
				}

				// Only the three ellipsis trimmings add a flag; Character, Word and None leave the
				// flags unchanged.
				switch (stringFormat.Trimming)
				{
					case StringTrimming.EllipsisCharacter:
						format |= DrawTextFormatFlags.EndEllipsis;
						break;

					case StringTrimming.EllipsisPath:
						format |= DrawTextFormatFlags.PathEllipsis;
						break;

					case StringTrimming.EllipsisWord:
						format |= DrawTextFormatFlags.WordEllipsis;
						break;

					case StringTrimming.Character:
					case StringTrimming.Word:
						break;
				}

				// FormatFlags is matched as a whole value, so only exactly DirectionRightToLeft or
				// exactly NoClip adds a flag. A combination such as NoWrap with NoClip matches no
				// case and adds nothing.
				switch (stringFormat.FormatFlags)
				{
					case StringFormatFlags.DirectionRightToLeft:
						format |= DrawTextFormatFlags.RtlReading;
						break;

					case StringFormatFlags.LineLimit:
					case StringFormatFlags.NoWrap:
					case StringFormatFlags.MeasureTrailingSpaces:
					case StringFormatFlags.DirectionVertical:
					case StringFormatFlags.FitBlackBox:
					case StringFormatFlags.DisplayFormatControl:
					case StringFormatFlags.NoFontFallback:
					case StringFormatFlags.DirectionRightToLeft | StringFormatFlags.DirectionVertical:
						break;

					case StringFormatFlags.NoClip:
						format |= DrawTextFormatFlags.NoClip;
						break;
				}

				// Converted through RECT's explicit conversion from Rectangle. The copy is the one
				// passed by reference, so any changes the call makes do not reach rcText.
				Gdi32.RECT rcText1 = (Gdi32.RECT)rcText;
				User32.DrawText(hdc, text, text.Length, ref rcText1, format);
			}
			finally
			{
				// Runs even when a step above throws. It restores the original font, deletes the
				// created one and releases the device context so the Graphics can be used again.
				Gdi32.SelectObject(hdc, hFontPrev);
				Gdi32.DeleteObject(hFont);
				gx.ReleaseHdc(hdc);
			}
		}

		public static void DrawCheckBox(Graphics gx, CheckState checkState, Rectangle rcCheck)
		{
			DrawCheckBox(gx, checkState, rcCheck, ContentAlignment.MiddleCenter);
		}

		/// <summary>
		/// Places a fixed 14x14 box inside rcCheck by alignment. For example, rcCheck (0,0,20,30)
		/// with MiddleCenter gives x = 3 and y = 8, and BottomRight gives (6,16). A value outside
		/// the nine alignments leaves the box at rcCheck's top-left.
		/// </summary>
		public static void DrawCheckBox(Graphics gx, CheckState checkState, Rectangle rcCheck, ContentAlignment alignment)
		{
			int x = rcCheck.Left, y = rcCheck.Top;

			switch (alignment)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.TopCenter:
				case ContentAlignment.TopRight:
					if (alignment == ContentAlignment.TopCenter)
					{
						x += (rcCheck.Width - 14) / 2;
					}
					else if (alignment == ContentAlignment.TopRight)
					{
						x = rcCheck.Right - 14;
					}
					break;

				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					y += (rcCheck.Height - 14) / 2;

					if (alignment == ContentAlignment.MiddleCenter)
					{
						x += (rcCheck.Width - 14) / 2;
					}
					else if (alignment == ContentAlignment.MiddleRight)
					{
						x = rcCheck.Right - 14;
					}
					break;

				case ContentAlignment.BottomLeft:
				case ContentAlignment.BottomCenter:
				case ContentAlignment.BottomRight:
					y = rcCheck.Bottom - 14;

					if (alignment == ContentAlignment.BottomCenter)
					{
						x += (rcCheck.Width - 14) / 2;
					}
					else if (alignment == ContentAlignment.BottomRight)
					{
						x = rcCheck.Right - 14;
					}
					break;
			}

			// Uses a white background with a black border and mark. The mark origin (x+3,y+4) is
			// the same offset every fixed-size overload uses.
			DrawCheckBox(gx, Color.White, Color.Black, Color.Black, new Rectangle(x, y, 14, 14), checkState, new Point(x + 3, y + 4));
		}

		public static void DrawCheckBox(Graphics gx, int x, int y, CheckState checkState)
		{
			DrawCheckBox(gx, Color.White, Color.Black, Color.Black, new Rectangle(x, y, 14, 14), checkState, new Point(x + 3, y + 4));
		}

		public static void DrawCheckBox(Graphics gx, int x, int y, Color checkMarkColor, CheckState checkState)
		{
			DrawCheckBox(gx, Color.White, Color.Black, checkMarkColor, new Rectangle(x, y, 14, 14), checkState, new Point(x + 3, y + 4));
		}

		public static void DrawCheckBox(Graphics gx, int x, int y, Color checkBackColor, Color checkBorderColor, Color checkMarkColor, CheckState checkState)
		{
			DrawCheckBox(gx, checkBackColor, checkBorderColor, checkMarkColor, new Rectangle(x, y, 14, 14), checkState, new Point(x + 3, y + 4));
		}

		/// <summary>
		/// Fills and outlines rcCheck, then draws a mark for Checked or a LightGray fill for
		/// Indeterminate; Unchecked leaves the box empty. The outline is drawn at rcCheck's size,
		/// so through DrawRectangle it covers one pixel more on the right and bottom than the fill.
		/// </summary>
		public static void DrawCheckBox(Graphics gx, Color checkBackColor, Color checkBorderColor, Color checkMarkColor, Rectangle rcCheck, CheckState checkState, Point pt)
		{
			DrawBackground(gx, checkBackColor, rcCheck);
			DrawBorder(gx, checkBorderColor, rcCheck);

			if (checkState == CheckState.Checked)
			{
				DrawCheckMark(gx, checkMarkColor, pt);
			}
			else if (checkState == CheckState.Indeterminate)
			{
				// Shrinking by one pixel on each side keeps the grey fill inside the outline: a
				// 14x14 box becomes 12x12 at (x+1,y+1).
				rcCheck.Inflate(-1, -1);
				DrawBackground(gx, Color.LightGray, rcCheck);
			}
		}

		public static void DrawCheckMark(Graphics gx, Color checkColor, Point pt)
		{
			DrawCheckMark(gx, new Pen(checkColor), pt);
		}

		/// <summary>
		/// Draws a three-pixel-thick tick from six one-pixel lines. A short stroke runs down-right
		/// from (pt.X, pt.Y+2..4) to (pt.X+3, pt.Y+5..7), and a long stroke runs up-right from
		/// (pt.X+4, pt.Y+4..6) to (pt.X+8, pt.Y..2). The tick spans 9 by 8 pixels, so with pt =
		/// (x+3,y+4) it fits in a 14x14 box. The pen is disposed here.
		/// </summary>
		public static void DrawCheckMark(Graphics gx, Pen pen, Point pt)
		{
			using (pen)
			{
				gx.DrawLine(pen, pt.X, pt.Y + 2, pt.X + 3, pt.Y + 5);
				gx.DrawLine(pen, pt.X, pt.Y + 3, pt.X + 3, pt.Y + 6);
				gx.DrawLine(pen, pt.X, pt.Y + 4, pt.X + 3, pt.Y + 7);

				gx.DrawLine(pen, pt.X + 4, pt.Y + 4, pt.X + 8, pt.Y);
				gx.DrawLine(pen, pt.X + 4, pt.Y + 5, pt.X + 8, pt.Y + 1);
				gx.DrawLine(pen, pt.X + 4, pt.Y + 6, pt.X + 8, pt.Y + 2);
			}
		}

		/// <summary>
		/// Returns a rectangle whose top-left places content of the given size by alignment in
		/// rcClient and whose bottom-right is rcClient's bottom-right, so callers set the width and
		/// height themselves if needed. ContentAlignment values are bit flags in three nibbles:
		/// TopLeft 1, TopCenter 2 and TopRight 4, with the Middle values 16 times and the Bottom
		/// values 256 times those.
		/// </summary>
		public static Rectangle CalcContentRect(ContentAlignment alignment, SizeF size, Rectangle rcClient)
		{
			byte al = 0;
			Point pt = Point.Empty;

			if ((alignment & (ContentAlignment.BottomCenter | ContentAlignment.BottomLeft | ContentAlignment.BottomRight)) > 0)
			{
				pt.Y = (int)(rcClient.Height - size.Height);
				// Shifting a Bottom or Middle value down by 8 or 4 bits maps its column to the Top
				// values 1, 2 or 4, so one set of tests below picks the X position for any row.
				al = (byte)((int)alignment >> 8);
			}
			else if ((alignment & (ContentAlignment.MiddleCenter | ContentAlignment.MiddleLeft | ContentAlignment.MiddleRight)) > 0)
			{
				pt.Y = (int)((rcClient.Height / 2f) - (size.Height / 2f));
				al = (byte)((int)alignment >> 4);
			}
			else if ((alignment & (ContentAlignment.TopCenter | ContentAlignment.TopLeft | ContentAlignment.TopRight)) > 0)
			{
				pt.Y = 0;
				al = (byte)alignment;
			}

			// Example: MiddleRight (64) in rcClient (10,20,100,40) with size 30x10 gives pt.Y = 15
			// and al = 4, so pt.X = 70. After adding the origin, the result is (80,35,30,25).
			if ((al & (int)ContentAlignment.TopCenter) > 0)
			{
				pt.X = (int)((rcClient.Width / 2f) - (size.Width / 2f));
			}
			else if ((al & (int)ContentAlignment.TopLeft) > 0)
			{
				pt.X = 0;
			}
			else if ((al & (int)ContentAlignment.TopRight) > 0)
			{
				pt.X = (int)(rcClient.Width - size.Width);
			}

			// Content larger than the client is pinned to its left or top edge instead of starting
			// outside it.
			if (pt.X < 0) pt.X = 0;
			if (pt.Y < 0) pt.Y = 0;

			pt.X += rcClient.X;
			pt.Y += rcClient.Y;

			return new Rectangle(pt.X, pt.Y, rcClient.Right - pt.X, rcClient.Bottom - pt.Y);
		}

		/// <summary>
		/// Builds a new StringFormat, which the caller owns. Both alignments start as Near (0), so
		/// OR-ing in Center (1) or Far (2) simply sets that value, and the self-assignments leave
		/// Near in place. An unknown alignment yields top-left.
		/// </summary>
		public static StringFormat ContentAlignmentToStringFormat(ContentAlignment alignment)
		{
			StringFormat sf = new StringFormat();

			switch (alignment)
			{
				case ContentAlignment.BottomCenter:
					sf.Alignment |= StringAlignment.Center;
					sf.LineAlignment |= StringAlignment.Far;
					break;

				case ContentAlignment.BottomLeft:
					sf.Alignment = sf.Alignment;
					sf.LineAlignment |= StringAlignment.Far;
					break;

				case ContentAlignment.BottomRight:
					sf.Alignment |= StringAlignment.Far;
					sf.LineAlignment |= StringAlignment.Far;
					break;

				case ContentAlignment.MiddleCenter:
					sf.Alignment |= StringAlignment.Center;
					sf.LineAlignment |= StringAlignment.Center;
					break;

				case ContentAlignment.MiddleLeft:
					sf.Alignment = sf.Alignment;
					sf.LineAlignment |= StringAlignment.Center;
					break;

				case ContentAlignment.MiddleRight:
					sf.Alignment |= StringAlignment.Far;
					sf.LineAlignment |= StringAlignment.Center;
					break;

				case ContentAlignment.TopCenter:
					sf.Alignment |= StringAlignment.Center;
					sf.LineAlignment = sf.LineAlignment;
					break;

				case ContentAlignment.TopLeft:
					sf.Alignment = sf.Alignment;
					sf.LineAlignment = sf.LineAlignment;
					break;

				case ContentAlignment.TopRight:
					sf.Alignment |= StringAlignment.Far;
					sf.LineAlignment = sf.LineAlignment;
					break;
			}

			return sf;
		}

		/// <summary>
		/// Returns new attributes that the caller must dispose. With transparent set, every pixel
		/// that exactly matches the image's top-left pixel is drawn transparent, since the key's
		/// low and high colors are the same.
		/// </summary>
		public static ImageAttributes GetImageAttributes(Image image, bool transparent)
		{
			ImageAttributes imageAttrs = new ImageAttributes();

			if (transparent)
			{
				Color transparentColor = GetTransparentColor(image);
				imageAttrs.SetColorKey(transparentColor, transparentColor);
			}

			return imageAttrs;
		}

		/// <summary>
		/// Reads the top-left pixel; a non-Bitmap image is copied into a temporary Bitmap that the
		/// using block disposes. The image needs at least one pixel, since GetPixel(0,0) throws
		/// otherwise.
		/// </summary>
		public static Color GetTransparentColor(Image image)
		{
			Bitmap bitmap = image as Bitmap;

			if (bitmap != null)
			{
				return bitmap.GetPixel(0, 0);
			}

			using (bitmap = new Bitmap(image))
			{
				return bitmap.GetPixel(0, 0);
			}
		}

		public static SizeF ToSizeF(Size s)
		{
			return new SizeF((float)s.Width, (float)s.Height);
		}

		/// <summary>
		/// Disabled controls draw text in SystemColors.GrayText, whatever their ForeColor.
		/// </summary>
		static Color GetForeColor(Control control)
		{
			if (!control.Enabled)
				return SystemColors.GrayText;

			return control.ForeColor;
		}

		/// <summary>
		/// Creates a new top-left StringFormat on each access, so callers never share or alter one
		/// instance.
		/// </summary>
		static StringFormat DefaultStringFormat
		{
			get { return new StringFormat() { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Near }; }
		}
	}
}
