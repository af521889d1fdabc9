/*
 * Base class for quests owned by a character: it holds the quest and character ids, the QuestData
 * that subclasses cast to their own data type, and the progress contract. Subclasses supply
 * QuestType, TargetAmount and Progress, and may override PossibleProgress to add progress not yet
 * saved. The clamped variants cap both values at the target. Subclasses call TrackQuest after any
 * change to raise OnProgressChanged.
 */
using Game.DataTables.Quests;
using Game.Scripts;
using Ixtarex.Engine;
using Newtonsoft.Json;
using Ixtarex.Aspects;
using System;

namespace Game.Scripts.Quests
{
    [JsonObject(MemberSerialization.OptIn)]
    [DutyCycleAccessible(false)]
    [MakeFast(false, false)]
    public abstract partial class Quest : Component
    {
        [JsonProperty("QuestId")]
        public string QuestId { get; }
        /// <summary>
        /// Matches the JsonProperty name used for QuestId.
        /// </summary>
        public const string k_QuestId = "QuestId";

        [JsonProperty("CharacterId")]
        public string CharacterId { get; }
        /// <summary>
        /// Matches the JsonProperty name used for CharacterId.
        /// </summary>
        public const string k_CharacterId = "CharacterId";

        public QuestData QuestData { get; set; }

        public bool Fulfilled { get; private set; }

        public event Action OnProgressChanged;

        public event Action OnFulfilled;

        public LocId QuestTypeLocId { get; }

        public abstract string QuestType { get; }

        public abstract int TargetAmount { get; }

        public abstract int Progress { get; }

        /// <summary>
        /// Defaults to saved progress for quests that keep no pending count.
        /// </summary>
        public virtual int PossibleProgress => Progress;

        /// <summary>
        /// Caps at the target, e.g. Progress 7 with TargetAmount 5 gives 5.
        /// </summary>
        public int ProgressClamped => (Progress > TargetAmount) ? TargetAmount : Progress;

        public int PossibleProgressClamped => (PossibleProgress > TargetAmount) ? TargetAmount : PossibleProgress;

        public bool HasAdvance { get; }

        private int lastProgress;

        protected Quest(string characterId, string questId)
        {
            CharacterId = characterId;
            QuestId = questId;
        }

        /// <summary>
        /// With no subscribers the null-conditional call does nothing.
        /// </summary>
        protected void TrackQuest(bool progressReset = false, int numberOfTries = 0)
        {
            OnProgressChanged?.Invoke();
        }
    }
}
