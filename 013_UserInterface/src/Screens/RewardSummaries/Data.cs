/*
 * Carries the inputs of a reward summary screen and derives display values from them. Callers set
 * the fields, then screens and showers read Rewards, StoreItem and the derived properties, which
 * are recomputed on every read. BundleItems reads through StoreItem, so StoreItem must be set
 * before BundleItems is read.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Characters;
using Game.DailyLogin;
using Game.DataTables;
using Game.Rewards;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.CaptainPlanet;

namespace UserInterface.Screens.RewardSummaries
{
	/// <summary>
	/// Inputs are write-only, except Rewards, which the reward shower reads back. Everything else
	/// is derived from them when read.
	/// </summary>
	public class Data
	{
		public string EntryId
		{
			set => entryId = value;
		}

		public RewardImageData ImageData
		{
			set => imageData = value;
		}

		public IReadOnlyList<QuantifiedReward> Rewards
		{
			get => rewards;
			set => rewards = value;
		}

		public string TitleId
		{
			set => titleId = value;
		}

		public string LocalizedTitle
		{
			set => localizedTitle = value;
		}

		public string AddToStageAudioActionLabel
		{
			set => addToStageAudioActionLabel = value;
		}

		/// <summary>
		/// The store item bought; the asset loaders read it back.
		/// </summary>
		public IapStoreItem StoreItem
		{
			get => storeItem;
			set => storeItem = value;
		}

		/// <summary>
		/// Interpolation turns a null localized title into an empty string, so callers can test it
		/// with IsNullOrWhiteSpace.
		/// </summary>
		public string TitleHtmlText => $"{Localization.Get(localizedTitle)}";
		/// <summary>
		/// Gold is a Currency reward of type GOLD. Each item getter returns the first matching
		/// reward, or null when none matches. Rewards must be set first, since FirstOrDefault
		/// throws on a null source.
		/// </summary>
		public QuantifiedReward GoldItem => rewards.FirstOrDefault(x => x.Reward is Game.Components.Currency { Type: CurrencyType.GOLD });
		public QuantifiedReward CharacterItem => rewards.FirstOrDefault(x => x.Reward is CharacterData);
		public QuantifiedReward AvatarItem => rewards.FirstOrDefault(x => x.Reward is AvatarData);
		/// <summary>
		/// The items of the store item's bundle.
		/// </summary>
		public List<BundleItem> BundleItems => storeItem.BundleItems;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		string entryId;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		RewardImageData imageData;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		IReadOnlyList<QuantifiedReward> rewards;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		string titleId;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		string localizedTitle;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		string addToStageAudioActionLabel;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		IapStoreItem storeItem;
	}
}
