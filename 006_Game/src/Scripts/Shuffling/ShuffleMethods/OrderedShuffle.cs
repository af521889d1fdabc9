/*
 * A shuffle-method component whose only setting is a SkillDirection that outside code writes and
 * the class reads privately.
 */
using Game.CharacterSkills;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Engine;

namespace Game.Scripts.Shuffling.ShuffleMethods
{
    [Component("Scripts/Shuffling/Shuffle methods/Ordered shuffle")]
    public class OrderedShuffle : Component, IShuffleMethod
    {
        [FastAccess]
        public SkillDirection Direction { private get; set; }

        private Level level;

        public override void OnStart()
        {
            
        }
    }
}
