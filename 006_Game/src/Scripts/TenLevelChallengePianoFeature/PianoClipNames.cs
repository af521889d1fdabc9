/*
 * Holds two inspector-set lists of animation clip names, one for pressing and one for releasing
 * piano keys, both indexed by key position.
 */
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game.Scripts.TenLevelChallengePianoFeature
{
    [Component("Scripts/TenLevelChallenge/PianoClipNames")]
    public class PianoClipNames : Component
    {
        [Property]
        public List<string> KeyDownClipNames { internal get; set; }

        [Property]
        public List<string> KeyUpClipNames { internal get; set; }
    }
}
