/*
 * Holds a helper that logs an assertion when a sequence of events has more than one element. Count
 * walks the whole sequence to check this.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Runtime.CompilerServices;
using Game.Online;
using Game.Rewards;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents
{
    public static class SEMComponentExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AssertMaxOne<T>(IEnumerable<T> events, string name)
        {
            Ixtarex.Logs.Log.Assert(events.Count() <= 1, name + " should only be one at a given moment!");
        }
    }
}
