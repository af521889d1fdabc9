using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game.Items;
using Game.Inventories;
using Game.Online;
using Game.Rewards;

namespace UserInterface.Utils
{
	/// <summary>
	/// Class that contains a complete video ad sequence
	/// </summary>
	/// <typeparam name="TAdRewardGiver">Type of the RewardGiver</typeparam>
	/// <typeparam name="TAdToken">Type of the AdToken</typeparam>
	/// <typeparam name="TReward">Type of the Reward</typeparam>
	public abstract class VideoAdSequence<TAdRewardGiver, TAdToken, TReward>
		where TAdRewardGiver : PricedRewardGiver<TAdToken, TReward>
		where TAdToken : class, IInventoryItem, new()
		where TReward : class
	{
		// The log category to be used
		private const string logCategory = "Ads";
		// The section name for the ad
		private readonly string section;
		// The transaction handler to use
		private readonly TransactionHandler transactionHandler;

		/// <summary>
		/// Initializes a new instance of the <see cref="VideoAdSequence{TAdRewardGiver,TAdToken,TReward}"/> class
		/// </summary>
		/// <param name="section"> The name of the section to use </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected VideoAdSequence(string section)
		{
			// The section is passed to the availability check, the token request and every
			// metadata record, so all records from one sequence share it.
			this.section = section;
			// Each sequence owns its own handler, so a reused token UUID is caught only across
			// runs of this same instance.
			transactionHandler = new TransactionHandler();
		}

		#region EasyOnline events handling
		/// <summary>
		/// React to a change in connection status by showing no-internet-error dialog if needed and
		/// canceling running rewards
		/// </summary>
		/// <param name="connectionStatus"> The new connection status value </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EasyOnline_OnConnectionStatusChanged(EasyOnlineComponent.EConnectionStatus connectionStatus)
		{
		}
		#endregion EasyOnline events handling

		#region Start ad
		/// <summary>
		/// Starts the sequence
		/// </summary>
		/// <returns>A task that can await for the video ad sequence to finish</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<TReward> Start()
		{
			// Check if ad video is available

			bool mayWatchVideo = false;

			// mayWatchVideo is read only after the await, so it holds whatever the callback last
			// set; if the callback never runs it stays false and the sequence stops here.
			await Promotion.CheckAvailable(section, (bool available) => { mayWatchVideo = available; });

			// Ad availability is checked before connectivity, so an unavailable ad reports that
			// error even when offline.
			if (!mayWatchVideo)
			{
				ShowNoAdAvailableError();
				return null;
			}
			if (!Promotion.IsNetworkConnected)
			{
				// Before any token request no popup is asked for; the popup flag is true only
				// after a token request has failed.
				ShowNoInternetError(false);
				return null;
			}

			// Get an AdToken
			var adToken = await GetAdToken(mayWatchVideo);
			// Null covers both a failed request and a UUID this sequence already used.
			if (adToken == null)
			{
				ShowNoInternetError(true);
				return null;
			}

			// Give the reward
			TReward reward = await GiveAdReward(adToken);

			// Every failure path returns null, so callers cannot tell which check stopped the
			// sequence.
			return reward;
		}
		#endregion Start ad

		#region Get ad token
		/// <summary>
		/// Gets an ad token or shows the no-internet-error dialog if needed
		/// </summary>
		/// <param name="mayWatchVideo"> A reference to the boolean that tells us if we may watch a video ad </param>
		/// <returns> The ad token </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private async Task<TAdToken> GetAdToken(bool mayWatchVideo)
		{
			UIRoot.uiOverlay.ShowWaitingSpinnerScreen(true);

			TAdToken adToken = await Promotion.GetToken<TAdToken>(Promotion.AD_AVAILABLE_TYPE, typeof(TAdToken).Name, section, false);

			UIRoot.uiOverlay.HideWaitingSpinnerScreen();

			// Rejecting a UUID already in the handler keeps one token from paying for two rewards
			// within this sequence.
			if (adToken == null || (transactionHandler != null && transactionHandler.HasAdTransaction(adToken.UUID)))
			{
				if (mayWatchVideo)
				{
					// An ad token was not available, but one might become available at a later time, 
					// so record the failure to get a token and return nothing later.
					// If we don't record the failure, mayWatchVideo won't be set.
					Inventory.Instance.AddAction(Promotion.AD_TOKEN_FAILED_TYPE, null, new Metadata(section, TrackLocation.webserviceresponse));
				}

				return null;
			}
			// Record that you get a free ad token to be used to watch a video ad
			Inventory.Instance.AddAction(new ActionItem(Promotion.AD_TOKEN_CLAIMED_TYPE, new Metadata(section), section, null), TrackLocation.webserviceresponse);

			// Stored only after the claim action is recorded, so a later run that gets this UUID
			// is rejected.
			transactionHandler.AddAdTransaction(adToken.UUID);
			return adToken;
		}
		#endregion Get ad token

		#region User feedback
		/// <summary>
		/// This method is called when there is no AdToken available
		/// Optionally, display a message here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowNoAdAvailableError()
		{
		}

		/// <summary>
		/// This method is called when there is no internet connection.
		/// Optionally, display a message here or hide the ad button.
		/// </summary>
		/// <param name="showPopUp"> Display a popup with the no-internet error message </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowNoInternetError(bool showPopUp)
		{
		}
		#endregion User feedback

		/// <summary>
		/// Give the reward associated with the video ad watched
		/// </summary>
		/// <param name="adToken"> Ad Token used to view the video ad </param>
		/// <returns> The reward given </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private async Task<TReward> GiveAdReward(TAdToken adToken)
		{
			// Register the reward as a payment, referenced with the adToken.
			// This will mark the token as the source of the virtual payment, so the server knows to become
			// aware of it when granting the reward.

			TAdRewardGiver rewardGiver = PricedRewardGiver<TAdToken, TReward>.PriceForItem(adToken.UUID);

			// Give the reward
			TReward reward = await rewardGiver.GetProduct();

			// With no reward nothing is gained, though the token has already been claimed and
			// stored.
			if (reward != null)
			{
				await Inventory.Instance.GainWithPriceTask(reward, new Metadata { Section = section }, rewardGiver);
			}
			else
			{
				Framework.LogHelpers.Log<Framework.LogTagType>(logCategory, "No reward was given");
			}

			return reward;
		}
	}
}
