/*
 * Keeps a cache of each display object's hit bounds in that object's own coordinate space. Once
 * SetStage hooks the stage, each object added to its hierarchy gets its bounds computed at once
 * and recomputed on each CacheInvalidated event; removal only unhooks that event.
 */
using System;
using System.Collections.Generic;
using Ixtarex;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Display
{
	class DefaultRaycaster : IRaycaster
	{
		private Stage stage; 

		private Dictionary<DisplayObject, Rectangle> hitBoundsCache;

		public DefaultRaycaster()
		{
			hitBoundsCache = new Dictionary<DisplayObject, Rectangle>();
		}

		void IRaycaster.SetStage(Stage stage)
		{
			stage.HierarchyChanged += Stage_HierarchyChanged;
		}

		private void Stage_HierarchyChanged(object sender, HierarchyChangedEventArgs e)
		{
			if (e.Added)
			{
				e.DisplayObject.CacheInvalidated += DisplayObject_CacheInvalidated;
				DisplayObject_CacheInvalidated(e.DisplayObject, null);
			}

			if (!e.Added)
			{
				e.DisplayObject.CacheInvalidated -= DisplayObject_CacheInvalidated;
			}
		}

		private void DisplayObject_CacheInvalidated(object sender, EventArgs e)
		{
			DisplayObject displayObject = (DisplayObject)sender;

			// This overwrites any earlier entry, and removed objects keep their last entry.
			this.hitBoundsCache[displayObject] = displayObject.GetBounds(displayObject, true);
		}
	}
}
