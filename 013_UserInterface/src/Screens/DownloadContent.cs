using Ixtarex;
using System;
using System.Collections.Generic;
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
		/// <summary>
		/// Members number from zero in declaration order, so AskDownloadSingle is the default
		/// value; reordering them changes any stored or compared integer value.
		/// </summary>
		public enum DownloadContentScreenStates
		{
			AskDownloadSingle,
			AskDownloadSingleOrAll,
			Progress,
			ProgressOrDownloadAll,
			AskForceDownload,
			ForceProgress
		}

		/// <summary>
		/// InProgress is the first member, so it is also the default value, the one a failed
		/// TryGetValue on results leaves in its out argument.
		/// </summary>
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
		private Dictionary<AssetSet, ulong> progresses;
		private Dictionary<AssetSet, InstallationResult> results;

		/// <summary>
		/// Unsigned, so a subtraction whose result would be negative wraps around to a very large
		/// value instead of going below zero.
		/// </summary>
		private ulong sizeInBytes;
		private ulong totalSizeInBytes;

		private TaskCompletionSource<bool> completion;

		private bool forceDownload;
		private bool fontDownload;
		private string titleLocId;

		/// <summary>
		/// Covers calls with up to three arguments or a string fourth argument; fontDownload stays
		/// false here.
		/// </summary>
		public DownloadContent(IEnumerable<Installation> installations, TaskCompletionSource<bool> completion = null,
			bool forceDownload = false, string titleLocId = "UI.DLCAskTitle")
		{
			// Fields are assigned before Init runs, so they already hold the caller's values while
			// it runs.
			this.completion = completion;
			this.forceDownload = forceDownload;
			this.titleLocId = titleLocId;

			Init(installations);
		}

		/// <summary>
		/// A bool fourth argument selects this overload; titleLocId is not assigned here and stays
		/// null.
		/// </summary>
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
			
		}

		protected override void OnAddedToStage(object sender, EventArgs e)
		{
		}

		protected override void OnResize(object sender, EventArgs e)
		{
		}

		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
		}

		void UpdateState()
		{
			
		}

		void Close()
		{
		}

		void BtnCancel_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			
		}

		void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}

		void BtnYes_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}

		private void BtnAll_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			
		}

		void ShowState(DownloadContentScreenStates state)
		{
		}

		void AddListenersAndLocalize()
		{
		}

		void RemoveListeners()
		{
		}

		void AddToInstallations(Installation installation)
		{
		}

		void OnProgress(object sender, Installation.ProgressEventData e)
		{
		}

		void UpdateProgress(ulong targetBytes, ulong currentBytes)
		{
		}

		void OnFinished(object sender, Installation.FinishedEventData e)
		{
		}
	}
}
