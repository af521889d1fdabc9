using Ixtarex.Engine;

namespace Game.Scripts.Spawning.SpecialSpawnerSubComponents
{
	/// <summary>
	/// Observes other components related to this SpecialSpawner Instance and updates components accordingly
	/// when changes are detected.
	/// </summary>
	public class Observer
	{
		private SpawningPoint spawningPoint;
		private System.Action tileSpawning;
		private System.Action directionChanged;
		private System.Action levelLoaded;

		/// <summary>
		/// Gets or sets the SpawnPoint which the SpecialSpawner instance is subscribed to.
		/// </summary>
		public SpawningPoint SpawningPoint
		{
			set { spawningPoint = value; }
		}

		/// <summary>
		/// Gets or sets the action that this Observer will call when the SpawningPoint's direction is changed.
		/// </summary>
		public System.Action DirectionChanged
		{
			set { directionChanged = value; }
		}

		/// <summary>
		/// Gets or sets the action that this Observer will call when the level is loaded.
		/// </summary>
		public System.Action LevelLoaded
		{
			set { levelLoaded = value; }
		}
		
		public System.Action TileSpawning
		{
			set { tileSpawning = value; }
		}
		
		/// <summary>
		/// Gets the TileSpawner corresponding to the SpawningPoint the SpecialSpawner is subscribed to.
		/// </summary>
		private TileSpawner TileSpawner => spawningPoint.GameObject.GetComponent<TileSpawner>();
		
		/// <summary>
		/// Gets the level the SpecialSpawner is a part of. 
		/// </summary>
		private Level Level => spawningPoint.Level;

		/// <summary>
		/// Gets the world the level is a part of.
		/// </summary>
		private World World => spawningPoint.World;

		/// <summary>
		/// Called when a spawning point property value is changed.
		/// </summary>
		private void OnSpawnPointPropertyChanged(Component sender, string propertyName)
		{
			// Property names are matched through nameof, so renaming either property keeps these
			// checks in step.
			if (propertyName == nameof(spawningPoint.Direction))
			{
				// DirectionChanged must be assigned before a Direction change arrives, because
				// Invoke on a null delegate throws.
				directionChanged.Invoke();
			}
			else if(propertyName == nameof(spawningPoint.RemainingDownwardBallCount))
			{
				// A change to RemainingDownwardBallCount is handled like a spawn and reuses the
				// TileSpawning action.
				tileSpawning.Invoke();
			}
		}
		
		/// <summary>
		/// Calls the LevelLoaded action.
		/// </summary>
		private void OnLevelLoaded()
		{
			levelLoaded.Invoke();
		}
		
		/// <summary>
		/// Calls the TileSpawning action.
		/// </summary>
		private void OnSpawning(SpawningPoint spawningPoint)
		{
			tileSpawning.Invoke();
		}
	}
}
