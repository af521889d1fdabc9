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

		/// <summary>
		/// Calls every handler of the action; one that throws is logged and the others still run.
		/// </summary>
		public static void SafeInvoke(this Action action)
		{
			foreach (Action handler in action.GetInvocationList())
			{
				try
				{
					handler();
				}
				catch (Exception e)
				{
					Ixtarex.Logs.Log.Error(nameof(EventHandlerExtensions), "SafeInvoke", e);
				}
			}
		}
	}
}
