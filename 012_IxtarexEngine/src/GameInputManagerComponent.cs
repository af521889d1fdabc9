/*
 * Keeps game inputs bound to every connected input device, and tracks keyboard state and key
 * combos frame by frame. On start, Init loads the configuration group and resolves each
 * IBindableInput's preset, which is cached by name in loadedPresets and tagged with its control
 * scheme. Init then binds each input to every device in connectedDevices, and AddDevice and
 * RemoveDevice keep those bindings in step with the device list. Devices report key changes to
 * OnKeyChanged, which updates keyboardKeyStates, raises KeyPressedEvent or KeyReleasedEvent at
 * once, sends releases to combos at once and queues the key. Each OnUpdate, DispatchInputs lets
 * devices dispatch and then feeds the queued presses to the combos, after which
 * ClearKeyTransitionalStates resets the flags for that frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.Input;

namespace Ixtarex.Engine
{
    [ComponentSystem(ComponentSystemCreationMode.Required)]
    [Component("Input/Game Input Manager", true)]
    public class GameInputManagerComponent : Component, IFastAccess
    {
        #region Fields
        /// <summary>
        /// Null until the first Init. BindGameInput, UnbindGameInput, AddDevice, RemoveDevice and
        /// OnStop all iterate or index this list, so they expect OnStart to have run first.
        /// </summary>
        private List<RegisteredInput> registeredInputs = null;
        #endregion

        #region Private methods
        /// <summary>
        /// Reads the InputManager singleton on every access instead of caching it.
        /// </summary>
        private InputManager InputManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return InputManager.Instance; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            base.OnStart();
            // Starts from the default configuration file. Another path can be passed to Init
            // directly, but only the first call builds the registered inputs.
            Init(GameInputConfigurationManager.DEFAULT_CONFIG_FILE);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(string path)
        {
            // The configuration group is loaded on every call, even when registeredInputs already
            // exists and the rest of Init is skipped.
            GameInputConfigurationManager.LoadAbsoluteInputPathGroup(path);

            // The preset scan runs only once per component. Later Init calls load another
            // configuration group but leave the registered inputs as they are.
            if (registeredInputs == null)
            {
                // Init registered inputs from preset path
                registeredInputs = new List<RegisteredInput>();
                foreach (var component in owner.FindComponents<IBindableInput>())
                {
                    var gameInput = component as IBindableInput;
                    // Optional: a component that does not implement IPresetInfo counts as not
                    // edited locally, because of the ?? false below.
                    var presetInfo = component as IPresetInfo;
                    
                    // An empty preset name means the input has no preset, so it is left
                    // unregistered.
                    if (gameInput.GetPresetName() == "") continue;

                    // If preset have been loaded through a previous configuration don't reload it
                    // and just bind the loaded one to all current device
                    if(loadedPresets.ContainsKey(gameInput.GetPresetName()))
                    {
                        var loadedPreset = loadedPresets[gameInput.GetPresetName()];
                        var registered = new RegisteredInput(gameInput, loadedPreset);
                        foreach (var device in connectedDevices)
                        {
                            registered.Bind(device);
                        }
                        registeredInputs.Add(registered);
                        continue;
                    }

                    // A failed load or bind is only logged, and the input is skipped; the loop
                    // goes on with the remaining components.
                    try
                    {
                        var gameInputPreset = GameInputPreset.LoadPreset(gameInput.GetPresetName());
                        // The cache is keyed by the Name stored in the loaded preset, so that key
                        // is checked again here before Add. The scheme tags and the edited flag
                        // are applied only when a preset first enters the cache.
                        if (!loadedPresets.ContainsKey(gameInputPreset.Name))
                        {
                            // The scheme tag goes on every event and on every axis before caching,
                            // so each later input that reuses this preset gets the tagged
                            // instance.
                            var scheme = GameInputConfigurationManager.GetDefaultControlScheme(gameInputPreset.Name);

                            // Apply the XP schemeTag to each of the input events
                            foreach (var e in gameInputPreset.GameInputs)
                            {
                                e.SchemeTag = scheme;
                                foreach (var axis in e.Axis)
                                {
                                    axis.SchemeTag = scheme;
                                }
                            }

                            // Bind the preset, possibly loading listeners
                            gameInputPreset.IsModifiedLocally = presetInfo?.GetPresetIsEdited() ?? false;

                            loadedPresets.Add(gameInputPreset.Name, gameInputPreset);
                        }

                        // Reads the preset back from the cache, so every input naming this preset
                        // shares one instance.
                        RegisteredInput registered = new RegisteredInput(gameInput, loadedPresets[gameInputPreset.Name]);
                        foreach (var device in connectedDevices)
                        {
                            registered.Bind(device);
                        }
                        registeredInputs.Add(registered);
                    }
                    catch (Exception e)
                    {
                        // The input acts as if not specified if there is no such preset in path / default
                        Log.Info($"Game Input Manager: {e.Message}");
                    }
                }

                // Broadcast once, after the first full scan, even when some presets failed to
                // load.
                GameObject.FromComponent(this).Broadcast("GameInputLoadingComplete");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            base.OnUpdate();
            // Dispatch comes before clearing, so the per-frame flags set by OnKeyChanged are still
            // there when the combo pass reads them. After the clear, the next frame starts empty.
            DispatchInputs(Time.DeltaTime);
            ClearKeyTransitionalStates();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            base.OnStop();
            // Only unbinds. registeredInputs, connectedDevices, loadedPresets and the device
            // subscriptions are left as they are.
            UnbindAll();
        }
        #endregion

        #region Public methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BindGameInput(IBindableInput gameInput, GameInputPreset preset)
        {
            // Binds at once to devices already connected; devices added later get the binding
            // through AddDevice.
            var registered = new RegisteredInput(gameInput, preset);
            registeredInputs.Add(registered);
            foreach (var device in connectedDevices)
            {
                registered.Bind(device);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnbindGameInput(IBindableInput gameInput)
        {
            // gameInput must be registered, because FindIndex returns -1 otherwise and the indexer
            // then throws. Only the first matching entry is unbound and removed.
            var index = registeredInputs.FindIndex(registered => registered.BindableInput == gameInput);
            registeredInputs[index].Unbind();
            registeredInputs.RemoveAt(index);
        }

        /// <summary>
        /// Devices added through AddDevice. Every registered input is bound to each of them, and
        /// their KeyChanged feeds the one shared keyboardKeyStates array.
        /// </summary>
        private readonly List<IInputDevice> connectedDevices = new List<IInputDevice>();

        /// <summary>
        /// Presets cached by their Name, so inputs that name the same preset share one
        /// GameInputPreset instance.
        /// </summary>
        public Dictionary<string, Ixtarex.Engine.Input.GameInputPreset> loadedPresets = new Dictionary<string, Ixtarex.Engine.Input.GameInputPreset>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindAll()
        {
            // Binds every registered input to every connected device. RemoveDevice calls it after
            // it has unbound everything.
            foreach (var device in connectedDevices)
            {
                foreach (var registered in registeredInputs)
                {
                    registered.Bind(device);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnbindAll()
        {
            foreach (var registered in registeredInputs)
            {
                registered.Unbind();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DispatchInputs(Time dt)
        {
            // If a device raises KeyChanged during this call, the key is queued before the combo
            // pass below reads the queue.
            foreach (var device in connectedDevices)
            {
                device.DispatchInputEvents();
            }
            // Combo presses are handled here, once per frame. Combo releases are handled at once
            // in OnKeyChanged. A key pressed and released in the same frame is skipped here, as
            // its release was already applied and must not be followed by a press.
            foreach (var key in keysWithTransitionalState)
            {
                // A key queued twice in one frame reaches the combos twice. KeyCombo's IsPressed
                // check means the second call raises nothing. Keys queued only for a release have
                // WasPressed false and are skipped.
                if (!keyboardKeyStates[(int)key].WasPressed || !keyboardKeyStates[(int)key].IsPressed) continue;
                foreach (var combo in keyCombos)
                {
                    combo.OnKeyPress(key);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDeviceConnected(IInputDevice device)
        {
            // Subscribed per device; every device writes into the same keyboardKeyStates and
            // combos.
            device.KeyChanged += OnKeyChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDeviceDisconnected(IInputDevice device)
        {
            device.KeyChanged -= OnKeyChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddDevice(IInputDevice device)
        {
            // The device is added to the list before binding, so later BindAll passes include it.
            connectedDevices.Add(device);
            OnDeviceConnected(device);
            foreach (var registered in registeredInputs)
            {
                registered.Bind(device);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveDevice(IInputDevice device)
        {
            // UnBindInputs takes no device, so every registered input is unbound completely.
            // They are then rebound to the devices that stay connected.
            OnDeviceDisconnected(device);
            foreach (var registered in registeredInputs)
            {
                registered.Unbind();
            }
            // The device is removed before BindAll, so it is not bound again.
            connectedDevices.Remove(device);
            BindAll();
        }
        #endregion

        #region Properties
        private Keyboard _keyboard;
        /// <summary>
        /// Set-only. OnKeyChanged reads the stored keyboard to ask whether a key is a modifier.
        /// </summary>
        private Keyboard keyboard
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _keyboard = value;
            }
        }

        #endregion

        #region KeyPressed and KeyReleased

        /// <summary>
        /// One slot per Key name, indexed by (int)key, so Key values are expected to run from 0 to
        /// the name count minus one.
        /// </summary>
        private readonly KeyState[] keyboardKeyStates = new KeyState[Enum.GetNames(typeof(InputManager.Key)).Length];
        /// <summary>
        /// Keys whose WasPressed or WasReleased flag was set in the current frame; a key can appear
        /// more than once.
        /// </summary>
        private readonly Queue<InputManager.Key> keysWithTransitionalState = new Queue<InputManager.Key>();
        /// <summary>
        /// Combos are matched by exact key order with SequenceEqual, so Ctrl+S and S+Ctrl are
        /// separate entries.
        /// </summary>
        private readonly List<KeyCombo> keyCombos = new List<KeyCombo>();
        public event Action<InputManager.Key> KeyPressedEvent;
        public event Action<InputManager.Key> KeyReleasedEvent;


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnKeyChanged(InputManager.Key key, bool pressed)
        {
            // A ref local, so the struct inside the array is changed in place. A copy would lose
            // the flags and the setter's change check.
            ref KeyState keyState = ref keyboardKeyStates[(int)key];
            if (pressed)
            {
                keyState.IsPressed = pressed;
                keyState.WasPressed = true;
                // The handler is copied to a local before the null check, and that copy is the one
                // invoked.
                Action<InputManager.Key> action = KeyPressedEvent;
                if (action != default(Action<InputManager.Key>))
                {
                    action(key);
                }
                // Queues the key so that DispatchInputs sees the press and
                // ClearKeyTransitionalStates resets WasPressed at the end of the frame.
                if (keyState.IsPressed || (_keyboard != null && _keyboard.IsModifierKey(key)))
                {
                    keysWithTransitionalState.Enqueue(key);
                }
            }
            else
            {
                // Indexing the array directly also changes the stored struct in place, as the ref
                // local does above.
                keyboardKeyStates[(int)key].IsPressed = pressed;
                keyboardKeyStates[(int)key].WasReleased = true;
                keysWithTransitionalState.Enqueue(key);
                Action<InputManager.Key> action = KeyReleasedEvent;
                if (action != default(Action<InputManager.Key>))
                {
                    action(key);
                }
                // Releases reach the combos in this call rather than at the next dispatch, so a
                // combo is released as soon as any of its keys is.
                foreach (var combo in keyCombos)
                {
                    combo.OnKeyRelease(key);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearKeyTransitionalStates()
        {
            // Drains the whole queue, so no WasPressed or WasReleased flag carries over into the
            // next frame.
            while (keysWithTransitionalState.Count > 0)
            {
                InputManager.Key key = keysWithTransitionalState.Dequeue();
                keyboardKeyStates[(int)key].WasPressed = false;
                keyboardKeyStates[(int)key].WasReleased = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddKeyPressListener(Action listener, InputManager.Key key, params InputManager.Key[] keys)
        {
            // The key list is key followed by keys; for example, AddKeyPressListener(f, Ctrl, S)
            // builds [Ctrl, S].
            KeyCombo combo = new KeyCombo(new InputManager.Key[] { key }.Concat(keys).ToArray());
            if (listener != null)
            {
                // Reuses an existing combo with the same ordered keys, so all listeners on it
                // share one press state.
                KeyCombo oldCombo = keyCombos.Find((combination) => combination.Keys.SequenceEqual(combo.Keys));
                if (oldCombo == null) keyCombos.Add(combo);
                else combo = oldCombo;
            }
            else
            {
                combo = keyCombos.Find((combination) => combination.Keys.SequenceEqual(combo.Keys));
                if (combo == null)
                {
                    // No listeners added : no interest in saving a combo with no listeners !
                    return;
                }
            }
            // Reached with a null listener only when the combo already exists; adding null leaves
            // the event unchanged.
            combo.PressEvent += listener;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveKeyPressListener(Action listener, InputManager.Key key, params InputManager.Key[] keys)
        {
            // Matches the same ordered key list that Add builds; a combo that is not found is
            // ignored.
            KeyCombo combo = keyCombos.Find((_combo) => _combo.Keys.SequenceEqual(new InputManager.Key[] { key }.Concat(keys)));
            if (combo == null) return;
            combo.PressEvent -= listener;
            // The combo is dropped once neither its press event nor its release event has a
            // listener.
            ReleaseComboIfUnused(combo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddKeyReleaseListener(Action listener, InputManager.Key key, params InputManager.Key[] keys)
        {
            // Same lookup and reuse rules as AddKeyPressListener, applied to ReleaseEvent.
            KeyCombo combo = new KeyCombo(new InputManager.Key[] { key }.Concat(keys).ToArray());
            if (listener != null)
            {
                KeyCombo oldCombo = keyCombos.Find((_combo) => _combo.Keys.SequenceEqual(combo.Keys));
                if (oldCombo == null) keyCombos.Add(combo);
                else combo = oldCombo;
            }
            else
            {
                combo = keyCombos.Find((_combo) => _combo.Keys.SequenceEqual(combo.Keys));
                if (combo == null)
                {
                    // No listeners added : no interest in saving a combo with no listeners !
                    return;
                }
            }
            combo.ReleaseEvent += listener;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveKeyReleaseListener(Action listener, InputManager.Key key, params InputManager.Key[] keys)
        {
            KeyCombo combo = keyCombos.Find((_combo) => _combo.Keys.SequenceEqual(new InputManager.Key[] { key }.Concat(keys)));
            if (combo == null) return;
            combo.ReleaseEvent -= listener;
            ReleaseComboIfUnused(combo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseComboIfUnused(KeyCombo combo)
        {
            if (!combo.HasEvent)
            {
                keyCombos.Remove(combo);
            }
        }

        /// <summary>
        /// Per-key state. IsPressed raises its own events only when the value changes, so a
        /// repeated press on a held key does not raise PressEvent again.
        /// </summary>
        private struct KeyState
        {
            bool _pressed;
            public bool IsPressed
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return _pressed; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    if (value != _pressed)
                    {
                        if (value) PressEvent?.Invoke();
                        else ReleaseEvent?.Invoke();
                    }
                    _pressed = value;
                }
            }
            /// <summary>
            /// Set by OnKeyChanged and cleared by ClearKeyTransitionalStates, so each one is true
            /// only for the frame in which the change arrived.
            /// </summary>
            public bool WasPressed;
            public bool WasReleased;
            public event Action PressEvent;
            public event Action ReleaseEvent;
        }

        /// <summary>
        /// Tracks which of its keys are down and raises PressEvent when the last of them goes down,
        /// ReleaseEvent as soon as any goes up. Example with [Ctrl, S]: pressing Ctrl gives [true,
        /// false] and no event. Pressing S gives [true, true] and PressEvent. Releasing Ctrl gives
        /// [false, true] and ReleaseEvent. Pressing Ctrl again raises PressEvent again.
        /// </summary>
        private class KeyCombo
        {
            public readonly InputManager.Key[] Keys;
            public bool IsPressed;
            public event Action PressEvent;
            public event Action ReleaseEvent;
            readonly bool[] keyState;
            public bool HasEvent
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return !(PressEvent == null && ReleaseEvent == null);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public KeyCombo(InputManager.Key[] keys)
            {
                Keys = keys;
                // Parallel to Keys, one flag per position, and all false at the start.
                keyState = new bool[Keys.Length];
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void OnKeyPress(InputManager.Key key)
            {
                int index = Array.IndexOf(Keys, key);
                if (index < 0) return;
                keyState[index] = true;
                if (!IsPressed && Array.TrueForAll(keyState, (pressed) => pressed))
                {
                    IsPressed = true;
                    PressEvent?.Invoke();
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void OnKeyRelease(InputManager.Key key)
            {
                int index = Array.IndexOf(Keys, key);
                if (index < 0) return;
                keyState[index] = false;
                if (IsPressed)
                {
                    IsPressed = false;
                    ReleaseEvent?.Invoke();
                }
            }
        }
        #endregion

        #region FastAccess
        /// <summary>
        /// No token has a case, so every call leaves the component unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
            }
        }
        #endregion

        #region RegisteredInput
        /// <summary>
        /// Pairs a bindable input with its preset. Bind and Unbind use ?. so a null input makes
        /// them do nothing.
        /// </summary>
        private class RegisteredInput
        {
            public readonly IBindableInput BindableInput;
            public readonly GameInputPreset Preset;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public RegisteredInput(IBindableInput bindableInput, GameInputPreset preset)
            {
                BindableInput = bindableInput;
                Preset = preset;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Bind(IInputDevice device) => BindableInput?.BindInputs(device, Preset);

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Unbind() => BindableInput?.UnBindInputs();
        }
        #endregion
    }
}
