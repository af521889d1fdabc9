/*
 * Each requested key number maps to list entry number minus one. Any number with no matching entry
 * falls back to the first key.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;
using System.Linq;

namespace Game.Scripts.TenLevelChallengePianoFeature
{
    /// <summary>
    /// Tints piano keys to show progress. Each key switches between its default and coloured
    /// look.
    /// </summary>
    [Component("Scripts/TenLevelChallenge/PianoKeyColoring")]
    public class PianoKeyColoring : Component
    {
        [Property]
        public List<PianoKeyColor> PianoColoredKeys { private get; set; }

        public void SwitchToDefaultKey(int keyCount)
        {
            // For example, keyCount 3 picks entry 2. A keyCount of 0, or 12 with ten keys, gives a
            // null entry and so falls back to the first key. An empty list makes First throw.
            var key = PianoColoredKeys.ElementAtOrDefault(keyCount - 1) ?? PianoColoredKeys.First();
            key.SwitchToDefaultKey();
        }

        public void SwitchToColoredKey()
        {
            // Picks a key at random from the whole list, whatever the current score.
            var coloredKey = PianoColoredKeys[Random.Range(0, PianoColoredKeys.Count)];
            coloredKey.SwitchToColoredKey();
        }

        public void SwitchToColoredKey(int keyCount)
        {
            var key = PianoColoredKeys.ElementAtOrDefault(keyCount - 1) ?? PianoColoredKeys.First();
            key.SwitchToColoredKey();
        }
    }
}
