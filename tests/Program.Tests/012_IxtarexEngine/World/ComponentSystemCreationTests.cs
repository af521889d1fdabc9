using System;
using System.Linq;
using System.Threading;
using Game.DataTables;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.World
{
	/// <summary>
	/// The world's creation of component systems: the program's component types are described, the
	/// worlds hear of the systems among them, and each system is made as its creation mode says.
	/// </summary>
	public class ComponentSystemCreationTests
	{
		[System.ComponentModel.Browsable(false)]
		[ComponentSystem]
		class NeededSystem : ComponentSystem
		{
		}

		[ComponentSystem(ComponentSystemCreationMode.Game)]
		class GameSystem : Component
		{
		}

		[RequiredSystem(typeof(NeededSystem)), RequiredSystem(typeof(GameSystem))]
		class Needy : Component
		{
		}

		private static Ixtarex.Engine.World CreateWorld()
		{
			Stubs.NativeStandIn.Map(typeof(Ixtarex.Engine.World).Assembly);
			SynchronizationContext.SetSynchronizationContext(new GameSynchronizationContext());
			// As the application makes its main world: with its world components.
			return new Ixtarex.Engine.World(headless: true, createWorldComponents: true);
		}

		private static T[] Systems<T>(Ixtarex.Engine.World world) where T : Component
		{
			return GameObject.FromWorld(world, Recursion.PreOrder).SelectMany(go => go.GetComponents()).OfType<T>().Where(c => !c.Destroyed).ToArray();
		}

		private static void AddObjectWith<T>(Ixtarex.Engine.World world) where T : Component
		{
			var gameObject = new GameObject(world, typeof(T).Name);
			gameObject.AddComponent<T>();
			world.Root.AddChild(gameObject);
		}

		[Fact]
		public void TheProgramsComponentTypesGiveTheWorldsMadeAfterThemTheirSystems()
		{
			var previousContext = SynchronizationContext.Current;
			var assemblies = new ComponentAssemblies();
			ComponentAssemblies.GameAssembliesInfo.Add(new ComponentAssemblies.GameAssemblyInfo(typeof(Ixtarex.Engine.World).Assembly.Location, null, null, null, null, true));
			ComponentAssemblies.ReloadGameAssembly();
			((ISystem)assemblies).OnCreate();
			var world = CreateWorld();
			try
			{
				// Created always: there from the start, once.
				Assert.Single(Systems<ShadowMapSystem>(world));
				Assert.Empty(Systems<LightManagerComponent>(world));

				// Required by meshes: made with the first one, not again with the second.
				AddObjectWith<MeshComponent>(world);
				AddObjectWith<MeshComponent>(world);
				Assert.Single(Systems<LightManagerComponent>(world));
				Assert.Same(world.Root.Children[0], Systems<LightManagerComponent>(world)[0].GameObject.Parent);

				// A data table of the game is no world's to make.
				Assert.Empty(Systems<LevelChallengeLevelDataTable>(world));
			}
			finally
			{
				world.Dispose();
				SynchronizationContext.SetSynchronizationContext(previousContext);
			}
		}

		[Fact]
		public void ARequiredSystemDescribedLaterIsMadeForTheComponentsThatNeedItAndMadeAgainOnceDestroyed()
		{
			var previousContext = SynchronizationContext.Current;
			var world = CreateWorld();
			try
			{
				// The world was there before the types were described; it hears of them now.
				TypeDescription.Get(typeof(NeededSystem));
				TypeDescription.Get(typeof(GameSystem));

				AddObjectWith<Needy>(world);
				AddObjectWith<Needy>(world);
				var made = Assert.Single(Systems<NeededSystem>(world));
				// Named as required, but not created in the Required mode: not made by the need.
				Assert.Empty(Systems<GameSystem>(world));

				made.Destroy();
				AddObjectWith<Needy>(world);
				Assert.NotSame(made, Assert.Single(Systems<NeededSystem>(world)));
			}
			finally
			{
				world.Dispose();
				SynchronizationContext.SetSynchronizationContext(previousContext);
			}
		}
	}
}
