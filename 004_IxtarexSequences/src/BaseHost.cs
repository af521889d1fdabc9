/*
 * Base for sequence hosts. It keeps the sequence, the owner, a running clock and three variable
 * scopes: a sequence table per instance, a host table, and a static global table shared by every
 * host. BindEvents walks the blocks of a sequence and of its nested macro sequences. It subscribes
 * this owner's event blocks to the host's handler and fills each event block's target, event name
 * and properties from the connections linked to its trigger input. Derived hosts supply stepping,
 * resuming, disposing and the handler itself. Update must be called each frame for Time and
 * DeltaTime to move.
 */
using System;

using System.Collections.Generic;

using System.ComponentModel;

using System.Linq;


using System.Runtime.CompilerServices;

using Ixtarex.Sequences.Blocks;

namespace Ixtarex.Sequences
{
    /*
    * Abstract base class of sequence host to factorize some code and avoid duplication.
    */
    public abstract partial class BaseHost : ISequenceHost, IScriptContext, IDisposable
    {
        private Sequence sequence;

        public abstract IEnumerable<SubStateMachineBlock> SubStateMachineBlocksStack { [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public abstract event PropertyChangedEventHandler CurrentSequenceExecutedChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract void Resume();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract void SetSequence(Sequence sequence);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract bool Step();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract void Dispose();

        float deltaTime = 0;
        float previousTimer = 0;

        protected Dictionary<Connection, float> lastTimeTriggerEvent = new Dictionary<Connection, float>();

        public Sequence Sequence {
            get
            {
                return sequence;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The derived host's Dispose runs before the new sequence is stored, even when the
                // same sequence is assigned again.
                Dispose();
                this.sequence = value;
            }
        }

        /// <summary>
        /// Owner is set only here. BindEventBlock compares each event block's HostId with Owner.Id,
        /// so only blocks of this owner get bound.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseHost(IScriptComponent owner)
        {
            this.Owner = owner;
        }

        /// <summary>
        /// The host a block runs in: the context itself, or the one the block's fiber runs for.
        /// </summary>
        public static BaseHost Of(IScriptContext context)
        {
            return ((context as Fiber)?.ParentContext ?? context) as BaseHost;
        }

        /// <summary>
        /// The time the host has been updated for, in seconds.
        /// </summary>
        public float Time => timer;

        /*
        * Return time elapsed since last frame in seconds.
        */
        public float DeltaTime { [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return deltaTime;
            }
        }

        /*
            * Delta time used by event triggered between state.
            */
        protected float timer { [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Every binding made by BindEventBlock points here. This version is empty, so a host that
        /// doesn't override it ignores fired events.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void scriptContext_EventTriggered(object sender, EventTriggeredEventArgs e)
        {
        }

        /// <summary>
        /// Walks the blocks depth first, going into each MacroBlock's own sequence through the
        /// recursive call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void BindEvents(Sequence sequence, string stateToBind, bool exitStateEventsOnly = false)
        {
            foreach(var block in sequence.Blocks)
            {
                BindEventBlock(block, stateToBind, exitStateEventsOnly);

                if (block is MacroBlock macroBlock)
                {
                    BindEvents(macroBlock.Sequence, stateToBind, exitStateEventsOnly);
                }

                // The target, event name and properties are resolved for every event block,
                // whichever host it belongs to, but only when exitStateEventsOnly is false.
                if (block is EventBlock && exitStateEventsOnly == false)
                {
                    var properties = new Dictionary<Connection, object>();

                    // Reads the links from the block's input named "trigger"; First throws
                    // InvalidOperationException if there is none. A target named "target" or
                    // "eventName" sets that string from its value, else its default, else an empty
                    // string. Any other target adds a clone of an instance of its property type,
                    // built with that same fallback as constructor argument; the same connection
                    // appearing twice would throw on Add. Properties then keeps only entries whose
                    // connection Value is non-null, so those built from a default are dropped.
                    foreach (var link in sequence.OutLinks[block.inConnections.First(ic => ic.Name == "trigger")])
                    {
                        var connection = link.Target;
                        switch(connection.Name)
                        {
                            case "target":
                                (block as EventBlock).Target = (string)(connection.Value ?? 
                                    (connection.DefaultValue ?? String.Empty));
                                break;
                            case "eventName":
                                (block as EventBlock).EventName = (string)(connection.Value ?? 
                                    (connection.DefaultValue ?? String.Empty));
                                break;
                            default:
                                var property = Activator.CreateInstance(connection.PropertyType, connection.Value ?? 
                                    (connection.DefaultValue ?? new object())) as ICloneable;
                                properties.Add(connection, property.Clone());
                                break;
                        }
                    }

                    (block as EventBlock).Properties = properties.Where(kvp => kvp.Key.Value != null)
                        .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindEventBlock(Block block, string stateToBind, bool exitStateEventsOnly)
        {
            // Subscribes an event block only if its HostId is this owner's id and it has at least
            // one output connection. In the exit-only pass, the block must also be marked
            // IsExitState.
            if (block is EventBlock eventBlock && eventBlock.HostId == Owner.Id
                && eventBlock.OutConnections.Any() && (exitStateEventsOnly == false || eventBlock.IsExitState))
            {
                eventBlock.EventTriggered += scriptContext_EventTriggered;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Update(float deltaTime)
        {
            // DeltaTime reports the span added by the previous call, not this one. With
            // Update(0.1) then Update(0.2), the first call sets DeltaTime to 0 and timer to 0.1;
            // the second sets DeltaTime to 0.1 and timer to 0.3.
            this.deltaTime = timer - previousTimer;
            previousTimer = timer;
            timer += deltaTime;
        }

        /*
            * Return the owner of the state machine.
            */
        public IScriptComponent Owner { [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /*
            * Init a variable with a name and value, in a specific context.
            */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitVariable(string name, object value, VariableContext context = VariableContext.Sequence)
        {
            // A context other than Sequence, Host or Global, such as Fiber, matches no case and
            // stores nothing.
            switch (context)
            {
                case VariableContext.Sequence:
                    InitVariable(variables, name, value);
                    break;
                case VariableContext.Host:
                    InitVariable(hostVariables, name, value);
                    break;
                case VariableContext.Global:
                    InitVariable(globalVariables, name, value);
                    break;
            }
        }

        /*
            * Set a variable value with a name in a specific context.
            */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetVariable(string name, object value, VariableContext context = VariableContext.Sequence)
        {
            switch(context)
            {
                case VariableContext.Sequence:
                    SetVariable(variables, name, value);
                    break;
                case VariableContext.Host:
                    SetVariable(hostVariables, name, value);
                    break;
                case VariableContext.Global:
                    SetVariable(globalVariables, name, value);
                    break;
            }
        }

        /*
        * Set the clone value of the value specified in parameter for the connection given in parameter.
        */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPublicConnectionValue(Connection connection, object value)
        {
            // value must be null or ICloneable, otherwise this cast throws InvalidCastException.
            // The connection receives what Clone returns, not the object passed.
            var cloneableValue = (ICloneable)value;

            connection.Value = cloneableValue != null ? cloneableValue.Clone() : null;
        }

        private Dictionary<string, object> variables = new Dictionary<string, object>();

        /// <summary>
        /// Variables shared by the sequences this host runs.
        /// </summary>
        private Dictionary<string, object> hostVariables = new Dictionary<string, object>();

        /// <summary>
        /// The value of a variable of the scope, or null when it has none.
        /// </summary>
        public object GetVariable(string name, VariableContext context = VariableContext.Sequence)
        {
            // Host and Global pick their own tables, and every other context, Fiber included,
            // reads the sequence table. A missing name and a name stored as null both give null.
            var scope = context == VariableContext.Host ? hostVariables : context == VariableContext.Global ? globalVariables : variables;
            object value;
            return scope.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// Declares the sequence variable if needed, and sets it.
        /// </summary>
        public void SetValue(string name, object value)
        {
            // Unlike SetVariable, this declares the name when it is absent, so the value always
            // ends up in the sequence scope.
            InitVariable(name, value, VariableContext.Sequence);
        }
        /// <summary>
        /// Static, so every BaseHost instance reads and writes this same table.
        /// </summary>
        protected static Dictionary<string, object> globalVariables = new Dictionary<string, object>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitVariable(Dictionary<string, object> variables, string name, object value)
        {
            if(!variables.ContainsKey(name))
            {
                variables.Add(name, value);
            }
            else
            {
                SetVariable(variables, name, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetVariable(Dictionary<string, object> variables, string name, object value)
        {
            // Only existing names are overwritten; an absent name is ignored without error.
            if(variables.TryGetValue(name, out object oldValue))
            {
                variables[name] = value;
            }
        }
    }
}
