/*
 * Reward screen that shows an avatar won by the player. After MainMenuActivator.Init, stage add
 * builds a reward container with an icon holder and a name field, wires Claim and Apply, tints the
 * avatar's rim by rarity, and fills title and name texts. It then shows the screen 100 ms after
 * the show animation starts. Claim snapshots the content into a flipped bitmap, tweens it, then
 * sets MainMenu.AvatarOutfit and closes. Apply equips the avatar at once. PlayClaimTransition runs
 * a two-step tween, then opens the avatar reward menu.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Game;
using Game.DataTables;
using Game.Localization;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.MovieClips;

namespace UserInterface.Screens
{
	public partial class GetAvatar : RewardScreen
	{
		#region Events

		public event Action OnShown;
		#endregion
		#region Fields

		public TemplateBg bg;
		public TemplateBg bgReward;
		public Textfield textTitle;
		public Textfield textYourReward;
		public Textfield textRewardName;
		public Textfield textRewardDesc;
		public MovieClips.IconAvatar iconAvatar;
		public UIButton btnApply ;
		public UIButton btnClaim;
		#endregion
		#region Fields

		/// <summary>
		/// Localization key for the title text.
		/// </summary>
		private readonly string titleId;
		private readonly AvatarData avatar;
		private readonly string audioAction;
		private const string bgTemplateName = "Templates/BGRadial/BgReward.tx";
		#endregion

		#region Constructors

		public GetAvatar(AvatarData avatar, string titleId)
		{
			this.avatar = avatar;
			this.titleId = titleId;
		}
		#endregion
		#region Methods

		/// <summary>
		/// async void override: everything after the first await runs once Init completes, after
		/// the caller has returned.
		/// </summary>
		protected override async void OnAddedToStage(object sender, EventArgs e)
		{
			await MainMenuActivator.Init();

			MovieClip rewardMMC = new MovieClip();
			rewardMMC.Name = "RewardMMC";
			rewardMMC.Pivot = new Vector2(0.5f, 0.5f);
			// The reward container is centred by its pivot and placed at (400, 200).
			rewardMMC.Position = new Vector3(400, 200, 0);
			Container.AddChild(rewardMMC);

			MovieClip iconRewardMMC = new MovieClip();
			iconRewardMMC.Name = "IconReward";
			iconRewardMMC.Position = new Vector3(121, 19, 0);
			rewardMMC.AddChild(iconRewardMMC);
			
			Textfield tfRewardName = new Textfield();
			tfRewardName.Position = new Vector3(51.5f, 323.8f, 0);
			tfRewardName.Scale3D = new Vector3(0.8f, 0.8f, 0.8f);
			tfRewardName.BackgroundAlpha = 0;
			tfRewardName.BackgroundColor = 10066329;
			tfRewardName.BorderColor = 0;
			tfRewardName.RestrictText = false;
			tfRewardName.Name = "tfRewardName";
			rewardMMC.AddChild(tfRewardName);

            // Listeners are attached only after Init completes.
            btnClaim.AddEventListener(TouchEvent.TouchTap, GetAvatarClaim);
			btnApply.AddEventListener(TouchEvent.TouchTap, GetAvatarApply);

			btnApply.Position = new Vector3(antalyaBtnApplyPosX, -50f, 100f);
			
			
			Color rimColor = new Color();
			Color rimReplacementColor = new Color();
			// Rarity is matched as exact strings. TIER1 to TIER3 each set a rim colour pair and a
			// particle number, and any other value keeps both colours as new Color() and enables
			// no particle.
			if (avatar.Rarity == "TIER1")
			{
				rimColor = new Color(0.45f, 0.75f, 0.78f, 1f);
				rimReplacementColor = new Color(0.15f, 0.44f, 0.37f, 1f);
				iconAvatar.EnableParticle(2);
			}
			else if (avatar.Rarity == "TIER2")
			{
				rimColor = new Color(0.3f, 0.33f, 0.4f, 1f);
				rimReplacementColor = new Color(1f, 1f, 1f, 1f);
				iconAvatar.EnableParticle(3);
			}
			else if (avatar.Rarity == "TIER3")
			{
				rimColor = new Color(0.4f, 0.3f, 0.35f, 1f);
				rimReplacementColor = new Color(0.47f, 0.11f, 0.35f, 1f);
				iconAvatar.EnableParticle(4);
			}

			MovieClip flashIconAvatar = iconAvatar.GetIconAvatarObj();

			// Both colours go onto the rimLight renderer's material, and the BSPlatform child is
			// hidden.
			flashIconAvatar.FindObject("rimLight").GetComponent<Renderer>().material.SetColor("_RimColor", rimColor);
			flashIconAvatar.FindObject("rimLight").GetComponent<Renderer>().material.SetColor("_ShiningColor", rimReplacementColor);
			
			flashIconAvatar.FindObject("BSPlatform").Visible = false;
			
			textTitle.text = Localization.Get(titleId);
			
			BaseMenu.SetAvatarGfx(avatar.Id, iconAvatar.GetIconAvatarObj(),false);
			
			textRewardName.text= Localization.Get(avatar.NameLocId);
			Ixtarex.VSSFramework.UI.TextComponent.TextParser.CheckSpecialText(textRewardDesc);

			// Both the icon and its inner avatar object are pushed to z 150.
			Vector3 tmpPos = iconAvatar.Position;
			tmpPos.z = 150;
            iconAvatar.Position = tmpPos;

			// Hidden here, so HandleAddedToStage gets false, and shown again 100 ms after
			// StartShowAnimation starts.
			Visible = false;
			flashIconAvatar.Visible = true;
			iconAvatar.Visible = true;

			Vector3 tmpPos2 = flashIconAvatar.Position;
			tmpPos2.z = 150;
			flashIconAvatar.Position = tmpPos2;

			flashIconAvatar.CurrentFrame = 1;

			UIMenu.HandleAddedToStage(Visible);
			StartShowAnimation();
			await Task.Delay(100);
			Visible = true;
		}

		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
			base.OnRemovedFromStage(sender, e);
			btnClaim.RemoveEventListener(TouchEvent.TouchTap, GetAvatarClaim);
			btnApply.RemoveEventListener(TouchEvent.TouchTap, GetAvatarApply);
		}

		/// <summary>
		/// Logs the tap, snapshots the content into a bitmap on a new stage clip, flips it and
		/// tweens it to (CenterX, 20, 50) over 0.2 s. Only when the tween completes are
		/// bitmapLastScreen captured, the clip removed, the outfit set and the screen closed.
		/// </summary>
		private void GetAvatarClaim(object sender, TouchEventArgs touchEvent)
		{
			Analytics.LogSelectContentFrUI(locId, touchEvent.Target as MovieClip);
			Ixtarex.Engine.UI.Flash.Display.BitmapData screenBitmap = Ixtarex.Engine.UI.Flash.Display.Bitmap.TakeScreen(content.Parent as Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer, content.Position, content.Size);
			Ixtarex.Engine.UI.Flash.Display.MovieClip mc = new Ixtarex.Engine.UI.Flash.Display.MovieClip();
			Ixtarex.Engine.UI.Flash.Display.Bitmap bmp = new Ixtarex.Engine.UI.Flash.Display.Bitmap(screenBitmap);CaptainPlanetProxy.Screen.Stage.AddChild(mc);
			mc.AddChild(bmp);

            bmp.FlipX();
			Tween.Begin(mc).Position(new Vector3(CenterX, 20f, 50f), TimeSpan.FromSeconds(0.2f), null, () => 
			{
				bitmapLastScreen = BitmapData.TakeScreen(content.Parent as DisplayObjectContainer, content.Position, content.Size);
				CaptainPlanetProxy.Screen.Stage.RemoveChild(mc);
				MainMenu.AvatarOutfit = avatar.Id;
				Close();
			});
		}

		/// <summary>
		/// Blocks input for 0.5 via SetBusy, equips the avatar, plays its sound, closes the game
		/// status, then runs the default back-key handler with null arguments.
		/// </summary>
		private void GetAvatarApply(object sender, TouchEventArgs touchEvent)
        {
			Analytics.LogSelectContentFrUI(locId, touchEvent.Target as MovieClip);
			ScreenMgr.Instance.SetBusy(0.5f);
			PlayerAvatarCollection.Instance.UseAvatar(avatar.Id);
			GameAudioProxy.Instance.PlayEvent("SFX_UI_Avatar");
			CaptainPlanetProxy.CloseGameStatus();
			UIMenu.DefaultOnMenuBackKeyPressed(null, null);
		}

		/// <summary>
		/// Plays the avatar sound, pushes null to AvatarConfirmationScreen, logs the back action
		/// and closes the dialog.
		/// </summary>
		private void Close()
		{
			GameAudioProxy.Instance.PlayEvent("SFX_UI_Avatar");
			AvatarConfirmationScreen.OnNext(null);
			Analytics.LogBackFrUI(this._UI_name);
			GenericDialogView.OnCloseDialogView();
		}

		/// <summary>
		/// The first tween doubles the content's scale and moves it to y -650 while switching to
		/// live content. The second scales it back to one, sets up the second screen layout and
		/// disposes its handler when done. The whole sequence totals 0.3 s.
		/// </summary>
		async void PlayClaimTransition(object state)
		{
			float totalTweenTime = 0.3f;
			TweenSequence mseq = CreateSequence().Append(
				InitTween(content)
				.ScaleBy(2f).Position(new Vector3(0, -650f, 0))
				.OnStart(() =>
				{
					SetLiveContent();
				}))
			.NewSeq()
			.Append(
				InitTween(content)
				.Scale(Vector3.One)
				.HandlerReference(out SimpleHandler hlr)
				.OnStart(() =>
				{
					CaptainPlanetProxy.Screen.InitContentAssets(secondScreenLayout);
				})
				.OnComplete(() =>
				{
					hlr.Dispose();
				})
			);
			mseq.Total = totalTweenTime;

			// The wait ends early if CaptainShell.Instance.ApplicationQuit is cancelled.
			await TaskEx.WithCancellation(mseq.TaskAggregation.Task, CaptainShell.Instance.ApplicationQuit).ConfigureAwait(true);

			// Resets the content's transform, shows the glow and hides the content before opening
			// the avatar reward menu as the top menu.
			content.Scale = Vector3.One;
			bgGlow.Visible = true;
			content.Scale3D = new Vector3(1, 1, 1);
			content.Position = new Vector3(0, 0, 0);
			content.Visible = false;

			CaptainPlanetProxy.Screen.AddMenu(Screens.MockScreenId.RewardScreen_GetAvatar, topMenu: true);
		}
		#endregion
	}
	
	public partial class GetAvatar : Ixtarex.Aspects.IFastAccess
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
