using System;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// The engine makes the game's UI root: the class that RootClassName names, put on the stage.
	/// </summary>
	public class UIRootTests : IDisposable
	{
		private readonly SynchronizationContext previousContext = SynchronizationContext.Current;
		private readonly Ixtarex.Engine.World world;

		public class NamedRoot : MovieClip
		{
			public static NamedRoot Made;
			public bool OnStage;

			public NamedRoot()
			{
				Made = this;
				AddedToStage += (sender, e) => OnStage = true;
			}
		}

		public UIRootTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			SynchronizationContext.SetSynchronizationContext(new GameSynchronizationContext());
			this.world = new Ixtarex.Engine.World(headless: true);
		}

		public void Dispose()
		{
			this.world.Dispose();
			SynchronizationContext.SetSynchronizationContext(this.previousContext);
		}

		[Fact]
		public void TheSwfComponentMakesTheNamedRootAndPutsItOnTheStage()
		{
			var holder = new GameObject(this.world, "UI");
			this.world.Root.AddChild(holder);
			var swf = holder.AddComponent<SWFComponent>();
			swf.RootClassName = typeof(NamedRoot).FullName;
			NamedRoot.Made = null;

			// The stage makes its own world, which the engine thread's context must hold.
			SynchronizationContext.SetSynchronizationContext(new GameSynchronizationContext());
			swf.OnUpdate();

			Assert.NotNull(NamedRoot.Made);
			Assert.True(NamedRoot.Made.OnStage);
		}
	}
}
