/*
 * Popup for a win-streak event. When added to stage, it closes at once if the event has ended.
 * Otherwise it starts loading reward icons in the background and hands its controls to a
 * TemplateScreen to show. It also poses the character model when present and hides the reward
 * icons. A per-frame handler keeps the timer on the event's remaining time and closes the popup at
 * zero. The play button can open character details before closing.
 */
using System;
using Game.Characters.Animators;
using Game.DataTables;
using Game.SocialEvents.ConcreteEvents;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using UIR = Ixtarex.VSSFramework.UI;
using UserInterface.Components;
using UserInterface.MovieClips;
using Ixtarex.Engine.UI.VFX;

namespace UserInterface.Screens
{
	public partial class WinStreakEventInfo : UIMenu, IFastAccess
	{
		public TemplateBg bg;
		public Ixtarex.Engine.UI.Flash.Text.Textfield textName;
		public Ixtarex.Engine.UI.Flash.Text.Textfield textFlavor;
		public Ixtarex.Engine.UI.Flash.Text.Textfield textDesc;
		public UIProgressBar progressBar;
		public UIButton btnPlay;
		public UIButton btnClose;
		public UITimer timer;
		public MovieClip render;
		public MovieClip effect;
		public MovieClip effectMask;
		public MovieClip iconReward_0;
		public MovieClip iconReward_1;
		public MovieClip iconReward_2;
		public MovieClip iconTick_0;
		public MovieClip iconTick_1;
		public MovieClip iconTick_2;

		/// <summary>
		/// Posed and animated on stage entry only when not null.
		/// </summary>
		GameObject merlinObject;
		CharacterAnimationController merlinAnimationController;
		readonly WinStreakEvent winStreakEvent;

		
		public WinStreakEventInfo(WinStreakEvent winStreakEvent, bool showPlayButton = true)
		{
			this.winStreakEvent = winStreakEvent;
		}

		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			// Ended means no seconds left, or an end date already past in UTC.
			if (winStreakEvent.EndsIn.TotalSeconds <= 0 || winStreakEvent.EndDate < DateTime.UtcNow)
			{
				Close();
				return;
			}

			// Not awaited, so icons keep loading after the rest of the setup below.
			OnAddedToStageAsync();

			var templateScreen = new TemplateScreen();
			templateScreen.Initialize(this);
			templateScreen.iconRewards = new()
			{
				iconReward_0,
				iconReward_1,
				iconReward_2
			};
			templateScreen.iconRewardsMask = new()
			{
				iconTick_0,
				iconTick_1,
				iconTick_2
			};
			templateScreen.timer = timer;
			templateScreen.progressBar = progressBar;
			templateScreen.textDesc = textDesc;
			templateScreen.textName = textName;
			templateScreen.textFlavor = textFlavor;
			templateScreen.btnPlay = btnPlay;
			templateScreen.btnClose = btnClose;

			templateScreen.Show();

			if (merlinObject != null)
			{
				var localTransform = merlinObject.LocalTransform;
				localTransform.LocalPosition = new Vector3(-770, 820, 0);
				// The Euler angles are in degrees; dividing by 180 and multiplying by pi gives
				// radians.
				localTransform.LocalRotation = Quaternion.EulerRH(new Vector3(0, 20, -22) / 180 * Math.PI);
				merlinObject.LocalTransform = localTransform;
				merlinAnimationController.Play(CharactersAnimNames.DAILY_REWARD_TRIOS_anim, false, false, true);
				merlinAnimationController.speedFactor = 1.5f;
			}

			// Reward and tick icons start hidden once the template is shown.
			SetItemVisible(false);

			// The show animation and the per-frame timer updates start only when the render scene
			// is ready.
			if (RenderScreen.IsSceneInitialized)
				StartShowAnimation();
		}

		async void OnAddedToStageAsync()
		{
			var iconRewards = new System.Collections.Generic.List<MovieClip>(new[]
			{
				iconReward_0,
				iconReward_1,
				iconReward_2
			});

			var iconRewardsMask = new System.Collections.Generic.List<MovieClip>(new[]
			{
				iconTick_0,
				iconTick_1,
				iconTick_2
			});

			var rewards = winStreakEvent.Run().Value;
			
			for (int i = 0; i < rewards.Count; i++)
			{
				var reward = rewards[i];
				var (uiAssetId, uiIconIndex, _) = reward.ActualReward.GetImageData();
				String searchKey = SEMHelper.GetUIAssetLocationKeyIcon(uiAssetId);
				
				// The first reward with no asset location ends the loop, leaving later icons as
				// they were.
				if (SEMManager.HasAssetLocation(searchKey, 0))
				{
					// The procedure name carries the icon index, so index 2 gives icon_2. Its
					// position is reset to the origin before the display object is replaced.
					Procedure iconFunc = iconRewards[i].GetProcedure($"icon_{uiIconIndex}");
					var localTransform = iconFunc.LocalTransform;
					localTransform.LocalPosition = default;
					iconFunc.LocalTransform = localTransform;
					// Awaiting each load makes the icons load one after another.
					await SEMManager.ShowAssetLocationAsync(searchKey, 0, inst => 
					{
						iconFunc.CreateAndReplaceDisplayObj((MovieClip)inst, null, false);
					});
				}
				else
				{
					return;
				}
			}
		}

		void SetItemVisible(bool visible)
		{
			iconReward_0.visible = visible;
			iconReward_1.visible = visible;
			iconReward_2.visible = visible;
			iconTick_0.visible = visible;
			iconTick_1.visible = visible;
			iconTick_2.visible = visible;
		}


		#region Show/ Hide Animations

		void StartShowAnimation()
		{
			VFX.VFXManager.CacheEventScene("sdc_start");
			// Subscribing here drives the timer update every frame.
			EnterFrame += WinStreakEventInfo_EnterFrame;
		}


		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
			effect.visible = false;
			bg.visible = false;
			render.visible = false;
			SetItemVisible(false);

			base.OnRemovedFromStage(sender, e);
		}

		void WinStreakEventInfo_EnterFrame(object sender, EventArgs e)
		{
			timer.TimeLeft = winStreakEvent.EndsIn;
			// Close runs only when the timer shows exactly zero.
			if (timer.TimeLeft == TimeSpan.Zero)
			{
				Close();
			}
		}

		void BtnPlay_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			touchEvent.Dispatcher.SetUserHandled();
			btnPlay.SoundId = SoundType.NONE;

			// Only character events do more than close: they open the character's detail info by
			// its data-table row type.
			switch (winStreakEvent.Type)
			{
				case FrAssetType.FrAssetTypeCharacter:
				{
					var row = CharacterDataTable.Instance.GetRow(winStreakEvent.AssetKey);
					FlashMovie<UIR::FlashItem>.Main.UIMainModel3D.uiLogicHandler.ExecuteLogicFunc(UIGameplayScreen.CreateShowCharacterDetailInfoFunc(row.Type));
					break;
				}
			}

			Close();
		}

		void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			touchEvent.Dispatcher.SetUserHandled();
			btnClose.SoundId = SoundType.NONE;

			// Only starts the hide scene; unlike the play button, this handler does not call
			// Close.
			StartHideAnimation();
		}


		void StartHideAnimation()
		{
			VFX.VFXManager.CacheEventScene("sdc_end");
		}


		#endregion Animations

		/// <summary>
		/// The back key acts on the close button.
		/// </summary>
		public override InteractiveObject BackKeyHandler => btnClose;
	}
}
