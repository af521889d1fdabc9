/*
 * Offers one or more DLC installations, starts them through DlcManager, shows their combined
 * progress and reports through an optional TaskCompletionSource whether every started download
 * succeeded. Init subscribes to each installation's progress and finish events; OnAddedToStage
 * wires the buttons and calls UpdateState to pick what is shown. The keys of progresses mark which
 * asset sets were started and its values their bytes so far, while results holds an outcome for
 * every installation. OnFinished closes the screen once no started download is still in progress,
 * and OnRemovedFromStage detaches all handlers.
 */
using Ixtarex;
using System;
using System.Collections.Generic;
using System.Linq;
using Game;

namespace UserInterface.Screens
{
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;

	using Manhattan;

	using Game.Localization;
	using Game.Utils;

	using UserInterface.Components;
	using MovieClips;

	using System.Threading.Tasks;


	public class DownloadContent : UIMenu
	{
		public enum DownloadContentScreenStates
		{
			AskDownloadSingle,
			AskDownloadSingleOrAll,
			Progress,
			ProgressOrDownloadAll,
			AskForceDownload,
			ForceProgress
		}

		private enum InstallationResult
		{
			InProgress,
			Success,
			Canceled,
			Failed,
			Unknown
		}

		// movieclips
		public TemplateBg bg;
		public MovieClip bgCover;
		public Textfield textTitle;
		public DownloadContentPanel panel;
		public UIButton btnClose;

		private List<Installation> installations;
		/// <summary>
		/// A key is present only once its asset set has been started or has reported progress; the
		/// value is its downloaded bytes.
		/// </summary>
		private Dictionary<AssetSet, ulong> progresses;
		private Dictionary<AssetSet, InstallationResult> results;

		private ulong sizeInBytes;
		/// <summary>
		/// sizeInBytes is the first installation's size and totalSizeInBytes the sum over all of
		/// them, both filled by AddToInstallations.
		/// </summary>
		private ulong totalSizeInBytes;

		private TaskCompletionSource<bool> completion;

		private bool forceDownload;
		private bool fontDownload;
		private string titleLocId;

		public DownloadContent(IEnumerable<Installation> installations, TaskCompletionSource<bool> completion = null,
			bool forceDownload = false, string titleLocId = "UI.DLCAskTitle")
		{
			this.completion = completion;
			this.forceDownload = forceDownload;
			this.titleLocId = titleLocId;

			Init(installations);
		}

		public DownloadContent(IEnumerable<Installation> installations, TaskCompletionSource<bool> completion,
			bool forceDownload, bool fontDownload)
		{
			this.completion = completion;
			this.forceDownload = forceDownload;
			this.fontDownload = fontDownload;

			Init(installations);
		}

		void Init(IEnumerable<Installation> installations)
		{
			this.installations = new List<Installation>();
			progresses = new Dictionary<AssetSet, ulong>();
			results = new Dictionary<AssetSet, InstallationResult>();
			// An installation listed twice is added, counted in the total size and subscribed
			// twice.
			foreach (var installation in installations)
				AddToInstallations(installation);
		}

		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			base.OnAddedToStage(sender, e);
			AddListenersAndLocalize();
			UpdateState();
		}

		protected override void OnResize(object sender, EventArgs e)
		{
			bg.ApplyOffset(Ctx.uiContext.Offset);
			Ctx.uiContext.ApplyOffsetTopScreen(textTitle);
		}

		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
			RemoveListeners();
			base.OnRemovedFromStage(sender, e);
		}

		/// <summary>
		/// Asks before anything downloads (a forced download can't be refused), then shows the
		/// progress; while some of the content is not downloading, all of it is offered.
		/// </summary>
		void UpdateState()
		{
			bool started = progresses.Count > 0;
			// Math.Max makes a single not-started installation count as nothing more to offer.
			// With 3 installations: none started gives 3 > 1, AskDownloadSingleOrAll; one started
			// gives 3 > 1, ProgressOrDownloadAll; all started gives 3 > 3 false, Progress. A
			// single installation gives 1 > 1 false, AskDownloadSingle.
			bool more = installations.Count > Math.Max(progresses.Count, 1);
			if (forceDownload)
				ShowState(started ? DownloadContentScreenStates.ForceProgress : DownloadContentScreenStates.AskForceDownload);
			else if (started)
				ShowState(more ? DownloadContentScreenStates.ProgressOrDownloadAll : DownloadContentScreenStates.Progress);
			else
				ShowState(more ? DownloadContentScreenStates.AskDownloadSingleOrAll : DownloadContentScreenStates.AskDownloadSingle);
		}

		/// <summary>
		/// Leaves the screen; the one waiting on it learns whether every download it started
		/// succeeded.
		/// </summary>
		void Close()
		{
			// The result is false when nothing was started; TrySetResult does not throw if the
			// task already has a result, and a null completion is skipped.
			completion?.TrySetResult(progresses.Count > 0 && progresses.Keys.All(assets => results[assets] == InstallationResult.Success));
			KillMySelf();
		}

		void BtnCancel_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			// Only started installations are cancelled; Close then reports from the outcomes
			// recorded at this moment.
			foreach (var installation in installations.Where(installation => progresses.ContainsKey(installation.Assets)))
				DlcManager.Instance.CancelInstallation(installation);
			Close();
		}

		/// <summary>
		/// The downloads go on in the background.
		/// </summary>
		void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			Close();
		}

		/// <summary>
		/// Downloads the first content, or all of it when the download is forced.
		/// </summary>
		void BtnYes_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			StartInstallations(forceDownload ? installations : installations.Take(1));
		}

		private void BtnAll_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			StartInstallations(installations);
		}

		/// <summary>
		/// The DLC manager installs the ones not started yet, and their progress is shown.
		/// </summary>
		void StartInstallations(IEnumerable<Installation> toStart)
		{
			// ToList applies the filter to all items before any is marked started; setting
			// progress to 0 records the start, so a later tap does not start it again.
			foreach (var installation in toStart.Where(installation => !progresses.ContainsKey(installation.Assets)).ToList())
			{
				progresses[installation.Assets] = 0;
				DlcManager.Instance.ForceInstallation(installation);
			}
			UpdateState();
			// The bar starts at 0 of the started bytes, for example 0.0/40.0 MB for started sets
			// of 10 and 30 MB.
			UpdateProgress(StartedSize(), 0);
		}

		/// <summary>
		/// The bytes of the downloads started.
		/// </summary>
		ulong StartedSize() => progresses.Keys.Aggregate(0ul, (size, assets) => size + assets.SizeInBytes);

		void ShowState(DownloadContentScreenStates state)
		{
			bool asking = state == DownloadContentScreenStates.AskDownloadSingle || state == DownloadContentScreenStates.AskDownloadSingleOrAll || state == DownloadContentScreenStates.AskForceDownload;
			bool allOffered = state == DownloadContentScreenStates.AskDownloadSingleOrAll || state == DownloadContentScreenStates.ProgressOrDownloadAll;
			bool forced = state == DownloadContentScreenStates.AskForceDownload || state == DownloadContentScreenStates.ForceProgress;
			panel.btnYes.Visible = asking;
			panel.btnDownloadAll.Visible = panel.textDownloadAll.Visible = allOffered;
			// In the forced states neither cancel nor close is visible, so no button on the screen
			// leaves it; OnFinished closes it.
			panel.btnCancel.Visible = !asking && !forced;
			btnClose.Visible = !forced;
			panel.progressBar.Visible = panel.textProgress.Visible = panel.dots.Visible = !asking;
		}

		/// <summary>
		/// The title, and the sizes of the first content and of all of it.
		/// </summary>
		void AddListenersAndLocalize()
		{
			panel.btnYes.TouchTap += BtnYes_TouchTap;
			panel.btnDownloadAll.TouchTap += BtnAll_TouchTap;
			panel.btnCancel.TouchTap += BtnCancel_TouchTap;
			btnClose.TouchTap += BtnClose_TouchTap;
			textTitle.Text = Ctx.localization.GetString(titleLocId);
			// 1048576 bytes is one MB; 5,242,880 bytes shows as 5.0 MB with one decimal place.
			panel.textDesc.Text = $"{sizeInBytes / 1048576f:0.0} MB";
			panel.textDownloadAll.Text = $"{totalSizeInBytes / 1048576f:0.0} MB";
		}

		void RemoveListeners()
		{
			panel.btnYes.TouchTap -= BtnYes_TouchTap;
			panel.btnDownloadAll.TouchTap -= BtnAll_TouchTap;
			panel.btnCancel.TouchTap -= BtnCancel_TouchTap;
			btnClose.TouchTap -= BtnClose_TouchTap;
			foreach (var installation in installations)
			{
				// With these events detached, progress or finish reports arriving after removal no
				// longer update or close this screen.
				installation.OnProgress -= OnProgress;
				installation.OnFinished -= OnFinished;
			}
		}

		/// <summary>
		/// The screen hears the installation's progress and end; the first content's size and the
		/// size of all of it are what it offers.
		/// </summary>
		void AddToInstallations(Installation installation)
		{
			installations.Add(installation);
			results[installation.Assets] = InstallationResult.InProgress;
			installation.OnProgress += OnProgress;
			installation.OnFinished += OnFinished;
			if (installations.Count == 1)
				sizeInBytes = installation.Assets.SizeInBytes;
			totalSizeInBytes += installation.Assets.SizeInBytes;
		}

		void OnProgress(object sender, Installation.ProgressEventData e)
		{
			// The indexer adds a missing key, so an installation that reports progress before
			// being started here becomes counted as started.
			progresses[((Installation)sender).Assets] = e.Progress.CurrentValue;
			UpdateProgress(StartedSize(), progresses.Values.Aggregate(0ul, (bytes, current) => bytes + current));
		}

		void UpdateProgress(ulong targetBytes, ulong currentBytes)
		{
			panel.progressBar.MaxValue = targetBytes;
			panel.progressBar.CurrentValue = currentBytes;
			// For example, 3,145,728 of 10,485,760 bytes shows 3.0/10.0 MB.
			panel.textProgress.Text = $"{currentBytes / 1048576f:0.0}/{targetBytes / 1048576f:0.0} MB";
		}

		/// <summary>
		/// The screen closes once every download it started has ended.
		/// </summary>
		void OnFinished(object sender, Installation.FinishedEventData e)
		{
			// Success is checked before cancelled, then failed; an event with none of these flags
			// records Unknown.
			results[((Installation)sender).Assets] = e.IsSucceeded ? InstallationResult.Success : e.IsCancelled ? InstallationResult.Canceled : e.IsFailed ? InstallationResult.Failed : InstallationResult.Unknown;
			// Only started asset sets are checked; if none was started, the check over no keys is
			// true, so any finish event closes the screen.
			if (progresses.Keys.All(assets => results[assets] != InstallationResult.InProgress))
				Close();
		}
	}
}
