/*
 * Exposes the migration reward settings read from GameSettings, and records in the player's save
 * that the migration rewards were claimed. A claim turns MigrationRewardsAvailable off and writes
 * the save.
 */
using System;
using System.Threading.Tasks;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using JetBrains.Annotations;
namespace Game.Components
{
	[UsedImplicitly]
	[Component("Components/MigrationRewardsManager")]
	public class MigrationRewards : Component
	{
		/// <summary>
		/// Read from GameSettings.data on each access, not cached, so it always shows the current
		/// settings.
		/// </summary>
		public string IrisMigrationRewardsList => GameSettings.data.IrisMigrationRewardsList;

		public string RewardsUsers => GameSettings.data.RewardsUsers;

		public DateTimeOffset addedDateToSave
		{
			get;
			private set;
		}

		public bool MigrationRewardsAvailable
		{
			get;
			private set;
		}

		public bool isUsersRewards
		{
			get;
			set;
		}

		public string UserRewardsID
		{
			get;
			set;
		}
		private TaskCompletionSource<bool> LoadSaveDataTask;

		protected override void OnCreate()
		{

		}

		protected override void OnDestroy()
		{


		}

		/// <summary>
		/// The player has taken the migration rewards: the save keeps them as collected, with the
		/// date to save, and they are no longer available.
		/// </summary>
		public void ClaimMigrationReward()
		{
			// PlayerSave.Instance must exist when this runs, since the method uses it without a
			// null check.
			var save = PlayerSave.Instance;
			// The record is replaced as a whole. It takes addedDateToSave as this component holds
			// it at the moment of the claim.
			save.SaveData.MigrationRewads = new SaveData.PlayerSaveData.MigrationRewards { isMigrationRewardsCollected = true, addedDate = addedDateToSave };
			MigrationRewardsAvailable = false;
			// Save marks the player save dirty in its storage, so the collected flag is stored.
			save.Save();
		}

		public void OnGaiaInitialized(CaptainPlanet.ConnectionStatus configStatus, string message)
		{
		}

		private void OnSaveDataLoaded()
		{
		}

		private async void MigrationRewardAct(string assetName)
		{
		}
	}
}
