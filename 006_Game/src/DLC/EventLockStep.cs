namespace Game
{
	/// <summary>
	/// The step the DLC manager's installation is at, as DLCInstallationStrategy reports it.
	/// </summary>
	public enum EventLockStep
	{
		EVENT_STEP_DOWNLOADING,
		EVENT_STEP_INSTALLING,
		EVENT_STEP_FAILED,
	}
}
