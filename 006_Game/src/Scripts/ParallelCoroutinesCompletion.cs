namespace Game.Scripts
{
	/// <summary>
	/// How a coroutine appended to a <see cref="Coroutine"/> joins the steps around it.
	/// </summary>
	public enum ParallelCoroutinesCompletion
	{
		/// <summary>
		/// The next step starts at once, and this one runs beside it.
		/// </summary>
		Continue,

		/// <summary>
		/// The next step waits for this one; when it ends, the steps still running beside it stop.
		/// </summary>
		Break
	}
}
