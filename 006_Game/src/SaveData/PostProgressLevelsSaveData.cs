/*
 * Keeps a set of post-progress level ids together with a state, the last finish date and the last
 * played level number. The helper members read and change that set in place.
 */
using System;
using System.Collections.Generic;
using Game.PostProgress;
using Game.Utils.JsonConverters;
using Newtonsoft.Json;

namespace Game.SaveData
{
    public class PostProgressLevelsSaveData : BaseSaveData
    {
        /// <summary>
        /// Replace makes deserialization assign a fresh set rather than adding loaded ids into the
        /// current one, so populating an existing instance does not mix its old ids with the saved
        /// ones.
        /// </summary>
        [JsonProperty("currentLevels", ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public HashSet<string> CurrentLevels { get; set; } = new HashSet<string>();
        
        [JsonConverter(typeof(PostProgressStateEnumConverter))]
        public PostProgressState PostProgressState { get; set; } = PostProgressState.IDLE;
        
        public DateTimeOffset LastFinishedLevelDate { get; set; } = default;
        
        public int LastPlayedLevelNum { get; set; } = 0;

        /// <summary>
        /// The saved post-progress levels: the ids in CurrentLevels.
        /// </summary>
        [JsonIgnore]
        public HashSet<string> PostProgressLevels => CurrentLevels;

        /// <summary>
        /// Counts the distinct ids, since the set drops duplicates.
        /// </summary>
        [JsonIgnore]
        public int PostProgressLevelsCount => CurrentLevels.Count;

        /// <summary>
        /// Adding an id that is already present leaves the set unchanged.
        /// </summary>
        public void SetPostProgressLevel(string levelId) => CurrentLevels.Add(levelId);

        public void ResetPostProgress() => CurrentLevels.Clear();
    }
}
