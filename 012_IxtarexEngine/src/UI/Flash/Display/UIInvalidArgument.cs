using System;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// Thrown when a display-list call is given an argument it cannot use, such as a null source.
	/// </summary>
	public class UIInvalidArgument : ArgumentException
	{
		public UIInvalidArgument(string message) : base(message)
		{
		}
	}
}
