using Game.Components;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Program.Tests.GameModel;
using UserInterface.Buttons;
using UserInterface.Screens;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// The options' music and sound buttons switch the game's sound manager, which keeps the
	/// choice and sets the sound's volumes by it; the options' data reads the game options by
	/// name, with the default for one not given.
	/// </summary>
	[Collection("Start")]
	public class SoundButtonsTests
	{
		[Fact]
		public void TappingMusicOffReachesTheSoundManagerAndIsKeptWhileTheEffectsStayOn()
		{
			GameRun.InWorld(application =>
			{
				var holder = new GameObject(application.World, "Sound");
				application.World.Root.AddChild(holder);
				var soundManager = holder.AddComponent<SoundManager>();
				var preferences = application.World.Root.FindComponent<UserPreferencesComponent>() ?? holder.AddComponent<UserPreferencesComponent>();
				var music = new ButtonMusic { line = new MovieClip() };

				music.DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));

				Assert.False(soundManager.IsMusicEnabled);
				Assert.Equal(0f, preferences.MusicVolume);
				Assert.True(soundManager.IsSfxAmbEnabled);
				Assert.True(music.line.visible);

				new ButtonSound().DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));
				Assert.False(soundManager.IsAudioEnabled);

				music.DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));
				Assert.True(soundManager.IsMusicEnabled);
				Assert.Equal(1f, preferences.MusicVolume);
				Assert.False(music.line.visible);
			});
		}

		[Fact]
		public void AnOptionNotGivenReadsAsItsDefault()
		{
			Assert.Equal(100, Options.Instance.GetData<int>("serviceManagerIdleTime", 100));
			Assert.Equal("true", Options.Instance.GetData("performEveRequest", "true"));
		}
	}
}
