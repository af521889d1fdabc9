using Game.Rewards;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Screens.RewardSummaries
{
	public class GoldRewardShower: RewardShower
	{
		public override void ShowReward()
		{
			// Only the first reward is shown. If the first child is not a Textfield, the cast
			// gives null and setting Text throws.
			var goldReward = Screen.mcItemInfo_0.FirstChild as Textfield;
			goldReward.Text = Rewards[0].ComparableReward.ValueAs<string>();
			Screen.mcItemInfo_0.Visible = true;
			Screen.iconGold.Visible = true;
			Screen.dabloonFx.Visible = true;
			AudioManager.Instance.PlaySystemSound(SOUND_ENUM.PURCHASESUMMARY_GOT_IT);

			Screen.coinAnim.visible = true;
			Screen.coinAnim.currentAnim = "coin_b_anim";
		}
	}
}
