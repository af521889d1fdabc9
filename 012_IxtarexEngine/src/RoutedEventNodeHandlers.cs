using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The routed event handlers of one node, an event's handlers combined into one delegate.
	/// A node holds none (null) until its first handler is added; RoutedEventNode creates and
	/// drops it.
	/// </summary>
	public class RoutedEventNodeHandlers
	{
		internal readonly Dictionary<object, Delegate> Handlers = new Dictionary<object, Delegate>();
	}
}
