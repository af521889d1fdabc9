using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The data of a routed event. Node is the node (world, game object or component) that raises
	/// it; the raiser sets it before the handlers run.
	/// </summary>
	public class RoutedEventArgs : EventArgs
	{
		public IRoutedEventNode Node { get; set; }
	}
}
