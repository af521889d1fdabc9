/*
 * Tracks story narratives of campaign 0. On start it restores progression from the saved local
 * data over the campaign's POI range and fills the story lists, then subscribes to the event
 * manager. Each main-menu entry recomputes the active stories and queues started or completed ones
 * as new. Each finished narrative completes its story and queues its related stories for marking.
 * Other code drains these queues through the Remove and Clear methods.
 */
namespace Game.Components {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Game.DataTables;
	using Game.Scripts.Events;
	using Ixtarex.Engine;
	using Newtonsoft.Json;
	using Ixtarex.Aspects;

	public partial class StoryProgression : PermanentComponent<Game.SaveData.StoryProgressionSaveData>, IFastAccess {

		private Progression progression;
		private Campaign campaign;
		private CampaignDataTable campaignDataTable;

		/// <summary>
		/// Kept disjoint from NewStoryNarrativeIdsToCheck: each list skips ids already in the other
		/// when adding.
		/// </summary>
		public List<string> CompletedStoryNarrativeIdsToMark { get; } = new List<string>();
		public List<string> NewStoryNarrativeIdsToCheck { get; } = new List<string>();
		public List<string> ActiveStoryNarrativeIds { get; } = new List<string>();

		private EventManager EventManager { get; }

		/// <summary>
		/// Dependencies load before the subscription, so the lists are filled before any event can
		/// change them.
		/// </summary>
		public override void OnStart() {
			base.OnStart();
			InitDependencies();
			StartListenEventManager();
		}

		/// <summary>
		/// Unsubscribing first means no event reaches the component while the base class stops.
		/// </summary>
		public override void OnStop() {
			StopListenEventManager();
			base.OnStop();
		}

		public void ClearNewStoryToCheck() {
			this.NewStoryNarrativeIdsToCheck.Clear();
		}

		public void RemoveCompletedStory(string narrativeId) {
			this.CompletedStoryNarrativeIdsToMark.Remove(narrativeId);
		}

		public void RemoveNewStory(string narrativeId) {
			this.NewStoryNarrativeIdsToCheck.Remove(narrativeId);
		}

		/// <summary>
		/// Writes the in-memory progression back into LocalData, the same data that
		/// InitDependencies restored it from.
		/// </summary>
		public void SerializeProgression() => this.progression.Serialize(this.LocalData);

		#region private methods
		/// <summary>
		/// Builds the progression from the POI range 1..MaxPoiCount of the user's first campaign.
		/// First() and Last() throw if that range yields no POIs.
		/// </summary>
		private void InitDependencies() {
			var campaignDataTable = GameObject.FindWithTag("GameRoot").GetComponent<DataTableManager>().GetTable<CampaignDataTable>();
			var userData = GameObject.FindWithTag("GameRoot")?.GetComponent<UserDataManager>().Data;
			this.campaign = userData.GetCampaign(0);
			var campIdx = campaignDataTable.GetIndexById(this.campaign.Id);
			this.campaignDataTable = campaignDataTable;
			var allPois = CampaignDataUtility.GetPoiIndex(campaignDataTable, campIdx, 1, CampaignDataTable.MaxPoiCount);
			this.progression = new Progression(allPois.First(), allPois.Last());
			this.progression.Restore(this.LocalData);

			var currentActiveStories = this.GetCurrenActiveStoryNarrativeIdOfCampaignPois(userData.GetCampaign(0));
			this.UpdateNewStories(currentActiveStories);
			this.UpdateActiveStories(currentActiveStories);
		}

		private void StartListenEventManager() {
			// Without an event manager nothing subscribes, and the lists change only at start and
			// through the public methods.
			if (this.EventManager == null) return;

			this.EventManager.OnEnterMainMenu += this.OnEnterMainMenu;
			this.EventManager.OnNarrativeFinished += this.OnNarrativeFinished;
		}

		private void StopListenEventManager() {
			if (this.EventManager == null) return;

			this.EventManager.OnEnterMainMenu -= this.OnEnterMainMenu;
			this.EventManager.OnNarrativeFinished -= this.OnNarrativeFinished;
		}

		private void OnEnterMainMenu(EnterMainMenuEventArgs obj) {
			var currentActiveStories = this.GetCurrenActiveStoryNarrativeIdOfCampaignPois(obj.UserData.GetCampaign(0));
			this.UpdateNewStories(currentActiveStories);
			this.UpdateActiveStories(currentActiveStories);
		}

		/// <summary>
		/// Ids with no progression entry are skipped. For example, a Started story in neither list
		/// is added once, and later calls leave it alone until RemoveNewStory takes it out.
		/// </summary>
		private void UpdateNewStories(IEnumerable<string> currentActiveStories) {
			foreach (var narrativeId in currentActiveStories) {
				var storyProgression = progression.GetStory(narrativeId);
				if (storyProgression == null) continue;

				// Passes if either the Started bit or the Completed bit is set in the state flags.
				if (((storyProgression.State & StoryState.Started) != 0 || (storyProgression.State & StoryState.Completed) != 0) &&
					!this.NewStoryNarrativeIdsToCheck.Contains(narrativeId) &&
					!this.CompletedStoryNarrativeIdsToMark.Contains(narrativeId)) {
					this.NewStoryNarrativeIdsToCheck.Add(narrativeId);
				}
			}
		}

		/// <summary>
		/// Replaces the whole list, so ids no longer active drop out.
		/// </summary>
		private void UpdateActiveStories(IEnumerable<string> currentActiveStories) {
			this.ActiveStoryNarrativeIds.Clear();
			this.ActiveStoryNarrativeIds.AddRange(currentActiveStories);
		}

		/// <summary>
		/// An id the progression doesn't know is ignored, so nothing is completed or queued for it.
		/// </summary>
		private void OnNarrativeFinished(string narrativeId) {
			var storyProgession = this.progression.GetStory(narrativeId);
			if (storyProgession != null) {
				storyProgession.Complete();
				this.AddCompletedStory(narrativeId);
			}
		}

		/// <summary>
		/// Queues each related story once. For example, with related stories A and B where B is
		/// already in the new-to-check list, only A is added.
		/// </summary>
		private void AddCompletedStory(string narrativeId) {
			var allRelatedNarratives = this.progression.GetAllRelatedStory(narrativeId);

			foreach (var storyId in allRelatedNarratives) {
				if (this.CompletedStoryNarrativeIdsToMark.Contains(storyId) || this.NewStoryNarrativeIdsToCheck.Contains(storyId)) continue;

				this.CompletedStoryNarrativeIdsToMark.Add(storyId);
			}
		}
		#endregion
	}
}
