/*
 * Shows one of three soft tutorial pages, chosen by the SoftTutorialType given to the constructor.
 * OnAddedToStage fills and places the texts and character renders for that type on a 1135×720
 * layout, then fades everything in. The Continue listener is attached only after that fade ends.
 * Tapping Continue plays a fade-out that dispatches READY_TO_DESTROY and FADEOUTCOMPLETE. OnResize
 * stretches the background, shifts the Continue button and places the tutorial hand again.
 */
namespace UserInterface.Screens
{
	using System;
	using Ixtarex.Logs;
	using System.Collections.Generic;
	using UserInterface.Components;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.Engine.UI.Flash.Text;
	using Game;
	using MovieClips;
	using Utils;
	using UserInterface.Tutorials;
	using Ixtarex.Engine.UI.Diagnostics;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Flash.Geom;

	public class SoftTutorial : UIMenu
	{
		/// Components
		public TemplateBg				bg;
		public Textfield				textTitle;
		public Textfield				textName;
		public Textfield				textDesc;
		public MovieClip				renderLeft;
		public MovieClip				renderRight;
		public MovieClip				arrow;
		public TutorialHand				tutorialHand;
		public UIButton					btnContinue;

		/// Vars
		private SoftTutorialType		softTutorialType;
		private const float 			animTime = 250;
		/// <summary>
		/// NaN means the button's original x has not been captured yet. The first OnResize records
		/// it, so every resize places the button at base − 110 instead of stacking offsets; for
		/// example, a base of 500 always gives 390.
		/// </summary>
		private float					btnContinueBaseX = float.NaN;

		/// <summary>
		/// The back key acts as the Continue button.
		/// </summary>
		override public InteractiveObject BackKeyHandler
		{
			get
			{
				return this.btnContinue;
			}
		}

		/// <summary>
		/// Builds the value list that the debug attribute on ShowSoftTutorial uses for its
		/// parameter.
		/// </summary>
		public static Dictionary<string, object> SoftTutorialTypes
		{
			get
			{
				return EnumExtensions.ConstructEnum(typeof(SoftTutorialType));
			}
		}

		[DebugAttribute("UI")]
		public static void ShowSoftTutorial([DebugMethodParamAttribute("SoftTutorialTypes")] SoftTutorialType softTutorialType)
		{
			// Pushes the view with the chosen type; a failed push is only logged.
			ManagerLocator.Get<ViewsManager>().PushView(ViewType.SOFT_TUTORIAL, softTutorialType).Then(
				(obj) =>
				{},
				(error) =>
				{
					Log.Info(error.ToString());
				});
		}

		public SoftTutorial(SoftTutorialType softTutorialType)
		{
			this.softTutorialType = softTutorialType;
		}

		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			base.OnAddedToStage(sender, e);

			PanelPosition();

			// IsFadingOut stays true until the fade-out completes in StartHideAnim.
			IsFadingOut 					= true;
			this.bg.alpha = this.textTitle.alpha = this.textName.alpha = this.textDesc.alpha = 0;
			this.textDesc.text				= null;
			this.textName.text				= null;
			this.textTitle.text				= TextDatabase.getText(Constant.TEXT_SOFT_TUTORIAL);

			this.textName.verticalAlign		= TextAnchorAlignType.Middle;
			this.textDesc.verticalAlign		= TextAnchorAlignType.Top;

			var offset = ((this as UIMenu ).systemCanvasScale == 1) ? GameConstants.HUD_BAR_OFFSET_X : 0;
			var width = this.textName.width;
			var height = this.textName.height;

			// Horizontal gap, in layout units, between the name text and the side renders.
			int span = 30;
			switch (this.softTutorialType)
			{
				case SoftTutorialType.SWADOW_STRIKE:
				{
					this.renderLeft.alpha = this.renderRight.alpha = 0;
					this.renderLeft.addChildAt(new MovieClipAnimation("CampainLimit", "swadow_olaf_stun"), 0);
					this.renderLeft.scaleX = this.renderLeft.scaleY = 1.3f;
					this.renderRight.addChildAt(new MovieClipAnimation("CampainLimit", "dark_passed_out"), 0);
					this.renderRight.scaleX = this.renderRight.scaleY = 1.5f;

					this.textName.htmlText			= TextDatabase.getText(Constant.TEXT_SOFT_TUTORIAL_PAGE_1_NAME);
					this.textName.autoSize			= TextFormatAutoSize.BOTH;
					this.textDesc.htmlText			= TextDatabase.getText(Constant.TEXT_SOFT_TUTORIAL_PAGE_1_DESCRIPT);
					this.textDesc.Leading		= -4;

					Log.Info(this.tutorialHand.scaleX.ToString());
					Log.Info(this.tutorialHand.scaleY.ToString());

					this.tutorialHand.StartAnimTouchTap();

					width = this.textName.width;
					// The name is centred left of the middle. With a text width of 200: x = 567 −
					// 128 − 100 − 15 = 324 (1135/2 is integer 567), and renderLeft.x = 324 − 50 −
					// 20 = 254.
					var pos = new Point(1135 / 2 - 128 - width/2 - span/2, 720 /2 + 85 + height/2);
					this.renderLeft.x = (pos.x - (width - 100)/2) - 20;
					this.renderLeft.y = pos.y - 20;
					this.textName.x = pos.x + 40;
					this.textName.y = pos.y;
					CalculateSafeY(this.textName);

					// Moves right past the text, gap and render: 324 + 200 + 30 + 128 = 682, so
					// renderRight sits at 652.
					pos += new Point( width + span + 128, 0);
					this.renderRight.x = pos.x - 30;
					this.renderRight.y = pos.y - 20;

					pos = new Point(1135 /2, 720 /2 + 170);

					width 					= this.textDesc.width - 2;
					this.textDesc.x 		= pos.x - width/2;
					this.textDesc.y 		= pos.y - 40;
					this.textDesc.FontSize 	= 26;
					CalculateSafeY(this.textDesc);

					this.tutorialHand.x			= 165;
					this.tutorialHand.y			= -135;
					this.tutorialHand.rotation	= pos.x;
				}
				break;

				case SoftTutorialType.RAD_WEAPON:
				{
					// Integer division gives 640 − 207 − 12 + 35 = 456.
					this.arrow.x = 640 - 414 / 2 - 25 / 2 + 35 ;

					this.renderLeft.alpha = this.renderRight.alpha = 0;
					Log.Info((TextureCoordsManager.GetItem(TextureCoordsConstant.RAD_WEAPON).height/SystemInfo.systemCanvasHeight).ToString());
					this.renderLeft.addChildAt(new MovieClipAnimation(TextureCoordsConstant.RAD_WEAPON), 0);
					this.renderLeft.scaleX = this.renderLeft.scaleY = UIMenu.SwfToScreenScale.y*3;
					this.renderRight.addChildAt(new MovieClipAnimation("CampainLimit", "cookie_winner", "idle_normal"), 0);
					this.renderRight.scaleX = this.renderRight.scaleY = UIMenu.SwfToScreenScale.y*1.6f;

					this.textName.htmlText			= TextDatabase.getText(Constant.TEXT_SOFT_TUTORIAL_PAGE_2_NAME);
					this.textName.autoSize			= TextFormatAutoSize.BOTH;
					this.textDesc.htmlText			= TextDatabase.getText(Constant.TEXT_SOFT_TUTORIAL_PAGE_2_DESCRIPT);
					this.textDesc.Leading		= -4;
					width = this.textName.width;
					var pos = new Point(1135 / 2 - 128 - width/2 - span/2, 720 /2 + 85 + height/2);
					this.renderLeft.x = pos.x - 15;
					this.renderLeft.y = pos.y - 20 - 20;
					this.textName.x = pos.x + 75;
					this.textName.y = pos.y;
					CalculateSafeY(this.textName);

					width 					= this.textDesc.width - 2;
					this.textDesc.x 		= 1135 / 2 - width/2;
					this.textDesc.y 		= 720 /2 + 170 - 40;
					this.textDesc.FontSize 	= 26;
					CalculateSafeY(this.textDesc);

					// Called here and on every resize, and it overrides the renderLeft.x set just
					// above.
					this.SetTutorialHand();
				}
				break;

				case SoftTutorialType.DUAL_HEROES:
				{
					// Same base as RAD_WEAPON without the +35 shift, giving 421.
					this.arrow.x = 640 - 414 / 2 - 25 / 2;

					this.renderLeft.alpha = this.renderRight.alpha = 0;
					this.renderLeft.scaleX = this.renderLeft.scaleY = UIMenu.SwfToScreenScale.x * 2;
					this.renderLeft.addChildAt(new MovieClipAnimation("CampainLimit", "boy_winner", "idle_normal"), 0);
					this.renderRight.scaleX = this.renderRight.scaleY = UIMenu.SwfToScreenScale.y*2;
					this.renderRight.addChildAt(new MovieClipAnimation("CampainLimit", "cookie_winner", "idle_normal"), 0);

					this.textName.htmlText			= TextDatabase.getText(Constant.TEXT_SOFT_TUTORIAL_PAGE_3_NAME);
					this.textName.autoSize			= TextFormatAutoSize.HEIGHT;
					this.textDesc.htmlText			= TextDatabase.getText(Constant.TEXT_SOFT_TUTORIAL_PAGE_3_DESCRIPT);
					this.textDesc.Leading		= -4;

					width = this.textName.width;
					var pos = new Point(1135 / 2 - width/2, 720 /2 + 100 + height/2);
					// The two renders mirror each other around fixed x positions 380 and 740, each
					// pushed out by half the text width plus 90.
					this.renderLeft.x = 380 - width/2 - 90;
					this.renderLeft.y = pos.y - 10;
					this.textName.x = pos.x;
					this.textName.y = pos.y;
					CalculateSafeY(this.textName);

					pos += new Point( width + span*2, 0);
					this.renderRight.x = 740 + width/2 + 90;
					this.renderRight.y = pos.y - 10;

					pos 					= new Point(1135 /2, 720 /2 + 100);
					width 					= this.textDesc.width;
					this.textDesc.x 		= pos.x - width/2;
					this.textDesc.y 		= pos.y;
					CalculateSafeY(this.textDesc);
				}
				break;
			}
			StartShowAnim();
		}

		protected override void OnResize(object sender, EventArgs e)
		{
			base.OnResize(sender, e);

			// The background is moved up and left by half the stage and scaled against 4× the
			// stage size, so it covers past every edge.
			this.bg.x 					= -Constant.STAGE_WIDTH/2;
			this.bg.y 					= -Constant.STAGE_HEIGHT/2;
			this.bg.scaleX 				= (4) * Constant.STAGE_WIDTH 	/ this.bg.width;
			this.bg.scaleY 				= (4) * Constant.STAGE_HEIGHT 	/ this.bg.height;
			if (float.IsNaN(this.btnContinueBaseX))
				this.btnContinueBaseX	= this.btnContinue.x;
			this.btnContinue.x 			= this.btnContinueBaseX - 110;
			SetTutorialHand();
		}

		/// <summary>
		/// Only RAD_WEAPON places the hand here; the other types keep the layout from
		/// OnAddedToStage.
		/// </summary>
		private void SetTutorialHand()
		{
			switch (this.softTutorialType)
			{
				case SoftTutorialType.RAD_WEAPON:
				{
					this.tutorialHand.scaleX	= UIMenu.SwfToScreenScale.y;
					this.tutorialHand.scaleY	= UIMenu.SwfToScreenScale.y;
					this.tutorialHand.x 		= 1.45f * 128 - 25;
					this.tutorialHand.y			= -75;
					this.tutorialHand.rotation	= 50f;

					var x = - 15;
					// renderLeft moves right as the screen scale grows, interpolating from 0 to
					// 640 by 1 − 1/scale. At scale 1 the render sits at −40; at scale 2 it sits at
					// −15 + 320 − 25 = 280.
					this.renderLeft.x = x + Ixtarex.Engine.Mathf.Lerp(0f, 640f, 1f - 1f/UIMenu.SwfToScreenScale.y) - 25;
				}
				break;
			}
		}

		private void BtnContinue_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			((InteractiveObject)sender).interactive = false;

			// The button is disabled and its listener removed so a second tap cannot start the
			// hide sequence again.
			this.btnContinue.RemoveEventListener(TouchEvent.TOUCH_TAP, BtnContinue_TouchTap);
			StartHideAnim();
		}

		private void StartHideAnim()
		{
			// Running tweens on these objects are killed so the show fade cannot fight the hide
			// fade.
			DOTween.Kill(this.textName);
			DOTween.Kill(this.textDesc);
			DOTween.Kill(this.renderLeft);
			DOTween.Kill(this.renderRight);
			DOTween.Kill(this.bg);

			this.stage.CallbackOrPerformTweenAsync(
				Anim.ParallelTweens(
					AnimUtils.EndSoftTutorial(textName,			0, 0.2f),
					AnimUtils.EndSoftTutorial(textDesc,			0, 0.2f),
					AnimUtils.EndSoftTutorial(renderLeft,		0, 0.2f),
					AnimUtils.EndSoftTutorial(renderRight,		0, 0.2f),
					AnimUtils.ShowBg(bg, 0, 0.2f)),
					() =>
					{
						this.DispatchEvent(new UIEvent(UIEvent.READY_TO_DESTROY));
						DOTween.defaultTimeScaleIndependent = false;
						DOTween.defaultEaseType = Ease.InOutQuad;
						IsFadingOut = false;
						this.DispatchEvent(new UIEvent(UIEvent.FADEOUTCOMPLETE));
					});
		}

		private void StartShowAnim()
		{
			this.stage.CallbackOrPerformTweenAsync(
				Anim.ParallelTweens(
				AnimUtils.ShowSoftTutorial(textName,	0.1f, 0.5f),
				AnimUtils.ShowSoftTutorial(textDesc,	0.1f, 0.5f),
				AnimUtils.ShowSoftTutorial(renderLeft,	0.1f, 0.5f),
				AnimUtils.ShowSoftTutorial(renderRight,	0.1f, 0.5f),
				AnimUtils.ShowSoftTutorial(textTitle,	0.1f, 0.5f),
				AnimUtils.ShowBg(bg, 0.9f, 0.4f)),
				() =>
				{
					// The listener is added only after the fade-in, so Continue cannot be tapped
					// while the page is still appearing.
					this.btnContinue.AddEventListener(TouchEvent.TOUCH_TAP, BtnContinue_TouchTap);
				});
		}
	}
}
