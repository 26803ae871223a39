/*
 * Fills ellipses and rectangles with a linear gradient through one cached LinearGradientBrush that
 * is built lazily. Changing the colours, mode, Blend or ColorBlend clears Valid, so the next fill
 * or GetBrush call disposes the old brush and builds a new one for the rectangle passed in. A
 * rectangle that differs from the cached brush's bounds also forces a rebuild, so painting the
 * same rectangle again reuses one brush. Disposing releases the cached brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BRINELIX.Tools.Scanner
{
	internal class LinearGradient : DisposableObject
	{
		public LinearGradient(Color startColor, Color endColor) : this(startColor, endColor, LinearGradientMode.Horizontal)
		{
		}
		public LinearGradient(Color startColor, Color endColor, LinearGradientMode mode) :
			base()
		{
			//Initialize data
			StartColor = startColor;
			EndColor = endColor;
			Mode = mode; 
		}	
	
		public Blend Blend
		{
			get { return _blend;}
			set
			{
				if(_blend != value)
				{
					_blend = value;
					// Blend and ColorBlend exclude each other: setting one clears the other, so a
					// new brush gets at most one of them. The comparison is by reference, so
					// editing the same Blend object in place does not trigger a rebuild.
					_colorBlend = null;
					this.Valid = false;
				}
			}
		}
		public ColorBlend ColorBlend
		{
			get{return this._colorBlend;}
			set
			{
				if(_colorBlend != value)
				{
					_colorBlend = value;
					_blend = null;
					this.Valid = false;
				}
			}
		}
		public LinearGradientMode Mode
		{
			get{return _mode;}
			set
			{
				if(_mode != value)
				{
					this._mode = value;
					this.Valid = false;
				}
			}
		}

		public Color StartColor
		{
			get{return this._startColor;}
			set
			{
				if(this._startColor != value)
				{
					this._startColor = value;
					this.Valid = false;
				}
			}
		}
		public Color EndColor
		{
			get{return this._endColor;}
			set
			{
				if(this._endColor != value)
				{
					this._endColor = value;
					this.Valid = false;
				}
			}
		}

		public bool Valid
		{
			get{return _valid;}
			private set{this._valid = value;}
		}

		LinearGradientBrush Brush
		{
			get{return _brush;}
			set
			{
				_brush = value;
				
				//Mark this as a valid brush
				if(_brush != null)
				{
					// Only a non-null brush marks the gradient valid; clearing the brush in Reset
					// leaves Valid as it was, and InitializeBrush rebuilds whenever Brush is null
					// anyway.
					this.Valid = true;
				}
			}
		}
	
		protected override bool DisposeObject(bool disposing)
		{
			if(disposing)  
			{
				Reset();
			}
			return false;
		}

		public void FillEllipse(Graphics gx, Rectangle rc)
		{
			if(IsValidRect(rc))
			{
				// With equal colours no gradient is built; the shape is filled with the plain
				// colour.
				if(this.StartColor == this.EndColor)
				{
					using(SolidBrush brush = new SolidBrush(this.StartColor))
					{
						gx.FillEllipse(brush, rc);
					}
					return;
				}
				InitializeBrush(rc);
				gx.FillEllipse(this.Brush, rc);
			}
		}
		public void FillRectangle(Graphics gx, Rectangle rc)
		{
			if(IsValidRect(rc))
			{
				if(this.StartColor == this.EndColor)
				{
					using(SolidBrush brush = new SolidBrush(this.StartColor))
					{
						gx.FillRectangle(brush, rc);
					}
					return;
				}
				InitializeBrush(rc);
				gx.FillRectangle(this.Brush, rc);
			}
		}

		public LinearGradientBrush GetBrush(Rectangle rc)
		{
			//Initialize brush
			InitializeBrush(rc);
			
			// The returned brush stays owned by this object and is disposed at the next rebuild or
			// on dispose.
			return this.Brush;
		}

		private bool IsValidRect(Rectangle rc)
		{
			if(rc.IsEmpty)
			{
				return false;
			}
			if(rc.Width <= 0 || rc.Height <= 0)
			{
				return false;
			}
			// With positive width and height this only fails when X plus Width or Y plus Height
			// wraps past int.MaxValue.
			if(rc.Right <= rc.Left || rc.Bottom <= rc.Top)
			{
				return false;
			}
			return true;
		}

		private void InitializeBrush(Rectangle rc)
		{
			//Reset if invalid or if the Rectangle is different
			if(!this.Valid || (this.Brush != null && !rc.Equals(Brush.Rectangle)))
			{
				Reset();
			}
			if(this.Brush == null)
			{
				// The brush spans exactly the given rectangle; for example a 100x20 rectangle in
				// Horizontal mode runs from StartColor at the left edge to EndColor at the right
				// edge.
				this.Brush = new LinearGradientBrush(rc, this.StartColor, this.EndColor, this.Mode);
				//Setup multi color blend
				if(this.Blend != null)
				{
					this.Brush.Blend = this.Blend;
				}
				else if(this.ColorBlend != null)
				{
					this.Brush.InterpolationColors = this.ColorBlend;
				}
			}
		}
		private void Reset()
		{
			if(this.Brush != null)
			{
				this.Brush.Dispose();
				this.Brush = null;
			}
		}

		//Our private fields
		private bool _valid=false;

		private Blend _blend=null;
		private ColorBlend _colorBlend=null;

		private Color _endColor;
		private Color _startColor;
		private LinearGradientMode _mode;
		private LinearGradientBrush _brush = null;
	}
}
