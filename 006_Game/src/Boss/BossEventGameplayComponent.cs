using Ixtarex.Engine;

namespace Game.Boss
{
	/// <summary>
	/// The gameplay of an event's boss scene, and the event data it opens with.
	/// </summary>
	public class BossEventGameplayComponent : Component
	{
		public class EventData
		{
			/// <summary>
			/// The map as it was when the scene was opened.
			/// </summary>
			public Texture LastScreenShot { get; set; }
		}

		public EventData IrisData { get; } = new EventData();
	}
}
