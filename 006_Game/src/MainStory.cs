using Game.DataTables;

namespace Game
{
    /// <summary>
    /// A story of the main line, which the task list teases and the stories screen lists.
    /// </summary>
    public class MainStory : Story
    {
        public MainStory(POIAndCustomization poiAndCustomization, CharacterData character, string narrativeId, string photoPath, bool unlocked, int currentStep, int totalStep)
            : base(poiAndCustomization, character, narrativeId, photoPath, unlocked, currentStep, totalStep)
        {
        }
    }
}
