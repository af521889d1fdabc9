using System;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Sprites;

namespace Ixtarex.Engine.UI.Utils
{
	/// <summary>
	/// Displays a logo together with a row of circles while content is loading.
	/// </summary>
	public class LoadingAnimation : Flash.Display.Sprite
	{
		private string logoFile;
		private int circleCount;
		private float circleRadius;
		/// <summary>
		/// Writing these public fields directly bypasses the property setters, so the circles are
		/// not rebuilt.
		/// </summary>
		public float circlesDistance;
		public float circlesAnimationTime;
		private ImageSprite logo;
		private ContainerControl circles;
		private TweenCancellationToken tweenCancellationToken;

		/// <summary>
		/// Sets the file of the logo image.
		/// </summary>
		public string LogoFile
		{
			set
			{
				logoFile = value;
			}
		}

		/// <summary>
		/// Sets the size of the logo.
		/// </summary>
		public Vector2 LogoSize
		{
			set
			{
				// logo is created in the constructor, so this setter works even before the sprite
				// is on stage.
				logo.Width = value.x;
				logo.Height = value.y;
			}
		}

		/// <summary>
		/// Sets the number of circles.
		/// </summary>
		public int CirclesCount
		{
			set
			{
				// Every change rebuilds all the circles from scratch.
				circleCount = value;
				UpdateCircles();
			}
		}

		/// <summary>
		/// Sets the radius of each circle.
		/// </summary>
		public float CirclesRadius
		{
			set
			{
				circleRadius = value;
				UpdateCircles();
			}
		}

		/// <summary>
		/// Sets the distance between two circles.
		/// </summary>
		public float CirclesDistance
		{
			set
			{
				circlesDistance = value;
				UpdateCircles();
			}
		}

		/// <summary>
		/// Sets the duration of the circles animation.
		/// </summary>
		public float CirclesAnimationTime
		{
			set
			{
				circlesAnimationTime = value;
			}
		}

		public LoadingAnimation()
		{
			logo = new ImageSprite();
			circles = new ContainerControl();

			AddChild(logo);
			AddChild(circles);

			AddedToStage += LoadingAnimation_AddedToStage;
			RemovedFromStage += LoadingAnimation_RemovedFromStage;
		}

		private void LoadingAnimation_AddedToStage(object sender, EventArgs e)
		{
			// Rebuilt on stage entry so the current settings apply; a fresh token is made for each
			// stay on stage.
			UpdateCircles();
			tweenCancellationToken = new TweenCancellationToken();
		}

		private void UpdateCircles()
		{
			// The old circles are dropped first, so repeated calls never stack duplicates.
			circles.RemoveAllChildren();

			for ( int i = 0; i < circleCount; i++ )
			{
				CircleSprite circle = new CircleSprite();
				circle.Radius = circleRadius;
				// The circles sit in one row; with distance 20, circle 3 sits at X = 60.
				circle.X = i * circlesDistance;
				circles.AddChild(circle);
			}
		}

		private void LoadingAnimation_RemovedFromStage(object sender, EventArgs e)
		{
			if ( tweenCancellationToken != null )
			{
				// Cancelled and cleared on removal; the next stage entry creates a new token.
				tweenCancellationToken.Invoke();
				tweenCancellationToken = null;
			}
		}
	}
}
