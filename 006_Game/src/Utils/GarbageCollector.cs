/*
 * A component whose verb forces a full garbage collection and then blocks until pending finalizers
 * have run.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Utils
{
    public class GarbageCollector : Component, Ixtarex.Aspects.IFastAccess
    {
        [Verb]
        public void ForceGC()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        [Ixtarex.Aspects.FastAccess("2.12")]
        public GarbageCollector()
        { }
    }
}
