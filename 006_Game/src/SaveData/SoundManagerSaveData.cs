/*
 * Sound settings: music and effects toggles, plus arrays of armature and effect sound data.
 */
namespace Game.SaveData
{
	public class SoundManagerSaveData 
	{
		public bool IsMusicEnabled;
		public bool IsSfxAmbEnabled;
		public ArmatureSoundData[] armatures;
		public SfxSoundData[] sfxs;
	}
}
