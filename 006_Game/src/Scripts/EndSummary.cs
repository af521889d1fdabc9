using Game.Components;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// The summary shown when a level ends: its title and the map scene it returns to.
    /// </summary>
    [Component("Scripts/EndSummary")]
    public class EndSummary : Component
    {
        public static EndSummary Instance => Find.First<EndSummary>();

        public string Title { get; private set; }

        public string MapScene { get; private set; }

        /// <summary>
        /// Sets the title and the map scene, and shows the summary.
        /// </summary>
        public void Init(string title, string mapScene)
        {
            Title = title;
            MapScene = mapScene;
            GameObject.Enabled = true;
        }
    }
}
