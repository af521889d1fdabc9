/*
 * Draws a ring sector between StartAngle and EndAngle, in degrees. The outer edge is traced from
 * start to end at radius, then the inner edge is traced back at innerRadius. With innerRadius 0,
 * spokes to the centre make a pie. The setters store a value and request a redraw. UpdateSize
 * derives the radii from the sprite's bounds, and UpdateRegion scales by the region zoom.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Color = Ixtarex.Engine.Color;
using Point = Ixtarex.Engine.UI.Flash.Geom.Point;
using System.ComponentModel;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Sprites
{
    [UIControl("Sprites/Arc")]
    public class ArcSprite : DrawingSprite
	{
		private float radius;
		private float innerRadius;
		private float startAngle;
		private float endAngle;
		private int sides;
		/// <summary>
		/// The two increments only feed the formula that sets the number of sides.
		/// </summary>
		private float minIncrement = 15;
		private float maxIncrement = 45;
		private const float degToRad = (float)Math.PI / 180f;

		[Category("Configuration - Shape")]
		public float Radius
		{
			set
			{
				radius = value;
				NeedsRedraw();
			}
		}

		[Category("Configuration - Shape")]
		public float InnerRadius
		{
			set
			{
				innerRadius = value;
				NeedsRedraw();
			}
		}

		[Category("Configuration - Shape")]
		public float StartAngle
		{
			set
			{
				startAngle = value;
				NeedsRedraw();
			}
		}

		[Category("Configuration - Shape")]
		public float EndAngle
		{
			set
			{
				endAngle = value;
				NeedsRedraw();
			}
		}
		
		/// <summary>
		/// Draws this instance.
		/// </summary>
		protected override void DrawShape()
		{
			float x;
			float y;

			// The start point on the outer edge. Unlike later points, it is not rounded.
			x = Mathf.Cos( startAngle * degToRad ) * radius;
			y = Mathf.Sin( startAngle * degToRad ) * radius;
			Graphics.MoveTo( x, y );

			//Ratio to accelerate the sides decrease
			float ratio = (1f * (maxIncrement - minIncrement)) / (360f - minIncrement);
			
			//Determine the number of sides
			sides = (int)((((maxIncrement - minIncrement) * (1f - ratio)) / (360f - minIncrement)) * ( endAngle - startAngle )) + 5;

			// Sides grow with the span. For 90° the factor is 30 × (1 − 30/345) / 345 ≈ 0.0794,
			// giving 7.1 → 7, plus 5, for 12 sides. A zero span still gives 5.
			for( int i = 1; i <= sides; i++ )
			{
				// Since i runs up to sides, the last point lands exactly on endAngle.
				float angleIncrement = startAngle + ( ( ( endAngle - startAngle ) / sides ) * i );

				x = Mathf.Cos( angleIncrement * degToRad ) * radius;
				y = Mathf.Sin( angleIncrement * degToRad ) * radius;

				x = (float)Math.Round( x, 3 );
				y = (float)Math.Round( y, 3 );

				Graphics.LineTo( x, y );

				// In pie mode, each outer point except the last gets a spoke back to the centre,
				// so the outline ends on the end-angle point.
				if ( innerRadius == 0 && i != sides )
					Graphics.LineTo( 0, 0 );
			}

			float angleFinal = endAngle;

			// The inner corner at the end angle. With innerRadius 0 it is the origin.
			x = Mathf.Cos( angleFinal * degToRad ) * innerRadius;
			y = Mathf.Sin( angleFinal * degToRad ) * innerRadius;

			x = (float)Math.Round( x, 3 );
			y = (float)Math.Round( y, 3 );

			Graphics.LineTo( x, y );

			// Walks the inner edge backwards. At i = 0 it reaches startAngle.
			for( int i = sides; i >= 0; i-- )
			{
				float angleIncrement = startAngle  + ( ( ( endAngle - startAngle ) / sides ) * i );

				x = Mathf.Cos( angleIncrement * degToRad ) * innerRadius;
				y = Mathf.Sin( angleIncrement * degToRad ) * innerRadius;

				x = (float)Math.Round( x, 3 );
				y = (float)Math.Round( y, 3 );

				Graphics.LineTo( x, y );
			}
		}

        protected override void UpdateSize(float width, float height)
        {
            // Radius is half the larger side: 100 × 60 gives 50. innerRadius is clamped to
            // 0..radius, so 70 becomes 50 and −5 becomes 0.
            radius = Math.Max(width, height) / 2;
            innerRadius = Math.Max(Math.Min(innerRadius, radius), 0);
        }

        protected override void UpdateRegion()
        {
            // This multiplies the scale by Zoom.
            if (SXRegion != null)
                SX *= SXRegion.Zoom;
            if (SYRegion != null)
                SY *= SYRegion.Zoom;
        }
    }
}
