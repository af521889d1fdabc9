namespace Game.LevelEnd
{
	/// <summary>
	/// Something the player can skip, such as the level-end sequence or an encouragement.
	/// </summary>
	public interface ISkippable
	{
		void Skip();
	}
}
