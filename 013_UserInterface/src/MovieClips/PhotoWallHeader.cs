/*
 * Drives a photo-wall header that shows a location image, a location label and a completed/total
 * stories count, and slides vertically between y = 0 and y = -header.y. Show and Hide each cancel
 * any running slide before starting their own, so the most recent call decides where the header
 * ends up. Both share one cancellation source, which a finished tween clears.
 */
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

using System.Threading;

using UserInterface.Components;

using static Ixtarex.Engine.UI.Animation.SimpleTweenEx;
using Ixtarex.Engine;

namespace UserInterface.MovieClips
{
	public class PhotoWallHeader : MovieClip
	{
		public Textfield textLocation;
		public Textfield textPage;
		public UIButton btnRight;
		public UIButton btnLeft;
		public MovieClip locationRender;
		public MovieClip header;

		CancellationTokenSource cancellationTokenSource = null;
		const float kAnimTime = 1000f;

		#region Public Methods
		internal void Init(string locationFolder, string locationId, int completedStoriesCount, int storiesCount)
		{
			locationRender.Load($"Location_{locationId}/Images/locationId");
			textLocation.LabelID = $"GET_{locationFolder}";
			textPage.Text = $"{completedStoriesCount}/{storiesCount}";
		}

		internal void Show()
		{
			if (cancellationTokenSource != null)
				cancellationTokenSource.Cancel();
			cancellationTokenSource = new CancellationTokenSource();

			// The running tween is already cancelled at this point, so calling Show on a header at
			// rest stops any pending Hide and leaves it at 0.
			if (y == 0)
			{
				// do nothing if header is in position
				return;
			}

			// animate header down 

			var cachedY = y;
			Tween(kAnimTime, 0, 1, (t, pct) =>
			{
				// Linear move from the start position to 0; for example, cachedY = -80 and t = 0.5
				// gives y = -40.
				y = cachedY + t * (0 - cachedY);

				return true;
			}, cancellationTokenSource.Token)
				.OnComplete(() =>
				{
					cancellationTokenSource = null;
				});
		}

		internal void Hide()
		{
			if (cancellationTokenSource != null)
				cancellationTokenSource.Cancel();
			cancellationTokenSource = new CancellationTokenSource();
			// animate header up 

			var cachedY = y;
			Tween(kAnimTime, 0, 1, (t, pct) =>
			{
				// The target -header.y pushes the clip up by the inner header's offset, so only
				// the part beyond it stays in view.
				y = cachedY + t * (-header.y - cachedY);

				return true;
			}, cancellationTokenSource.Token)
				.OnComplete(()=> 
				{
					cancellationTokenSource = null;
				});
		}
		#endregion
	}
}
