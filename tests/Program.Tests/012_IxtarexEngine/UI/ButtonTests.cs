/*
 * Builds a headless world with an SWFComponent and, after one update, uses its stage's first child
 * as the root that buttons and a check box are added to. The tests then drive them by dispatching
 * touches directly and record the events they raise. Each test instance installs a
 * GameSynchronizationContext for its run. Dispose disposes the world and restores the context that
 * was current before.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Xunit;

namespace Program.Tests.UI
{
	/// <summary>
	/// A button on a UI root's stage is driven by the display list's touches: a touch going down
	/// presses it and a tap releases and clicks it, unless a release listener has taken the
	/// button away.
	/// </summary>
	public class ButtonTests : IDisposable
	{
		/// <summary>
		/// Captured at construction so Dispose can put back whatever context was current before.
		/// </summary>
		private readonly SynchronizationContext previousContext = SynchronizationContext.Current;
		private readonly Ixtarex.Engine.World world;
		private readonly DisplayObjectContainer root;

		public ButtonTests()
		{
			Stubs.NativeStandIn.Map(typeof(SWFComponent).Assembly);
			SynchronizationContext.SetSynchronizationContext(new GameSynchronizationContext());
			this.world = new Ixtarex.Engine.World(headless: true);
			var gameObject = new GameObject(this.world, "ui");
			var component = gameObject.AddComponent<SWFComponent>();
			this.world.Root.AddChild(gameObject);
			component.File = "missing-menu.swf";
			// The update with the file set comes before the stage's first child is read as the
			// root.
			this.world.Update(0.1);
			this.root = (DisplayObjectContainer)component.Stage.Children[0];
		}

		public void Dispose()
		{
			this.world.Dispose();
			SynchronizationContext.SetSynchronizationContext(this.previousContext);
		}

		private static List<string> Listen(Button button)
		{
			var heard = new List<string>();
			// Records all three event types as they fire, in order, in one list that is returned
			// to the test.
			foreach (var type in new[] { ButtonEventArgs.PRESS, ButtonEventArgs.RELEASE_OUTSIDE, ButtonEventArgs.CLICK })
				button.AddEventListener(type, (EventHandler)((sender, e) => heard.Add(type)));
			return heard;
		}

		[Fact]
		public void ATouchDownPressesAndATapClicks()
		{
			var button = new Button();
			this.root.AddChild(button);
			var heard = Listen(button);

			button.DispatchBeginTouch(new TouchEventArgs(TouchEvent.TOUCH_BEGIN));
			Assert.Equal(new[] { ButtonEventArgs.PRESS }, heard);
			Assert.Same(button, button.Stage.LastElementTouchDown);

			button.DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));
			// A tap raises release-outside before click, so the full order is press,
			// release-outside, click.
			Assert.Equal(new[] { ButtonEventArgs.PRESS, ButtonEventArgs.RELEASE_OUTSIDE, ButtonEventArgs.CLICK }, heard);
		}

		[Fact]
		public void AButtonTakenAwayOnReleaseIsNotClicked()
		{
			var button = new Button();
			this.root.AddChild(button);
			var heard = Listen(button);
			// This listener runs on RELEASE_OUTSIDE, before the click would fire; once the button
			// is off the stage, no click follows.
			button.AddEventListener(ButtonEventArgs.RELEASE_OUTSIDE, (EventHandler)((sender, e) => this.root.RemoveChild(button)));

			button.DispatchBeginTouch(new TouchEventArgs(TouchEvent.TOUCH_BEGIN));
			button.DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));

			Assert.True(button.IsRemoved);
			Assert.DoesNotContain(ButtonEventArgs.CLICK, heard);
		}

		[Fact]
		public void ATextfieldLabelSpriteShowsTheLabel()
		{
			var button = new Button { Label = "Play" };
			var field = new Ixtarex.Engine.UI.Flash.Text.Textfield();

			button.LabelSprite = field;

			Assert.Equal("Play", field.Text);
		}

		private class ClipCheckBox : CheckBox
		{
			public ClipCheckBox(MovieClip clip)
			{
				// The clip is set from the constructor so the test holds the clip whose playback
				// it waits on.
				check = clip;
			}
		}

		/// <summary>
		/// A check box flips its state on a tap, tells its listeners once per change, and plays its
		/// check clip over the world's frames until it shows selected.
		/// </summary>
		[Fact]
		public void ATapChecksACheckBoxOnceAndItsClipEndsSelected()
		{
			var checkBox = new ClipCheckBox(new MovieClip());
			this.root.AddChild(checkBox);
			int changes = 0;
			checkBox.CheckedChanged += (sender, e) => changes++;

			checkBox.DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));
			Assert.True(checkBox.Checked);
			Assert.Equal(1, changes);
			// Checked flips at once, but Selected waits for the clip to play.
			Assert.False(checkBox.Selected);

			var watch = System.Diagnostics.Stopwatch.StartNew();
			// Plays the clip by updating the world in 20 ms steps for at most five seconds, until
			// Selected turns true.
			while (!checkBox.Selected && watch.ElapsedMilliseconds < 5000)
			{
				Thread.Sleep(20);
				this.world.Update(0.02);
			}
			Assert.True(checkBox.Selected);

			// Setting the value it already has raises no CheckedChanged, so the count stays at 1.
			checkBox.Checked = true;
			Assert.Equal(1, changes);
		}
	}
}
