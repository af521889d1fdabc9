using System.Collections.Generic;

namespace Game.SocialEvents
{
	/// <summary>
	/// What an event's screens show: its name and the requirements whose progress a rewarding
	/// carries over from another instance of the event.
	/// </summary>
	public class SocialEventUIData
	{
		public string EventName { get; set; }

		public List<ISEMRequirement> Requirements { get; } = new List<ISEMRequirement>();
	}
}
