/*
 * A shuffle-method component registered under the random valid shuffle path. It imports the game's
 * Random members statically.
 */
using System;
using static Game.Random;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Engine;

namespace Game.Scripts.Shuffling.ShuffleMethods
{
    [Component("Scripts/Shuffling/Shuffle methods/Random valid shuffle")]
    public class RandomValidShuffle : Component, IShuffleMethod
    {
        private Level level;

        public override void OnStart()
        {
            
        }
    }
}
