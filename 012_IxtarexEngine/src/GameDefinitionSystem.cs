using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Created after FileSystemManager and ComponentAssemblies. Holds the game definition
	/// GameObject, its World and the settings GameObject applied on loading.
	/// </summary>
	[DependsOn(typeof(FileSystemManager))]
	[DependsOn(typeof(ComponentAssemblies))]
	public class GameDefinitionSystem : ISystem
	{
		/// <summary>
		/// Preserve keeps this constructor when the linker strips unused code.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Preserve]
		public GameDefinitionSystem()
		{
		}

		/// <summary>
		/// The game definition ships in the data folder as a template file.
		/// </summary>
		public const string GameDefinitionFile = "GameDefinition.prefab.json";

		/// <summary>
		/// The name of the game definition's child object that holds the settings.
		/// </summary>
		public const string SettingsName = "Settings";

		Task<GameObject> loading;

		/// <summary>
		/// Starts loading the game definition into a world of its own, hidden and headless; the
		/// definition is there once IsLoaded is true, a few frames later.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnCreate()
		{
			this.GameDefinitionWorld = new World(true, false, null, null, true);
			GameApplication.Instance.Worlds.Add(this.GameDefinitionWorld);
			this.loading = this.GameDefinitionWorld.CreateAsync(GameDefinitionFile, "GameDefinition");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnUpdate(double dt)
		{
			if (this.loading == null || !this.loading.IsCompleted)
				return;

			// A missing or broken definition leaves GameDefinition null; the start goes on without it.
			if (this.loading.Status == TaskStatus.RanToCompletion)
				this.GameDefinition = this.loading.Result;
			if (this.loading.IsFaulted)
				Log.Error("GameDefinitionSystem", "The game definition could not be loaded: " + this.loading.Exception.GetBaseException().Message);
			this.loading = null;
			this.IsLoaded = true;

			if (this.GameDefinition == null)
			{
				Log.Warning("GameDefinitionSystem", "No game definition: " + GameDefinitionFile + " is missing");
				return;
			}
			this.GameDefinitionComponent = this.GameDefinition.GetComponent<GameDefinitionComponent>();
			this.Settings = this.GameDefinition.GetChild(SettingsName);
			// Its appliers (the settings' among them) were made with it in OnCreate, before the
			// performance options system that depends on this one: they join it now that it is there.
			foreach (var applier in this.GameDefinition.GetComponentsInChildren<IPerformanceOptionApplier>())
				GameApplication.Instance.FindSystem<PerformanceOptionSystem>()?.AddApplier(applier);
			Log.Info("Game definition loaded: " + this.GameName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnDestroy()
		{
			this.loading = null;
			// The application disposes the worlds it still holds when it is destroyed itself.
			if (this.gameDefinitionWorld != null && GameApplication.Instance.Worlds.Remove(this.gameDefinitionWorld))
				this.gameDefinitionWorld.Dispose();
			this.gameDefinitionWorld = null;
			this.gameDefinition = null;
		}

		/// <summary>
		/// True once the game definition has been read, or found missing.
		/// </summary>
		public bool IsLoaded { get; private set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Save()
		{
			// The definition is written back to the template file it was made from.
			var template = this.GameDefinition?.Template;
			if (template == null)
			{
				Log.Warning("GameDefinitionSystem", "No game definition template to save");
				return;
			}
			template.Save();
		}

		/// <summary>
		/// Gets the game definition GameObject
		/// </summary>
		public GameObject GameDefinition
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return gameDefinition; }
			// The setter is private, so only this class can replace the definition or its world.
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { gameDefinition = value; }
		}

		/// <summary>
		/// Gets the game definition world
		/// </summary>
		public World GameDefinitionWorld
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return gameDefinitionWorld; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { gameDefinitionWorld = value; }
		}

		/// <summary>
		/// Gets the settings GameObject that will be applied on loading
		/// </summary>
		public GameObject Settings { [MethodImpl(MethodImplOptions.NoInlining)]get; private set; }

		GameObject gameDefinition;
		World gameDefinitionWorld;

		public string GameName { [MethodImpl(MethodImplOptions.NoInlining)]get { return this.GameDefinitionComponent?.GameName; } }
		public string GameProfileSelector { [MethodImpl(MethodImplOptions.NoInlining)]get { return this.GameDefinitionComponent?.GameProfileSelector; } }
		public GameDefinitionComponent GameDefinitionComponent { [MethodImpl(MethodImplOptions.NoInlining)]get; private set; }
	}
}
