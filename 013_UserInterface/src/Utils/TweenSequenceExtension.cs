/*
 * Turns a TweenSequence into an awaitable Task. Completion subscribes to OnCompleted, OnCanceled
 * and OnAborted, and whichever of these fires first finishes the task, so awaiting code resumes
 * however the sequence ends.
 */
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Logs;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace UserInterface.Utils
{
    public static class TweenSequenceExtension
    {
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static async Task Completion(this TweenSequence tw)
        {            
            // TrySetResult is used in every handler because more than one event may fire; later
            // calls just return false instead of throwing.
            var promise = new TaskCompletionSource<bool>();
            tw.OnCompleted += delegate (object param)
           {
               promise.TrySetResult(true);
           };
            tw.OnCanceled += delegate(object sender, TweenCancellationEventArgs e)
            {
                promise.TrySetResult(true);
            };

            tw.OnAborted += delegate (bool completed)
            {
                promise.TrySetResult(true);
            };

            await promise.Task;
        }
    }
}
