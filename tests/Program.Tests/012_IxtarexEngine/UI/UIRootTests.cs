using System;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Program.Tests.UI
{
	/// <summary>
	/// A SWF component on a game object of a world: given a movie that isn't there, it makes an
	/// empty root on its stage, draws what is put there, and each frame of the world steps the UI
	/// timers, and with them the tweens.
	/// </summary>
	public class UIRootTests : IDisposable
	{
		private readonly SynchronizationContext previousContext = SynchronizationContext.Current;
		private readonly Ixtarex.Engine.World world;

		public UIRootTests()
		{
			Stubs.NativeStandIn.Map(typeof(SWFComponent).Assembly);
			SynchronizationContext.SetSynchronizationContext(new GameSynchronizationContext());
			this.world = new Ixtarex.Engine.World(headless: true);
		}

		/// <summary>
		/// The stage makes its own world, on the engine's thread.
		/// </summary>
		private static void OnEngineThread()
		{
			if (!(SynchronizationContext.Current is GameSynchronizationContext))
				SynchronizationContext.SetSynchronizationContext(new GameSynchronizationContext());
		}

		public void Dispose()
		{
			this.world.Dispose();
			SynchronizationContext.SetSynchronizationContext(this.previousContext);
		}

		/// <summary>
		/// A SWF component on an object of the world, given a movie that isn't there.
		/// </summary>
		private SWFComponent AddUIRoot(EventHandler rootCreated = null)
		{
			OnEngineThread();
			var gameObject = new GameObject(this.world, "ui");
			var component = gameObject.AddComponent<SWFComponent>();
			this.world.Root.AddChild(gameObject);
			component.RootCreated += rootCreated;
			component.File = "missing-menu.swf";
			return component;
		}

		[Fact]
		public void AMissingMovieGivesAnEmptyRootOnTheStageAndFramesStepTheTimers()
		{
			bool created = false;
			var component = this.AddUIRoot((sender, e) => created = true);

			this.world.Update(0.1);

			Assert.True(created);
			Assert.NotNull(component.Stage);
			var root = Assert.IsType<DisplayObjectContainer>(Assert.Single(component.Stage.Children));
			Assert.Equal(0, root.NumChildren);
			Assert.Same(component.Stage, root.Stage);

			var panel = new Sprite();
			panel.Graphics.BeginFill(0x336699);
			panel.Graphics.DrawRect(10, 20, 30, 40);
			panel.Graphics.EndFill();
			root.AddChild(panel);
			component.OnRender(default(RenderInfo));
			var drawn = panel.Graphics.LocalBounds;
			Assert.Equal(new[] { 10f, 20f, 30f, 40f }, new[] { drawn.x, drawn.y, drawn.width, drawn.height });

			var timer = new Ixtarex.Engine.UI.Flash.Display.Timer(150) { UseGameTime = true };
			int ticks = 0;
			timer.Tick += (sender, e) => ticks++;
			timer.Start();
			this.world.Update(0.1);
			Assert.Equal(0, ticks);
			this.world.Update(0.1);
			Assert.Equal(1, ticks);
		}

		public class Target
		{
			public float X;
		}

		[Fact]
		public void ATweenRunsToItsEndOverTheFramesOfTheUIRootsWorld()
		{
			this.AddUIRoot();
			this.world.Update(0.02);

			var target = new Target();
			var tween = new Ixtarex.Engine.UI.Animation.Tween(target, 0.1f, new Ixtarex.Engine.UI.Animation.TweenProperties(new { X = 10f }));
			int completed = 0;
			tween.Complete += sender => completed++;
			tween.Play();
			var watch = System.Diagnostics.Stopwatch.StartNew();
			while (completed == 0 && watch.ElapsedMilliseconds < 5000)
			{
				Thread.Sleep(20);
				this.world.Update(0.02);
			}

			Assert.Equal(1, completed);
			Assert.Equal(10f, target.X);
		}
	}
}
