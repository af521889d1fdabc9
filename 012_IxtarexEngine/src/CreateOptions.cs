namespace Ixtarex.Engine
{
	/// <summary>
	/// How World.CreateAsync makes an object from a template: as a level's root (with the level's
	/// arguments), with its prefabs, and through a pool when one can be made.
	/// </summary>
	public class CreateOptions
	{
		public bool IsLevelRoot { get; set; }

		public LevelArguments LevelArguments { get; set; }

		public bool CreatePrefab { get; set; } = true;

		public bool TryCreatePool { get; set; } = true;
	}
}
