using Game.DataTables;
using Game.Inventories;
using Game.Online;
using Game.Rewards;
using Game.SaveData;
using Game.Scripts;
using Game.Scripts.Quests;
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Game.Scripts.Events;
using Game.Boosters;
using Game.Narrative;

namespace Game.Components
{
    [Component("Components/Progression")]
    public class Progression : Component
    {
        private Campaign campaign;
        private CampaignDataTable campaignDataTable;
        private QuestManager questManager;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly List<IReward> rewards = new List<IReward>();

        private CharacterDataTable characterDataTable;

        private PlayerSave playerSave;
        private Inventory inventory;

        /// <summary>
        /// Starts as an empty list and the property is get-only, so callers always get the same
        /// list instance and never null.
        /// </summary>
        public List<IReward> UncheckedStoryRewards { [MethodImpl(MethodImplOptions.NoInlining)] get; } = new List<IReward>();

        private NarrativeDataTable narrativeDataTable { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The type of the event whose cities the campaign shows beside its own; none (null) while
        /// no event is unlocked.
        /// </summary>
        public string UnlockedEventType { get; set; }

        /// <summary>
        /// The narratives unlocked and completed, in order, and the characters unlocked on the map.
        /// </summary>
        public List<string> NarrativeUnlocked { get; set; } = new List<string>();
        public List<string> NarrativeCompleted { get; set; } = new List<string>();
        public List<object> UnlockedCharacters { get; set; } = new List<object>();

        [MethodImpl(MethodImplOptions.NoInlining)] public override void OnStart()
        {
            base.OnStart();

            var inventory = Find.First<Inventory>();

            characterDataTable = Find.First<CharacterDataTable>();
            campaignDataTable = Find.First<CampaignDataTable>();

            // The campaign reads its data table itself when it starts.
            campaign = gameObject.AddComponent<Campaign>();
            // The island-reached injector is attached straight after the campaign is created,
            // before any later step in this method touches the campaign.
            campaign.IslandReachedInjector = gameObject.GetComponent<InjectIslandReached>();

            questManager = GameObject.GetComponent<QuestManager>();
        }

        /// <summary>
        /// A flag of the story of a photo: Visible once the narrative of the photo's POI is
        /// unlocked.
        /// </summary>
        public bool GetStoryValue(StoryData story, Flags flag)
        {
            var poi = story?.Photo?.POI == null ? null : Find.First<CampaignDataTable>()?.POIs.GetValueOrDefault(story.Photo.POI);
            return flag == Game.Components.Flags.Visible && poi != null && NarrativeUnlocked.Contains(poi.Narrative);
        }
    }
}
