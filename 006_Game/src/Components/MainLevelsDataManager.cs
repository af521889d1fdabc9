namespace Game.Components
{
	/// <summary>
	/// The main levels' data by index: how many times the player played each one (its completance
	/// counter), which PlayerSave reads for its first-try flags. Nothing counts the plays yet, so
	/// every level reads as not played.
	/// </summary>
	public class MainLevelsDataManager
	{
		public class CompletanceCounterData
		{
			public int Level { get; set; }
		}

		public class MainLevelData
		{
			public CompletanceCounterData CompletanceCounter { get; } = new CompletanceCounterData();
		}

		public MainLevelData GetLevelByIndex(int index) => new MainLevelData();
	}
}
