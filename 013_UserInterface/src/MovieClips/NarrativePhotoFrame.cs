/*
 * Holds the narrative photo frame. Each time it joins the stage, it detaches its bg sprite if
 * present and labels the photo button from the localized key text_ui_popup_photo.
 */
namespace UserInterface.MovieClips
{
	using System;

	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;

	using Game.Scripts;

	using UserInterface.Components;
	using UserInterface.Screens;

	public class NarrativePhotoFrame : Control
	{
		public Textfield textHint;
		public UIButton btnPhoto;
		public Action OnPhotoButtonTapped;

		public MovieClip photoBg;
		public MovieClip hud;

		Sprite bg;

		public NarrativePhotoDragSlider dragSlider;

		public NarrativePhotoFrame()
		{
			// Subscribed in the constructor, so the setup runs on every stage entry.
			this.AddedToStage += this.NarrativePhotoFrame_AddedToStage;
		}

		private void NarrativePhotoFrame_AddedToStage(object sender, EventArgs e)
		{
			if(Stage != null)
			{
				if(bg != null)
					bg.RemoveFromParent();

				btnPhoto.Label = Localization.Get("text_ui_popup_photo");
			}
		}
	}
}
