/*
 * Lists downloadable content and lets the user install every available item with one tap. Adding
 * the screen to the stage creates a fresh cancellation source, sets the title and resets the
 * progress bar. It also hooks the close and download-all buttons and starts a one-second timer.
 * Download-all awaits WhatsNewComponent.TriggerDlcCallsAfterModal and then installs each
 * installation returned by DynamicContentComponent.gaC(), all sharing that source's token.
 * Removing the screen unhooks the buttons and stops the timer, so it must follow an add that
 * created the timer.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using UserInterface.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Timer = Ixtarex.Engine.UI.Flash.Display.Timer;

namespace UserInterface.Screens
{
	public partial class DownloadContentList : UIMenu
	{
		public TemplateBg bg;
		public Textfield textTitle;
		public MovieClip topMask;
		public MovieClip bottomMask;
		public MovieClip scrollArea;
		public UIButton btnClose;
		public UIProgressBar progressBar;
		public Textfield textProgress;
		public UIButton btnDownloadAll;
		private Timer timer;
		private CancellationTokenSource cancellationTokenSource;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DownloadContentList()
		{
			InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnAddedToStage(object sender, System.EventArgs e)
		{
			// A new source is made on every add, so installs started during one showing share a
			// single token.
			cancellationTokenSource = new CancellationTokenSource();
			SetApplicableFastValue(AspectSortFast.FindToken("Title"), 0, "Download Expansions");
			progressBar.SetProgress(0f);
			// Visibility is decided once per add: one available installation hides the button, and
			// two or more show it.
			UpdateBtnDownloadAllVisibility();
			btnClose.TouchTap += BtnClose_TouchTap;
			btnDownloadAll.TouchTap += BtnDownloadAll_TouchTap;
			timer = new Timer(1000);
			timer.Tick += DownloadContentList_Tick;
			timer.Start();
			// Direct call so the tick logic runs at once instead of waiting for the first
			// one-second interval.
			DownloadContentList_Tick(null, new System.EventArgs());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DownloadContentList_Tick(object sender, System.EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnDownloadAll_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			TryToInstallAllDlcs();	
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void TryToInstallAllDlcs()
		{
			// The method is async void, so the tap handler returns immediately and the installs
			// start only after this awaited call finishes.
			await WhatsNewComponent.TriggerDlcCallsAfterModal();
			InstallAllDlcs();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InstallAllDlcs()
		{
			List<Manhattan.Installation> installations = new List<Manhattan.Installation>();
			// The returned installations are copied into a new list, and the loop runs over that
			// list.
			installations.AddRange(DynamicContentComponent.gaC());

			foreach (Manhattan.Installation dlc in installations)
			{
				// Each item is installed with its own InstallType and with the token created in
				// OnAddedToStage.
				dlc.Install(dlc.InstallType, delegate(Manhattan.Installation installation) { }, cancellationTokenSource.Token);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateBtnDownloadAllVisibility()
		{
			btnDownloadAll.visible = DynamicContentComponent.gaC().Length >= 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			StartHideAnimation();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartHideAnimation()
		{
			// The task returned by Close is discarded, so the tap does not wait for the close to
			// finish.
			_ = Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnRemovedFromStage(object sender, System.EventArgs e)
		{
			btnClose.TouchTap -= BtnClose_TouchTap;
			btnDownloadAll.TouchTap -= BtnDownloadAll_TouchTap;
			timer.Stop();
			timer.Tick -= DownloadContentList_Tick;
			// Dropping the reference means the next add must create a new timer.
			timer = null;
		}

		public override InteractiveObject BackKeyHandler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The device back key acts like a tap on the close button.
				return btnClose;
			}
		}
	}
}
