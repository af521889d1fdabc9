/*
 * Runs a sequence as a set of fibers for an owner, alongside a state machine whose entered states
 * fire the sequence's event blocks of the same name. SetSequence detaches the old sequence's debug
 * hooks, stops it and clears every fiber, then initialises, binds and starts the new one. A bound
 * event block that fires queues a new fiber at its output. Step then advances each fiber by one
 * step and drops the finished ones. While a fiber stands at a breakpoint the whole host is frozen
 * until the debug context raises Continue or Step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel;




using System.Runtime.CompilerServices;

using Ixtarex.Sequences.Blocks;

namespace Ixtarex.Sequences
{
    /*
    * Class presenting a state machine controller that could be used to run state machines.
    */
    public partial class SequenceHost : BaseHost
    {
        /// <summary>
        /// Fibers made by fired events wait here until the start of the next Step moves them into
        /// currentFibers, so an event raised during a step begins running on the following one.
        /// </summary>
        private List<Fiber> pendingFibers = new List<Fiber>();
        private List<Fiber> currentFibers = new List<Fiber>();
        /// <summary>
        /// The fiber stopped at a breakpoint. While it is set, Step does nothing, and only the
        /// debug Continue and Step handlers clear it.
        /// </summary>
        private Fiber currentDebugFiber = null;

        private const int maxTimeToLive = 32;

        private IStateMachine stateMachine;

        public List<SubStateMachineBlock> subStateMachineBlocksStackTemp = new List<SubStateMachineBlock>();

        private Sequence currentSequenceExecuted;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            // Removes this host's handler from the event blocks of Owner.Sequence and its macro
            // sequences. The base Sequence setter calls this on every assignment, including the
            // one in SetSequence.
            UnbindEvents();
        }

        public SequenceHost(IScriptComponent owner) : base(owner)
        {
            stateMachine = new StateMachine(owner);
            stateMachine.ChangingState += stateMachine_StateChanging;
            stateMachine.EnterState += stateMachine_EnterState;
        }

        /// <summary>
        /// The state machine the sequence's Change state blocks drive.
        /// </summary>
        public IStateMachine StateMachine => stateMachine;

        /// <summary>
        /// Takes the sequence: its blocks are initialised for this host, its events bound, and its
        /// start events fired.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetSequence(Sequence sequence)
        {
            if (Sequence != null)
            {
                Sequence.DebugContext.Continue -= debugContext_Continue;
                Sequence.DebugContext.Step -= debugContext_Step;
                Sequence.OnStop(this);
            }
            Sequence = sequence;
            currentFibers.Clear();
            pendingFibers.Clear();
            currentDebugFiber = null;
            // A null sequence leaves the host with no fibers, so the next Step returns false.
            if (sequence == null)
                return;
            sequence.DebugContext.Continue += debugContext_Continue;
            sequence.DebugContext.Step += debugContext_Step;
            sequence.Init(this);
            // Binding comes before OnStart, so events fired at start already reach
            // scriptContext_EventTriggered. exitStateEventsOnly stays false, so every event block
            // gets its target, name and properties resolved.
            BindEvents(sequence, stateMachine.State ?? "");
            sequence.OnStart();
        }

        /// <summary>
        /// Runs each fiber one step. While a fiber stands at a breakpoint, nothing runs until the
        /// debug context's Continue. Returns true while anything is left to run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Step()
        {
            if (currentDebugFiber != null)
                return true;

            currentFibers.AddRange(pendingFibers);
            pendingFibers.Clear();
            // Steps a copy of the list, because finished fibers are removed from it inside the
            // loop.
            foreach (var fiber in currentFibers.ToList())
            {
                var running = fiber.Step();
                // A fiber stopped at a breakpoint freezes the host at once. Fibers after it in the
                // list aren't stepped this time, and it stays in the list to run again after
                // Continue or Step.
                if (fiber.BreakpointBlock != null)
                {
                    currentDebugFiber = fiber;
                    return true;
                }
                if (!running)
                    currentFibers.Remove(fiber);
            }
            return currentFibers.Count > 0 || pendingFibers.Count > 0;
        }

        /// <summary>
        /// An event block fired: a fiber starts at its output.
        /// </summary>
        public override void scriptContext_EventTriggered(object sender, EventTriggeredEventArgs e)
        {
            // Each firing gets its own fiber with this host as parent context, so its sequence,
            // host and global variables and its DeltaTime come from here. If the output isn't
            // connected, the fiber starts finished and is removed at its first Step.
            var fiber = new Fiber(Sequence);
            fiber.Init(this, e.OutConnection);
            // The values the event carries are the new flow's own, under their connections' names.
            foreach (var property in e.Properties ?? new Dictionary<Connection, object>())
                fiber.InitVariable(property.Key.Name, property.Value, VariableContext.Fiber);
            pendingFibers.Add(fiber);
        }

        private void debugContext_Continue(object sender, EventArgs e)
        {
            // Resume lets the stopped block run at the next Step, and clearing currentDebugFiber
            // unfreezes the host.
            currentDebugFiber?.Resume();
            currentDebugFiber = null;
        }

        /// <summary>
        /// The fiber at the breakpoint runs one block, and stops before the next.
        /// </summary>
        private void debugContext_Step(object sender, EventArgs e)
        {
            // StepOver makes that fiber stop again before its next block, which freezes the host
            // once more.
            currentDebugFiber?.StepOver();
            currentDebugFiber = null;
        }

        /// <summary>
        /// Entering a state fires the event blocks named after it.
        /// </summary>
        private void stateMachine_EnterState(object sender, StateChangedEventArgs e)
        {
            if (Sequence == null)
                return;
            // Only the sequence's own blocks are searched, not those inside macro blocks, and the
            // matches are collected before any of them is triggered.
            foreach (var block in Sequence.Blocks.OfType<EventBlock>().Where(block => block.EventName == e.NewState).ToList())
                RunEvent(block);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void stateMachine_StateChanging(object sender, StateChangedEventArgs e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindEvents(string previousState = "", string newState = "")
        {
            BindEvents(Owner.Sequence, newState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnbindEvents(Sequence sequence, bool stateChangingEventsOnly = false)
        {
            foreach (var block in sequence.Blocks)
            {
                UnbindEventBlock(block, stateChangingEventsOnly);

                if (block is MacroBlock macroBlock)
                {
                    UnbindEvents(macroBlock.Sequence, stateChangingEventsOnly);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnbindEventBlock(Block block, bool stateChangingEventsOnly)
        {
            // HostId isn't checked here: any event block with a handler attached loses this host's
            // handler. When stateChangingEventsOnly is set, only exit-state blocks do.
            if (block is EventBlock eventBlock &&
                (stateChangingEventsOnly == false || eventBlock.IsExitState) && eventBlock.EventTriggered != null)
            {
                eventBlock.EventTriggered -= scriptContext_EventTriggered;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnbindEvents()
        {
            if(Owner.Sequence != null)
            {
                UnbindEvents(Owner.Sequence);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Resume()
        {
            // The state name comes from the state machine only when it is a State, otherwise it is
            // empty. BindEvents reads the sequence's blocks directly, so a sequence must be set
            // first.
            var currentState = (stateMachine as State)?.Name ?? "";
            BindEvents(Sequence, currentState);
        }

        private const int maxFibersInPool = 5;

        private Dictionary<Sequence, Stack<Fiber>> fiberPool = new Dictionary<Sequence, Stack<Fiber>>();

        private HashSet<SequenceDebugContext> debugContextsAdded = new HashSet<SequenceDebugContext>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RunEvent(Block eventBlock)
        {
            (eventBlock as EventBlock)?.Trigger(this);
        }

        public override IEnumerable<SubStateMachineBlock> SubStateMachineBlocksStack { [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return subStateMachineBlocksStackTemp;
            }
        }

        private List<SubStateMachineBlock> subStatesToRemoveInStack = new List<SubStateMachineBlock>();

        /// <summary>
        /// Stores the new sequence, then notifies with Owner as sender and "Sequence" as the
        /// property name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCurrentSequenceExecutedChanged(Sequence oldSequence, Sequence newSequence)
        {
            CurrentSequenceExecuted = newSequence;
            currentSequenceExecutedChanged?.Invoke(Owner, new PropertyChangedEventArgs(nameof(Sequence)));
        }

        public Sequence CurrentSequenceExecuted {
            get
            {
                return currentSequenceExecuted;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                currentSequenceExecuted = value;
            }
        }

        private PropertyChangedEventHandler currentSequenceExecutedChanged;

        public override event PropertyChangedEventHandler CurrentSequenceExecutedChanged {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add {
                currentSequenceExecutedChanged += value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove {
                currentSequenceExecutedChanged -= value;
            }
        }

        private List<Connection> resumeFibers = new List<Connection>();
    }
}
