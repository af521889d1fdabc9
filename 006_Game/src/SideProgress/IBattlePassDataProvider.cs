using System;
using System.Collections.Generic;
using Game.Rewards;
using Game.SideProgress.BattlePass;
using Game.SocialEvents.TemplateReaders;

namespace Game.SideProgress
{
	/// <summary>
	/// What the battle-pass screens read from a pass, whichever event runs it: the side-progress
	/// event (SideProgressManager) or a social event's battle-pass rewarding.
	/// </summary>
	public interface IBattlePassDataProvider
	{
		string Id { get; }

		string UIEventId { get; }

		string ActiveEventName { get; }

		string TitleText { get; }

		string Theme { get; }

		string IrisEventIconName { get; }

		IrisAssetPath EventStatusBg { get; }

		IBattlePassSaveData SaveData { get; }

		IEnumerable<Tier> Tiers { get; }

		BattlePassType BattlePassType { get; }

		DateTimeOffset EndTime { get; }

		QuantifiedReward FreeFeaturedReward { get; }

		QuantifiedReward PremiumFeaturedReward { get; }

		int UnlockLevel { get; }

		int CollectedTokens { get; }

		int CollectedTokensForNextTier { get; }

		int RequiredTokensForNextTier { get; }

		int LastUnlockedItemIndex { get; }

		EventState EventCheckState { set; }

		void PurchaseBattlePass();

		bool IsUnlocked { set; }
	}
}
