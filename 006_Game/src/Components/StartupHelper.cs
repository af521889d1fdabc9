using System;

namespace Game.Components
{
	/// <summary>
	/// The game's start-up sequence as PlayerSave waits for it: whether the initial configuration
	/// is done, and the event raised when the sequence ends.
	/// </summary>
	public static class StartupHelper
	{
		public static bool InitialConfigurationCompleted { get; set; }

		public static event Action StartupSequenceEnded;
	}
}
