using System;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// What a display object has to prepare again before it is drawn next.
	/// </summary>
	[Flags]
	internal enum RenderInvalidationState
	{
		None = 0,
		Scale9 = 1,
	}
}
