using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Adds, removes and calls the routed event handlers that a node keeps in its
	/// RoutedEventNodeHandlers field; the add and remove calls return the value for that field.
	/// </summary>
	public static class RoutedEventNode
	{
		public static RoutedEventNodeHandlers AddHandler<T>(RoutedEventNodeHandlers handlers, RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler) where T : RoutedEventArgs
		{
			if (handler == null)
				return handlers;
			handlers = handlers ?? new RoutedEventNodeHandlers();
			lock (handlers.Handlers)
			{
				Delegate existing;
				handlers.Handlers.TryGetValue(routedEvent, out existing);
				handlers.Handlers[routedEvent] = Delegate.Combine(existing, handler);
			}
			return handlers;
		}

		/// <summary>
		/// Takes off the handler added last that equals the given one; a node left with no handler
		/// holds none again.
		/// </summary>
		public static RoutedEventNodeHandlers RemoveHandler<T>(RoutedEventNodeHandlers handlers, RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler) where T : RoutedEventArgs
		{
			if (handlers == null)
				return null;
			lock (handlers.Handlers)
			{
				Delegate existing;
				if (!handlers.Handlers.TryGetValue(routedEvent, out existing))
					return handlers;
				var remaining = Delegate.Remove(existing, handler);
				if (remaining == null)
					handlers.Handlers.Remove(routedEvent);
				else
					handlers.Handlers[routedEvent] = remaining;
				return handlers.Handlers.Count == 0 ? null : handlers;
			}
		}

		/// <summary>
		/// Calls the node's handlers of the event in the order they were added, with args.Node as
		/// the sender.
		/// </summary>
		public static void RaiseEvent<T>(RoutedEventNodeHandlers handlers, RoutedEvent<T> routedEvent, T args) where T : RoutedEventArgs
		{
			if (handlers == null)
				return;
			Delegate handler;
			lock (handlers.Handlers)
				handlers.Handlers.TryGetValue(routedEvent, out handler);
			((RoutedEventHandler<T>)handler)?.Invoke(args.Node, args);
		}
	}
}
