/*
 * Drives the content-download screen the way a player would: a subclass fills its movie fields
 * with fresh controls, Show calls its added-to-stage handling directly, and taps on its buttons
 * start or cancel installs that DlcManagerTests then finishes or counts. Each screen sits under a
 * UIMenu, so leaving shows up as a null Parent. The TaskCompletionSource the screen was given is
 * read at the end: true after an install ends, false after a cancel.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Manhattan;
using Program.Tests.GameModel;
using UserInterface.Components;
using UserInterface.MovieClips;
using UserInterface.Screens;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// The content-download screen asks before downloading, has the DLC manager install what
	/// the player accepts while it shows the progress, and closes once it is installed, telling
	/// the one waiting on it.
	/// </summary>
	[Collection("Start")]
	public unsafe class DownloadContentTests
	{
		/// <summary>
		/// Assigns the title, close button and panel parts right after the base constructor, so
		/// Show and the taps find controls in them.
		/// </summary>
		sealed class ShownDownloadContent : DownloadContent
		{
			public ShownDownloadContent(IEnumerable<Installation> installations, TaskCompletionSource<bool> completion) : base(installations, completion)
			{
				textTitle = new Textfield();
				btnClose = new UIButton();
				panel = new DownloadContentPanel
				{
					textDesc = new Textfield(), textDownloadAll = new Textfield(), textProgress = new Textfield(), btnCancel = new UIButton(),
					btnYes = new UIButton(), btnDownloadAll = new UIButton(), progressBar = new UIProgressBar(), dots = new MovieClip(),
				};
			}

			public void Show() => OnAddedToStage(this, EventArgs.Empty);
		}

		[Fact]
		public void AcceptedContentIsInstalledWithItsProgressShownAndTheScreenClosesOnceItIs()
		{
			GameRun.InWorld(application =>
			{
				DlcManagerTests.WithPacks(application);
				// One bundle and no locales, so the screen has a single installation to offer.
				var installation = Installation.ForContext(new AssetSet(new List<Asset> { new Bundle { name = "DLC_Forest" } }, new List<Locale>()));
				var completion = new TaskCompletionSource<bool>();
				var screen = new ShownDownloadContent(new[] { installation }, completion);
				new UIMenu().AddChild(screen);
				screen.Show();
				// With one installation, the single yes button shows and download-all stays
				// hidden.
				Assert.True(screen.panel.btnYes.Visible);
				Assert.False(screen.panel.btnDownloadAll.Visible);

				screen.panel.btnYes.DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TOUCH_TAP));
				Assert.False(screen.panel.btnYes.Visible);
				Assert.True(screen.panel.progressBar.Visible);
				// Nothing has been counted yet, so both sizes read zero.
				Assert.Equal("0.0/0.0 MB", screen.panel.textProgress.Text);

				DlcManagerTests.FinishInstalled(installation);
				Assert.True(completion.Task.IsCompletedSuccessfully && completion.Task.Result);
				Assert.Null(screen.Parent);
			});
		}

		/// <summary>
		/// Cancel after one of two downloads has ended cancels the other, closes the screen and
		/// tells the one waiting.
		/// </summary>
		[Fact]
		public void CancelAfterOneOfTwoDownloadsEndedCancelsTheOtherAndCloses()
		{
			GameRun.InWorld(application =>
			{
				DlcManagerTests.WithPacks(application);
				var forest = Installation.ForContext(new AssetSet(new List<Asset> { new Bundle { name = "DLC_Forest" } }, new List<Locale>()));
				var lake = Installation.ForContext(new AssetSet(new List<Asset> { new Bundle { name = "DLC_Lake" } }, new List<Locale>()));
				var completion = new TaskCompletionSource<bool>();
				var screen = new ShownDownloadContent(new[] { forest, lake }, completion);
				new UIMenu().AddChild(screen);
				screen.Show();
				// Two installations bring up download-all, which starts both; forest then ends,
				// leaving lake running.
				screen.panel.btnDownloadAll.DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TOUCH_TAP));
				DlcManagerTests.FinishInstalled(forest);

				// Cancel's native entry is swapped for Counted only while the tap runs, so calls
				// counts each cancel that is sent.
				DlcManagerTests.With("InstallationAdapter_Cancel", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr>)&DlcManagerTests.Counted, () =>
					screen.panel.btnCancel.DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TOUCH_TAP)));

				// One call: only lake, still running, is cancelled; forest, already installed, is
				// not.
				Assert.Equal(1, DlcManagerTests.calls);
				Assert.True(completion.Task.IsCompletedSuccessfully && !completion.Task.Result);
				Assert.Null(screen.Parent);
			});
		}
	}
}
