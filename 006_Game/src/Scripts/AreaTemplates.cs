using System.Collections.Generic;
using Game.Scripts.Stages;

namespace Game.Scripts
{
    /// <summary>
    /// The area templates resource: the blocker areas a skill may not reach, per stage.
    /// </summary>
    public class AreaTemplates
    {
        public StageBlockers BlockersPerStage { get; set; }

        public class StageBlockers
        {
            /// <summary>
            /// The template paths of each stage's blocker areas.
            /// </summary>
            public Dictionary<Stage, List<string>> StageToBlockers { get; set; }
        }
    }
}
