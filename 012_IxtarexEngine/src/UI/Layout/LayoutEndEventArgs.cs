using System;

namespace Ixtarex.Engine.UI.Layout
{
	/// <summary>
	/// Raised after an object has laid itself out.
	/// </summary>
	public class LayoutEndEventArgs : EventArgs
	{
	}
}
