using System;
using System.Collections.Generic;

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
	}
}
