namespace Game.SaveData
{
	public class SoundManagerSaveData 
	{
		public bool IsMusicEnabled;
		public bool IsSfxAmbEnabled;
	}
}
