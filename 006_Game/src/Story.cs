/*
 * Holds one story's fixed state, all set once in the constructor: where it comes from (a POI and
 * its customization), its character, narrative, photo, unlock flag and step progress. StoryConfig
 * alone can be set later within the assembly.
 */
using Game.DataTables;

namespace Game
{
    public abstract class Story
    {
        public POIAndCustomization POIAndCustomization { get; }
        public CharacterData Character { get; }
        public string NarrativeId { get; }
        public string PhotoPath { get; }
        public bool Unlocked { get; }
        public int CurrentStep { get; }
        public int TotalStep { get; }
        /// <summary>
        /// True only strictly between start and end: with TotalStep 5, steps 1 to 4 count, while 0
        /// or 5 do not.
        /// </summary>
        public bool IsInProgress => Unlocked && CurrentStep > 0 && CurrentStep < TotalStep;

        public Story(POIAndCustomization poiAndCustomization, CharacterData character, string narrativeId, string photoPath, bool unlocked, int currentStep, int totalStep)
        {
            POIAndCustomization = poiAndCustomization;
            Character = character;
            NarrativeId = narrativeId;
            PhotoPath = photoPath;
            Unlocked = unlocked;
            CurrentStep = currentStep;
            TotalStep = totalStep;
        }

        /// <summary>
        /// The data the story was made from; null for a story not made from a photo.
        /// </summary>
        public StoryData StoryConfig { get; internal set; }
    }
}
