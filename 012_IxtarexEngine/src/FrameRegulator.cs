namespace Ixtarex.Engine
{
	/// <summary>
	/// Paces a fixed step (physics) against the world's total time: it answers the time passed
	/// since the last step once at least Interval has passed, and zero before.
	/// </summary>
	public struct FrameRegulator
	{
		private double lastTime;

		/// <summary>
		/// The shortest time between two steps, in seconds; zero steps on every advance of time.
		/// </summary>
		public double Interval { get; set; }

		/// <summary>
		/// Starts counting from the given total time.
		/// </summary>
		public void SetDeltaTime(double totalTime)
		{
			this.lastTime = totalTime;
		}

		/// <summary>
		/// The time of the step due at the given total time, or zero when no step is due.
		/// </summary>
		public float UpdateDeltaTime(double totalTime)
		{
			var delta = totalTime - this.lastTime;
			if (delta <= 0 || delta < this.Interval)
				return 0f;
			this.lastTime = totalTime;
			return (float)delta;
		}
	}
}
