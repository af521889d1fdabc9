using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Game.iCloud;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.MovieClips;
using Game.SaveData;
using Game.Components;

#pragma warning disable 108 // new keyword hiding
namespace UserInterface.Screens
{
	public partial class SaveConflict : UIMenu
	{
		#region Variables
		// ui assets
		public TemplateBg bg;
		public SaveConflictPanel panelTop;
		public SaveConflictPanel panelBottom;

		public Textfield textTitle;
		public Textfield textDesc;
		public Textfield textBottom;
		public Textfield textWarning;

		public UIButtonConfirm btnConfirm;
		public UIButton btnProfile;
		public UIButton btnClose;
		#endregion Variables
		
		#region Fields
		PlayerSaveStorage PlayerSaveStorage => Main.Instance.PlayerSaveStorage;

		// load save data
		private JObject iCloudData;
		private JObject localData;

		// fade effect
		private readonly List<object> fadeObjects = new List<object>();
		
		// current select
		private bool cloudIsSelected = false;

		// show close button 
		private bool showBtnClose = false;
		
		// if restart is needed in case all data is local 
		// or deleted in cloud 
		private bool needRestart = false;
		
		// if called from select save data menu
		// used to restart to load newly selected save data
		private bool fromSelectSaveDataMenu = false;
		#endregion  Fields

		#region Constructors

		/// <summary>
		/// A null sData leaves both sides null. By default, picking a save is treated as needing a
		/// restart.
		/// </summary>
		public SaveConflict(LoadedSaveData sData, bool needRestart = true, bool showButtonClose = false, bool fromSelectSaveDataMenu = false)
		{
			this.needRestart = needRestart;
			this.showBtnClose = showButtonClose;
			this.fromSelectSaveDataMenu = fromSelectSaveDataMenu;

			iCloudData = sData != null ? sData.iCloudSaveData : null;
			localData = sData != null ? sData.localSaveData : null;
		}

		/// <summary>
		/// A null sData clears both sides. New data only shows when ShowConflictData runs again,
		/// which happens on added to stage.
		/// </summary>
		public void UpdateData(LoadedSaveData sData)
		{
			iCloudData = sData != null ? sData.iCloudSaveData : null;
			localData = sData != null ? sData.localSaveData : null;
		}

		#endregion Constructors
		
		#region Lifecycle
		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			StartShowAnimation();
		}
		#endregion Lifecycle
		
		#region ShowAnimation
		void StartShowAnimation()
		{
			ShowConflictData();

			SetFocus(this);
		}

		void ShowConflictData()
		{
			// we can keep either icloud or local save
			// set save ids

			panelTop.Opened = false;
			panelBottom.Opened = false;

			panelTop.Setup( iCloudData,true);
			panelBottom.Setup(localData,false);

			// When the cloud panel reports identical data, the bottom panel uses the identical
			// layout and its hit zone is hidden further down. Only the cloud side can then be
			// tapped.
			if (panelTop.Identical)
			{
				panelBottom.SetupIdentical();
			}

			// if one of save data is empty
			// do not show hit zones and
			// do not ask the player which save data want to keep
			if (panelTop.aProfileExists && panelBottom.aProfileExists)
			{
				panelTop.hitzone.TouchTap += HitZoneKeepCloud_TouchTap;
				panelBottom.hitzone.TouchTap += HitZoneKeepLocal_TouchTap;

				if (panelTop.Identical)
				{
					panelBottom.hitzone.Visible = false;
				}
			}

			// show save id1
			if (iCloudData == null)
				ShowSelectedSaveData(panelBottom, panelTop);
			else
			{
				// With cloud data but no local data, the cloud panel is preselected. When both
				// exist, nothing opens until the player taps a hit zone.
				if (localData == null)
					ShowSelectedSaveData(panelTop, panelBottom);
			}
		}

		void HitZoneKeepCloud_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			ShowSelectedSaveData(panelTop, panelBottom);
		}

		void HitZoneKeepLocal_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			ShowSelectedSaveData(panelBottom, panelTop);
		}
		#endregion ShowAnimation
		
		#region Lifecycle 
		void ShowSelectedSaveData(SaveConflictPanel show, SaveConflictPanel remove)
		{
			show.Opened = true;
			remove.Opened = false;

			// Selection is decided by reference: only panelTop counts as the cloud choice.
			cloudIsSelected = (show == panelTop);

			textTitle.Visible = true;
			textDesc.Visible = true;
			// The warning replaces the bottom text only when a restart is needed. Otherwise both
			// keep their current visibility.
			if (needRestart)
			{
				textWarning.Visible = true;
				textBottom.Visible = false;
			}

			// The handler is removed before it is added, so switching between panels never stacks
			// confirm handlers. Choosing local leaves the confirm button with no handler from this
			// method.
			btnConfirm.TouchTap -= BtnConfirmHold_TouchTap;
			if (cloudIsSelected)
			{
				btnConfirm.TouchTap += BtnConfirmHold_TouchTap;
			}

			StartHideAnimation();
		}

		// local convert string saveData to playerSave
		void BtnConfirmHold_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			// if player is free to select the save data, start a transition, in order to give enough time to recreate all the others menus
			if (fromSelectSaveDataMenu)
				Main.TransitionManager.AddTransition(TransitionType.BLACK_FULLSCREEN_SNAPSHOT, MenuStack.Instance.Count - 1);

			// deserialize data string to playerSave data
			PlayerSaveStorage.LoadDataFromCloud(iCloudData.ToString());

			// send data to server
			if (Main.HasICloud)
			{
				// With iCloud, the conflict-state save is uploaded first, and the local write and
				// exit wait for a successful callback. Without iCloud, the callback is invoked
				// directly as a success with empty name and data.
				GameData.Instance.CloudSaveManager.SaveToClound(Globals.Instance.CloudStorage.GetConflictStateSave(), OnSavedToCloudDataComplete);
			}
			else
			{
				OnSavedToCloudDataComplete(true, "", "");
			}
		}

		void OnSavedToCloudDataComplete(bool state, string fileName, string data)
		{
			// A failed save does nothing further, and the screen stays open.
			if (state)
			{
				// The local save is written before the game exits.
				PlayerSaveStorage.SaveDataToLocal();
				Main.Instance.ExitGame();
			}
		}

		void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Instance.Pop();
		}

		// go to player profile - the default a player is free to select the active profile
		void BtnProfile_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			// If the top menu has no "data" component, this screen is simply popped. Otherwise it
			// is replaced by a profile menu set up from that data.
			var firstMenu = MenuStack.Instance.Peek();
			var ds = firstMenu.GetComponent("data");

			if (ds == null)
				MenuStack.Instance.Pop();
			else
			{
				var menu = (ProfileSelectMenu)Activator.CreateInstance(typeof(ProfileSelectMenu));
				menu.Setup(ds);

				// The transition is registered before the pop so that it covers the swap to the
				// profile menu.
				Main.TransitionManager.AddTransition(TransitionType.BLACK_FULLSCREEN_SNAPSHOT, 1);
				MenuStack.Instance.Pop(new ViewsStackActionArgs<Menu>(1), menu);
			}
		}
		#endregion Lifecycle
		#region Resize

		protected override void OnResize(object sender, EventArgs e)
		{
			base.OnResize(sender, e);
		}

		#endregion Resize
		#region HideAnimation
		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
			Destroy();
		}

		/// <summary>
		/// Fades every object in fadeObjects to alpha 0 over 500 ms, then empties the list.
		/// </summary>
		void StartHideAnimation()
		{
			AnimEngine.Instance.BeginAnimation(fadeObjects,
				new ObjInfo.Builder().PropAlpha(0).Build(),
				AnimType.AlphaFromTo,
				Tweener.TransitionType.linear,
				500,
				0,
				onComplete: () =>
				{
					fadeObjects.Clear();
				}
			);
		}
		#endregion HideAnimation
	}
}
