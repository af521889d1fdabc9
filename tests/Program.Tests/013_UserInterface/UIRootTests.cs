/*
 * Runs the engine's UI root set-up in a headless world. The constructor installs a
 * GameSynchronizationContext and builds the world, Dispose tears both down, and MakeRoot has an
 * SWFComponent build NamedRoot from its class name on one update. The tests then hang objects
 * under that root to show that back-key taps, language-change refreshes and photo-button labels
 * depend on being on the stage.
 */
using System;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// The engine makes the game's UI root: the class that RootClassName names, put on the stage;
	/// the screens on it hand the back key to their back-key handlers.
	/// </summary>
	public class UIRootTests : IDisposable
	{
		/// <summary>
		/// Captured before the constructor replaces the thread's context, so Dispose can put it
		/// back.
		/// </summary>
		private readonly SynchronizationContext previousContext = SynchronizationContext.Current;
		private readonly Ixtarex.Engine.World world;

		public class NamedRoot : MovieClip
		{
			/// <summary>
			/// The engine constructs the root from a name, so the constructor stores itself here
			/// for MakeRoot to return; MakeRoot clears it first.
			/// </summary>
			public static NamedRoot Made;
			public bool OnStage;

			public NamedRoot()
			{
				Made = this;
				AddedToStage += (sender, e) => OnStage = true;
			}
		}

		class CountingLabel : UITextField
		{
			public int Refreshes;

			public override void RefreshText()
			{
				this.Refreshes++;
			}
		}

		class BackScreen : UIMenu
		{
			public InteractiveObject Back;

			/// <summary>
			/// Returns whatever object the test sets, so the handler can be off the stage or
			/// hidden.
			/// </summary>
			public override InteractiveObject BackKeyHandler => this.Back;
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

		private NamedRoot MakeRoot()
		{
			var holder = new GameObject(this.world, "UI");
			this.world.Root.AddChild(holder);
			var swf = holder.AddComponent<SWFComponent>();
			swf.RootClassName = typeof(NamedRoot).FullName;
			NamedRoot.Made = null;

			// The stage makes its own world, which the engine thread's context must hold.
			SynchronizationContext.SetSynchronizationContext(new GameSynchronizationContext());
			// A single update constructs the root and raises AddedToStage on it.
			swf.OnUpdate();
			return NamedRoot.Made;
		}

		[Fact]
		public void TheSwfComponentMakesTheNamedRootAndPutsItOnTheStage()
		{
			NamedRoot root = this.MakeRoot();

			Assert.NotNull(root);
			Assert.True(root.OnStage);
		}

		[Fact]
		public void TheBackKeyTapsTheScreensHandlerOnlyWhileItIsOnTheStageAndShows()
		{
			NamedRoot root = this.MakeRoot();
			var back = new Sprite();
			int taps = 0;
			back.TouchTap += (sender, e) => taps++;
			var screen = new BackScreen { Back = back };

			// Back is not yet under the root, so the key does nothing.
			screen.ProcessBackKey();
			Assert.Equal(0, taps);

			root.AddChild(back);
			screen.ProcessBackKey();
			Assert.Equal(1, taps);

			back.Visible = false;
			screen.ProcessBackKey();
			Assert.Equal(1, taps);
		}

		[Fact]
		public void ALabelOnTheStageIsRefreshedWhenTheLanguageChanges()
		{
			NamedRoot root = this.MakeRoot();
			var label = new CountingLabel { tf = new Ixtarex.Engine.UI.Flash.Text.Textfield() };
			var localization = new GameObject(this.world, "Localization").AddComponent<LocalizationComponent>();

			root.AddChild(label);
			// Adding the label to the stage refreshes it once; each language change while it is
			// there adds one, and after removal none do.
			Assert.Equal(1, label.Refreshes);
			localization.SetLanguage(LanguageInfo.French, forceUpdate: true);
			Assert.Equal(2, label.Refreshes);

			root.RemoveChild(label);
			localization.SetLanguage(LanguageInfo.English, forceUpdate: true);
			Assert.Equal(2, label.Refreshes);
		}

		[Fact]
		public void APhotoFrameLabelsItsPhotoButtonWhenItIsPutOnTheStage()
		{
			NamedRoot root = this.MakeRoot();
			// The label set here is what the frame must replace when it is added.
			var frame = new global::UserInterface.MovieClips.NarrativePhotoFrame { btnPhoto = new UIButton { Label = "set in the movie" } };

			root.AddChild(frame);

			// No string table holds the photo text here, so the label is the localization's answer.
			Assert.Equal(global::UserInterface.Localization.Get("text_ui_popup_photo"), frame.btnPhoto.Label);
		}
	}
}
