using System;

namespace Ixtarex.Engine.UI.Layout
{
	/// <summary>
	/// Raised before an object lays itself out; a handler that sets Cancel stops the pass.
	/// </summary>
	public class LayoutBeginEventArgs : EventArgs
	{
		public bool Cancel { get; set; }
	}
}
