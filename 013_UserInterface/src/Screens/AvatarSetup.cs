/*
 * Avatar and profile-name setup screen. The constructor builds the list of enabled avatars and
 * finds the saved avatar in it. When the screen is added, the name field is either made editable
 * or locked to the saved profile name, based on config restraints and the time of the last name
 * change. The OK button submits only while the network is connected. The cancel button, which also
 * receives the back key, pops the screen off the views stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;

using Game;
using Game.Components;
using Game.DataTables;
using Game.Online;
using Game.SaveData;

using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Logs;

using UserInterface.Components;
using UserInterface.MovieClips;

namespace UserInterface.Screens
{
	public partial class AvatarSetup : UIMenu
	{
		public TemplateBg bg;
		public Textfield textTitle;
		public Textfield textDesc;
		public Textfield textNameTitle;
		public Textfield avatarName;
		public MovieClip render;
		public IconAvatar iconAvatar;
		public MovieClip iconInput;
		public MovieClip bgAvatarName;
		public MovieClip scrollArea;
		public MovieClip topCover;
		public MovieClip topMask;
		public MovieClip bottomMask;
		public UIButton btnOk;
		public UIButton btnCancel;

		List<object> fadeObjects;
		int selectedAvatarIndex;
		/// <summary>
		/// Stays true unless OnAddedToStage takes the locking branch for the name field.
		/// </summary>
		bool shouldSaveDisplayName = true;
		TweenCancellationToken avatarSelectionTweenCancellationToken;
		List<AvatarData> enabledAvatars;

		private class BadWord
		{
			public string Word { set; private get; }
			public int Index { set; private get; }
			public string Language { set; private get; }
		}

		private CaptainPlanet CaptainPlanet => Singleton.Instance.CaptainPlanet;
		private OnlineOnlySaveData onlineOnlySaveData => Singleton.Instance.OnlineOnlySaveData;

		private DateTimeOffset currentTime => Singleton.Instance.TimeManager.CurrentTime;

		/// <summary>
		/// True once the days since the last name change reach the configured limit, after
		/// UiUtility.SecondsToDay converts the configured value.
		/// </summary>
		private bool isNameChangeTimeLimitReached => (currentTime - onlineOnlySaveData.LastNameChangeTime).TotalDays >= UiUtility.SecondsToDay(ConfigDataTable.GetRestraintByKey("NameChangeLimit_Days").Value);
		/// <summary>
		/// Name changes are barred only when the config value is exactly 1; any other value leaves
		/// the decision to the profile-name and time-limit checks.
		/// </summary>
		private bool IsNameChangeForbidden => ConfigDataTable.GetRestraintByKey("NameChangeForbidden").Value == 1;

		public AvatarSetup(bool ShowCancelButton = false)
		{
			Log.Debug("NEW AvatarSetup 00");
			Log.Debug("AvatarSetup 01");
			// Do not show back button to the player in the end of tutorial forced avatar setup.
			if (!ShowCancelButton)
			{
				btnCancel.Visible = false;
			}

			// Prevent tap through to the preload frame
			InputBlocker = new MovieClip();
			Log.Debug("AvatarSetup 02");
			// Keeps only avatars flagged Enable, in the table's order; selectedAvatarIndex indexes
			// this filtered list, not the full table.
			enabledAvatars = Singleton.Instance.DataTable.AvatarDataTable.GetAll().Where(avatarData => avatarData.Enable).ToList();
			// FindIndex returns -1 when the saved AvatarId is not among the enabled avatars;
			// InitAvatar and HandleNoInternet index enabledAvatars with this value.
			selectedAvatarIndex = enabledAvatars.FindIndex(i => i.Id == Singleton.Instance.SaveData.AvatarId);


			Log.Debug("AvatarSetup 03");
			Log.Debug("AvatarSetup 04");
		}

		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			Log.Debug("AvatarSetup 90");

			base.OnAddedToStage(sender, e);
			Log.Debug("AvatarSetup 91");
			// The name is editable only when changes are not forbidden and either no profile name
			// is set yet or the time limit has been reached. For example, if changes are not
			// forbidden, a name is set and the limit is not reached, the else branch locks the
			// field.
			if (!IsNameChangeForbidden && (!onlineOnlySaveData.IsProfileNameSet || isNameChangeTimeLimitReached))
			{
				avatarName.IsClearTextOnFocusOut = false;
			}
			else
			{
				// Locking branch: show the saved name read-only and detach the handler that would
				// clear it on focus or tap.
				shouldSaveDisplayName = false;
				avatarName.Text = onlineOnlySaveData.ProfileName;
				avatarName.ReadOnly = true;
				bgAvatarName.TouchTap -= AvatarName_FocusIn;
				avatarName.FocusIn -= AvatarName_FocusIn;
			}
			Log.Debug("AvatarSetup 92");

			// Both branches start with the saved profile name in the field.
			avatarName.Text = onlineOnlySaveData.ProfileName;

			scrollArea.TweenGoToFrame(2f, 1);
			scrollArea.activateTopAlphaOn(topMask, topCover, bottomMask);
			Log.Debug("AvatarSetup 93");

			render.visible = false;
			Log.Debug("AvatarSetup 94");



			notifyFocusIn();
			Log.Debug("AvatarSetup 95");
		}

		public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
		{
			Log.Debug("AvatarSetup 96");
			base.OnFocusIn(actionArgs);

			// Set each time the screen regains focus on the views stack.
			topMask.IgnoreDrag = false;
		}

		private void AvatarName_FocusIn(object sender, FocusEventArgs e)
		{
			Log.Debug("AvatarSetup 97");
			// Clears the field on the first focus, then detaches itself from both the field and
			// its background tap, so later focus keeps what the player typed.
			avatarName.Text = "";
			avatarName.FocusIn -= AvatarName_FocusIn;
			bgAvatarName.TouchTap -= AvatarName_FocusIn;
		}

		private void ScrollingList_ItemTap(object sender, ListViewItemEventArgs e)
		{
			Log.Debug("AvatarSetup 98");
		}

		private void BtnOk_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			Log.Debug("AvatarSetup 99");
			// Nothing happens when offline; when connected, the button is disabled around
			// SubmitProfile and enabled again once that call returns.
			if (Singleton.Instance.Network.IsConnected)
			{
				btnOk.Enabled = false;
				SubmitProfile();
				btnOk.Enabled = true;

			}
		}

		private void BtnCancel_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			Log.Debug("AvatarSetup 100");
			Close();
		}

		private void HandleNoInternet(Action OnSuccess = null, Action OnAdditionalFail = null)
		{
			var localSave = Singleton.Instance.SaveData;
			// Stores the selected avatar only in local save data, then closes the screen before
			// running OnSuccess; selectedAvatarIndex must point into enabledAvatars.
			localSave.AvatarId = enabledAvatars[selectedAvatarIndex].Id;
			localSave.Save();

			Close();
			OnSuccess?.Invoke();
		}

		private void InitAvatar()
		{
			// Clearing first keeps a single avatar icon in iconInput; SetSelectedAvatar does the
			// same with a ready-made icon.
			UiUtility.ClearChildren(iconInput);
			AvatarData selectedAvatar = enabledAvatars[selectedAvatarIndex];
			var newAvatar = new IconAvatar(selectedAvatar);
			iconInput.addChild(newAvatar);
		}

		private void SetSelectedAvatar(IconAvatar newAvatar)
		{
			UiUtility.ClearChildren(iconInput);
			iconInput.addChild(newAvatar);
		}

		private void Close()
		{
			Log.Debug("AvatarSetup 101");
			// Closing relies on this screen being on top of ViewsStack.
			ViewsStack.Pop();
		}

		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{ 
			Log.Debug("AvatarSetup 102");
			base.OnRemovedFromStage(sender, e);
		}

		/// <summary>
		/// The back key is directed to btnCancel.
		/// </summary>
		public override InteractiveObject BackKeyHandler
		{
			get
			{
				Log.Debug("AvatarSetup 103");
				return btnCancel;
			}
		}
	}
}
