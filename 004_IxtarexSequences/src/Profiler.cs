/*
 * Static hooks for an external profiler. Callers push a named event on entry and pop it on exit,
 * and each call forwards to the matching callback when one is assigned, doing nothing otherwise.
 * Because of the Conditional attribute, calls to these methods, arguments included, are left out
 * of code built without ENABLE_PROFILER defined.
 */
using System.Diagnostics;

using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    public class Profiler
    {
        public static CreateNativeStringCallback CreateNativeStringCallback;
        
        public static PushEventManagedStringCallback PushEventManagedStringCallback;

        public static PushEventNativeStringCallback PushEventNativeStringCallback;

        public static PopEventCallback PopEventCallback;

        /// <summary>
        /// When no name is passed, CallerMemberName fills in the name of the calling member.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("ENABLE_PROFILER")]
        public static void PushEvent([CallerMemberName]string eventName = null)
        {
            if(PushEventManagedStringCallback != null)
            {
                PushEventManagedStringCallback(eventName);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("ENABLE_PROFILER")]
        public static void PushEvent(nint nativeString)
        {
            if(PushEventNativeStringCallback != null)
            {
                PushEventNativeStringCallback(nativeString);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("ENABLE_PROFILER")]
        public static void PopEvent()
        {
            if(PopEventCallback != null)
            {
                PopEventCallback();
            }
        }
    }
}
