namespace Game.SaveData
{
	/// <summary>
	/// One sound effect's saved entry; SoundManagerSaveData keeps an array of them.
	/// </summary>
	public class SfxSoundData
	{
	}
}
