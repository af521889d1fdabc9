using System;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// What a display object holds that changes how it is drawn.
	/// </summary>
	[Flags]
	internal enum DisplayObjectFlags
	{
		None = 0,
		HasGraphics = 1,
	}
}
