/*
 * Persists a challenge's creation date, reward claim, level map and last attempted level through
 * SaveData. Setting the attempted level pushes the new index to subscribers, and replacing the
 * levels clears the update flag and marks the save dirty.
 */
namespace Game.Components {
	using System.Collections.Generic;
	using Ixtarex.Engine;
	using User = Game.SaveData.TenDailyChallengeSaveData;
	using Ixtarex.Aspects;

	[Component("Components/TenDailyChallengeSave", false)]
	public partial class TenDailyChallengeSave : PermanentComponent<User>, IFastAccess {

		public System.DateTimeOffset DateCreated { get => this.SaveData.DateCreated; private set => this.SaveData.DateCreated = value; }

		public bool RewardClimed { get { return this.SaveData.RewardClaimed; } }

		/// <summary>
		/// UpdateLevels is the only place in this class that changes this flag, setting it to
		/// false.
		/// </summary>
		bool needUpdateLevel;

		public bool NeedUpdateLevel { get { return this.needUpdateLevel; } }

		public IReadOnlyDictionary<string, Pint> Levels { get { return this.SaveData.Levels; } }

		readonly System.Reactive.Subjects.Subject<int> attemptedLevelIndexChanged = new System.Reactive.Subjects.Subject<int>();

		/// <summary>
		/// The index of the challenge level the player last attempted, counted from 0. Setting it
		/// notifies WhenAttemptedLevelIndexChanged.
		/// </summary>
		public int AttemptedLevelIndex {
			get => this.SaveData.AttemptedLevelIndex;
			set {
				this.SaveData.AttemptedLevelIndex = value;
				// The notification follows the store, so a subscriber that reads
				// AttemptedLevelIndex sees the new value.
				this.attemptedLevelIndexChanged.OnNext(value);
			}
		}

		public System.IObservable<int> WhenAttemptedLevelIndexChanged => this.attemptedLevelIndexChanged;

		private TimeManager TimeManager => GameObject.FindWithTag("GameRoot")?.GetComponent<TimeManager>();

		public void UpdateLevels(Dictionary<string, Pint> levels) {
			// Keeps the caller's dictionary itself, so later changes to it show through Levels.
			this.SaveData.Levels = levels;
			this.needUpdateLevel = false;
			// Flags this save for writing so the new levels persist.
			this.persistence.MarkAsDirty(this.SerializedName, true);
		}

		public void ClaimReward() {
			this.SaveData.RewardClaimed = true;
		}
	}
}
