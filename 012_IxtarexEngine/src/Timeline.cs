using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Runs work later on the game's timeline.
	/// </summary>
	public static class Timeline
	{
		/// <summary>
		/// Runs the action at the main world's next frame (at once when there is no world).
		/// </summary>
		public static async void Delayed(Action action)
		{
			var world = GameApplication.Instance?.World;
			if (world != null)
				await world.NextFrameAsync();
			action();
		}
	}
}
