using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace Ixtarex.Engine.Input
{
    /// <summary>
    /// Maps input sources onto game actions. Single-axis, double-axis and multiplexed actions are
    /// kept in separate lists.
    /// </summary>
    public class GameInput: IBindableInput
    {
        private readonly List<InputActionMultiplexer> multiplexedInputActions =
            new List<InputActionMultiplexer>();

        private readonly List<InputActionAxis> inputActionAxis = new List<InputActionAxis>();
        private readonly List<InputActionDoubleAxis> inputActionDoubleAxis = new List<InputActionDoubleAxis>();

        /// <summary>
        /// Public and mutable; starts at 0.
        /// </summary>
        public int uniqueId = 0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameInput()
        {
        }

        /// <summary>
        /// Pairs one InputAction with a buffer of (source id, value) entries, so several sources
        /// can feed the same action.
        /// </summary>
        private class InputActionMultiplexer
        {
            private readonly List<SourceValue> valueBuffer = new List<SourceValue>();
            public readonly InputAction InputAction;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public InputActionMultiplexer(InputAction action)
            {
                this.InputAction = action;
            }

            /// <summary>
            /// Both fields are readonly, so an entry cannot change once it is buffered.
            /// </summary>
            private struct SourceValue
            {
                public readonly int SourceId;
                public readonly float Value;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public SourceValue(int sourceId, float value)
                {
                    this.SourceId = sourceId;
                    this.Value = value;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void AddValue(int sourceId, float value)
            {

            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Commit()
            {

            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Reset()
            {
            }
        }

        /// <summary>
        /// Commit and Reset here share their names with the per-action methods of
        /// InputActionMultiplexer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Commit()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
        }
    }


}
