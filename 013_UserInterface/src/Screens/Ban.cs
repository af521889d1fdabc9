/*
 * Ban screen that shows the message passed to its constructor, with a button that opens customer
 * care in the in-game browser.
 */
using System;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.CaptainPlanet;

using Game;
using Game.Online;
using Game.SaveData;
using Game.Components;
using Game.Collections;

using UserInterface.Components;

namespace UserInterface.Screens
{
	public class Ban : UIMenu
	{
		public TemplateBg bg;
		public MovieClip bgPanel;
		public Textfield textTitle;
		public Textfield textDesc;
		public UIButton btnCustomerCare;
		public MovieClip render;

		private readonly string banMessage;
		public Ban(string banMessage)
		{
			this.banMessage = banMessage;
		}

		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			base.OnAddedToStage(sender, e);
			// The message handed to the constructor (the saved ban message) is shown when the
			// screen is added.
			textDesc.Text = banMessage;
			// The tap handler is attached on add and detached on remove, so adding the screen
			// again does not stack duplicate handlers.
			btnCustomerCare.TouchTap += BtnCustomerCare_TouchTap;
		}

		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
			base.OnRemovedFromStage(sender, e);
			btnCustomerCare.TouchTap -= BtnCustomerCare_TouchTap;
		}

		private void BtnCustomerCare_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			CaptainPlanet.Instance.InGameBrowser_ShowCustomerCare();
		}
	}
}
