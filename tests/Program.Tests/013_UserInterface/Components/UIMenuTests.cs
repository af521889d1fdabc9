using System;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// The back key reaches the screen on top, which taps its back-key handler while that stands on
	/// the stage and shows.
	/// </summary>
	public class UIMenuTests : IDisposable
	{
		private readonly SynchronizationContext previousContext = SynchronizationContext.Current;
		private readonly Ixtarex.Engine.World world;

		public class StageRoot : MovieClip
		{
			public static StageRoot Made;

			public StageRoot()
			{
				Made = this;
			}
		}

		class BackScreen : UIMenu
		{
			public InteractiveObject Back;

			public override InteractiveObject BackKeyHandler => this.Back;
		}

		public UIMenuTests()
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
		public void TheBackKeyTapsTheHandlerOnlyWhileItIsOnTheStageAndShows()
		{
			var holder = new GameObject(this.world, "UI");
			this.world.Root.AddChild(holder);
			var swf = holder.AddComponent<SWFComponent>();
			swf.RootClassName = typeof(StageRoot).FullName;
			SynchronizationContext.SetSynchronizationContext(new GameSynchronizationContext());
			swf.OnUpdate();

			var back = new Sprite();
			int taps = 0;
			back.TouchTap += (sender, e) => taps++;
			var screen = new BackScreen { Back = back };

			screen.ProcessBackKey();
			Assert.Equal(0, taps);

			StageRoot.Made.AddChild(back);
			screen.ProcessBackKey();
			Assert.Equal(1, taps);

			back.Visible = false;
			screen.ProcessBackKey();
			Assert.Equal(1, taps);
		}
	}
}
