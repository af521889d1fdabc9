namespace UserInterface.Screens.RewardSummaries
{
	/// <summary>
	/// The reward sounds waiting to be played. Nothing in the game queues one, so a flush has
	/// nothing to play.
	/// </summary>
	public class RewardSoundManager
	{
		public static RewardSoundManager Instance { get; } = new RewardSoundManager();

		public void Flush()
		{
		}
	}
}
