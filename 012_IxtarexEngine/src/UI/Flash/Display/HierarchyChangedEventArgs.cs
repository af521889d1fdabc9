/*
 * Carries the display object whose place in the hierarchy changed and whether it was added (true)
 * or removed (false); the constructor fixes both.
 */
using System;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class HierarchyChangedEventArgs : EventArgs
	{
		private DisplayObject displayObject;
		private bool added;

		public DisplayObject DisplayObject
		{
			get
			{
				return displayObject;
			}
			private set
			{
				displayObject = value;
			}
		}

		public bool Added
		{
			get
			{
				return added;
			}
			private set
			{
				added = value;
			}
		}

		public HierarchyChangedEventArgs(DisplayObject displayObject, bool added)
		{
			DisplayObject = displayObject;
			Added = added;
		}
	}
}
