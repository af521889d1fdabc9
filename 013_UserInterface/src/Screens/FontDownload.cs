/*
 * Asks the player to download a font for a language before an Installation goes on. The title and
 * description are fetched with M3Localization.GetFace in the target language code, using the title
 * and description layouts. Yes resumes the installation, answers its prompts with install, shows a
 * loading icon and closes the dialog when the installation reports it has finished. Close shuts
 * the dialog without resuming.
 */
using System;
using System.Collections.Generic;
using Game;
using Game.Localization;
using Game.Utils;
using Manhattan;
using Game.SocialEvents;
using Ixtarex.Engine.UI.Flash.Events;
using Game.DataTables;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.Screens
{
	public partial class FontDownload :  UIMenu
	{
		#region Properties

		public TemplateBg bg;
		public MovieClip bgCover;
		public MovieClip render;
		public MovieClip iconDLC;
		public MovieClip textRender;
		public MovieClip iconLoading;
		public UIButton btnYes;
		public UIButton btnClose;
		
		/// <summary>
		/// May be null; Yes then does nothing.
		/// </summary>
		private Installation installation;
		/// <summary>
		/// Language code given to GetFace, so the prompt text is fetched in the language whose font
		/// is offered.
		/// </summary>
		private string lang;
		
		#endregion
		#region Methods

		public FontDownload(Installation installation, string lang)
		{
			this.installation = installation;
			this.lang = lang;
		}

		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			base.OnAddedToStage(sender, e);

			SetLanguageText(lang);

			iconLoading.Visible = false;
			btnYes.AddEventListener(TouchEvent.TouchTap, BtnYes_TouchTap);
			btnClose.AddEventListener(TouchEvent.TouchTap, BtnClose_TouchTap);
		}

		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
			base.OnRemovedFromStage(sender, e);
			btnYes.RemoveEventListener(TouchEvent.TouchTap, BtnYes_TouchTap);
			btnClose.RemoveEventListener(TouchEvent.TouchTap, BtnClose_TouchTap);
		}

		private void SetLanguageText(string languageCode)
		{
            textRender.FindObject("title").GetChildAt(0).text = Ixtarex.Engine.UI.M3Localization.GetFace("UI_COMMON_FONT_DOWNLOAD_TITLE", languageCode, FontFaceLayouts.Title);
			textRender.FindObject("desc").GetChildAt(0).text = Ixtarex.Engine.UI.M3Localization.GetFace("UI_COMMON_FONT_DOWNLOAD_DESCRIPTION", languageCode, FontFaceLayouts.Description);
		}
		/// <summary>
		/// Handlers are subscribed before Resume, so a prompt or finish raised during it is caught.
		/// The render is made untouchable and the loading icon is shown while the installation
		/// runs.
		/// </summary>
		private void BtnYes_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			if(installation != null)
			{
				// Answers every UserInteraction request by setting Install to true, so the player
				// is not asked again.
				installation.UserInteraction += (senderInstall, eInstall) => { eInstall.Install = true; };
				installation.OnFinished += OnFinished;
				installation.Resume();
				render.TouchEnabled = false;
				iconLoading.Visible = true;
			} 
		}
		
		private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			Close();
		}
		
		private void OnFinished(object sender, Installation.FinishedEventData e)
		{
			Close();
		}		
		
		/// <summary>
		/// Shared by the close button and the installation's finish event.
		/// </summary>
		private void Close()
		{
			GenericDialogView.OnCloseDialogView();
		}
		#endregion
	}

	public partial class FontDownload : Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Same fast access map as the other screens: a single entry runs OnAddedToStage.
		/// </summary>
		static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (__FastAccessMap == null) {
				__FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>
				{
					{ new Ixtarex.Aspects.FastTokenKey(-904260214, 1), 0 },
				};
			}
			switch (__FastAccessMap[new Ixtarex.Aspects.FastTokenKey(token,level)]) {
				case 0:
					OnAddedToStage(default(object), default(System.EventArgs));
					return ;
			}
		}
	}
}
