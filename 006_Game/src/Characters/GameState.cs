using System;
using System.Collections.Generic;
using Game.Components;
using Game.DataTables;
using Game.Scripts;
using Ixtarex.Engine;

namespace Game.Characters
{
    /// <summary>
    /// The game's state as the characters read it: its data tables, the level selected and its
    /// start, and the mode the game was last known in.
    /// </summary>
    public class GameState
    {
        public static GameState Instance { get; } = new GameState();

        public Tables GameDataTable { get; } = new Tables();

        public ProgressionTable ProgressionDataTable { get; } = new ProgressionTable();

        public GameMode LastKnownMode { get; set; }

        /// <summary>
        /// Raised when a level has started: the event manager's level start, which the game logic
        /// raises once its level is loaded.
        /// </summary>
        public event Action OnLevelStarted
        {
            add => Game.Scripts.Events.EventManager.Instance.OnLevelStarted += value;
            remove => Game.Scripts.Events.EventManager.Instance.OnLevelStarted -= value;
        }

        /// <summary>
        /// Raised when a level is closed: the event manager's level close.
        /// </summary>
        public event Action OnLevelClosed
        {
            add => Game.Scripts.Events.EventManager.Instance.OnLevelClosed += value;
            remove => Game.Scripts.Events.EventManager.Instance.OnLevelClosed -= value;
        }

        /// <summary>
        /// The player's inventory in use, the one in the world.
        /// </summary>
        public Game.Inventories.Inventory ActiveInventory => Find.First<Game.Inventories.Inventory>();

        /// <summary>
        /// Whether the data table T is there to be read.
        /// </summary>
        public DataTableStatus GetDataTableStatus<T>() where T : class => new DataTableStatus(Find.First<T>() != null);

        /// <summary>
        /// The value of the config table's row of that key; T's default when there is none.
        /// </summary>
        public T Get<T>(string key)
        {
            var config = Find.First<ConfigDataTable>();
            return config == null ? default(T) : config.TryGetValue<T>(key);
        }

        /// <summary>
        /// The game's component T, the one in the world.
        /// </summary>
        public T GetComponent<T>() where T : class => Find.First<T>();

        /// <summary>
        /// The stories of the photos: each the main narrative of the photo's POI in the campaign
        /// table, unlocked when the player's progression has it visible. A photo whose POI the
        /// campaign has not makes no story.
        /// </summary>
        public IReadOnlyList<Story> GetStories(StoryData[] datas)
        {
            var pois = Find.First<CampaignDataTable>()?.POIs;
            var progression = GetComponent<Progression>();
            var stories = new List<Story>();
            foreach (var data in datas)
            {
                if (pois == null || data.Photo.POI == null || !pois.TryGetValue(data.Photo.POI, out var poi))
                    continue;
                var main = new POIAndCustomization(poi, 0);
                bool unlocked = progression != null && progression.GetStoryValue(data, Flags.Visible);
                stories.Add(new MainStory(main, null, main.NarrativeID, null, unlocked, 0, 0) { StoryConfig = data });
            }
            return stories;
        }

        /// <summary>
        /// The game's data tables, found in the world.
        /// </summary>
        public class Tables
        {
            public T GetTable<T>() where T : class => Find.First<T>();
        }

        public class DataTableStatus
        {
            private readonly bool ready;

            public DataTableStatus(bool ready) => this.ready = ready;

            public bool IsReady() => ready;
        }

        /// <summary>
        /// The player's progression: the level selected to play, the level the game targets.
        /// </summary>
        public class ProgressionTable
        {
            public LevelData GetLevelSelected() => LevelMetadataManager.TargetLevel?.Data;
        }
    }
}
