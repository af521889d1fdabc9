using System;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// One change of a container's display list and the object it concerns.
	/// </summary>
	public class DisplayListEventArgs : EventArgs
	{
		private readonly DisplayListEvents type;

		public DisplayObject Child { get; private set; }

		public object RelatedObject { get { return Child; } }

		public DisplayListEventArgs(DisplayListEvents type, DisplayObject child)
		{
			this.type = type;
			Child = child;
		}
	}
}
