using System.Collections.Generic;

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
        private List<Fiber> pendingFibers = new List<Fiber>();
        private List<Fiber> currentFibers = new List<Fiber>();
        private Fiber currentDebugFiber = null;

        private const int maxTimeToLive = 32;

        private IStateMachine stateMachine;

        public List<SubStateMachineBlock> subStateMachineBlocksStackTemp = new List<SubStateMachineBlock>();

        private Sequence currentSequenceExecuted;

        /// <summary>
        /// Disposing only removes event handlers from the owner's sequence.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            UnbindEvents();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetSequence(Sequence sequence)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void stateMachine_StateChanging(object sender, StateChangedEventArgs e)
        {

        }

        /// <summary>
        /// Binds against the owner's sequence rather than this host's Sequence property.
        /// </summary>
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
            // Removing a handler that was never added changes nothing for a C# event, so unbinding
            // blocks that were never bound has no effect.
            if (block is EventBlock eventBlock &&
                (stateChangingEventsOnly == false || eventBlock.IsExitState) && eventBlock.EventTriggered != null)
            {
                eventBlock.EventTriggered -= scriptContext_EventTriggered;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnbindEvents()
        {
            // With no sequence on the owner there is nothing to unbind.
            if(Owner.Sequence != null)
            {
                UnbindEvents(Owner.Sequence);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Resume()
        {
            // A state machine that is not a State, or a missing one, binds with an empty state
            // name.
            var currentState = (stateMachine as State)?.Name ?? "";
            BindEvents(Sequence, currentState);
        }

        private const int maxFibersInPool = 5;

        private Dictionary<Sequence, Stack<Fiber>> fiberPool = new Dictionary<Sequence, Stack<Fiber>>();

        private HashSet<SequenceDebugContext> debugContextsAdded = new HashSet<SequenceDebugContext>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RunEvent(Block eventBlock)
        {
        }

        public override IEnumerable<SubStateMachineBlock> SubStateMachineBlocksStack { [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return subStateMachineBlocksStackTemp;
            }
        }

        private List<SubStateMachineBlock> subStatesToRemoveInStack = new List<SubStateMachineBlock>();

        /// <summary>
        /// Listeners receive the owner as sender and the property name "Sequence", not
        /// "CurrentSequenceExecuted".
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

        /// <summary>
        /// Explicit accessors forward the abstract event to the private delegate that
        /// OnCurrentSequenceExecutedChanged invokes.
        /// </summary>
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
