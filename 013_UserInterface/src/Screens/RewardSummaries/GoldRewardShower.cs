/*
 * Shows a gold purchase: it writes the first reward's amount into the item-info text, reveals the
 * gold icon, effect and coin clip, plays the purchase sound and starts the coin animation. Rewards
 * needs at least one entry.
 */
using Game.Rewards;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Flash.Text;
using Game.Components;

namespace UserInterface.Screens.RewardSummaries
{
	public class GoldRewardShower: RewardShower
	{
		public override void ShowReward()
		{
			var goldReward = Screen.mcItemInfo_0.GetChildAt(0) as Textfield;
			goldReward.Text = Rewards[0].Amount.ToString();
			Screen.mcItemInfo_0.Visible = true;
			Screen.iconGold.Visible = true;
			Screen.dabloonFx.Visible = true;
			AudioManager.Instance.OnEvent("PURCHASESUMMARY_GOT_IT");

			Screen.coinAnim.visible = true;
			Screen.coinAnim.GotoAndPlay("coin_b_anim");
		}
	}
}
