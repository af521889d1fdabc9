namespace Ixtarex.Engine
{
	/// <summary>
	/// What World.LoadLevel loads, and how. Level is the level's place on the world's level stack:
	/// -1 asks for a level root, which takes the next free place.
	/// </summary>
	public class LevelArguments
	{
		public LevelArguments(string path)
		{
			this.Path = path;
		}

		/// <summary>
		/// The level's folder (or file) under the data paths.
		/// </summary>
		public string Path { get; set; }

		public int Level { get; set; } = -1;

		/// <summary>
		/// Replaces the level loaded before, which is destroyed once the new one is built.
		/// </summary>
		public bool Clear { get; set; } = true;

		/// <summary>
		/// Loads the level's resources along with its template.
		/// </summary>
		public bool LoadResource { get; set; } = true;

		/// <summary>
		/// Creates the level's prefabs as well; off unless asked for.
		/// </summary>
		public bool AlwaysCreatePrefabs { get; set; }
	}
}
