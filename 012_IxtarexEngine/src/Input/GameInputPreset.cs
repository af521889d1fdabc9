/*
 * Records which named action each device source binding feeds, and applies or releases all of them
 * on a device at once. BindDevice asks the input for a fresh listener per binding and hands it to
 * that binding's source; UnbindAll releases every binding. A binding added after a BindDevice call
 * reaches that device only on the next BindDevice.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.Input
{
    /// <summary>
    /// Declarative updater for <see cref="GameInput"/>. Usefull when dynamically changing bindings.
    /// </summary>
    public class GameInputPreset
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameInputPreset(string presetName)
        {
            PresetName = presetName;
        }

        private string _PresetName;
        public string PresetName
        {
            get => this._PresetName;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => this._PresetName = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddBinding(string actionName, IInputSourceBinding map)
        {
            // Duplicates are kept. Two bindings for one action become two separate sources, and
            // the input takes the stronger of their values.
            Bindings.Add(new Binding(actionName, map));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddBinding(string actionName, InputManager.Key key, params InputManager.Key[] keys)
        {
            // Shorthand that wraps all the given keys in a single keyboard binding.
            AddBinding(actionName, new Keyboard.Binding(key, keys));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddBinding(string actionName, Mouse.InputSource mouseInput, params Mouse.InputSource[] mouseInputs)
        {
            AddBinding(actionName, new Mouse.Binding(mouseInput, mouseInputs));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BindDevice(IInputDevice device, IBindableInput bindableInput)
        {
            // A binding whose action the input lacks binds nothing.
            foreach (var binding in Bindings)
            {
                // Called once per binding, so each binding gets its own source id, even when
                // several bindings share an action.
                var listener = bindableInput.GetSourceListener(binding.Action);
                if (listener != null)
                    binding.InputSource.Bind(device, listener);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnbindAll()
        {
            // Takes no device. GameInput calls it once for each recorded preset when unbinding.
            foreach (var binding in Bindings)
                binding.InputSource.UnbindAll();
        }


        /// <summary>
        /// Kept in the order added, which is also the order BindDevice binds them in.
        /// </summary>
        readonly List<Binding> Bindings = new List<Binding>();

        class Binding
        {
            public string Action;
            public IInputSourceBinding InputSource;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Binding(string actionName, IInputSourceBinding deviceMap)
            {
                this.Action = actionName;
                this.InputSource = deviceMap;
            }
        }
    }

}
