/*
 * Draws a circle as a closed polygon centred on half the sprite's Width and Height. The radius
 * comes from the Radius setter or from UpdateSize. The side count comes from the arc formula with
 * a 360° span, so it does not vary with size.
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
	[UIControl("Sprites/Circle")]
	public class CircleSprite : DrawingSprite, IFastAccess
	{
		private float radius;
		/// <summary>
		/// The angle steps, in degrees, between which the number of sides is chosen.
		/// </summary>
		private float minIncrement = 15;
		private float maxIncrement = 45;

		[Category("Configuration - Shape")]
		public float Radius
		{
			set
			{
				radius = value;
				NeedsRedraw();
			}
		}

		/// <summary>
		/// Draws the shape.
		/// </summary>
		protected override void DrawShape()
		{
			float x;
			float y;

			//Ratio to accelerate the sides decrease
			float ratio = (1f * (maxIncrement - minIncrement)) / (360f - minIncrement);
		
			//Determine the number of sides
			int sides = (int)((((maxIncrement - minIncrement) * (1 - ratio)) / (360f - minIncrement)) * 360) + 5;
		
			Vector2 size = new Vector2();
			size.x = Width / 2;
			size.y = Height / 2;

			// The start point sits at angle 0, one radius to the right of the centre.
			x = radius + size.x;
			y = 0f + size.y;
			
			Graphics.MoveTo(x, y ); 

			// With the default increments, sides is 28.6 → 28, plus 5, which is 33, so a point
			// falls every 360/33 ≈ 10.9°. i stops at sides − 1, and the final LineTo closes the
			// shape at angle 0.
			for( int i = 1; i < sides; i++ )
			{
			    float angle = Mathf.Deg2Rad( ( 360f / sides ) * i );
				
				x = ( Mathf.Cos( angle ) * radius ) + size.x;  
				y = ( Mathf.Sin( angle ) * radius ) + size.y;
				
				x = (float)Math. Round( x, 3 );
				y = (float)Math. Round( y, 3 );

				Graphics.LineTo(x, y); 
			}

			x = radius + size.x;
			y = 0f + size.y;

			Graphics.LineTo(x, y); 
		}

        protected override void UpdateSize(float width, float height)
        {
            // Radius is half the larger side. For 80 × 40 that is 40 around centre (40, 20), so
            // the circle extends past the shorter side.
            float biggestValue = Math.Max(width/2, height/2);
            radius = biggestValue;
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
