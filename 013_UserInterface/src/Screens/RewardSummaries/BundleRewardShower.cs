/*
 * Shows a bundle purchase. It fills up to NumberOfIcons reward slots and hides the background tile
 * when gold is included. It then lays the filled slots out in a row, hides the unused ones, plays
 * a sound and starts the hide animation. SetupBundleItems must run first, because both fill steps
 * read the bundleItemsCount it sets.
 */
using System.Linq;
using Ixtarex.Collections;
using Game.Rewards;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;

namespace UserInterface.Screens.RewardSummaries
{
	public class BundleRewardShower: RewardShower
	{
		readonly int NumberOfIcons = UnitedFlashMovie.FlashMovieMain.getStack().moviePath.contains(Constants.DEFAULT_STACK_FLASH_MOVIE_MERMAIDS) ? 7 : 6;
		Game.Rewards.QuantifiedReward goldItem;
		int bundleItemsCount;

		public override void Init(PurchaseSummary screen, Data data)
		{
			base.Init(screen, data);
			goldItem = data.GoldItem;
		}

		public override void ShowReward()
		{
			SetupBundleItems();
			SetupGoldItem();
			FillIcons();
			AudioManager.Instance.PlaySystemSound(SOUND_ENUM.PURCHASESUMMARY_GOT_IT);
			Screen.startHideAnim();
		}

		void SetupGoldItem() => Screen.bg_tile.visible &= goldItem == null;

		void SetupBundleItems()
		{
			// Rewards are ordered by amount but keep their original index, so a reward's slot is
			// its position in Rewards. Indices at or past NumberOfIcons are skipped.
			var bundleItems = Rewards.Select((reward, index) => (reward, index)).OrderByDescending(x => x.reward.Amount);
			foreach (var (reward, index) in bundleItems)
			{
				if (index >= NumberOfIcons)
					continue;
				Screen.bundleItemIcons[index].Init(Screen.bundleItems, index, reward);

				bundleItemsCount++;
			}
		}

		void FillIcons()
		{
			if (goldItem == null)
			{
				Screen.goldAmount.Visible = false;
				Screen.iconGold.Visible = false;
			}
			else
			{
				Screen.iconGold.Visible = true;
			}

			FillBundleItemIcons();
			FillRestOfIcons();
		}

		void FillBundleItemIcons()
		{
			for (int index = 0; index < bundleItemsCount + (goldItem == null ? 0 : 1); index++)
			{
				var icon = Screen.bundleItemIcons[index];
				const float COLUMN_WIDTH = 107;
				// Slots step 53.5 apart: with 3 items and no gold, index 0 sits at ScaleX minus
				// 160.5 and index 2 at ScaleX minus 53.5.
				icon.Icon.X = icon.Icon.ScaleX - 0.5f * COLUMN_WIDTH * (bundleItemsCount - index);
			}
		}

		void FillRestOfIcons()
		{
			for (int index = bundleItemsCount + (goldItem == null ? 0 : 1); index < NumberOfIcons; index++)
			{
				var icon = Screen.bundleItemIcons[index];
				icon.Icon.Visible = false;
				icon.Amount.Visible = false;
			}
		}
	}
}
