/*
 * Gathers per-frame values from many device sources into named actions, and derives axes and
 * paired axes from those actions. Presets bound through BindInputs ask GetSourceListener for one
 * callback per binding. Each callback writes the latest value of its own source into that action's
 * multiplexer. Commit then folds every multiplexer's buffer into its action and updates the axes,
 * so it has to run after the sources have reported for the frame. UnBindInputs and Reset clear the
 * buffers, which leaves the actions at zero until sources report again.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace Ixtarex.Engine.Input
{
    public class GameInput: IBindableInput
    {
        /// <summary>
        /// Holds one multiplexer per added action. Lookups by name take the first match, so if an
        /// action name is added twice, the later one can't be reached by name.
        /// </summary>
        private readonly List<InputActionMultiplexer> multiplexedInputActions =
            new List<InputActionMultiplexer>();

        private readonly List<InputActionAxis> inputActionAxis = new List<InputActionAxis>();
        private readonly List<InputActionDoubleAxis> inputActionDoubleAxis = new List<InputActionDoubleAxis>();

        /// <summary>
        /// The next source id that GetSourceListener hands out. It only grows, so ids stay distinct
        /// across binds and unbinds.
        /// </summary>
        public int uniqueId = 0;

        /// <summary>
        /// The preset bound to the devices' sources; empty for none.
        /// </summary>
        public string PresetName = "";

        /// <summary>
        /// The presets whose bindings feed this input, so they can be undone.
        /// </summary>
        private readonly List<GameInputPreset> boundPresets = new List<GameInputPreset>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameInput()
        {
        }

        /// <summary>
        /// Adds the action name, fed by the sources that presets bind to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InputAction AddAction(string name)
        {
            // Nothing checks for an existing name here. AddAxis looks the name up first, so it
            // doesn't add a second action.
            var action = new InputAction(name);
            multiplexedInputActions.Add(new InputActionMultiplexer(action));
            return action;
        }

        /// <summary>
        /// Adds an axis that reads the two actions named, one each way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InputActionAxis AddAxis(string name, string positiveAction, string negativeAction)
        {
            // Each side reuses an existing action or axis of that name, or else adds a plain
            // action. This means an axis can be declared before any preset binds its actions.
            var axis = new InputActionAxis(name, GetAction(positiveAction) ?? AddAction(positiveAction), GetAction(negativeAction) ?? AddAction(negativeAction));
            inputActionAxis.Add(axis);
            return axis;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InputActionDoubleAxis AddDoubleAxis(string name, InputActionAxis x, InputActionAxis y)
        {
            // Commit never updates the double axis itself. It does update the two axes it holds,
            // when those came from AddAxis.
            var doubleAxis = new InputActionDoubleAxis(name, x, y);
            inputActionDoubleAxis.Add(doubleAxis);
            return doubleAxis;
        }

        /// <summary>
        /// The action or axis of that name, or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InputAction GetAction(string name)
        {
            // Plain actions are searched before axes, so a name used by both resolves to the plain
            // action.
            var multiplexer = multiplexedInputActions.Find(m => m.InputAction.Name == name);
            if (multiplexer != null)
                return multiplexer.InputAction;
            return inputActionAxis.Find(a => a.Name == name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InputActionDoubleAxis GetDoubleAxis(string name)
        {
            return inputActionDoubleAxis.Find(a => a.Name == name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetPresetName()
        {
            return PresetName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BindInputs(IInputDevice device, GameInputPreset preset)
        {
            // A preset is recorded once, however many devices it binds, so UnBindInputs releases
            // it once.
            if (!boundPresets.Contains(preset))
                boundPresets.Add(preset);
            preset.BindDevice(device, this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnBindInputs()
        {
            // Each preset's bindings are released first, and only then does Reset clear the
            // buffers and zero the actions.
            foreach (var preset in boundPresets)
                preset.UnbindAll();
            boundPresets.Clear();
            Reset();
        }

        /// <summary>
        /// Each call makes a new source of the action (its id from uniqueId), so the action hears
        /// every source apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action<float> GetSourceListener(string actionName)
        {
            var multiplexer = multiplexedInputActions.Find(m => m.InputAction.Name == actionName);
            // Only plain actions take sources. An axis name or an unknown name yields null, which
            // BindDevice skips.
            if (multiplexer == null)
                return null;
            // The id is captured per listener, so two bindings to the same action never overwrite
            // each other's value.
            int sourceId = uniqueId++;
            return value => multiplexer.AddValue(sourceId, value);
        }

        private class InputActionMultiplexer
        {
            /// <summary>
            /// Holds at most one entry per source id. An entry lasts until Reset, so a source that
            /// stops reporting still counts with its last value.
            /// </summary>
            private readonly List<SourceValue> valueBuffer = new List<SourceValue>();
            public readonly InputAction InputAction;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public InputActionMultiplexer(InputAction action)
            {
                this.InputAction = action;
            }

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
                // A source keeps only its latest value.
                int index = valueBuffer.FindIndex(v => v.SourceId == sourceId);
                if (index >= 0)
                    valueBuffer[index] = new SourceValue(sourceId, value);
                else
                    valueBuffer.Add(new SourceValue(sourceId, value));
            }

            /// <summary>
            /// The action takes the strongest of its sources' values (by size, sign kept).
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Commit()
            {
                float value = 0f;
                foreach (var sourceValue in valueBuffer)
                {
                    // The strict comparison keeps the earlier entry on a tie. With buffered 0.3,
                    // -0.8 and 0.8, the action gets -0.8. An empty buffer gives 0.
                    if (Math.Abs(sourceValue.Value) > Math.Abs(value))
                        value = sourceValue.Value;
                }
                InputAction.SetValue(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Reset()
            {
                valueBuffer.Clear();
                InputAction.SetValue(0f);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Commit()
        {
            // Actions first, then the axes that read them.
            foreach (var multiplexer in multiplexedInputActions)
                multiplexer.Commit();
            foreach (var axis in inputActionAxis)
                axis.Update();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // Zeroes every action and empties its buffer, then updates the axes so they follow the
            // zeroed actions.
            foreach (var multiplexer in multiplexedInputActions)
                multiplexer.Reset();
            foreach (var axis in inputActionAxis)
                axis.Update();
        }
    }


}
