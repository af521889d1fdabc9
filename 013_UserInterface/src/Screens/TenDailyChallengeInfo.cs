/*
 * Shows a popup listing daily challenge rewards. When the popup is staged, it localizes the title
 * and picks the bundle frame that matches the reward count. It then places one reward icon into
 * the bundle slot of the same index and fades the panels in. Closing unhooks the button and pops
 * the view.
 */
using System.Collections.Generic;
using Game.Rewards;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using Ixtarex.Templates;
using Game.DataTables;
using System.Linq;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Screens
{
	/// <summary>
	/// This class is displaying all the dailies
	/// </summary>
	[Aspect(typeof(VolatileAspect))]
	public class TenDailyChallengeInfo : UIMenu
	{
		#region FlashAssets

		[FlashAsset("main_bg")]
		public TemplateBg bg;

		[FlashAsset("text_mc/text_title")]
		public Textfield textTitle;

		[FlashAsset("text_mc/text_subtitle")]
		public Textfield textDesc;

		[FlashAsset(("render_mc"))]
		public MovieClip render;

		[FlashAsset(("bundle_items"))]
		public MovieClip bundleItems;

		[FlashAsset(("x_btn"))]
		public UIButton btnClose;

		#endregion

		private List<QuantifiedReward> rewards;
		private List<object> fadeObjects;

		public TenDailyChallengeInfo (List<QuantifiedReward> rewards = null)
		{
			this.rewards = rewards;

		}

		protected override void OnAddedToStage(object sender, System.EventArgs e)
		{
			base.OnAddedToStage(sender, e);

			btnClose.TouchTap += ButtonClose_TouchTap;
			StringMgr stringManager = Access.Get<StringMgr>();
			textTitle.Text = stringManager.GetLocalizedText(TID.TID_10_DAILY_CHALLENGES);

			// The frame is chosen by reward count, and the child just past the used slots is
			// hidden. For example, 3 rewards show frame 3, hide child 4 and fill children 0 to 2.
			bundleItems.gotoAndStop(rewards.Count);
			bundleItems.getChildAt(rewards.Count + 1).visible = false;
			if (SdkManager.Instance.IsSwitchCountryToVietnam())
			{
				MovieClip Icon = bundleItems.getChildByName<MovieClip>("birthday_img");
				// The icon frame is the configured icon type plus one.
				Icon.gotoAndStop(DailyChallengeManager.Instance.GetCurrentConfig().TypeOfIcons + 1);
			}
			
			// Each reward goes into the bundle child whose index matches its position in the list.
			foreach (var indexedReward in rewards.WithIndex())
				AddReward(indexedReward);

			// This aligns with the pattern from VolatileTimerGadgetInfo
			PushFadeIn();
		}

		private void ButtonClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			Close();
		}

		private void Close()
		{
			btnClose.TouchTap -= ButtonClose_TouchTap;
			// Unhooking first means a later tap on the same button no longer reaches Close.
			Close(OnPopView);
		}

		// Unique to dailies / 10 dailies
		private void AddReward(bb<QuantifiedReward, int> indexedReward)
		{
			var reward = indexedReward.p0;

			var item = new HighlightBundleItem(null, 
				reward.Item.DisplayIcon.ToShopIconClip(), reward.Amount.ToString(),
				HighlightItem.Type.QUEST_CURRENCY);

			// The item is aligned to the render clip, and its pivot is set to half its width and
			// height so it stays centred.
			var align = AutoSizeHelper.Align(item, render);

			var transform =  align.Transform;
			transform.centerAnchorPoint = true;
			transform.pivotPoint = new Point(item.width, item.height) / 2.0f;

			bundleItems.getChildAt(indexedReward.p1).GetComponent<ContainerComponent>().AddChild(item);
		}

		[FastAccess]
		private void PushFadeIn()
		{
			// The first task fills the fade list and the second tweens each entry's alpha to 1, so
			// the list exists before it is read.
			PushSyncTask(
				() => fadeObjects = new List<object> {bg, textTitle, textDesc, render})
				.SyncTask(() => fadeObjects.ForEach(obj => ((DisplayObjectContainer) obj).TweenAlpha(1)));
		}
	}
}
