/*
 * Keeps at most one ongoing quest per character, keyed by character id, and a per-character count
 * of finished quests, and saves both through its permanent save data. On start it restores the
 * saved counts and quests, listens for character unlocks, and tries to start quests. A quest is
 * started from the next unfinished entry of its character's chain and built by the quest factory.
 * Finishing a quest raises the count, pays the row's reward and tries again, so a chain advances
 * one quest at a time.
 */
using Game.DataTables;
using Game.DataTables.Quests;
using Game.Inventories;
using Game.SaveData;
using Game.Scripts.Quests;
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Game.Components
{
    [Component("Components/QuestManager")]
    public class QuestManager : PermanentComponent<QuestManagerSaveData>
	{
		private bool leftLastLevelByVictory;

		private GameObject ongoingQuestsRoot;

		private Action<Quest> onQuestStarted;
		private Action<Quest> onQuestFulfilled;
		private Action<Quest> onQuestFinished;

		private const string referencesCategory = "References";

		public bool LeftLastLevelByVictory
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set => leftLastLevelByVictory = value;
		}
        [Description(referencesCategory)]
		public GameObject OngoingQuestsRoot
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set
            {
				ongoingQuestsRoot = value;
            }
		}

		/// <summary>
		/// Assigned the live ongoingQuests dictionary in the constructor, so readers see each
		/// addition and removal as it happens.
		/// </summary>
		public IReadOnlyDictionary<string, Quest> OngoingQuests { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public int SumOfFinishedQuests { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public event Action<Quest> OnQuestStarted
		{
			[MethodImpl(MethodImplOptions.NoInlining)] add => onQuestStarted += value;
			[MethodImpl(MethodImplOptions.NoInlining)] remove => onQuestStarted -= value;
		}

		public event Action<Quest> OnQuestFulfilled
		{
			[MethodImpl(MethodImplOptions.NoInlining)] add => onQuestFulfilled += value;
			[MethodImpl(MethodImplOptions.NoInlining)] remove => onQuestFulfilled -= value;
		}

		public event Action<Quest> OnQuestFinished
		{
			[MethodImpl(MethodImplOptions.NoInlining)] add => onQuestFinished += value;
			[MethodImpl(MethodImplOptions.NoInlining)] remove => onQuestFinished -= value;
		}

		/// <summary>
		/// The count per character doubles as the index of its next chain quest: a count of 2 means
		/// chain.Quests[2] is the next to start.
		/// </summary>
		public Dictionary<string, int> FinishedQuests { [MethodImpl(MethodImplOptions.NoInlining)] get; } = new Dictionary<string, int>();

		public readonly Lazy<QuestFactory> QuestFactory;
        [MethodImpl(MethodImplOptions.NoInlining)] public QuestManager()
		{
			OngoingQuests = ongoingQuests;
			// The lambda reads ongoingQuestsRoot only on the first use of Value, so
			// OngoingQuestsRoot must be set before any quest is created; the factory then keeps
			// that root.
			QuestFactory = new Lazy<QuestFactory>(() => new QuestFactory(ongoingQuestsRoot));
		}
		/// <summary>
		/// Once the quests feature is on, each unlocked character with a quest chain and no quest
		/// going starts the next quest of its chain (the one after those it has finished).
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void TryToStartQuests()
		{
			var chains = Find.First<QuestsChainsDataTable>()?.QuestsChainsData;
			var quests = Find.First<QuestsDataTable>()?.Quests;
			var characters = Find.First<CharacterDataTable>();
			// With quests off, no Features object, or any of the three tables missing, nothing
			// starts and the save is not marked dirty.
			if (Find.First<Game.Tutorials.Features>()?.AreQuestsEnabled != true || chains == null || quests == null || characters == null)
				return;
			// A copy of the unlocked list is looped over, so the loop does not depend on that list
			// staying unchanged while quests start and handlers run.
			foreach (CharacterData character in characters.Unlocked.ToList())
			{
				FinishedQuests.TryGetValue(character.Id, out int finished);
				// Skips a character that already has a quest, has no chain, has used up its chain
				// (3 quests, count 3), or whose next slot is null or names an id missing from the
				// quests table.
				if (ongoingQuests.ContainsKey(character.Id) || !chains.TryGetValue(character.Id, out QuestChainData chain) || finished >= chain.Quests.Length
					|| chain.Quests[finished] == null || !quests.TryGetValue(chain.Quests[finished], out QuestData data))
					continue;
				Quest quest = QuestFactory.Value.Create(data, character.Id);
				// The factory returns null when no quest class matches the row's type; that
				// character is skipped.
				if (quest == null)
					continue;
				Add(quest);
				onQuestStarted?.Invoke(quest);
			}
			persistence.MarkAsDirty(SerializedName);
		}

		/// <summary>
		/// Ends the quest: its character counts one more finished quest, the quest goes, its row's
		/// reward (the currency it names, else the pool reward of its name) is paid through the
		/// reward facade, and the next quest of the chain starts.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public void FinishQuest(Quest quest)
		{
			// Removing the quest first lets the TryToStartQuests call at the end start this
			// character's next quest.
			ongoingQuests.Remove(quest.CharacterId);
			FinishedQuests.TryGetValue(quest.CharacterId, out int finished);
			// A missing entry reads as 0, so a first finish stores 1.
			FinishedQuests[quest.CharacterId] = finished + 1;
			quest.Destroy();
			QuestData data = quest.QuestData;
			// Only a positive amount pays out; a Reward string that parses as a CurrencyType pays
			// that currency, any other string is taken as a reward pool name.
			if (data.RewardAmount > 0)
				Find.First<Game.Rewards.RewardFacade>().ProcessRewards(new[] { new Game.Rewards.QuantifiedReward(Enum.TryParse(data.Reward, out CurrencyType currency) ? new Currency(currency) : (Game.Rewards.IReward)new RewardPoolData(data.Reward, data.RewardAmount), data.RewardAmount) });
			onQuestFinished?.Invoke(quest);
			TryToStartQuests();
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public override void OnStart()
		{
			base.OnStart();
			// Restored quests are in place before TryToStartQuests runs, so their characters are
			// skipped rather than given a second quest.
			LoadQuest();
			Find.First<Game.Scripts.Events.EventManager>().OnCharacterUnlocked += OnCharacterUnlocked;
			TryToStartQuests();
		}
		/// <summary>
		/// The saved finished counts, and the saved quests going on again under the quests' root.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private void LoadQuest()
		{
			FinishedQuests.Clear();
			foreach (var finished in SaveData.FinishedQuests)
				FinishedQuests[finished.Key] = finished.Value;
			// Null entries in the saved quests are dropped; the rest go straight onto the quests
			// root, not through the factory.
			foreach (Quest quest in SaveData.OngoingQuests.Values.Where(quest => quest != null))
			{
				Add(quest);
				ongoingQuestsRoot.AddComponent(quest);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public override void OnStop()
		{
			var events = Find.First<Game.Scripts.Events.EventManager>();
			// Checked for null here, whereas OnStart uses the event manager unchecked.
			if (events != null)
				events.OnCharacterUnlocked -= OnCharacterUnlocked;
			base.OnStop();
			DestroyOngoingQuests();
		}
		[MethodImpl(MethodImplOptions.NoInlining)] private void OnCharacterUnlocked(CharacterData obj)
		{
			TryToStartQuests();
		}
		[MethodImpl(MethodImplOptions.NoInlining)] private void DestroyOngoingQuests()
		{
			// Loops over a copy so the dictionary is not enumerated while quests are destroyed.
			foreach (Quest quest in ongoingQuests.Values.ToList())
				quest.Destroy();
			ongoingQuests.Clear();
		}

		private readonly Dictionary<string, Quest> ongoingQuests = new Dictionary<string, Quest>();

		/// <summary>
		/// The quest goes on for its character: its fulfilment is told on, and each change of its
		/// progress is kept.
		/// </summary>
		private void Add(Quest quest)
		{
			// Indexer assignment replaces any earlier quest held for the same character.
			ongoingQuests[quest.CharacterId] = quest;
			quest.OnFulfilled += () => onQuestFulfilled?.Invoke(quest);
			// Marking the save dirty on each progress change lets OnBeforeSerialize write the new
			// progress.
			quest.OnProgressChanged += () => persistence.MarkAsDirty(SerializedName);
		}

		public override void OnBeforeSerialize()
		{
			// Copies are saved so the save data does not share the live dictionaries.
			SaveData.OngoingQuests = new Dictionary<string, Quest>(ongoingQuests);
			SaveData.FinishedQuests = new Dictionary<string, int>(FinishedQuests);
		}
    }
}
