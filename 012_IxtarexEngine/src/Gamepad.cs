/*
 * Wraps one native game controller for the engine's input system. Native callbacks report button
 * and sensor changes, and a platform mapper turns each one into InputSource values. Those values
 * are queued until DispatchChanges hands them to per-source notifiers. Binding objects subscribe
 * to the notifiers and call game actions; they multiply several sources together and skip repeated
 * values. Every native and input-manager event goes through the static instance and is filtered by
 * pad index, so only the pad stored there receives callbacks. Dispatch can also poll button, stick
 * and axis state each frame, and the native object is reached through the self handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine.Input;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{

	public partial class Gamepad : IInputDevice, IDisposable, INativeReference
	{
		/// <summary>
		/// Size of both button-state arrays. Native button indices at or above it are not stored;
		/// OnButtonChanged instead marks the pad as unknown.
		/// </summary>
		public const int NumberOfButtons = 17;
		public const int NumberOfSticks = 2;
		/// <summary>
		/// Count of analog axes polled into currentAxisValues. Dispatch skips all polling, buttons
		/// and sticks included, when it is zero.
		/// </summary>
		public readonly int NumberOfAxes;

		/// <summary>
		/// Button states indexed by native button index. Dispatch swaps the two arrays on each
		/// polled frame, so previous holds the last frame's values without any copying.
		/// </summary>
		private bool[] previousButtonStates = new bool[NumberOfButtons];
		private bool[] currentButtonStates = new bool[NumberOfButtons];

		/// <summary>
		/// Axis values, kept in the same swapped-pair scheme as the button arrays, with one slot
		/// per polled axis.
		/// </summary>
		private float[] previousAxisValues;
		private float[] currentAxisValues;

		/// <summary>
		/// Native pad index this object answers for; every static event handler compares incoming
		/// indices with it.
		/// </summary>
		private readonly int gamepadIndex;
		/// <summary>
		/// Set to true by OnButtonChanged when a button index is out of range, as well as through
		/// the property. Both flags can only be written from outside.
		/// </summary>
		private bool handleUnknownGamepads;
		private bool handleAnyGamepadTypes;

		/// <summary>
		/// One notifier per InputSource, created when its first listener is added. A change for a
		/// source with no entry is dropped at dispatch.
		/// </summary>
		private readonly Dictionary<InputSource, ChangeNotifier> notifiers = new Dictionary<InputSource, ChangeNotifier>();
		/// <summary>
		/// Every mapped change since the last dispatch, in arrival order.
		/// </summary>
		private readonly Queue<GamepadChange> changeQueue = new Queue<GamepadChange>();
		/// <summary>
		/// At most one change per InputSource: the first one reported for it since the last
		/// dispatch.
		/// </summary>
		private readonly Queue<GamepadChange> uniqueChangeQueue = new Queue<GamepadChange>();
		/// <summary>
		/// Turns native button, stick, axis and sensor readings into InputSource values and reports
		/// them through OnInputSourceChanged.
		/// </summary>
		private readonly IGamepadMapper translator;
		private readonly GamepadSettings settings;
		/// <summary>
		/// Indexed by stick number; PoolSticksState reads a stick only where its entry is above
		/// zero.
		/// </summary>
		private readonly Stick[] stickmap;
		/// <summary>
		/// Gives the AxisType to ask the native side for, per polled axis slot; PoolAxesState reads
		/// one entry per axis.
		/// </summary>
		private readonly AxisType[] axismap;

		public int GamepadIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.gamepadIndex;
			}
		}

		public bool HandleUnknownGamepads
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.handleUnknownGamepads = value;
			}
		}

		public bool HandleAnyGamepadTypes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.handleAnyGamepadTypes = value;
			}
		}

		/// <summary>
		/// Builds a pad with no native object: self stays zero, the index is 0 and there is no
		/// mapper. The static constructor uses it as the initial instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Gamepad() { }

		/// <summary>
		/// The input manager's pad: the first one, read through the mapper of the platform's
		/// controllers; it is the shared instance that the native pad events reach.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Gamepad(InputManager inputManager)
			: this(0, new GamepadSettings(), IsAppleController() ? (IGamepadMapper)new iOSGameControllerMapper() : new XboxMapper())
		{
			// Replaces the placeholder made by the static constructor, so the static event
			// handlers now route to this pad. A later pad built this way replaces it again.
			instance = this;
		}

		/// <summary>
		/// True on iOS, tvOS and macOS, where the constructor above reads buttons through
		/// iOSGameControllerMapper instead of XboxMapper.
		/// </summary>
		private static bool IsAppleController()
		{
			var platform = PlatformInfo.CurrentPlatform;
			return platform == PlatformInfo.PlatformType.iOS || platform == PlatformInfo.PlatformType.tvOS || platform == PlatformInfo.PlatformType.macOS;
		}

		/// <summary>
		/// Pads are told apart by their index.
		/// </summary>
		public int Id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return gamepadIndex; }
		}

		/// <summary>
		/// A pad has no keyboard keys to tell of.
		/// </summary>
		event Action<InputManager.Key, bool> IInputDevice.KeyChanged { add { } remove { } }

		/// <summary>
		/// Hands the changes queued since the last frame to the bindings listening to them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DispatchInputEvents()
		{
			DispatchChanges();
		}

		/// <summary>
		/// Raises InputReceived just as a connection change does. No connected state is stored
		/// here; callers read IsConnected.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SimulateConnectionChangedEvent()
		{
			inputReceived(this, EventArgs.Empty);
		}

		/// <summary>
		/// The input manager's callbacks for the native pad events. A button event reaches the pad
		/// of its index; connection and pause events only tell that input came.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool OnButtonEvent(uint type, OnButtonChangedArgs args)
		{
			// Returns false without touching the pad when there is no instance or the index
			// differs; true means the event was applied.
			if (instance == null || instance.GamepadIndex != args.gamepadIndex)
				return false;
			instance.OnButtonChanged(args.buttonIndex, args.pressState);
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool OnConnectionEvent(uint type, OnConnectionChangedArgs args)
		{
			// Same index filter as the button event. A connection change only raises
			// InputReceived, through SimulateConnectionChangedEvent.
			if (instance == null || instance.GamepadIndex != args.gamepadIndex)
				return false;
			instance.SimulateConnectionChangedEvent();
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool OnPauseEvent(uint type, OnPausedArgs args)
		{
			// A pause only raises InputReceived with empty args; no pause state is kept.
			if (instance == null || instance.GamepadIndex != args.gamepadIndex)
				return false;
			instance.inputReceived(instance, EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// A pad's cursor is not one of its sources; the event is left to others.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool OnCursorEvent(uint type, OnCursorChangedArgs args)
		{
			return false;
		}

		/// <summary>
		/// Stores the index, settings and mapper, then creates the native pad for that index.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Gamepad(int gamepadIndex, GamepadSettings settings, IGamepadMapper translator)
		{
			this.gamepadIndex = gamepadIndex;
			this.settings = settings;
			this.translator = translator;

			// Passes the static callback delegates, so native events go to the static handlers.
			// Those reach this object only while it is the one held in instance.
			ConstructNative(this.gamepadIndex, OnButtonChangedCallbackDelegate, OnSensorChangedCallbackDelegate);
		}

		/// <summary>
		/// Per-frame update. While the pad is disconnected nothing happens, and queued changes wait
		/// for a connected frame or a DispatchInputEvents call. Otherwise, when axes exist, current
		/// and previous arrays are swapped and fresh state is polled; then every queued change is
		/// delivered.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispatch(Time dt)
		{
			if (!IsConnected) return;

			if (NumberOfAxes != 0)
			{
				// Swap instead of copy: afterwards previous holds what current held, and the polls
				// below overwrite current's old contents.
				var tempAxisValues = currentAxisValues;
				var tempButtonStates = currentButtonStates;

				currentAxisValues = previousAxisValues;
				currentButtonStates = previousButtonStates;

				previousAxisValues = tempAxisValues;
				previousButtonStates = tempButtonStates;

				// Buttons are polled first. Stick polling raises stick events, and the changes
				// they queue are delivered by the DispatchChanges call below in this same frame.
				PoolButtonsState();
				PoolSticksState();
				PoolAxesState();
			}

			DispatchChanges();
		}

		/// <summary>
		/// Delivers the unique queue first and then the full queue. Each source's first change of
		/// the frame therefore reaches its notifier ahead of the rest, then again in sequence. A
		/// single-source binding drops the repeat because it equals the value it last saw. Example:
		/// LeftStickUp 0.2 then 0.5 is delivered as 0.2, 0.2, 0.5.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DispatchChanges()
		{
			while (uniqueChangeQueue.Count > 0)
			{
				var uniqueChange = uniqueChangeQueue.Dequeue();
				ChangeNotifier notifier;
				// Sources nobody listens to are skipped, but their changes are still taken off the
				// queue.
				if (notifiers.TryGetValue(uniqueChange.InputSource, out notifier))
				{
					notifier.NotifyChange(uniqueChange.Value);
				}
			}

			while (changeQueue.Count > 0)
			{
				var change = changeQueue.Dequeue();
				ChangeNotifier notifier;
				if (notifiers.TryGetValue(change.InputSource, out notifier))
				{
					notifier.NotifyChange(change.Value);
				}
			}
		}

		/// <summary>
		/// Records a native button change, raises InputReceived with null args, then lets the
		/// mapper turn it into an InputSource change. Indices of NumberOfButtons (17) or more skip
		/// all of that and only set handleUnknownGamepads.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnButtonChanged(int button, bool value)
		{
			if (button >= NumberOfButtons)
			{
				handleUnknownGamepads = true;
				return;
			}

			var pressState = value;

			// Keeps the state array in step with events between polls; a later PoolButtonsState
			// overwrites it with the native reading.
			currentButtonStates[button] = pressState;

			inputReceived(this, null);

			translator.OnButtonChanged(button, pressState, OnInputSourceChanged);
		}

		/// <summary>
		/// Stick, axis, accelerometer and gyroscope changes all go to the mapper with
		/// OnInputSourceChanged as the sink. The methods differ only in whether InputReceived is
		/// raised before or after the mapper call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnStickChanged(Stick stick, Vector2 value)
		{
			inputReceived(this, null);

			translator.OnStickChanged(stick, value, OnInputSourceChanged);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAcceleratorChanged(AccelerometerType accelIndex, Vector3 accel)
		{
			translator.OnAccelerationChanged(accelIndex, accel, OnInputSourceChanged);

			inputReceived(this, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnGyroscopeChanged(GyroscopeType gyroIndex, Vector3 orientation)
		{
			translator.OnGyroscopeChanged(gyroIndex, orientation, OnInputSourceChanged);

			inputReceived(this, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAxisChanged(AxisType axis, float value)
		{
			inputReceived(this, null);

			translator.OnAxisChanged(axis, value, OnInputSourceChanged);
		}

		/// <summary>
		/// Sink handed to the mapper. Every change goes to changeQueue, and also to
		/// uniqueChangeQueue when no change for that source is already waiting there. Example:
		/// LeftStickUp 0.2 then 0.5 in one frame gives unique [0.2] and full [0.2, 0.5].
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnInputSourceChanged(InputSource inputSource, float value)
		{
			var change = new GamepadChange(inputSource, value);
			// Linear scan per change; the unique queue holds at most one entry per source.
			if (!uniqueChangeQueue.Any(queued => queued.InputSource == change.InputSource))
			{
				uniqueChangeQueue.Enqueue(change);
			}

			changeQueue.Enqueue(change);
		}

		/// <summary>
		/// Creates the source's notifier on first use. The same delegate added twice is called
		/// twice, as with any multicast event.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddListener(InputSource input, Action<float> onChanged)
		{
			ChangeNotifier notifier;
			if (!notifiers.TryGetValue(input, out notifier))
			{
				notifier = new ChangeNotifier();
				notifiers.Add(input, notifier);
			}

			notifier.OnChanged += onChanged;
		}

		/// <summary>
		/// Drops the source's notifier together with every listener on it, whichever binding added
		/// them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveListener(InputSource input)
		{
			notifiers.Remove(input);
		}

		/// <summary>
		/// Unsubscribes one delegate. The notifier stays in the dictionary even when no listener
		/// remains.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveListener(InputSource input, Action<float> onChanged)
		{
			ChangeNotifier notifier;
			if (notifiers.TryGetValue(input, out notifier))
			{
				notifier.OnChanged -= onChanged;
			}
		}

		/// <summary>
		/// Overwrites all NumberOfButtons slots of currentButtonStates with the native down state;
		/// this poll raises no events.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PoolButtonsState()
		{
			if (!IsConnected) return;

			for (int buttonIndex = 0; buttonIndex < NumberOfButtons; buttonIndex++)
			{
				currentButtonStates[buttonIndex] = Gamepad_IsButtonDown(self, buttonIndex);
			}
		}

		/// <summary>
		/// Polls stick indices 0 to NumberOfSticks - 1, each cast to Stick. Every stick read is
		/// reported through OnStickChanged even when its value is unchanged, so each poll queues
		/// changes for it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PoolSticksState()
		{
			if (!IsConnected) return;

			for (var stick = 0; stick < NumberOfSticks; stick++)
			{
				var set = stickmap[stick];

				// Only sticks whose stickmap entry is above zero are read.
				if (set > 0)
				{
					Vector2 stickValue;
					// The native call writes the value directly into the local Vector2 through its
					// address, which needs an unsafe block.
					unsafe
					{
						Gamepad_GetStickValue(self, (Stick)stick, new IntPtr(&stickValue));
					}
					OnStickChanged((Stick)stick, stickValue);
				}
			}
		}

		/// <summary>
		/// Fills the first NumberOfAxes slots of currentAxisValues, asking for the AxisType that
		/// axismap gives each slot. Unlike stick polling, it raises no change events.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PoolAxesState()
		{
			if (!IsConnected) return;

			for (var index = 0; index < NumberOfAxes; ++index)
			{
				currentAxisValues[index] = Gamepad_GetAxisValue(self, axismap[index]);
			}
		}

		/// <summary>
		/// Native button callback: forwards the change to the shared instance when the indices
		/// match.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(OnButtonChangedFunction))]
		private static void OnButtonChangedCallback(OnButtonChangedArgs args)
		{
			var gamepadIndex = args.gamepadIndex;

			if (instance.GamepadIndex == gamepadIndex)
			{
				instance.OnButtonChanged(args.buttonIndex, args.pressState);
			}
		}

		/// <summary>
		/// Native sensor callback. sensorType picks how value1 to value3 are read, sensorIndex is
		/// cast to the matching enum, and an unknown sensorType is ignored. Example: type 0
		/// (SensorStick) with index 1 and values 0.5, -1 reports Stick.Left at (0.5, -1).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(OnSensorChangedFunction))]
		private static void OnSensorChangedCallback(OnSensorChangedArgs args)
		{
			var gamepadIndex = args.gamepadIndex;

			if (instance.GamepadIndex == gamepadIndex)
			{
				switch ((SensorType)args.sensorType)
				{
					case SensorType.SensorStick:
						var rawAxis = new Vector2(args.value1, args.value2);
						instance.OnStickChanged((Stick)args.sensorIndex, rawAxis);
						break;

					case SensorType.Gyroscope:
						var gyroValue = new Vector3(args.value1, args.value2, args.value3);
						instance.OnGyroscopeChanged((GyroscopeType)args.sensorIndex, gyroValue);
						break;

					case SensorType.Accelerometer:
						var acceleration = new Vector3(args.value1, args.value2, args.value3);
						instance.OnAcceleratorChanged((AccelerometerType)args.sensorIndex, acceleration);
						break;

					case SensorType.SingleAxis:
						instance.OnAxisChanged((AxisType)args.sensorIndex, args.value1);
						break;
				}
			}
        }

        /// <summary>
        /// Starts as an empty delegate so every raise can call it without a null check. Handlers
        /// may receive null or EventArgs.Empty as the args.
        /// </summary>
        private EventHandler inputReceived = delegate {};

        public event EventHandler InputReceived
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.inputReceived += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.inputReceived -= value;
            }
        }

		/// <summary>
		/// Static fields keep the delegates passed to native code reachable while the type is
		/// loaded; the static constructor fills them before any pad is built.
		/// </summary>
		private static OnButtonChangedFunction OnButtonChangedCallbackDelegate;
		private static OnSensorChangedFunction OnSensorChangedCallbackDelegate;
        /// <summary>
        /// The one pad that all static native and input-manager handlers route to.
        /// </summary>
        private static Gamepad instance;

        #region INativeReference

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return self;
            }
        }

        /// <summary>
        /// Raised at the start of every CloseHandle call, before the native object is released.
        /// </summary>
        private Action onDisposing;
        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.onDisposing += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.onDisposing -= value;
            }
        }

        /// <summary>
        /// Decides whether CloseHandle calls Gamepad_Destruct; it stays false unless InitSelf sets
        /// it.
        /// </summary>
        private bool autoDestroy;

        /// <summary>
        /// Adopts an existing native handle without closing any handle held before. With
        /// autoDestroy false, this wrapper never destroys the native object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// Zeroing self makes repeated calls skip the native destroy, so Dispose and Dispose2 can
        /// both call this.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
		{
            onDisposing?.Invoke();
            if (self != IntPtr.Zero)
            {
                if (autoDestroy)
                {
                    Gamepad_Destruct(self);
                }
                self = IntPtr.Zero;
            }
        }

        #endregion

        #region IDisposable
        private bool disposed = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // The disposed flag makes every later call do nothing.
            if (!disposed)
            {
                CloseHandle();

                disposed = true;
                // Subclass hook. Its base version calls CloseHandle again, which finds self
                // already zero.
                Dispose2(true);

                GC.SuppressFinalize(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }
        #endregion

        #region Constructor / Destructor
        /// <summary>
        /// Native factory: takes the pad index and the two callback delegates and returns the
        /// handle stored in self.
        /// </summary>
        [DllImport ("__Internal", EntryPoint = "Gamepad_Construct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr ConstructNative1 (int gamepadIndex, OnButtonChangedFunction buttonChangedCallback, OnSensorChangedFunction sensorChangedCallback);

        /// <summary>
        /// Closes any handle held before and stores the new one. Subclasses may override how the
        /// native pad is made.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(int gamepadIndex, OnButtonChangedFunction buttonChangedCallback, OnSensorChangedFunction stickChangedCallback)
        {
            CloseHandle();

            self = ConstructNative1(gamepadIndex, buttonChangedCallback, stickChangedCallback);
        }

        #endregion

        #region Extra
        /// <summary>
        /// Static: asks the native side to vibrate without naming a pad, so self is not used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Vibrate()
        {
            Gamepad_Vibrate();
        }

        /// <summary>
        /// Runs before the first Gamepad is made, so the callback delegates already exist when a
        /// constructor passes them to ConstructNative.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Gamepad()
        {
            OnButtonChangedCallbackDelegate = OnButtonChangedCallback;
            OnSensorChangedCallbackDelegate = OnSensorChangedCallback;

            // Placeholder built by the parameterless constructor, with index 0, no native handle
            // and no mapper.
            instance = new Gamepad();
        }
        #endregion

        #region Native code wrapper
        [TemplateIgnore(true)]
        private IntPtr self;

        #endregion

        #region Properties

        #region IsConnected
        [DllImport ("__Internal", EntryPoint = "Gamepad_GetIsConnected", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool Gamepad_GetIsConnected (IntPtr self);

        /// <summary>
        /// Asked of the native side on every read; Dispatch and each poll method check it first.
        /// </summary>
        public bool IsConnected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Gamepad_GetIsConnected (self);
            }
        }
        #endregion

        #region GamepadType
        [DllImport ("__Internal", EntryPoint = "Gamepad_GetGamepadType", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int Gamepad_GetGamepadType (IntPtr self);

        /// <summary>
        /// Raw type code from the native side; it is not mapped to an enum here.
        /// </summary>
        public int GamepadType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Gamepad_GetGamepadType (self);
            }
        }
        #endregion

        #endregion

        #region Methods

        #region IsButtonDown
        [DllImport ("__Internal", EntryPoint = "Gamepad_IsButtonDown", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool Gamepad_IsButtonDown (IntPtr self, int button);
        
        #endregion

        #region GetStickValue
        [DllImport ("__Internal", EntryPoint = "Gamepad_GetStickValue", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Gamepad_GetStickValue (IntPtr self, Stick stick, IntPtr ret);
        

        #endregion

        #region GetAxisValue
        [DllImport ("__Internal", EntryPoint = "Gamepad_GetAxisValue", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern float Gamepad_GetAxisValue (IntPtr self, AxisType axis);
        
        #endregion

        #region GetGyroscopeValue
        [DllImport ("__Internal", EntryPoint = "Gamepad_GetGyroscopeValue", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Gamepad_GetGyroscopeValue (IntPtr self, GyroscopeType axis, IntPtr ret);
        

        #endregion

        #region GetAccelerometerValue
        [DllImport ("__Internal", EntryPoint = "Gamepad_GetAccelerometerValue", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Gamepad_GetAccelerometerValue (IntPtr self, AccelerometerType axis, IntPtr ret);
        

        #endregion

        #region GetButtonValue
        [DllImport ("__Internal", EntryPoint = "Gamepad_GetButtonValue", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern ushort Gamepad_GetButtonValue (IntPtr self, int buttonIndex);
        
        #endregion

        #region Vibrate
        [DllImport ("__Internal", EntryPoint = "Gamepad_Vibrate", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Gamepad_Vibrate ();
        #endregion

        #region Destruct
#pragma warning disable 0626
        [DllImport ("__Internal", EntryPoint = "Gamepad_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void Gamepad_Destruct (IntPtr self);
#pragma warning restore 0626
        #endregion

        #endregion

        #region Structs, Callbacks
        /// <summary>
        /// Values are cast from args.sensorType, so their numbers are shared with native code.
        /// </summary>
        public enum SensorType
        {
            SensorStick,
            Gyroscope,
            Accelerometer,
            SingleAxis
        };

        public enum AccelerometerType {
            Main,
            Auxiliary
        };

        public enum AxisType {
            LeftTrigger,
            RightTrigger
        };

        public enum GyroscopeType {
            Main,
            Auxiliary
        };
        /// <summary>
        /// Values are cast from native sensor indices and passed to Gamepad_GetStickValue, so their
        /// numbers are shared with the native side.
        /// </summary>
        public enum Stick
        {
            Digital,
            Left,
            Right
        };

        /// <summary>
        /// Bindings made with an int input cast it to this enum, so reordering members changes
        /// which source a number selects.
        /// </summary>
        public enum InputSource {
            LeftStickUp,
            LeftStickDown,
            LeftStickLeft,
            LeftStickRight,

            RightStickUp,
            RightStickDown,
            RightStickLeft,
            RightStickRight,

            DigitalStickUp,
            DigitalStickDown,
            DigitalStickLeft,
            DigitalStickRight,

            LeftStickButton,
            RightStickButton,

            DPadUp,
            DPadDown,
            DPadLeft,
            DPadRight,

            Action1,
            Action2,
            Action3,
            Action4,

            LeftTrigger,
            RightTrigger,
 
            LeftTriggerAxis,
            RightTriggerAxis,

            LeftBumper,
            RightBumper,

            Start,
            Back,
            Home,

            GyroMainYaw,
            GyroMainPitch,
            GyroMainRoll,

            GyroAuxiliaryYaw,
            GyroAuxiliaryPitch,
            GyroAuxiliaryRoll,

            AccelMainUpAxis,
            AccelMainRightAxis,
            AccelMainForwardAxis,

            AccelAuxiliaryUpAxis,
            AccelAuxiliaryRightAxis,
            AccelAuxiliaryForwardAxis,
        };

        /// <summary>
        /// Passed by value from native code. Field order sets the layout, and U1 marshals the bool
        /// as one byte.
        /// </summary>
        public struct OnButtonChangedArgs {
            public int gamepadIndex;
            public int gamepadType;
            public int buttonIndex;
            [MarshalAs(UnmanagedType.U1)]
            public bool pressState;
        };

        public delegate void OnButtonChangedFunction(OnButtonChangedArgs args);

        /// <summary>
        /// One sensor's new reading: sticks use value1 and value2, accelerometers and gyroscopes
        /// all three, single axes value1 alone.
        /// </summary>
        public struct OnSensorChangedArgs {
            public int gamepadIndex;
            public int gamepadType;
            public int sensorType;
            public int sensorIndex;
            public float value1;
            public float value2;
            public float value3;
        };

        public delegate void OnSensorChangedFunction(OnSensorChangedArgs args);

        /// <summary>
        /// OnConnectionEvent reads only gamepadIndex; connected is not stored.
        /// </summary>
        public struct OnConnectionChangedArgs {
            public int gamepadIndex;
            public int gamepadType;
            [MarshalAs(UnmanagedType.U1)]
            public bool connected;
        };

        public struct OnCursorChangedArgs {
            public int gamepadIndex;
            public int gamepadType;
            public int cursorIndex;
            public int posX;
            public int posY;
        };

        public struct OnPausedArgs {
            public int gamepadIndex;
            public int gamepadType;
        };
        #endregion

        /// <summary>
        /// One queued change: the source and its new value.
        /// </summary>
        private struct GamepadChange
        {
            public readonly InputSource InputSource;
            public readonly float Value;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public GamepadChange(InputSource input, float value)
            {
                InputSource = input;
                Value = value;
            }
        }

        /// <summary>
        /// Fan-out point for one InputSource: every listener on it receives each value.
        /// </summary>
        private class ChangeNotifier
        {
            /// <summary>
            /// The empty start delegate lets NotifyChange call it even when no listener is
            /// attached.
            /// </summary>
            private Action<float> onChanged = delegate {};
            private float lastValue;

            public float LastValue { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

            public event Action<float> OnChanged
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                add
                {
                    this.onChanged += value;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                remove
                {
                    this.onChanged -= value;
                }
            }

            /// <summary>
            /// After this call LastValue holds the value that came before newValue. Example: values
            /// 0.3 then 0.7 leave LastValue at 0.3.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void NotifyChange(float newValue)
            {
                LastValue = lastValue;
                lastValue = newValue;

                onChanged(newValue);
            }
        }

        /// <summary>
        /// Binds one or more InputSources to a game action. Each Bind call adds a record so that
        /// Unbind and UnbindAll can find the sources later.
        /// </summary>
        public class Binding : IInputSourceBinding
        {
            /// <summary>
            /// The constructor's first source, then the params ones, in order; Bind multiplies
            /// their latest values together.
            /// </summary>
            public readonly InputSource[] InputSources;

            private readonly List<BindingRecord> bindingRecords = new List<BindingRecord>();
            private class BindingRecord
            {
                public Action<float>[] ActionListeners;
                public Gamepad Gamepad;
                public InputSource[] Sources;
                public Action<float> BoundAction;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Binding(InputSource inputSource, params InputSource[] inputSources)
            {
                InputSources = new InputSource[inputSources.Length + 1];
                InputSources[0] = inputSource;
                for (int i = 0; i < inputSources.Length; ++i)
                {
                    InputSources[i + 1] = inputSources[i];
                }
            }

            /// <summary>
            /// Listens to every source and calls action with the product of their latest values,
            /// but only on the first change or when the product differs. Sources not yet reported
            /// count as 0. Example with A and B: A=1 gives 1*0=0, the first call, action(0). B=0.5
            /// gives 0.5, action(0.5). A=1 again keeps 0.5, so no call.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Bind(IInputDevice device, Action<float> action)
            {
                var combinedActionListeners = new Action<float>[InputSources.Length];
                var values = new float[InputSources.Length];
                var lastActionValue = 0f;
                bool hasActionBeenInvoked = false;
                Action<int, float> combinedAction = (index, val) =>
                {
                    values[index] = val;

                    var actionValue = values[0];
                    for (int i = 1; i < InputSources.Length; ++i)
                    {
                        actionValue *= values[i];
                    }

                    if (!hasActionBeenInvoked || actionValue != lastActionValue)
                    {
                        action(actionValue);
                    }

                    hasActionBeenInvoked = true;
                    lastActionValue = actionValue;
                };


                // Any other device gets no listeners, yet a record with a null Gamepad and empty
                // listener slots is still added.
                var gamepad = device as Gamepad;
                if (gamepad != null)
                {
                    for (int i = 0; i < InputSources.Length; ++i)
                    {
                        // A for-loop variable is shared by all lambdas made in the loop, so
                        // without this copy every listener would see the final value of i.
                        var actionIndex = i;
                        var action1 = new Action<float>(val => combinedAction(actionIndex, val));
                        gamepad.AddListener(InputSources[actionIndex], action1);
                        combinedActionListeners[actionIndex] = action1;
                    }
                }


                bindingRecords.Add(new BindingRecord
                {
                    ActionListeners = combinedActionListeners,
                    Sources = InputSources,
                    BoundAction = action,
                    Gamepad = gamepad
                });
            }

            /// <summary>
            /// Single-source form: the int is cast to InputSource, and action runs on the first
            /// value and afterwards only when the value changes.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Bind(IInputDevice device, int input, Action<float> action)
            {
                var value = 0f;
                var hasActionBeenInvoked = false;
                Action<float> actionWrapper = val =>
                {
                    var actionValue = val;

                    if (!hasActionBeenInvoked || actionValue != value)
                    {
                        action(actionValue);
                    }

                    hasActionBeenInvoked = true;
                    value = actionValue;
                };

                var gamepad = device as Gamepad;
                if (gamepad != null)
                {
                    gamepad.AddListener((InputSource)input, actionWrapper);
                }

                bindingRecords.Add(new BindingRecord
                {
                    ActionListeners = new[] { actionWrapper },
                    Sources = new[] { (InputSource)input },
                    BoundAction = action,
                    Gamepad = gamepad
                });
            }

            /// <summary>
            /// Removes the records that bound this exact delegate on this source.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Unbind(IInputDevice device, int input, Action<float> action)
            {
                var gamepad = device as Gamepad;
                if (gamepad != null)
                {
                    gamepad.RemoveListener((InputSource)input, action);
                }

                // Any record bound with the delegate loses its whole notifier for the given
                // source.
                bindingRecords.RemoveAll(record =>
                {
                    // A record matches only if its BoundAction is this delegate and its sources
                    // contain the input; all other records are kept.
                    var actionIndex = record.BoundAction == action ? Array.IndexOf(record.Sources, (InputSource)input) : -1;
                    if (actionIndex == -1) return false;

                    if (record.Gamepad != null)
                    {
                        record.Gamepad.RemoveListener(record.Sources[actionIndex]);
                    }

                    return true;
                });
            }

            /// <summary>
            /// Drops the notifier of every source in every record, so other bindings on those
            /// sources stop receiving changes too, then forgets all records.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void UnbindAll()
            {
                for (int i = 0; i < bindingRecords.Count; ++i)
                {
                    var record = bindingRecords[i];
                    var gamepad = record.Gamepad;
                    if (gamepad != null)
                    {
                        // Listener j belongs to record.Sources[j], so each of those sources loses
                        // its notifier.
                        for (int j = 0; j < record.ActionListeners.Length; ++j)
                        {
                            var actionIndex = j;
                            gamepad.RemoveListener(record.Sources[actionIndex]);
                        }
                    }
                }

                // Later changes for those sources find no notifier and are dropped in
                // DispatchChanges.
                bindingRecords.Clear();
            }
        }
    }
}
