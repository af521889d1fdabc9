namespace Ixtarex.Engine.UI.Input
{
	/// <summary>
	/// The tracker's clock: the time now and the times of the first and last touch, in seconds.
	/// </summary>
	partial class GestureTracker
	{
		private float firstTouchTimeSeconds;
		private float lastTouchTimeSeconds;

		private float currentTimeSeconds => (float)Unity.Time.RealtimeSinceStartup;
	}
}
