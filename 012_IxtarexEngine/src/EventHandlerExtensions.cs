using System;

namespace Ixtarex.Engine
{
	public static class EventHandlerExtensions
	{
		/// <summary>
		/// Calls the handlers of the event, if it has any.
		/// </summary>
		public static void Raise(this EventHandler handler, object sender, EventArgs e)
		{
			handler?.Invoke(sender, e);
		}
	}
}
