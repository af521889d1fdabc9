using System;
using System.Linq;
using System.Threading;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.World
{
	/// <summary>
	/// A world on the native stand-in: its objects and their components as they join and leave
	/// the tree, the per-frame update (time, pause and resume), and a level that isn't there.
	/// </summary>
	public class WorldTests : IDisposable
	{
		private readonly SynchronizationContext previousContext = SynchronizationContext.Current;
		private readonly Ixtarex.Engine.World world;

		public WorldTests()
		{
			Stubs.NativeStandIn.Map(typeof(Ixtarex.Engine.World).Assembly);
			SynchronizationContext.SetSynchronizationContext(new GameSynchronizationContext());
			this.world = new Ixtarex.Engine.World(headless: true);
		}

		public void Dispose()
		{
			this.world.Dispose();
			SynchronizationContext.SetSynchronizationContext(this.previousContext);
		}

		class Counter : Component
		{
			public int Updates;
			public Time LastDelta;

			public override void OnUpdate()
			{
				this.Updates++;
				this.LastDelta = Time.DeltaTime;
			}
		}

		private Counter AddCounter(string name)
		{
			var gameObject = new GameObject(this.world, name);
			var counter = gameObject.AddComponent<Counter>();
			this.world.Root.AddChild(gameObject);
			return counter;
		}

		[Fact]
		public void ObjectsAddedAreFoundAndUpdatedAndObjectsRemovedAreNeither()
		{
			GameObject added = null, removed = null;
			this.world.AnyObjectAdded += (sender, e) => added = e.Item;
			this.world.AnyObjectRemoved += (sender, e) => removed = e.Item;
			var group = this.world.GetComponentGroup(type => typeof(Counter).IsAssignableFrom(type), Tuple.Create("counters"));

			var counter = this.AddCounter("a");
			var gameObject = counter.GameObject;

			Assert.Same(gameObject, added);
			Assert.Contains(gameObject, GameObject.FromWorld(this.world, Recursion.PreOrder));
			Assert.True(group.Contains(counter));
			this.world.Update(0.1);
			Assert.Equal(1, counter.Updates);

			this.world.Root.RemoveChild(gameObject);
			this.world.Update(0.1);

			Assert.Same(gameObject, removed);
			Assert.DoesNotContain(gameObject, GameObject.FromWorld(this.world, Recursion.PreOrder));
			Assert.False(group.Contains(counter));
			Assert.Equal(1, counter.Updates);
		}

		/// <summary>
		/// A group's listeners hear once of a component joining, the first of its type too.
		/// </summary>
		[Fact]
		public void AGroupTellsOnceOfTheFirstComponentOfATypeJoining()
		{
			var group = this.world.GetComponentGroup(type => typeof(Counter).IsAssignableFrom(type), Tuple.Create("counters"));
			int joined = 0;
			group.ComponentAdded += (component, g) => joined++;

			this.AddCounter("a");

			Assert.Equal(1, joined);
		}

		[Fact]
		public void ADisabledObjectIsNotUpdatedUntilItIsEnabledAgainUnlessItLeftTheWorldMeanwhile()
		{
			var counter = this.AddCounter("a");

			counter.GameObject.Enabled = false;
			this.world.Update(0.1);
			Assert.Equal(0, counter.Updates);

			counter.GameObject.Enabled = true;
			this.world.Update(0.1);
			Assert.Equal(1, counter.Updates);

			counter.GameObject.Enabled = false;
			this.world.Root.RemoveChild(counter.GameObject);
			counter.GameObject.Enabled = true;
			this.world.Update(0.1);
			Assert.Equal(1, counter.Updates);
		}

		[Fact]
		public void SearchFindsNamedObjectsAtTheTopOrBelowAndSkipsDisabledOnesWhenAsked()
		{
			var top = new GameObject(this.world, "Tile");
			var board = new GameObject(this.world, "Board");
			var nested = new GameObject(this.world, "Tile") { Enabled = false };
			board.AddChild(nested);
			this.world.Root.AddChild(top);
			this.world.Root.AddChild(board);
			var found = new System.Collections.Generic.List<GameObject>();

			this.world.SearchForGameObjects("Tile", false, found.Add, false);
			Assert.Equal(new[] { top }, found);
			found.Clear();
			this.world.SearchForGameObjects("Tile", true, found.Add, false);
			Assert.Equal(new[] { top, nested }, found);
			found.Clear();
			this.world.SearchForGameObjects("Tile", true, found.Add);
			Assert.Equal(new[] { top }, found);
		}

		[Fact]
		public void UpdateSetsTheFrameTimeAndAdvancesTheWorldClock()
		{
			var counter = this.AddCounter("a");
			bool ran = false;
			this.world.TimeManager.Add(Time.FromSeconds(0.3), () => ran = true);

			this.world.Update(0.25);
			Assert.Equal(0.25, counter.LastDelta.Seconds, 5);
			Assert.Equal(0.25, Time.DeltaTime.Seconds, 5);
			Assert.False(ran);

			this.world.Update(0.25);
			Assert.Equal(0.5, this.world.TimeManager.Now, 5);
			Assert.True(ran);
		}

		/// <summary>
		/// The late-update listeners of an object run once a frame, with its own world's
		/// update (not again with every other world's), and a destroyed object is let go.
		/// </summary>
		[Fact]
		public void LateListenersRunOnceAFrameWithTheirWorldAndADestroyedObjectIsLetGo()
		{
			int late = 0;
			this.AddCounter("a").GameObject.UpdateLateListeners += () => late++;
			SynchronizationContext.SetSynchronizationContext(this.world.Context);
			using (var other = new Ixtarex.Engine.World(headless: true))
			{
				this.world.Update(0.1);
				other.Update(0.1);
			}
			Assert.Equal(1, late);

			var destroyed = this.ListenAndDestroy();
			this.world.Update(0.1);
			Assert.True(LetGo(destroyed));
		}

		/// <summary>
		/// Whether the object is collected. Another test's frame, on another thread, may hold it a
		/// moment longer (a copy of a shared list of listeners): it is collected again a few times
		/// before the answer is no.
		/// </summary>
		internal static bool LetGo(WeakReference reference)
		{
			for (int attempt = 0; attempt < 20 && reference.IsAlive; attempt++)
			{
				Thread.Sleep(attempt * 10);
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();
			}
			return !reference.IsAlive;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private WeakReference ListenAndDestroy()
		{
			var gameObject = this.AddCounter("b").GameObject;
			gameObject.UpdateLateListeners += () => { };
			gameObject.Destroy();
			return new WeakReference(gameObject);
		}

		[Fact]
		public void ACallAskedForTwiceBeforeTheNextUpdateRunsOnceThen()
		{
			var gameObject = this.AddCounter("a").GameObject;
			var calls = new System.Collections.Generic.List<object>();
			Action<object> reload = argument => calls.Add(argument);

			gameObject.Scheduler.CallOnce(reload, "bank");
			gameObject.Scheduler.CallOnce(reload, "bank");
			gameObject.Scheduler.CallOnce(reload, "other");
			Assert.Empty(calls);

			this.world.Update(0.1);
			Assert.Equal(new object[] { "bank", "other" }, calls);
			this.world.Update(0.1);
			Assert.Equal(2, calls.Count);
		}

		[Fact]
		public void PauseNowStopsTheComponentsUntilResumeNowWhichCallsTheDelegateOnce()
		{
			var counter = this.AddCounter("a");
			int resumed = 0;

			this.world.PauseNow(() => resumed++);
			this.world.PauseNow(() => resumed += 10);
			this.world.Update(0.1);
			Assert.Equal(0, counter.Updates);

			this.world.ResumeNow();
			this.world.ResumeNow();
			this.world.Update(0.1);
			Assert.Equal(1, counter.Updates);
			Assert.Equal(1, resumed);

			this.world.Pause();
			this.world.Update(0.1);
			this.world.Unpause();
			this.world.Update(0.1);
			Assert.Equal(2, counter.Updates);
		}

		[Fact]
		public void ALevelThatIsNotThereRaisesLoadingSceneThenLoadingErrorAndNotLoadedScene()
		{
			LevelArguments failed = null;
			Exception error = null;
			bool loaded = false;
			var phase = (Ixtarex.Engine.World.LoadingEventArgs.eType?)null;
			this.world.LoadingScene += (sender, e) => phase = e.Phase;
			this.world.LoadingError += (parameters, e) => { failed = parameters; error = e; };
			this.world.LoadedScene += (sender, e) => loaded = true;
			var arguments = new LevelArguments("Levels/NoSuchLevel");

			this.world.LoadLevel(arguments);

			Assert.Equal(Ixtarex.Engine.World.LoadingEventArgs.eType.Pre, phase);
			Assert.Same(arguments, failed);
			// Its error is the missing file's, not a fault of the load itself.
			var missing = Assert.IsType<Ixtarex.Templates.TemplateException>(error.GetBaseException());
			Assert.Equal("Missing template " + System.IO.Path.Combine("Levels/NoSuchLevel", "Level.json"), missing.Message);
			Assert.False(loaded);
		}

		/// <summary>
		/// An object with a LOD component whose preset is not named is updated without fault.
		/// </summary>
		[Fact]
		public void ALodComponentWithoutAPresetIsUpdatedWithoutFault()
		{
			var faults = new System.Collections.Generic.List<Exception>();
			this.world.ExceptionOccured += (sender, e) => faults.Add(e.Exception);
			var gameObject = new GameObject(this.world, "tree");
			gameObject.AddComponent<LODComponent>();
			this.world.Root.AddChild(gameObject);

			this.world.Update(0.1);
			this.world.Update(0.1);

			// Other systems' components run in the world too; only the LOD component's faults count.
			Assert.DoesNotContain(faults, fault => fault.StackTrace.Contains(nameof(LODComponent)));
		}

		/// <summary>
		/// The cameras the render thread walks when it stops: each camera added to a game object is
		/// listed until it is destroyed.
		/// </summary>
		[Fact]
		public void CamerasAreListedFromCreationUntilDestroyed()
		{
			var gameObject = new GameObject(this.world, "camera");
			this.world.Root.AddChild(gameObject);
			var camera = gameObject.AddComponent<CameraComponent>();

			Assert.Contains(camera, CameraComponent.All);
			Assert.NotEqual(IntPtr.Zero, camera.Self);

			camera.Destroy();

			Assert.DoesNotContain(camera, CameraComponent.All);
		}

		/// <summary>
		/// A camera turned by yaw and pitch (set outright, or orbiting a point) stays upright,
		/// as LookAt keeps it.
		/// </summary>
		[Fact]
		public void YawAndPitchTurnTheCameraWithoutTurningItUpsideDown()
		{
			var gameObject = new GameObject(this.world, "camera");
			this.world.Root.AddChild(gameObject);
			var camera = gameObject.AddComponent<CameraComponent>();

			camera.SetYawPitch(Angle.FromDegrees(0), Angle.FromDegrees(0));
			Assert.Equal(Quaternion.Identity, gameObject.LocalRotation);

			camera.SetYawPitch(Angle.FromDegrees(90), Angle.FromDegrees(0));
			Assert.Equal(1f, (gameObject.LocalRotation * Vector3.Up).Y, 4);

			camera.Orbit(Vector3.Zero, Angle.FromDegrees(45), Angle.FromDegrees(30), Angle.FromDegrees(89));
			Assert.True((gameObject.WorldRotation * Vector3.Up).Y > 0);
		}
	}
}
