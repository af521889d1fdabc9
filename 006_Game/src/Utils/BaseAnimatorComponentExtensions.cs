/*
 * Lets callers listen to a BaseAnimatorComponent's animator events either by handing in an action
 * or by subscribing to an observable, with an optional match on event name and source object name.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace Game.Utils
{
    public static class BaseAnimatorComponentExtensions
    {
        public static void OnAnimatorEventReceived(this BaseAnimatorComponent component, Action<AnimatorEventArgs> handler)
        {
            AnimatorEventHandler h = (s, a) => handler(a);
            
            // A null component subscribes nothing, and the handler is never called.
            if (component == null) return;
            
            component.EventHandlers += h;
        }

        public static void OnAnimatorEventReceived(this BaseAnimatorComponent component, string eventNameFilter, string sourceName, Action<AnimatorEventArgs> handler)
        {
            AnimatorEventHandler h = (s, a) =>
            {
                // The name must match exactly; a null sourceName accepts events from any game
                // object.
                if (a.Name == eventNameFilter && (sourceName == null || a.GameObject.Name == sourceName))
                    handler(a);
            };
            
            if (component == null) return;
            
            component.EventHandlers += h;
        }

        public static IObservable<AnimatorEventArgs> AnimatorEventReceivedObservable(this BaseAnimatorComponent component)
        {
            // The component's EventHandlers is joined on each subscription and left when that
            // subscription is disposed, so listening lasts only as long as the subscription.
            return Observable
                .FromEventPattern<AnimatorEventHandler, AnimatorEventArgs>(h => component.EventHandlers += h,
                    h => component.EventHandlers -= h)
                .Select(e => e.EventArgs);
        }

        public static IObservable<AnimatorEventArgs> AnimatorEventReceivedObservable(this BaseAnimatorComponent component, string eventNameFilter, string sourceName)
        {
            // Same filter as the action overload, applied after each event's arguments are taken
            // out.
            return Observable
                .FromEventPattern<AnimatorEventHandler, AnimatorEventArgs>(h => component.EventHandlers += h,
                    h => component.EventHandlers -= h)
                .Select(e => e.EventArgs)
                .Where(e => e.Name == eventNameFilter && (sourceName == null || e.GameObject.Name == sourceName));
        }
    }
}
