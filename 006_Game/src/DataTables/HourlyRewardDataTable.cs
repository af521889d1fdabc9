/*
 * Loads hourly reward tiers from this component's table and merges each tier's post-progress
 * settings into the LevelProgression rows. It then builds reward pools keyed by each tier's
 * notification reward. A refresh maps the tier rows and reads the level tiers, then starts
 * LoadTable without awaiting it. LoadTable fills and orders the level tiers, then pauses on a task
 * that only ContinueLoadData completes. Only after that does it sort the tiers and read the pools.
 * OnRefreshed can fire once during the refresh and again when loading ends.
 */
using System.Threading.Tasks;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine.TableLoader;

namespace Game.DataTables {
	[Component("DataTables/HourlyRewardDataTable", true)]
	public class HourlyRewardDataTable : CrmTableComponent, IFastAccess {
		/// <summary>
		/// The level tiers' table, the one its row type's file is named after.
		/// </summary>
		static string LevelTierTableName = "LevelProgression";
		
		/// <summary>
		/// Holds this table's file name without its extension, which is the prefix of every reward
		/// pool table name.
		/// </summary>
		string _tierTableName;
		public string TierTableName
		{
			get { return _tierTableName; }
			private set
			{
				if (_tierTableName != value)
				{
					_tierTableName = value;
				}
			}
		}

		
		private List<LevelTierData> _levelTierDataTable;
		
		public List<LevelTierData> LevelTierDataTable
		{
			get { return _levelTierDataTable; }
			private set
			{
				if (_levelTierDataTable != value)
				{
					_levelTierDataTable = value;
				}
			}
		}

		public int CurrentTier { get; private set; } 
		List<TierData> _tierDataTable;
		public List<TierData> TierDataTable
		{
			get { return _tierDataTable; }
			private set
			{
				if (_tierDataTable != value)
				{
					_tierDataTable = value;
				}
			}
		}

		public Dictionary<string, List<RewardPoolData>> RewardPools { get; private set; }
		/// <summary>
		/// Created just before LoadTable pauses and cleared once it resumes; while it is null,
		/// ContinueLoadData does nothing.
		/// </summary>
		TaskCompletionSource<bool> isPlayerSaveDataSelected;
		public event Action OnRefreshed;
		protected override void OnTableRefreshed() {
			// The tier table is this table's file; its pools are the tables named after it.
			this.TierTableName = System.IO.Path.ChangeExtension(this.FileName, null);
			try {
				this.TierDataTable = this.Refresh<List<TierData>, TierData>();
			}
			catch (Exception exception) {
				CheatConsole.WriteWarn($"Falling to load table {this.TierTableName} {exception}");
				// A failed tier load ends the refresh here: the level tiers are not read,
				// LoadTable does not run and OnRefreshed is not raised.
				return;
			}

			if (this.Context.TableSystem.Exists(LevelTierTableName)) {
				this.LevelTierDataTable = this.Context.TableSystem.GetTable(LevelTierTableName).Select().Select(Table.Mapper<LevelTierData>().Build());
			}

			if (LevelTierDataTable != null && LevelTierDataTable.Count > 0) {
				// This tier and event are provisional; LoadTable recomputes CurrentTier after
				// ordering the tiers.
				CurrentTier = LevelTierDataTable[0].TierId;
				OnRefreshed?.Invoke();
			}

			// LoadTable is async void and not awaited, so the refresh returns as soon as LoadTable
			// reaches its pause.
			this.LoadTable();
		}

		public void ContinueLoadData() {
			// Calls made before LoadTable creates the task source, or after the tier table came
			// back null, have no effect.
			if (this.isPlayerSaveDataSelected != null && this.TierDataTable != null) {
				this.isPlayerSaveDataSelected.SetResult(true);
			}
		}
		async void LoadTable() {
			if (this.TierDataTable != null) {
				if (this.LevelTierDataTable != null && this.LevelTierDataTable.Count > 0) {
					var result = this.Table.Select();
					if (result.Success) {
						foreach (var data in LevelTierDataTable) {
							// Only the first row with a matching TierId is used. Rows without a
							// TierId are skipped, and absent columns leave the tier's values
							// unchanged.
							foreach (var row in result) {
								if (row.Data.ContainsKey("TierId")) {
									var tierId = Convert.ToInt32(row.Data["TierId"]);
									if (data.TierId == tierId) {

										if (row.Data.ContainsKey("PostProgressPattern")) {
											var postProgressPattern = Convert.ToString(row.Data["PostProgressPattern"]);
											data.PostProgressPattern = postProgressPattern;
										}

										if (row.Data.ContainsKey("PostProgressCategories")) {
											var postProgressCategories =
												Convert.ToString(row.Data["PostProgressCategories"]);
											data.PostProgressCategories = postProgressCategories;
										}

										if (row.Data.ContainsKey("AmountForVictory")) {
											var amountForVictory = Convert.ToInt32(row.Data["AmountForVictory"]);
											data.AmountForVictory = amountForVictory;
										}


										break;
									}
								}
							}
						}
					}

					this.LevelTierDataTable = LevelTierDataTable.OrderBy(x => x.LevelOrder).ToList();
					CurrentTier = LevelTierDataTable[0].TierId;
					foreach (var levelTierData in LevelTierDataTable) {
						// Sets each tier's InstanceNumber to its index in the list just ordered by
						// LevelOrder.
						levelTierData.InstanceNumber = (sbyte)Array.IndexOf(LevelTierDataTable.ToArray(), levelTierData);
					}

					// CurrentTier ends as the last tier whose LevelOrder is at most its index:
					// orders 0, 1, 5 give indexes 0, 1, 2, so the second tier wins.
					foreach (var levelTierData in LevelTierDataTable) {
						if (levelTierData.LevelOrder <= levelTierData.InstanceNumber) {
							CurrentTier = levelTierData.TierId;
						}
					}
				}


				this.isPlayerSaveDataSelected = new TaskCompletionSource<bool>();
				// Everything below waits for ContinueLoadData.
				await this.isPlayerSaveDataSelected.Task;
				TierDataTable = TierDataTable.OrderBy(x => x.RequiredScore).ToList();
				this.isPlayerSaveDataSelected = null;
				RewardPools = new Dictionary<string, List<RewardPoolData>>();
				foreach (var tierData in TierDataTable) {
					var rewardId = tierData.NotificationRewards;
					// Tiers sharing a NotificationRewards id share one pool, read once; a pool
					// whose table does not exist gets no entry.
					if (RewardPools.ContainsKey(rewardId)) continue;
					// For a tier table named Tiers and reward id A, the pool table is Tiers.A.
					var rewardpools = this.TierTableName + "." + rewardId;
					if (this.Context.TableSystem.Exists(rewardpools)) {
						List<RewardPoolData> rewardpool = this.Context.TableSystem.GetTable(rewardpools).Select().Select(Table.Mapper<RewardPoolData>().Build());
						if (rewardpool != null) {
							RewardPools.Add(rewardId, rewardpool);
							foreach (var rewardPoolData in rewardpool) {
								// Null pool ids become empty strings.
								rewardPoolData.Id = rewardPoolData.Id ?? "";
							}
						}					
					}
				}
			}

			// Also raised when the tier table is null, and in that case RewardPools is not built.
			this.OnRefreshed?.Invoke();
		}
	}
}
