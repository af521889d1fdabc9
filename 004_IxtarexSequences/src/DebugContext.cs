using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Encapsulates all the debug functionality of the sequence.
    /// Keeps a list of breakpoints and handles behaviour when
    /// each of them is reached.
    /// </summary>
    public class SequenceDebugContext
    {
        /// <summary>
        /// Shared by every sequence in the process and keyed by sequence file name. Only the
        /// dictionary is concurrent; each context's own lists are plain collections.
        /// </summary>
        public static System.Collections.Concurrent.ConcurrentDictionary<string, SequenceDebugContext> SequenceDebugContextDict = new System.Collections.Concurrent.ConcurrentDictionary<string, SequenceDebugContext>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnSequenceFileNameChanged(string newName, string oldName)
        {
            // Acts only when the old name is already registered. The old entry stays in place, and
            // its breakpoints and script contexts are not copied to the new one.
            SequenceDebugContext before = null;
            if (!string.IsNullOrEmpty(oldName) && SequenceDebugContextDict.TryGetValue(oldName, out before))
            {
                SequenceDebugContext after = null;
                if (!SequenceDebugContextDict.TryGetValue(newName, out after))
                {
                    // The constructor already counts one reference, so a context created here ends
                    // with a count of 2. An existing context gains 1.
                    after = new SequenceDebugContext();
                    SequenceDebugContextDict[newName] = after;
                }

                after.AddRef();
            }
        }

        /// <summary>
        /// List of breakpoints of the sequence.
        /// </summary>
        List<Breakpoint> breakpointList;

        /// <summary>
        /// Fires each time a new instance is added to the sequence.
        /// </summary>
        event ContextEventHandler scriptContextAdded;

        /// <summary>
        /// Fires each time an instance is removed from the sequence.
        /// </summary>
        event ContextEventHandler scriptContextRemoved;

        /// <summary>
        /// Raises each time an instance reaches a breakpoint.
        /// </summary>
        event InstanceEventHandler breakpointReached;

        /// <summary>
        /// Fires each time Continue is called on the instance debug data.
        /// </summary>
        event EventHandler continueEvent;

        /// <summary>
        /// Fires each time Step is called
        /// </summary>
        event EventHandler stepEvent;

        /// <summary>
        /// Fires each time a link is used by an instance
        /// </summary>
        event LinkUsedEventHandler linkUsed;

        /// <summary>
        /// Fires each time a link is unused by an instance
        /// </summary>
        event LinkUsedEventHandler linkUnused;

        /// <summary>
        /// Starts at zero, and the constructor raises it to 1.
        /// </summary>
        private int refCount = 0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddRef()
        {
            refCount++;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveRef()
        {
            // When the count reaches zero, only the first dictionary entry pointing at this
            // instance is removed. The script contexts are cleared without raising
            // ScriptContextRemoved, and the breakpoints are kept.
            refCount--;
            if (refCount == 0)
            {
                //Should clean up and remove this context
                foreach (var item in SequenceDebugContextDict)
                {
                    if (item.Value == this)
                    {
                        SequenceDebugContextDict.TryRemove(item.Key, out var other);
                        break;
                    }
                }

                ScriptContexts.Clear();
            }
        }

        /// <summary>
        /// The path of the sequence file the context debugs.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Creates a new debug context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SequenceDebugContext()
        {
            AddRef();
            breakpointList = new List<Breakpoint>();
            ScriptContexts = new Dictionary<IScriptContext, string>();
        }

        /// <summary>
        /// Called when an instance is added to the sequence. Signals event.
        /// </summary>
        /// <param name="instanceName">The name of the instance.</param>
        /// <param name="scriptContext">The script context of the instance.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddScriptContext(string instanceName, IScriptContext scriptContext)
        {
            // Dictionary.Add throws ArgumentException for a context that is already registered and
            // ArgumentNullException for null. Either way the event is not raised.
            ScriptContexts.Add(scriptContext, instanceName);
            OnAddScriptContext(scriptContext);
        }

        /// <summary>
        /// Called when an instance is removed from the sequence. Signals event.
        /// </summary>
        /// <param name="scriptContext">The script context of the instance.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveScriptContext(IScriptContext scriptContext)
        {
            // ScriptContextRemoved is raised even when the context was not registered.
            ScriptContexts.Remove(scriptContext);
            OnRemoveScriptContext(scriptContext);
        }

        /// <summary>
        /// Fires the scriptContextAdded event.
        /// </summary>
        /// <param name="context">The script context added.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAddScriptContext(IScriptContext context)
        {
            if (scriptContextAdded != null)
            {
                // Handlers run synchronously on the caller's thread, after the dictionary has been
                // updated.
                scriptContextAdded(this, new ContextEventArg(context));
            }
        }

        /// <summary>
        /// Fires the scriptContextRemoved event.
        /// </summary>
        /// <param name="context">The script context removed.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRemoveScriptContext(IScriptContext context)
        {
            if (scriptContextRemoved != null)
            {
                scriptContextRemoved(this, new ContextEventArg(context));
            }
        }

        /// <summary>
        /// Adds a new breakpoint to the list, replacing any
        /// breakpoint set on the same block.
        /// </summary>
        /// <param name="breakpoint">The breakpoint to add.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddBreakpoint(Breakpoint breakpoint)
        {
            // Re-adding the same instance is ignored. A different breakpoint with the same BlockId
            // is removed first, so there is at most one breakpoint per block id. The static
            // string.Equals also treats two null ids as the same block.
            if (!breakpointList.Contains(breakpoint))
            {
                Breakpoint other = breakpointList.Find(b => string.Equals(b.BlockId, breakpoint.BlockId));
                if (other != null)
                {
                    RemoveBreakpoint(other);
                }

                breakpointList.Add(breakpoint);
            }
        }

        /// <summary>
        /// Removes a breakpoint from the list
        /// of breakpoints.
        /// </summary>
        /// <param name="breakpoint">The breakpoint to remove.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveBreakpoint(Breakpoint breakpoint)
        {
            breakpointList.Remove(breakpoint);
        }
        /// <summary>
        /// Called when a breakpoint is hit.
        /// </summary>
        /// <param name="instanceName">The name of the instance that hit the breakpoint.</param>
        /// <param name="blockId">The id of the block holding the breakpoint.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnBreak(string instanceName, string blockId)
        {
            // Neither Enabled nor Condition is checked here. The event is raised whenever this
            // method is called.
            if (breakpointReached != null)
            {
                breakpointReached(this, new InstanceEventArgs(instanceName, blockId));
            }
        }

        /// <summary>
        /// Callback for when the Continue operation is hit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnContinue()
        {
            if (continueEvent != null)
            {
                continueEvent(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Callback for when the Step operation is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnStep()
        {
            if (stepEvent != null)
            {
                stepEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when a Link is used by an instance
        /// </summary>
        /// <param name="link">The link used</param>
        /// <param name="context">The instance using the link</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnLinkUsed(Link link, IScriptContext context)
        {
            if (linkUsed != null)
            {
                // Subscribers receive the link's Id rather than the Link object, so link must not
                // be null.
                linkUsed.Invoke(this, new LinkUsedEventArg(link.Id, context));
            }
        }

        /// <summary>
        /// Called when a Link becomes unused by a block
        /// </summary>
        /// <param name="link">The link left</param>
        /// <param name="context">The instance left</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnLinkUnused(Link link, IScriptContext context)
        {
            if (linkUnused != null)
            {
                linkUnused.Invoke(this, new LinkUsedEventArg(link.Id, context));
            }
        }

        /// <summary>
        /// Gets the list of breakpoints.
        /// </summary>
        public IEnumerable<Breakpoint> BreakpointList { [MethodImpl(MethodImplOptions.NoInlining)] get { return breakpointList; } }

        /// <summary>
        /// Gets the script contexts running the sequence, with their instance names.
        /// </summary>
        public Dictionary<IScriptContext, string> ScriptContexts { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Registers or unregisters to the scriptContextAdded event.
        /// </summary>
        public event ContextEventHandler ScriptContextAdded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                scriptContextAdded += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                scriptContextAdded -= value;
            }
        }

        /// <summary>
        /// Registers or unregisters to the scriptContextRemoved event.
        /// </summary>
        public event ContextEventHandler ScriptContextRemoved
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                scriptContextRemoved += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                scriptContextRemoved -= value;
            }
        }

        /// <summary>
        /// Registers or unregisters to the breakpointReached event.
        /// </summary>
        public event InstanceEventHandler BreakpointReached
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                breakpointReached += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                breakpointReached -= value;
            }
        }

        /// <summary>
        /// Registers or unregisters to the continueEvent event.
        /// </summary>
        public event EventHandler Continue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                continueEvent += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                continueEvent -= value;
            }
        }

        /// <summary>
        /// Registers or unregisters to the stepEvent event.
        /// </summary>
        public event EventHandler Step
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                stepEvent += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                stepEvent -= value;
            }
        }

        /// <summary>
        /// Registers or unregisters to the linkUsed event
        /// </summary>
        public event LinkUsedEventHandler LinkUsed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                linkUsed += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                linkUsed -= value;
            }
        }

        /// <summary>
        /// Registers or unregisters to the linkUnused event
        /// </summary>
        public event LinkUsedEventHandler LinkUnused
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                linkUnused += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                linkUnused -= value;
            }
        }
    }
}
