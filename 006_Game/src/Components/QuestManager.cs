using Game.DataTables;
using Game.Inventories;
using Game.SaveData;
using Game.Scripts.Quests;
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Game.Components
{
    /// <summary>
    /// Quest state is kept through QuestManagerSaveData via PermanentComponent, unlike the plain
    /// Component classes next to it.
    /// </summary>
    [Component("Components/QuestManager")]
    public class QuestManager : PermanentComponent<QuestManagerSaveData>
	{
		private bool leftLastLevelByVictory;

		private GameObject ongoingQuestsRoot;

		private Action<Quest> onQuestStarted;
		private Action<Quest> onQuestFulfilled;
		private Action<Quest> onQuestFinished;

		/// <summary>
		/// Category used by the Description attribute below, so the quest root is grouped under
		/// "References".
		/// </summary>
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
		/// Get-only auto-property: it can only be assigned in a constructor or initializer, and
		/// outside code can only read it.
		/// </summary>
		public IReadOnlyDictionary<string, Quest> OngoingQuests { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public int SumOfFinishedQuests { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Explicit add/remove wrap the private delegate, so outside code can only subscribe or
		/// unsubscribe, never raise or clear it.
		/// </summary>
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
		/// Keyed by quest string with an int count per key. It starts empty, so lookups for unseen
		/// quests need ContainsKey or TryGetValue.
		/// </summary>
		public Dictionary<string, int> FinishedQuests { [MethodImpl(MethodImplOptions.NoInlining)] get; } = new Dictionary<string, int>();

		/// <summary>
		/// Readonly field, so the Lazy instance can only be set during construction.
		/// </summary>
		public readonly Lazy<QuestFactory> QuestFactory;
        [MethodImpl(MethodImplOptions.NoInlining)] public QuestManager()
		{
		}
        [MethodImpl(MethodImplOptions.NoInlining)] public void TryToStartQuests()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public void FinishQuest(Quest quest)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)] public override void OnStart()
		{

		}
		[MethodImpl(MethodImplOptions.NoInlining)] private void LoadQuest()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public override void OnStop()
		{

		}
		[MethodImpl(MethodImplOptions.NoInlining)] private void OnCharacterUnlocked(CharacterData obj)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] private void DestroyOngoingQuests()
		{
		}
    }
}
