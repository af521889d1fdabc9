using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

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

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnCreate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnUpdate(double dt)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnDestroy()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Save()
		{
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
		public GameObject Settings { [MethodImpl(MethodImplOptions.NoInlining)]get; }

		GameObject gameDefinition;
		World gameDefinitionWorld;

		public string GameName { [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public string GameProfileSelector { [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public GameDefinitionComponent GameDefinitionComponent { [MethodImpl(MethodImplOptions.NoInlining)]get; }
	}
}
