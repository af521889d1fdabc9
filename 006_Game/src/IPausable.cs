namespace Game
{
	/// <summary>
	/// Marks the components that the game's pause reaches (PauseComponent finds them by this
	/// interface); ICustomPausable adds explicit Pause and Resume calls.
	/// </summary>
	public interface IPausable
	{
	}
}
