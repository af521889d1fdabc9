using System;
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;

namespace UserInterface.Utils
{
    public static class TweenExtension
    {
        
        /// <summary>
        /// The task finishes only when Complete fires. Cancel and abort events are not listened
        /// for here.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static async Task Completion(this Tween tw)
        {            
            var promise = new TaskCompletionSource<bool>();
            tw.Complete += delegate (object param)
            {
                // TrySetResult ignores a second completion instead of throwing.
                promise.TrySetResult(true);
            };

            await promise.Task;
        }
    }
}
