using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public static class DisplayObjectContainerExtensions
	{
		/// <summary>
		/// Every object under the container, depth first: each child, then the objects under it
		/// when it is a container. children gives a container's children (null for none).
		/// </summary>
		public static IEnumerable<DisplayObject> Flatten(this DisplayObjectContainer container, Func<DisplayObjectContainer, IEnumerable<DisplayObject>> children)
		{
			var items = children(container);
			if (items == null)
				yield break;
			foreach (var child in items)
			{
				yield return child;
				if (child is DisplayObjectContainer inner)
				{
					foreach (var descendant in inner.Flatten(children))
						yield return descendant;
				}
			}
		}

		/// <summary>
		/// Fades the container's alpha to the value over time milliseconds, eased, after delay
		/// milliseconds; onComplete runs when the fade ends. Invoking the token returned stops the
		/// fade where it is, and onComplete does not run.
		/// </summary>
		public static TweenCancellationToken TweenAlpha(this DisplayObjectContainer container, float alpha, float time = 200, EaseType ease = EaseType.LinearIn, float delay = 0, Action<object> onComplete = null)
		{
			var token = new TweenCancellationToken();
			var properties = new TweenProperties(new Dictionary<string, object> { { "Alpha", alpha } }, delay / 1000f, ease.ToEaseDelegate());
			if (onComplete != null)
				properties.OnComplete = onComplete;
			new Tween(container, time / 1000f, properties, null, token).Play();
			return token;
		}
	}
}
