/*
 * Declares a handler for Redirection objects whose generic setters each take a callback for one
 * Redirection subtype, chosen by the type argument. The setters accept a synchronous Action, an
 * async Func returning Task, or a Func returning Task<RedirectionStatus> directly, so callers can
 * supply callbacks with or without a status result. Its state is a table keyed by System.Type plus
 * one separate callback, both of the async, status-returning shape.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UserInterface.Redirections
{
    public class RedirectionHandler
    {
        //--------------------------------------------------------------------------------
        private readonly Dictionary<System.Type, Func<Redirection, Task<RedirectionStatus>>> actions;
        /// <summary>
        /// Has the same shape as each value of the type-keyed table: it takes the base Redirection
        /// and yields a RedirectionStatus asynchronously. It is a single callback tied to no type,
        /// and unlike the readonly table it can be reassigned after construction.
        /// </summary>
        private Func<Redirection, Task<RedirectionStatus>> unhandledAction;

        //--------------------------------------------------------------------------------
        public RedirectionHandler()
        {
        }

        //--------------------------------------------------------------------------------
        public void SetForward<TRedirectionTarget>(Action<TRedirectionTarget> action) where TRedirectionTarget : Redirection
        {
        }

        //--------------------------------------------------------------------------------
        public void SetForwardAsync<TRedirectionTarget>(Func<TRedirectionTarget, Task> action) where TRedirectionTarget : Redirection
        {
        }

        //--------------------------------------------------------------------------------
        public void SetComplete<TRedirectionTarget>(Action<TRedirectionTarget> action) where TRedirectionTarget : Redirection
        {
        }

        //--------------------------------------------------------------------------------
        public void SetCompleteAsync<TRedirectionTarget>(Func<TRedirectionTarget, Task> action) where TRedirectionTarget : Redirection
        {
        }

        //--------------------------------------------------------------------------------
        public void Set<TRedirectionTarget>(Func<TRedirectionTarget, Task<RedirectionStatus>> action) where TRedirectionTarget : Redirection
        {
        }

        //--------------------------------------------------------------------------------
        public void SetUnhandled(UnhandledRedirection action)
        {
        }

        //--------------------------------------------------------------------------------
        public void SetUnhandled(Func<Redirection, Task<RedirectionStatus>> action)
        {
        }
    }
}
