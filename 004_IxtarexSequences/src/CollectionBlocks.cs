using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    #region Blocks

    /// @endcond
    #region Value blocks
    /// @addtogroup AnimationBlocks
    /// \sequenceblock Ixtarex.Engine/Vector3
    /// Converts a vector3 value to a script type value
    /// - The X property is the value of the X component of the output vector
    /// - The Y property is the value of the Y component of the output vector
    /// - The Z property is the value of the Z component of the output vector
    /// \endsequenceblock
    /// @{
    /// @cond SeqBlocks
    [SequenceBlock("Vector3", "Value")]
    public class Vector3Block : ValueBlock
    {
        /// <summary>
        /// The vector the block holds, and the data connection it is read through.
        /// </summary>
        private Ixtarex.Engine.Vector3 value;

        private Data OutData;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3Block()
            : base()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init()
        {
            base.Init();
            // The output data connection is created in Init rather than the constructor, so it
            // exists only after Init. It has no backing property, so Connection.SetValue on it
            // writes to the script context under the connection's name.
            this.OutData = new Data("Value", this, null, typeof(Ixtarex.Engine.Vector3));
            this.AddConnection(this.OutData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            base.Init(context);
            // Seeds each script context with the current vector under the block's Name, so readers
            // find a value before any Set call.
            context.SetValue(this.Name, this.Value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Vector3Block_VectorChanged(object sender, EventArgs e)
        {
            this.OnVectorChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnVectorChanged()
        {
            if (this.VectorChanged != null)
                this.VectorChanged(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Set(IScriptContext context, object value)
        {
            // Writes under the block's Name, not the connection's. The Name setter copies the name
            // onto OutData so the two keys agree after Init.
            context.SetValue(this.Name, value);
        }

        [BlockPropertyAttribute(Order = 0, Serializable = false, Exposable = true, HideInPropertyGrid = true)]
        public Ixtarex.Engine.Vector3 Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A null vector is rejected with a SequenceException.
                if (value == null)
                {
                    throw new SequenceException(this, "Name can't be null");
                }

                // Assigning the vector already held does nothing. A different vector is stored and
                // reported through VectorChanged.
                if (this.value != value)
                {
                    this.value = value;
                    this.OnVectorChanged();
                }
            }
        }

        /// <summary>
        /// X, Y and Z are write-only and change one component of the vector held by Value, which
        /// is reported through VectorChanged.
        /// </summary>
        [BlockPropertyAttribute]
        public float X
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.value.X = value; this.OnVectorChanged(); }
        }

        [BlockPropertyAttribute]
        public float Y
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.value.Y = value; this.OnVectorChanged(); }
        }

        [BlockPropertyAttribute]
        public float Z
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.value.Z = value; this.OnVectorChanged(); }
        }

        /// <summary>
        /// True only while at least one link leaves the output connection. An unlinked block is
        /// never writable.
        /// </summary>
        public override bool CanWrite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.OutData.LinksList.Count != 0; }
        }

        [BlockPropertyAttribute]
        public override String Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == null)
                {
                    throw new SequenceException(this, "Name can't be null");
                }

                // A rename is applied only when the name differs. Before Init there is no OutData,
                // so the rename reaches only the block, and Init later names the connection
                // "Value".
                if (this.name != value)
                {
                    this.name = value;
                    if (this.OutData != null)
                    {
                        this.OutData.Name = this.name;
                    }
                }
            }
        }

        /// <summary>
        /// Raised every time the held vector raises Changed.
        /// </summary>
        private event EventHandler VectorChanged;
    }
    /// @endcond
    #endregion

    #region Action blocks

    /// @endcond

    /// \sequenceblock AnimationActions/Wait time
    /// Waits for certain amount of time before advancing to the next node.
    /// \par Connections 
    /// - In: The input event of the block, must be connected to a valid output event
    /// - Out: The output event of the block, fired after the delay has elapsed.
    /// \par Data 
    /// - Delay: The amount of time to wait, in seconds
    /// \endsequenceblock
    [SequenceBlock("Wait time", "Action")]
    public class WaitTimeBlock : ActionBlock
    {
        public Connection InConnection { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public Connection OutConnection { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        private string timeElapsedVarName { [MethodImpl(MethodImplOptions.NoInlining)] get { return "_TIME_ELAPSED_" + Id; } }
        private SequenceProperty<float> timeProperty;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WaitTimeBlock()
            : base()
        {
            // The Delay property exists from construction, so Init can back a data connection with
            // it.
            timeProperty = new SequenceProperty<float>("Delay");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init()
        {
            base.Init();

            InConnection = new Connection("In", this, ConnectionType.EventIn);
            AddConnection(InConnection);
            OutConnection = new Connection("Out", this, ConnectionType.EventOut);
            AddConnection(OutConnection);
            // Because this data connection has a backing property, Connection.SetValue on it goes
            // through Data.Set and raises Changed.
            Data data = new Data(timeProperty.Name, this, timeProperty, typeof(float));
            AddConnection(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // No elapsed time stored yet counts as zero.
            float timeElapsed = 0;
            float? timeCaller = context.GetVariable(timeElapsedVarName) as float?;
            if (timeCaller.HasValue)
                timeElapsed = timeCaller.Value;

            // Uses >=, so a Delay of zero or less passes straight through on the first run. With
            // Delay 2 and a stored elapsed time of 2.0, Out fires at once. With 1.5, the block stores 1.5
            // + DeltaTime and waits.
            if (timeElapsed >= timeProperty.Value)
            {
                result.ContinueThrough(OutConnection);
            }
            else
            {
                SetTimeElapsed(context, timeElapsed);
                result.Wait();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetTimeElapsed(IScriptContext context, float timeElapsed)
        {
            // Adds one frame's DeltaTime on top of the elapsed value that was read from the input.
            timeElapsed += context.DeltaTime;
            context.SetValue(timeElapsedVarName, timeElapsed);
        }
    }
    /// @endcond
    #endregion
    #region Action blocks

    /// @endcond

    /// \sequenceblock AnimationActions/Wait event
    /// Waits for an event to be set before advancing to the next node.
    /// \par Connections 
    /// - Set: Sets the event to true
    /// - Wait: blocks the sequence until the event is true
    /// - Out: output event. Sequence advances to nodes connected to this output
    /// \endsequenceblock
    [SequenceBlock("Wait event", "Action")]
    public class WaitEventBlock : ActionBlock
    {
        public Connection SetConnection { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public Connection EventConnection { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public Connection OutConnection { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// Both flags are fields of the block, not values in the script context, so every instance
        /// running this block shares them. Nothing shown resets them, so Out fires at most once per
        /// block.
        /// </summary>
        private bool IsSet;
        private bool HasTriggered;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WaitEventBlock()
            : base()
        {
            SetConnection = new Connection("Set", this, ConnectionType.EventIn);
            EventConnection = new Connection("Wait", this, ConnectionType.EventIn);
            OutConnection = new Connection("Out", this, ConnectionType.EventOut);
            AddConnection(SetConnection);
            AddConnection(EventConnection);
            AddConnection(OutConnection);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Only the Set input latches the event. Any other input counts as a wait request.
            if (input == SetConnection)
            {
                IsSet = true;
            }
            else
            {
                // A wait request that arrives before Set waits for it.
                if (IsSet && !HasTriggered)
                {
                    result.ContinueThrough(OutConnection);
                    HasTriggered = true;
                }
                else if (!IsSet)
                {
                    result.Wait();
                }
            }
        }
    }
    /// @endcond
    /// @}
    /// @endcond

    #endregion
    #endregion
}
