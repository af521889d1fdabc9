using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// Adds a control's listeners to other display objects once each, so that they can be taken
	/// off again, and fires the control's own events.
	/// </summary>
	public class EventHandlerKeeper
	{
		private readonly HashSet<(DisplayObject, string, EventHandler)> handlers = new HashSet<(DisplayObject, string, EventHandler)>();

		public void AddHandler(DisplayObject target, string type, EventHandler handler)
		{
			if (target != null && handlers.Add((target, type, handler)))
				target.AddEventListener(type, handler);
		}

		public void RemoveHandler(DisplayObject target, string type, EventHandler handler)
		{
			if (target != null && handlers.Remove((target, type, handler)))
				target.RemoveEventListener(type, handler);
		}

		/// <summary>
		/// Delivers the event to the target's listeners of the type, and up its parents.
		/// </summary>
		public void FireEvent(DisplayObject target, string type, Event e)
		{
			target.DispatchEvent(type, e);
		}
	}
}
