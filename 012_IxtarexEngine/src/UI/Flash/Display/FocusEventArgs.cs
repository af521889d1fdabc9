using System;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// Focus entering or leaving an interactive object.
	/// </summary>
	public class FocusEventArgs : EventArgs
	{
	}
}
