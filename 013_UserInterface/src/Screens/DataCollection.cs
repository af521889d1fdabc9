/*
 * A yes/no UIMenu popup that stores the player's answer in
 * PlayerSave.Instance.IsDataCollectionAgree and then removes itself. The button handlers are
 * attached when the screen is added to the stage and detached on removal.
 */
using Ixtarex;
using System;
using Game;

namespace UserInterface.Screens
{
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;

	using Manhattan;
	using Game.Components;
	using Game.DataTables;
	using Game.Localization;
	using Game.Utils;

	using UserInterface.Components;


	public class DataCollection : UIMenu
	{
		public TemplateBg bg;
		public MovieClip bgPanel;
		public UITextField header;
		public Textfield textDesc1;
		public Textfield textDesc2;
		public Textfield textDesc3;
		public UIButton btnYes;
		public UIButton btnNo;

		private System.Collections.Generic.List<object> fadeObjects;

		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			base.OnAddedToStage(sender, e);

			// Subscribed here and unsubscribed in OnRemovedFromStage, so taps reach the handlers
			// only while the screen is on stage, and a screen added again does not get a second
			// subscription.
			btnYes.TouchTap += ButtonYes_TouchTap;
			btnNo.TouchTap += ButtonNo_TouchTap;
		}

		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
			base.OnRemovedFromStage(sender, e);
			btnYes.TouchTap -= ButtonYes_TouchTap;
			btnNo.TouchTap -= ButtonNo_TouchTap;
		}

		private void StartShowAnimation()
		{
		}

		/// <summary>
		/// The answer is stored before Close, so it is saved even though the screen is removed
		/// right after.
		/// </summary>
		private void ButtonYes_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			SetDataCollection(true);
			Close();
		}

		private void ButtonNo_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			SetDataCollection(false);
			Close();
		}

		/// <summary>
		/// The player's answer goes to the save, which marks the popup as seen and tells the
		/// consent platform.
		/// </summary>
		private void SetDataCollection(bool isCollectData)
		{
			PlayerSave.Instance.IsDataCollectionAgree = isCollectData;
		}

		private void Close()
		{
			KillMySelf();
		}
	}
}
