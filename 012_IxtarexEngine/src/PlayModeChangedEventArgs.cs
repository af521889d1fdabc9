using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A world's play mode has changed from PreviousMode to PlayMode.
	/// </summary>
	public class PlayModeChangedEventArgs : EventArgs
	{
		public PlayMode PreviousMode { get; set; }

		public PlayMode PlayMode { get; set; }
	}
}
