using System;

namespace Game.SocialEvents
{
	/// <summary>
	/// Names the event type the server gives (an event JSON's "Type") that a social event class
	/// is made for.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class BackEndEventAttribute : Attribute
	{
		public string EventType { get; }

		public BackEndEventAttribute(string eventType)
		{
			EventType = eventType;
		}
	}
}
