/*
 * Save record for narrative mode: the last narrative interacted with, the last step of each
 * narrative, photos by key and the finished transition cinematics.
 */
using Game.Narrative;
using Game.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Game.SaveData
{
    public class NarrativeModeSaveData : BaseSaveData
    {
        private string lastInteractedNarrative;
        private Dictionary<string, string> lastNarrativeSteps;
        private Dictionary<string, NarrativePhotoData> narrativePhotos;
        private List<string> finishedTransitionCinematics;

        /// <summary>
        /// These properties have no JsonProperty attribute, so Json.NET matches them by their own
        /// names, and because they have no getters they are set on load but never serialized.
        /// </summary>
        public string LastInteractedNarrative
        {
            set
            {
                this.lastInteractedNarrative = value;
            }
        }

        public Dictionary<string, string> LastNarrativeSteps
        {
            set
            {
                this.lastNarrativeSteps = value;
            }
        }

        public Dictionary<string, NarrativePhotoData> NarrativePhotos
        {
            set
            {
                this.narrativePhotos = value;
            }
        }

        public List<string> FinishedTransitionCinematics
        {
            set
            {
            }
        }
    }
}
