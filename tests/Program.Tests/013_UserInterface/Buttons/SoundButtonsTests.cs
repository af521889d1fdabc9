/*
 * Each sound test runs inside a game world, clears the sound choice kept in secure storage, builds
 * a SoundManager on a holder object and drives the buttons by dispatching touch taps. The options
 * test uses a subclass that fills the screen's controls and calls its stage handlers directly. It
 * records which registered page each tap opens on a fresh menu stack, then kills by reflection the
 * tweens those taps started before the world ends.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Game.Components;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Program.Tests.GameModel;
using UserInterface.Buttons;
using UserInterface.Components;
using UserInterface.Screens;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// The options' music and sound buttons switch the game's sound manager, which keeps the
	/// choice and sets the sound's volumes by it; on the stage, the options' other buttons open
	/// their pages on the menu stack, and nothing once off it; the options' data reads the game
	/// options by name, with the default for one not given.
	/// </summary>
	[Collection("Start")]
	public class SoundButtonsTests
	{
		[Fact]
		public void TappingMusicOffReachesTheSoundManagerAndIsKeptWhileTheEffectsStayOn()
		{
			GameRun.InWorld(application =>
			{
				// Clearing the kept choice first means a choice stored by an earlier test can't
				// decide this manager's starting state.
				SecureStorage.DeleteValue(nameof(SoundManager));
				var holder = new GameObject(application.World, "Sound");
				application.World.Root.AddChild(holder);
				var soundManager = holder.AddComponent<SoundManager>();
				// Reuses the world's preferences component if one exists, so the assertions read
				// the same component whose volume the tap changes.
				var preferences = application.World.Root.FindComponent<UserPreferencesComponent>() ?? holder.AddComponent<UserPreferencesComponent>();
				var music = new ButtonMusic { line = new MovieClip() };

				music.DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));

				Assert.False(soundManager.IsMusicEnabled);
				Assert.Equal(0f, preferences.MusicVolume);
				Assert.True(soundManager.IsSfxAmbEnabled);
				// The line over the button shows while music is off, and hides once music is back
				// on.
				Assert.True(music.line.visible);

				// Turning all audio off leaves the music switch free: the next music tap still
				// turns music on at volume 1.
				new ButtonSound().DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));
				Assert.False(soundManager.IsAudioEnabled);

				music.DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));
				Assert.True(soundManager.IsMusicEnabled);
				Assert.Equal(1f, preferences.MusicVolume);
				Assert.False(music.line.visible);
			});
		}

		[Fact]
		public void TheSoundChoiceIsKeptForTheNextSoundManager()
		{
			GameRun.InWorld(application =>
			{
				SecureStorage.DeleteValue(nameof(SoundManager));
				var holder = new GameObject(application.World, "Sound");
				application.World.Root.AddChild(holder);
				var preferences = holder.AddComponent<UserPreferencesComponent>();
				// Music is turned off on a first manager, which is then destroyed. Raising the
				// volume to 1 afterwards lets the test show that the next manager sets it back to
				// 0 from the kept choice.
				holder.AddComponent<SoundManager>().IsMusicEnabled = false;
				holder.GetComponent<SoundManager>().Destroy();
				preferences.MusicVolume = 1f;

				var next = holder.AddComponent<SoundManager>();

				Assert.False(next.IsMusicEnabled);
				Assert.True(next.IsSfxAmbEnabled);
				Assert.Equal(0f, preferences.MusicVolume);
			});
		}

		/// <summary>
		/// Fills the fields the screen's handlers touch with bare controls, and exposes the
		/// protected stage handlers so the screen can be put on and taken off the stage by hand.
		/// </summary>
		sealed class ShownOptions : Options
		{
			public ShownOptions()
			{
				textTitle = new Textfield();
				btnClose = new UIButton();
				btnCredits = new UIButton();
				btnCustomerCare = new UIButton();
				btnLanguage = new UIButton();
			}

			public void Show() => OnAddedToStage(this, EventArgs.Empty);

			public void Hide() => OnRemovedFromStage(this, EventArgs.Empty);
		}

		[Fact]
		public void OnTheStageTheOptionsButtonsOpenTheirPagesAndOffItNothing()
		{
			GameRun.InWorld(application =>
			{
				var stack = new MenuStack { DefaultContainer = new Sprite() };
				var opened = new List<string>();
				// Each provider records its page key when the stack asks for it, so the list shows
				// which taps opened a page and in what order.
				foreach (string page in new[] { "Credits", "CustomerCare", "LanguageSelector" })
					stack.RegisterProvider(page, () => { opened.Add(page); return new UIMenu(); });
				var options = new ShownOptions();
				options.Show();

				foreach (UIButton button in new[] { options.btnCredits, options.btnCustomerCare, options.btnLanguage })
					button.DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));
				// The top is read before the screen leaves the stage. After that a tap must open
				// nothing, which the three-entry list checks.
				var top = stack.top.key;
				options.Hide();
				options.btnCredits.DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));

				// Each tap dropped the title on the tweens' shared clock; its sequences are ended
				// here, so that no other test's frames run their callbacks.
				var playing = (List<Tween>)typeof(Tween).GetField("playing", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
				var target = typeof(Tween).GetField("target", BindingFlags.Instance | BindingFlags.NonPublic);
				foreach (Tween tween in playing.FindAll(tween => tween != null && target.GetValue(tween) == options.textTitle))
					tween.Kill();

				Assert.Equal(new[] { "Credits", "CustomerCare", "LanguageSelector" }, opened);
				Assert.Equal("LanguageSelector", top);
			});
		}

		[Fact]
		public void AnOptionNotGivenReadsAsItsDefault()
		{
			// Both reads return the default passed in, once as an int and once as a string.
			Assert.Equal(100, Options.Instance.GetData<int>("serviceManagerIdleTime", 100));
			Assert.Equal("true", Options.Instance.GetData("performEveRequest", "true"));
		}
	}
}
