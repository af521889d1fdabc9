namespace Game.SaveData
{
	/// <summary>
	/// One armature's saved sound entry; SoundManagerSaveData keeps an array of them.
	/// </summary>
	public class ArmatureSoundData
	{
	}
}
