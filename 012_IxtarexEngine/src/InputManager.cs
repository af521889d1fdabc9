/*
 * Wraps a native input core and turns its callbacks into managed events and hook dispatch. The
 * constructor builds the native object, creates the Keyboard and Gamepad wrappers (and the Mouse
 * off consoles), and registers static delegates that native code calls for mouse, keyboard,
 * gamepad and touch events. Hooks are not changed directly: additions and removals are queued and
 * applied on the next OnUpdate, which sorts them by ascending priority before DispatchToHooks
 * offers events in that order. CheckConnectedDevices compares the mouse, keyboard and native
 * gamepad indices against connectedDevices and raises connect or disconnect events for each
 * difference. The static instance field links the native callbacks to the most recently
 * constructed manager, and most public methods pass their arguments to a native function together
 * with self.
 */
namespace Ixtarex.Engine
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using Ixtarex.Logs;
	using Ixtarex.Aspects;
	using Ixtarex.Templates;
	using Ixtarex.Util;

	[DependsOn(typeof(ComponentAssemblies))]
	public partial class InputManager : ISystem, System.IDisposable, INativeReference
	{
		/// <summary>
		/// Backed by onDisposing, which CloseHandle invokes before it sets disposed.
		/// </summary>
		protected event System.Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				onDisposing += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				onDisposing -= value;
			}
		}

		/// <summary>
		/// Sets the native pointer and whether CloseHandle releases it; with autoDestroy true (the
		/// default), CloseHandle frees self through Marshal.FreeHGlobal.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf ( System.IntPtr _self, bool autoDestroy = true )
		{
			this.self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle ()
		{
			// The disposed check makes the Disposing handlers run on the first CloseHandle only; a
			// second Dispose skips them.
			if ( !this.disposed )
				if ( this.onDisposing != null )
					this.onDisposing();

			this.disposed = true;

			// Zeroing self after the free makes a repeated Dispose skip this block, so the pointer
			// is released at most once here.
			if ( this.autoDestroy && this.self != System.IntPtr.Zero )
			{
				System.Runtime.InteropServices.Marshal.FreeHGlobal ( this.self );
				this.self = System.IntPtr.Zero;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void System.IDisposable.Dispose ()
		{
			// Routes the interface call to the public Dispose, so both paths run the same
			// teardown.
			Dispose ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose ()
		{
			// CloseHandle runs before SuppressFinalize, so the handle is already released when
			// finalization is turned off for this object.
			this.CloseHandle ();
			System.GC.SuppressFinalize ( this );
		}

		/// <summary>
		/// Calls the native destructor at most once per pointer: a zero self returns early, and
		/// self is zeroed after the call. The disposing flag is not read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2 ( bool disposing )
		{
			if ( this.self == System.IntPtr.Zero )
				return;

			InputManager_Destruct ( this.self );
			this.self = System.IntPtr.Zero;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative ()
		{
			// A subclass override changes how self is obtained; the constructor calls this before
			// any native call that passes self.
			this.self = InputManager_Construct ();
		}

		/// <summary>
		/// Null on consoles, because the constructor only creates the mouse when
		/// Platform.IsConsole() is false.
		/// </summary>
		public Mouse Mouse
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.mouse;
			}
		}

		public bool IsProcessingInput
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.isProcessingInput;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private set {
				this.isProcessingInput = value;
			}
		}

		/// <summary>
		/// Only queues the addition; HandlePendingHookOperations applies it on the next OnUpdate.
		/// As a result, a hook added from inside a hook callback does not change inputHooks while
		/// DispatchToHooks enumerates it, which would make List enumeration throw.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddHook ( InputManager.InputHook hook )
		{
			this.pendingHookOperations.Enqueue ( System.Tuple.Create ( hook, HookOperation.Add ) );
		}

		/// <summary>
		/// Queued like AddHook. Removing a hook that is not in the list has no effect, because
		/// List.Remove returns false and leaves the list unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveHook ( InputManager.InputHook hook )
		{
			this.pendingHookOperations.Enqueue ( System.Tuple.Create ( hook, HookOperation.Remove ) );
		}

		/// <summary>
		/// A new hook in the game's world at the priority, which follows touches once enabled.
		/// </summary>
		public InputHook AddHook ( eInputHookPriority priority )
		{
			// Declared before it is assigned so the lambda can capture the variable and reach the
			// finished hook. Declaring and assigning in one statement would not compile, because
			// the local would be read before it is definitely assigned.
			InputHook hook = null;
			// TrackTouch always returns false, so this hook never consumes an event. It also
			// tracks nothing until IsTouchEventEnable is set. With no GameApplication instance the
			// world is null, and the hook stays unhooked until Enabled is set to true.
			hook = new InputHook ( inputEvent => hook.TrackTouch ( inputEvent ), (uint)priority, GameApplication.Instance?.World );
			return hook;
		}

		/// <summary>
		/// Hook priorities; TOP sorts first.
		/// </summary>
		public enum eInputHookPriority : uint
		{
			TOP = 0,
		}

		public enum eTouchPadEventType
		{
			TYPE_TOUCH_UP,
		}

		/// <summary>
		/// A touch of the touch pad: what happened, and to which touch.
		/// </summary>
		public class TouchPadEvent
		{
			public eTouchPadEventType Type { get; set; }
			public ulong TouchID { get; set; }
		}

		/// <summary>
		/// Returns the same list that CheckConnectedDevices edits, not a copy, so a caller holding
		/// it sees later connects and disconnects.
		/// </summary>
		public System.Collections.Generic.IEnumerable<IInputDevice> ConnectedDevices
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return connectedDevices;
			}
		}

		/// <summary>
		/// The connected gamepads, in the order they were found.
		/// </summary>
		public System.Collections.Generic.IEnumerable<Gamepad> Gamepads
		{
			get {
				// OfType is lazy, so each enumeration filters connectedDevices as it is at that
				// moment.
				return System.Linq.Enumerable.OfType<Gamepad> ( connectedDevices );
			}
		}

		public static InputManager Instance
		{
			get {
				// Refers to the last manager constructed; it is null until one exists.
				return instance;
			}
		}

		/// <summary>
		/// A new gamepad for each index the native core reports connected, counting from 0 until
		/// one is not.
		/// </summary>
		public static System.Collections.Generic.List<Gamepad> GetGamepads ()
		{
			// With no manager, an empty list is returned.
			var gamepads = new System.Collections.Generic.List<Gamepad> ();
			if ( instance == null )
				return gamepads;

			// The scan stops at the first index the native core reports as not connected. For
			// example, with indices 0, 1 and 3 connected it returns two gamepads, 0 and 1. Every
			// call creates new Gamepad objects, so callers must compare gamepads by Id, not by
			// reference.
			for ( int i = 0; InputManager_IsGamepadConnected ( instance.self, i ); i++ )
				gamepads.Add ( new Gamepad ( i, instance.GamepadSettings, null ) );
			return gamepads;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsDeviceConnected ( InputDevice device )
		{
			// The answer comes from the native core directly, not from connectedDevices.
			return InputManager_IsDeviceConnected ( this.self, device );
		}

		/// <summary>
		/// Raised by CheckConnectedDevices once for each device it adds to connectedDevices.
		/// </summary>
		public event System.Action<IInputDevice> OnDeviceConnect
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				deviceConnected += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				deviceConnected -= value;
			}
		}

		/// <summary>
		/// Raised by CheckConnectedDevices once for each device it removes from connectedDevices.
		/// </summary>
		public event System.Action<IInputDevice> OnDeviceDisconnect
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				deviceDisconnected += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				deviceDisconnected -= value;
			}
		}

		/// <summary>
		/// Raised with the mouse, the keyboard, or the gamepad that sent the input.
		/// </summary>
		public event System.Action<IInputDevice> OnInputReceived
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				inputReceived += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				inputReceived -= value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Ixtarex.Util.Preserve]
		public InputManager ()
		{
			pendingHookOperations = new System.Collections.Generic.Queue<System.Tuple<InputHook, HookOperation>> ();
			inputHooks = new System.Collections.Generic.List<InputHook> ();
			connectedDevices = new System.Collections.Generic.List<IInputDevice> ();

			self = IntPtr.Zero;
			// Assigned before the native object exists and before any callback is registered,
			// because the static callbacks in this class reach the manager through instance.
			instance = this;
			// Must run before Initialize_private and RegisterInputCallbacks, since both pass self
			// to native code.
			ConstructNative ();
			Initialize_private ();

			if ( !Platform.IsConsole () )
			{
				mouse = new Mouse ( this );
				// The Mouse property returns the mouse field set on the line above.
				Mouse.InputReceived += Mouse_InputReceived;
			}

			keyboard = new Keyboard ( this );
			keyboard.InputReceived += Keyboard_InputReceived;
			keyboard.KeyChanged += Keyboard_KeyChanged;

			gamepad = new Gamepad ( this );
			gamepad.InputReceived += Gamepad_InputReceived;

			MouseSettings	 = new MouseSettings ();
			GamepadSettings	= new GamepadSettings ();

			// Stored but not registered here. RegisterDeviceConnectionCallback and
			// RegisterKeyboardVisibilityCallback take their delegates from the caller.
			OnDeviceConnectionChangedCallbackDelegate = OnDeviceConnectionChangedCallback;

			OnMouseEventDelegate			= Mouse.OnMouseEvent;
			OnKeyboardEventDelegate			= Keyboard.OnKeyEvent;
			OnGamepadConnectionEventDelegate= Gamepad.OnConnectionEvent;
			OnGamepadPauseEventDelegate		= Gamepad.OnPauseEvent;
			OnGamepadButtonEventDelegate	= Gamepad.OnButtonEvent;
			OnGamepadCursorEventDelegate	= Gamepad.OnCursorEvent;
			// No sensor delegate is created, and the registration below passes null in the sensor
			// slot.
			OnTouchPadEventDelegate			= OnTouchPadEventCallback;

			OnKeyboardWillShowDelegate = OnKeyboardWillShow;
			OnKeyboardWillHideDelegate = OnKeyboardWillHide;

			// The native core calls these for each event of its devices.
			RegisterInputCallbacks ( OnMouseEventDelegate, OnKeyboardEventDelegate, OnGamepadConnectionEventDelegate, OnGamepadPauseEventDelegate, OnGamepadButtonEventDelegate, OnGamepadCursorEventDelegate, null, OnTouchPadEventDelegate );
		}

		/// <summary>
		/// Empty: all setup happens in the constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnCreate ()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnDestroy ()
		{
			// Mouse is null on consoles, hence the check. Only the managed subscriptions are
			// removed here; the native callbacks and self remain until UnregisterInputCallbacks
			// and Dispose are called.
			if ( Mouse != null )
				Mouse.InputReceived -= Mouse_InputReceived;
			keyboard.InputReceived -= Keyboard_InputReceived;
			keyboard.KeyChanged -= Keyboard_KeyChanged;
			gamepad.InputReceived -= Gamepad_InputReceived;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnUpdate ( double dt )
		{
			// Runs before the gamepad update, so hooks queued since the last frame are in place
			// and sorted for this frame's events. The dt argument is not read.
			this.HandlePendingHookOperations ();

			UpdateGamepadState ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckConnectedDevices ()
		{
			// Check mouse and keyboard
			if ( !Platform.IsConsole () && Mouse.IsConnected && !connectedDevices.Exists ( dev => dev is Mouse ) )
			{
				connectedDevices.Add ( Mouse );

				if ( deviceConnected != null )
					deviceConnected ( Mouse );
			}
			else if ( !Platform.IsConsole () && !Mouse.IsConnected && connectedDevices.RemoveAll ( dev => dev is Mouse ) > 0 )
			{
				if ( deviceDisconnected != null )
					deviceDisconnected ( Mouse );
			}

			// Same add-or-remove logic as for the mouse, applied to the keyboard.
			if ( !Platform.IsConsole () && keyboard.IsConnected && !connectedDevices.Exists ( dev => dev is Keyboard ) )
			{
				connectedDevices.Add ( keyboard );

				if ( deviceConnected != null )
					deviceConnected ( keyboard );
			}
			else if ( !Platform.IsConsole () && !keyboard.IsConnected && connectedDevices.RemoveAll ( dev => dev is Keyboard ) > 0 )
			{
				if ( deviceDisconnected != null )
					deviceDisconnected ( keyboard );
			}

			// On consoles only gamepads are ever added, so a count of 2 means two gamepads are
			// listed. While that holds, the scan is skipped: no new gamepad is added and none is
			// removed until the count changes.
			if ( Platform.IsConsole () && connectedDevices.Count == 2 )
				return;

			// Check gamepads
			var newGamepads = InputManager.GetGamepads ();

			// The loop variable hides the gamepad field. Matching by Id is needed because
			// GetGamepads returns new objects on every call; the list keeps the first object seen
			// for each Id.
			foreach ( var gamepad in newGamepads )
				if ( !connectedDevices.Exists ( g => g is Gamepad && (g as Gamepad).Id == gamepad.Id ) )
				{
					connectedDevices.Add ( gamepad );

					if ( deviceConnected != null )
						deviceConnected ( gamepad );
				}

			// The loop runs backwards so RemoveAt does not shift entries that have not been
			// visited yet.
			for ( int i = connectedDevices.Count - 1; i >= 0; i-- )
				if ( connectedDevices [ i ] is Gamepad )
				{
					var gamepad = connectedDevices [ i ] as Gamepad;

					// For example, if ids 0 and 1 are listed and the native core now reports only
					// index 0, entry 1 is removed and the disconnect handlers receive the old
					// object.
					if ( !newGamepads.Exists ( g => gamepad.Id == g.Id ) )
					{
						connectedDevices.RemoveAt ( i );

						if ( deviceDisconnected != null )
							deviceDisconnected ( gamepad );
					}
				}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Mouse_InputReceived ( object sender, System.EventArgs e )
		{
			// Forwards the mouse's input as OnInputReceived.
			if ( inputReceived != null )
				inputReceived ( Mouse );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Keyboard_InputReceived ( object sender, System.EventArgs e )
		{
			if ( inputReceived != null )
				inputReceived ( keyboard );
		}

		/// <summary>
		/// A key going down or up reaches the hooks as a key event of the keyboard.
		/// </summary>
		private void Keyboard_KeyChanged ( InputManager.Key key, bool isDown )
		{
			// The event is built from the direction and the keyboard object alone. Whether a hook
			// took it is not used here.
			this.DispatchToHooks ( new InputEvent ( isDown ? InputEventType.Key_Pressed : InputEventType.Key_Released, this.keyboard ) );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Gamepad_InputReceived ( object sender, System.EventArgs e )
		{
			if ( inputReceived != null )
				inputReceived ( ( IInputDevice ) sender );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(OnDeviceConnectionChangedFunction))]
		private static void OnDeviceConnectionChangedCallback ()
		{
			// Refreshes connectedDevices first, so the Gamepads enumeration below sees the updated
			// set.
			InputManager.instance.CheckConnectedDevices ();

			// The mouse gets a simulated connection event only while connected; the keyboard and
			// every listed gamepad always get one.
			if ( !Platform.IsConsole () && InputManager.instance.Mouse != null && InputManager.instance.Mouse.IsConnected )
				InputManager.instance.Mouse.SimulateConnectionChangedEvent ();

			InputManager.instance.keyboard.SimulateConnectionChangedEvent ();

			foreach ( var g in InputManager.instance.Gamepads )
				g.SimulateConnectionChangedEvent ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandlePendingHookOperations ()
		{
			// The queue is drained in FIFO order. An add then a remove of the same hook within one
			// frame leaves it out of the list; a remove then an add leaves it in.
			while ( this.pendingHookOperations.Count != 0 )
			{
				var operation = this.pendingHookOperations.Dequeue ();

				if ( operation.Item2 == HookOperation.Add )
					this.inputHooks.Add ( operation.Item1 );
				else if ( operation.Item2 == HookOperation.Remove )
					this.inputHooks.Remove ( operation.Item1 );
			}

			// Sorts ascending, so priority 0 (TOP) is offered events first. List.Sort is not
			// stable, so hooks with equal priority may change their relative order from one update
			// to the next. Priority changes made since the last update take effect here.
			this.inputHooks.Sort ( (a, b) => a.priority.CompareTo ( b.priority ) );
		}

		/// <summary>
		/// Hands an event to the hooks in their order, until one takes it; answers whether one did.
		/// </summary>
		private bool DispatchToHooks ( InputEvent inputEvent )
		{
			// Hooks with a null delegate are skipped. The first hook that returns true ends the
			// dispatch.
			foreach ( var inputHook in this.inputHooks )
				if ( inputHook.hook != null && inputHook.hook ( inputEvent ) )
					return true;
			return false;
		}

		/// <summary>
		/// Called from the native core for each touch (began, moved, ended): the hooks receive it with
		/// its finger and place.
		/// </summary>
		[Manhattan.MonoPInvokeCallback(typeof(OnTouchPadEvent))]
		public static bool OnTouchPadEventCallback ( uint type, int touchPadIndex, ulong touchId, float touchForce, short pointX, short pointY, long timestampMS )
		{
			// Updated before the instance check, so extremes are recorded even when no manager
			// exists. Both maxima start at 0, so negative coordinates never lower them. For
			// example, touches at x=120 and then x=80 leave touchMaxX at 120.
			touchMaxX = Math.Max ( touchMaxX, pointX );
			touchMaxY = Math.Max ( touchMaxY, pointY );
			if ( InputManager.instance == null )
				return false;
			// The native type is cast directly, so it must carry the values 217–219 for TrackTouch
			// to recognise a begin or an end. The device is null for touches. The bool returned
			// tells native code whether a hook took the touch.
			return InputManager.instance.DispatchToHooks ( new InputEvent ( (InputEventType)type, null ) { TouchId = touchId, Position = new Vector2 ( pointX, pointY ) } );
		}

		/// <summary>
		/// The furthest touch place seen on each axis.
		/// </summary>
		public static int touchMaxX;
		public static int touchMaxY;

		/// <summary>
		/// The offset given to touches at the screen's edge.
		/// </summary>
		public Vector2 TouchOffsetAtTheEdge { get; set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RaiseKeyboardWillShow ( KeyboardEventArgs args )
		{
			// Handlers receive a null sender.
			if ( this.keyboardWillShow != null )
				this.keyboardWillShow ( null, args );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(KeyboardVisibilityCallback))]
		public static void OnKeyboardWillShow ( int screenWidth, int screenHeight, int keyboardX, int keyboardY, int keyboardWidth, int keyboardHeight )
		{
			// The arguments are reordered: native code passes the screen size first, while
			// KeyboardEventArgs receives the keyboard width, height, x and y first and the screen
			// size last.
			var keyboardArgs = new KeyboardEventArgs (
				keyboardWidth, keyboardHeight, keyboardX, keyboardY, screenWidth, screenHeight );

			if ( InputManager.instance != null )
				InputManager.instance.RaiseKeyboardWillShow ( keyboardArgs );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RaiseKeyboardWillHide ( KeyboardEventArgs args )
		{
			if ( this.keyboardWillHide != null )
				this.keyboardWillHide ( null, args );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(KeyboardVisibilityCallback))]
		public static void OnKeyboardWillHide ( int screenWidth, int screenHeight, int keyboardX, int keyboardY, int keyboardWidth, int keyboardHeight )
		{
			// The same reordering as for KeyboardWillShow applies here.
			var keyboardArgs = new KeyboardEventArgs (
				keyboardWidth, keyboardHeight, keyboardX, keyboardY, screenWidth, screenHeight );

			if ( InputManager.instance != null )
				InputManager.instance.RaiseKeyboardWillHide ( keyboardArgs );
		}

		/// <summary>
		/// A U1 return marshals the bool as one byte, the size of a C++ bool, instead of the
		/// default four-byte Win32 BOOL.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public delegate bool OnMouseEvent ( uint type, int button, short pointX, short pointY, float wheel );

		[return: MarshalAs(UnmanagedType.U1)]
		public delegate bool OnKeyboardEvent ( uint type, ushort character, int key, int modifiers, int rawKeyCode );

		[return: MarshalAs(UnmanagedType.U1)]
		public delegate bool OnGamepadConnectionEvent ( uint type, Gamepad.OnConnectionChangedArgs args );

		[return: MarshalAs(UnmanagedType.U1)]
		public delegate bool OnGamepadPauseEvent ( uint type, Gamepad.OnPausedArgs args );

		[return: MarshalAs(UnmanagedType.U1)]
		public delegate bool OnGamepadButtonEvent ( uint type, Gamepad.OnButtonChangedArgs args );

		[return: MarshalAs(UnmanagedType.U1)]
		public delegate bool OnGamepadCursorEvent ( uint type, Gamepad.OnCursorChangedArgs args );

		[return: MarshalAs(UnmanagedType.U1)]
		public delegate bool OnGamepadSensorEvent ( uint type, Gamepad.OnSensorChangedArgs args );

		[return: MarshalAs(UnmanagedType.U1)]
		public delegate bool OnTouchPadEvent ( uint type, int touchPadIndex, ulong touchId, float touchForce, short pointX, short pointY, long timestampMS );

		/// <summary>
		/// The values run contiguously from 200 to 219, and native event types are cast straight
		/// into this enum.
		/// </summary>
		public enum InputEventType
		{
			Mouse_Button_Down = 200,
			Mouse_Button_Up = 201,
			Mouse_Moved = 202,
			Mouse_Wheel = 203,
			Key_Pressed = 204,
			Key_Released = 205,
			Gamepad_Connection = 206,
			Gamepad_Pause_Pressed = 207,
			Gamepad_Button_Pressed = 208,
			Gamepad_Button_Released = 209,
			Gamepad_Cursor_In = 210,
			Gamepad_Cursor_Moved = 211,
			Gamepad_Cursor_Out = 212,
			Gamepad_Sensor_Stick_Changed = 213,
			Gamepad_Sensor_Accelerometer_Changed = 214,
			Gamepad_Sensor_Gyroscope_Changed = 215,
			Gamepad_Sensor_Axis_Changed = 216,
			Touchpad_Began = 217,
			Touchpad_Moved = 218,
			Touchpad_Ended = 219,
		}

		[TemplateIgnore(true)]
		System.IntPtr INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return self;
			}
		}

		[TemplateIgnore(true)]
		private System.IntPtr self;

		/// <summary>
		/// Static fields keep the delegates handed to native code reachable. Native code holds only
		/// function pointers, and a delegate collected by the garbage collector would leave those
		/// pointers dangling.
		/// </summary>
		private static OnDeviceConnectionChangedFunction	OnDeviceConnectionChangedCallbackDelegate;
		private static OnMouseEvent							OnMouseEventDelegate;
		private static OnKeyboardEvent						OnKeyboardEventDelegate;
		private static OnGamepadConnectionEvent				OnGamepadConnectionEventDelegate;
		private static OnGamepadPauseEvent					OnGamepadPauseEventDelegate;
		private static OnGamepadButtonEvent					OnGamepadButtonEventDelegate;
		private static OnGamepadCursorEvent					OnGamepadCursorEventDelegate;
		private static OnTouchPadEvent						OnTouchPadEventDelegate;

		/// <summary>
		/// Changed only by HandlePendingHookOperations, which keeps it sorted by ascending
		/// priority.
		/// </summary>
		private System.Collections.Generic.List<InputHook> inputHooks;
		private bool autoDestroy;
		private bool isProcessingInput;
		private bool disposed;

		/// <summary>
		/// Holds hook additions and removals in arrival order until the next OnUpdate applies them.
		/// </summary>
		private System.Collections.Generic.Queue
		<System.Tuple
		<InputHook
		, HookOperation>
		>
			pendingHookOperations;

		/// <summary>
		/// The reference is readonly, but its contents change on every CheckConnectedDevices.
		/// </summary>
		private readonly System.Collections.Generic.List<IInputDevice> connectedDevices;

		private static KeyboardVisibilityCallback OnKeyboardWillShowDelegate;
		private static KeyboardVisibilityCallback OnKeyboardWillHideDelegate;

		/// <summary>
		/// Backing delegates for the public events; each is null until a handler is added.
		/// </summary>
		private System.Action<IInputDevice> deviceConnected;
		private System.Action<IInputDevice> deviceDisconnected;
		private System.Action<IInputDevice> inputReceived;
		private System.EventHandler<KeyboardEventArgs> keyboardWillShow;
		private System.EventHandler<KeyboardEventArgs> keyboardWillHide;
		private System.Action onDisposing;

		/// <summary>
		/// The last manager made; the native callbacks reach it through this field.
		/// </summary>
		private static InputManager instance;

		private Mouse mouse;
		private Keyboard keyboard;
		private Gamepad gamepad;
		/// <summary>
		/// Assigned once in the constructor.
		/// </summary>
		public readonly MouseSettings MouseSettings;
		public readonly GamepadSettings GamepadSettings;

		public delegate void OnDeviceConnectionChangedFunction ();

		public delegate void KeyboardVisibilityCallback ( int screenWidth, int screenHeight, int keyboardX, int keyboardY, int keyboardWidth, int keyboardHeight );

		/// <summary>
		/// NoKey is -1, and the remaining values run contiguously from 0 (Number0) to 102
		/// (NumLock).
		/// </summary>
		public enum Key
		{
			NoKey = -1,
			Number0 = 0,
			Number1 = 1,
			Number2 = 2,
			Number3 = 3,
			Number4 = 4,
			Number5 = 5,
			Number6 = 6,
			Number7 = 7,
			Number8 = 8,
			Number9 = 9,
			A = 10,
			B = 11,
			C = 12,
			D = 13,
			E = 14,
			F = 15,
			G = 16,
			H = 17,
			I = 18,
			J = 19,
			K = 20,
			L = 21,
			M = 22,
			N = 23,
			O = 24,
			P = 25,
			Q = 26,
			R = 27,
			S = 28,
			T = 29,
			U = 30,
			V = 31,
			W = 32,
			X = 33,
			Y = 34,
			Z = 35,
			Up = 36,
			Right = 37,
			Down = 38,
			Left = 39,
			F1 = 40,
			F2 = 41,
			F3 = 42,
			F4 = 43,
			F5 = 44,
			F6 = 45,
			F7 = 46,
			F8 = 47,
			F9 = 48,
			F10 = 49,
			F11 = 50,
			F12 = 51,
			Esc = 52,
			Tab = 53,
			Back = 54,
			Return = 55,
			Numpad0 = 56,
			Numpad1 = 57,
			Numpad2 = 58,
			Numpad3 = 59,
			Numpad4 = 60,
			Numpad5 = 61,
			Numpad6 = 62,
			Numpad7 = 63,
			Numpad8 = 64,
			Numpad9 = 65,
			NumpadPlus = 66,
			NumpadMinus = 67,
			NumpadDiv = 68,
			NumpadMult = 69,
			NumpadEnter = 70,
			NumpadPeriod = 71,
			Pause = 72,
			Space = 73,
			Plus = 74,
			Minus = 75,
			Period = 76,
			Slash = 77,
			Hash = 78,
			Equal = 79,
			Quote = 80,
			BackQuote = 81,
			Semicolon = 82,
			LeftBracket = 83,
			RightBracket = 84,
			BackSlash = 85,
			Comma = 86,
			Insert = 87,
			Delete = 88,
			Home = 89,
			End = 90,
			PageUp = 91,
			PageDown = 92,
			LeftControl = 93,
			RightControl = 94,
			LeftAlt = 95,
			RightAlt = 96,
			LeftWindows = 97,
			RightWindows = 98,
			LeftShift = 99,
			RightShift = 100,
			CapsLock = 101,
			NumLock = 102,
		}

		/// <summary>
		/// None is -1; the rest count up from Left = 0 to Button3 = 8.
		/// </summary>
		public enum MouseButton
		{
			None = -1,

			Left,

			Right,

			Middle,

			WheelUp,

			WheelDown,

			Button0,

			Button1,

			Button2,

			Button3
		}

		public enum InputDevice
		{
			Mouse,

			Keyboard,

			Gamepad
		}

		public enum TransformPosition
		{
			NONE				= 0,

			DEVICE_TO_SCREEN	= 1,

			NO_ORIENTATION		= 2,
		}

		private enum HookOperation
		{
			Add,
			Remove
		}

		/// <summary>
		/// Ctrl, Alt and Shift are single bits that combine; for example, Ctrl | Shift is 5.
		/// Without a Flags attribute, such a combination prints as its number.
		/// </summary>
		public enum ModifierCode
		{
			Unspecified = -1,

			NoKey,

			Ctrl = 1 << 0,

			Alt = 1 << 1,

			Shift = 1 << 2
		}

		public enum DeviceInteractionType
		{
			NoTouch = 0,
			TouchOnly = 1,
			TouchAndMouseKeyboard = 2
		}

		/// <summary>
		/// Counting starts at 10, so the members run from Unknown = 10 to NoTouch = 15.
		/// </summary>
		public enum WCPInteraction
		{
			Unknown = 10,

			TouchOnly,

			TouchAndKeyboard,

			TouchAccel,

			TouchAccelMouseKeyboard,

			NoTouch
		}

		/// <summary>
		/// Manages an input callback with a priority. A hook registers with the manager through the
		/// queued AddHook/RemoveHook, either when its world plays or when Enabled is set.
		/// </summary>
		public class InputHook : System.IDisposable
		{
			public delegate bool OnInputEvent ( InputEvent inputEvent );

			/// <summary>
			/// The HashSet ignores a repeated begin for an id that is already held.
			/// </summary>
			private readonly System.Collections.Generic.HashSet<ulong> touches = new System.Collections.Generic.HashSet<ulong> ();

			/// <summary>
			/// Whether the hook follows touches, and more than one at once.
			/// </summary>
			public bool IsTouchEventEnable { get; set; }
			public bool IsMultiTouch { get; set; }

			/// <summary>
			/// The touches the hook has seen begin and not yet end.
			/// </summary>
			public int GetTouchCount () => this.touches.Count;

			/// <summary>
			/// Clears the tracked touches without notifying the manager.
			/// </summary>
			public void ResetInputs () => this.touches.Clear ();

			/// <summary>
			/// Follows the touches; the event goes on to the hooks after this one.
			/// </summary>
			internal bool TrackTouch ( InputEvent inputEvent )
			{
				// While touch events are disabled, nothing is recorded.
				if ( !this.IsTouchEventEnable ) return false;
				// In single-touch mode a begin is recorded only when no touch is held. For
				// example, begin 7 then begin 9 leaves {7}; end 9 removes nothing; end 7 leaves
				// {}.
				if ( inputEvent.Type == InputEventType.Touchpad_Began && ( this.IsMultiTouch || this.touches.Count == 0 ) ) this.touches.Add ( inputEvent.TouchId );
				// An end removes its id in both modes; an id that is not held is ignored.
				if ( inputEvent.Type == InputEventType.Touchpad_Ended ) this.touches.Remove ( inputEvent.TouchId );
				return false;
			}

			/// <summary>
			/// Called by DispatchToHooks; returning true stops the dispatch to later hooks.
			/// </summary>
			public OnInputEvent hook;
			/// <summary>
			/// A change is applied at the next update's sort, not at once.
			/// </summary>
			public uint priority;

			private bool isAttached;
			private World world;

			private InputManager inputManager;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public InputHook ( OnInputEvent inputHook, uint inputPriority, World componentWorld )
			{
				this.hook = inputHook;
				this.priority = inputPriority;
				this.world = componentWorld;
				// The manager is captured here. A hook built before any manager exists keeps a
				// null inputManager; IsHooked can still turn true, but no manager will ever
				// receive the hook.
				this.inputManager = InputManager.instance;

				if ( this.world != null )
				{
					this.world.PlayModeChanged += this.PlayModeChanged;
					// If the world is already playing or paused, the hook is attached at once;
					// otherwise it waits for PlayModeChanged.
					if ( this.world.PlayMode == PlayMode.Playing || this.world.PlayMode == PlayMode.PlayingPaused )
						HookInput ();
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose ()
			{
				// The removal is queued, so the hook can still receive events until the next
				// OnUpdate applies it.
				UnHookInput ();

				if ( this.world != null )
					this.world.PlayModeChanged -= this.PlayModeChanged;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void HookInput ()
			{
				// This guard keeps repeated calls from queuing duplicate additions.
				if ( this.IsHooked )
					return;

				// Set immediately and unconditionally, while the manager's list only changes on
				// the next update.
				this.isAttached = true;

				if ( this.inputManager != null )
					this.inputManager.AddHook ( this );
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void UnHookInput ()
			{
				// Like HookInput, a repeated call queues nothing.
				if ( !this.IsHooked )
					return;

				this.isAttached = false;

				if ( this.inputManager != null )
					this.inputManager.RemoveHook ( this );
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void PlayModeChanged ( object sender, PlayModeChangedEventArgs e )
			{
				// The hook is attached while the world plays, paused or not, and detached in every
				// other mode.
				if ( e.PlayMode == PlayMode.Playing || e.PlayMode == PlayMode.PlayingPaused )
					HookInput ();
				else
					UnHookInput ();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void OnHooked ()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void OnUnhooked ()
			{
			}

			public bool IsHooked
			{
				// Reflects isAttached, which can be ahead of the manager's list by up to one
				// update.
				[MethodImpl(MethodImplOptions.NoInlining)]
				get {
					return isAttached;
				}
			}

			/// <summary>
			/// Whether the hook takes input: disabling it unhooks it from the manager, enabling it
			/// hooks it again.
			/// </summary>
			public bool Enabled
			{
				get { return IsHooked; }
				set
				{
					// Setting Enabled does not consult the world. A later play-mode change can
					// hook or unhook the hook again.
					if ( value )
						HookInput ();
					else
						UnHookInput ();
				}
			}
		}

		/// <summary>
		/// In Mono, the "__Internal" library name resolves symbols from code statically linked into
		/// the process.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "InputManager_Destruct", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_Destruct(IntPtr self) ;

		[DllImport("__Internal", EntryPoint = "InputManager_Construct", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static IntPtr InputManager_Construct() ;


		[DllImport("__Internal", EntryPoint = "InputManager_ShowKeyboard", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_ShowKeyboard(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool visible) ;

		[DllImport("__Internal", EntryPoint = "InputManager_KeyboardEvent", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_KeyboardEvent(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool pressed, int key) ;


		[DllImport("__Internal", EntryPoint = "InputManager_KeyboardEvent0", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_KeyboardEvent0(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool pressed, int key, int rawKeyCode, InputManager.ModifierCode modifiers) ;

		[DllImport("__Internal", EntryPoint = "InputManager_ClearKeyboard", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_ClearKeyboard(IntPtr self) ;


		[DllImport("__Internal", EntryPoint = "InputManager_MouseMoveEvent", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_MouseMoveEvent(IntPtr self, float X, float Y) ;


		[DllImport("__Internal", EntryPoint = "InputManager_MouseMoveEvent0", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_MouseMoveEvent0(IntPtr self, float X, float Y, InputManager.TransformPosition transformFlag) ;


		[DllImport("__Internal", EntryPoint = "InputManager_MousePressEvent", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_MousePressEvent(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool pressed, int buttonId, int X, int Y) ;


		[DllImport("__Internal", EntryPoint = "InputManager_MousePressEvent0", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_MousePressEvent0(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool pressed, int buttonId, int X, int Y, InputManager.TransformPosition transformFlag) ;


		[DllImport("__Internal", EntryPoint = "InputManager_MouseWheelEvent", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_MouseWheelEvent(IntPtr self, int id, int delta) ;

		[DllImport("__Internal", EntryPoint = "InputManager_TouchMoveEvent", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_TouchMoveEvent(IntPtr self, int Id, int X, int Y) ;

		[DllImport("__Internal", EntryPoint = "InputManager_TouchPressEvent", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_TouchPressEvent(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool pressed, int Id, int X, int Y) ;

		[DllImport("__Internal", EntryPoint = "InputManager_ResetTouches", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_ResetTouches(IntPtr self) ;


		[DllImport("__Internal", EntryPoint = "InputManager_GamepadButtonEvent", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_GamepadButtonEvent(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool pressed, int key) ;

		[DllImport("__Internal", EntryPoint = "InputManager_GamepadSensorEvent", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_GamepadSensorEvent(IntPtr self, int SensorId, float v1, float v2) ;

		[DllImport("__Internal", EntryPoint = "InputManager_UpdateGamepadState", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_UpdateGamepadState(IntPtr self) ;


		[DllImport("__Internal", EntryPoint = "InputManager_IsDeviceConnected", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private extern static bool InputManager_IsDeviceConnected(IntPtr self, InputManager.InputDevice device) ;

		[DllImport("__Internal", EntryPoint = "InputManager_IsGamepadConnected", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private extern static bool InputManager_IsGamepadConnected(IntPtr self, int gamepadIndex) ;


		[DllImport("__Internal", EntryPoint = "InputManager_RegisterDeviceConnectionCallback", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_RegisterDeviceConnectionCallback(IntPtr self, InputManager.OnDeviceConnectionChangedFunction callback) ;

		[DllImport("__Internal", EntryPoint = "InputManager_UnregisterDeviceConnectionCallback", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_UnregisterDeviceConnectionCallback(IntPtr self) ;

		[DllImport("__Internal", EntryPoint = "InputManager_RegisterKeyboardVisibilityCallback", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_RegisterKeyboardVisibilityCallback(IntPtr self, InputManager.KeyboardVisibilityCallback showCallback, InputManager.KeyboardVisibilityCallback hideCallback) ;

		[DllImport("__Internal", EntryPoint = "InputManager_UnregisterKeyboardVisibilityCallback", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_UnregisterKeyboardVisibilityCallback(IntPtr self) ;


		[DllImport("__Internal", EntryPoint = "InputManager_ShowCursor", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_ShowCursor(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool show) ;

		[DllImport("__Internal", EntryPoint = "InputManager_IsCursorVisible", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private extern static bool InputManager_IsCursorVisible(IntPtr self) ;


		[DllImport("__Internal", EntryPoint = "InputManager_HasTouchCapabilities", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private extern static bool InputManager_HasTouchCapabilities(IntPtr self) ;

		[DllImport("__Internal", EntryPoint = "InputManager_SetInputDeviceInUse", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_SetInputDeviceInUse(IntPtr self, int device) ;

		[DllImport("__Internal", EntryPoint = "InputManager_InputDeviceInUse", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static int InputManager_InputDeviceInUse(IntPtr self) ;

		[DllImport("__Internal", EntryPoint = "InputManager_GetDeviceInteractionType", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static InputManager.DeviceInteractionType InputManager_GetDeviceInteractionType(IntPtr self) ;

		[DllImport("__Internal", EntryPoint = "InputManager_Initialize_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_Initialize_private(IntPtr self) ;

		[DllImport("__Internal", EntryPoint = "InputManager_RegisterInputCallbacks", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_RegisterInputCallbacks(IntPtr self, OnMouseEvent mouseCallback, OnKeyboardEvent keyboardCallback, OnGamepadConnectionEvent gamepadConnectionCallback, OnGamepadPauseEvent gamepadPauseCallback, OnGamepadButtonEvent gamepadButtonCallback, OnGamepadCursorEvent gamepadCursorCallback, OnGamepadSensorEvent gamepadSensorCallback, OnTouchPadEvent touchPadCallback) ;

		[DllImport("__Internal", EntryPoint = "InputManager_UnregisterInputCallbacks", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static void InputManager_UnregisterInputCallbacks(IntPtr self) ;


		[DllImport("__Internal", EntryPoint = "InputManager_WCP_GetInteractionType", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private extern static InputManager.WCPInteraction InputManager_WCP_GetInteractionType(IntPtr self) ;

		public event System.EventHandler<KeyboardEventArgs> KeyboardWillShow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				keyboardWillShow += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				keyboardWillShow -= value;
			}
		}

		public event System.EventHandler<KeyboardEventArgs> KeyboardWillHide
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add {
				keyboardWillHide += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove {
				keyboardWillHide -= value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowKeyboard ( [MarshalAs(UnmanagedType.U1)] bool visible )
		{
			 // All wrappers below pass self, which must not be zero; that is, they must run after
			 // ConstructNative and before Dispose2.
			 InputManager_ShowKeyboard ( this.self, visible );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void KeyboardEvent ( [MarshalAs(UnmanagedType.U1)] bool pressed, int key )
		{
			 // This overload uses a separate native entry point that takes no raw key code or
			 // modifiers.
			 InputManager_KeyboardEvent ( this.self, pressed, key );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void KeyboardEvent ( [MarshalAs(UnmanagedType.U1)] bool pressed, int key, int rawKeyCode, ModifierCode modifiers )
		{
			 InputManager_KeyboardEvent0 ( this.self, pressed, key, rawKeyCode, modifiers );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearKeyboard ()
		{
			 InputManager_ClearKeyboard ( this.self );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MouseMoveEvent ( float X, float Y )
		{
			 InputManager_MouseMoveEvent ( this.self, X, Y );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MouseMoveEvent ( float X, float Y, TransformPosition transformFlag )
		{
			 InputManager_MouseMoveEvent0 ( this.self, X, Y, transformFlag );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MousePressEvent ( [MarshalAs(UnmanagedType.U1)] bool pressed, int buttonId, int X, int Y )
		{
			 InputManager_MousePressEvent ( this.self, pressed, buttonId, X, Y );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MousePressEvent ( [MarshalAs(UnmanagedType.U1)] bool pressed, int buttonId, int X, int Y, TransformPosition transformFlag )
		{
			 InputManager_MousePressEvent0 ( this.self, pressed, buttonId, X, Y, transformFlag );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MouseWheelEvent ( int id, int delta )
		{
			 InputManager_MouseWheelEvent ( this.self, id, delta );
		}

		/// <summary>
		/// Feeds one input event as the device would: a mouse button, move or wheel (y is the
		/// wheel's delta), a key (inputId is the key), or a touch (inputId is the finger).
		/// </summary>
		public void SimulateInputEvent ( InputEventType type, int inputId, int x, int y, TransformPosition transformFlag, int rawKeyCode = 0, ModifierCode modifiers = ModifierCode.NoKey )
		{
			// Types without a case (gamepad and connection events) do nothing. transformFlag is
			// used only by mouse buttons and moves, and rawKeyCode and modifiers only by keys.
			switch ( type )
			{
				case InputEventType.Mouse_Button_Down:
				case InputEventType.Mouse_Button_Up:
					// The direction comes from the type, and inputId is the button id.
					MousePressEvent ( type == InputEventType.Mouse_Button_Down, inputId, x, y, transformFlag );
					break;
				case InputEventType.Mouse_Moved:
					// The integer x and y are widened to the float parameters.
					MouseMoveEvent ( x, y, transformFlag );
					break;
				case InputEventType.Mouse_Wheel:
					// x is ignored here; y becomes the wheel delta.
					MouseWheelEvent ( inputId, y );
					break;
				case InputEventType.Key_Pressed:
				case InputEventType.Key_Released:
					KeyboardEvent ( type == InputEventType.Key_Pressed, inputId, rawKeyCode, modifiers );
					break;
				case InputEventType.Touchpad_Began:
				case InputEventType.Touchpad_Ended:
					// Began maps to a press and Ended to a release; Moved is handled separately
					// below.
					TouchPressEvent ( type == InputEventType.Touchpad_Began, inputId, x, y );
					break;
				case InputEventType.Touchpad_Moved:
					TouchMoveEvent ( inputId, x, y );
					break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void TouchMoveEvent ( int Id, int X, int Y )
		{
			 InputManager_TouchMoveEvent ( this.self, Id, X, Y );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void TouchPressEvent ( [MarshalAs(UnmanagedType.U1)] bool pressed, int Id, int X, int Y )
		{
			 InputManager_TouchPressEvent ( this.self, pressed, Id, X, Y );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetTouches ()
		{
			 InputManager_ResetTouches ( this.self );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GamepadButtonEvent ( [MarshalAs(UnmanagedType.U1)] bool pressed, int key )
		{
			 InputManager_GamepadButtonEvent ( this.self, pressed, key );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GamepadSensorEvent ( int SensorId, float v1, float v2 )
		{
			 InputManager_GamepadSensorEvent ( this.self, SensorId, v1, v2 );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateGamepadState ()
		{
			 // Called by OnUpdate each frame after hook operations are applied.
			 InputManager_UpdateGamepadState ( this.self );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterDeviceConnectionCallback ( OnDeviceConnectionChangedFunction callback )
		{
			 // Native code keeps only a function pointer, so the caller must keep the callback
			 // referenced for as long as it stays registered.
			 InputManager_RegisterDeviceConnectionCallback ( this.self, callback );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnregisterDeviceConnectionCallback ()
		{
			 InputManager_UnregisterDeviceConnectionCallback ( this.self );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterKeyboardVisibilityCallback ( KeyboardVisibilityCallback showCallback, KeyboardVisibilityCallback hideCallback )
		{
			 // The same lifetime rule applies to both callbacks.
			 InputManager_RegisterKeyboardVisibilityCallback ( this.self, showCallback, hideCallback );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnregisterKeyboardVisibilityCallback ()
		{
			 InputManager_UnregisterKeyboardVisibilityCallback ( this.self );
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowCursor ( [MarshalAs(UnmanagedType.U1)] bool show )
		{
			 InputManager_ShowCursor ( this.self, show );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetInputDeviceInUse ( int device )
		{
			 InputManager_SetInputDeviceInUse ( this.self, device );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Initialize_private ()
		{
			 // Needs self, so the constructor calls it right after ConstructNative.
			 InputManager_Initialize_private ( this.self );
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterInputCallbacks ( OnMouseEvent mouseCallback, OnKeyboardEvent keyboardCallback, OnGamepadConnectionEvent gamepadConnectionCallback, OnGamepadPauseEvent gamepadPauseCallback, OnGamepadButtonEvent gamepadButtonCallback, OnGamepadCursorEvent gamepadCursorCallback, OnGamepadSensorEvent gamepadSensorCallback, OnTouchPadEvent touchPadCallback )
		{
			// The constructor calls this once. A null delegate marshals as a null function
			// pointer, as the sensor slot does. Delegates passed here must stay referenced while
			// they remain registered.
			InputManager_RegisterInputCallbacks ( this.self, mouseCallback, keyboardCallback,gamepadConnectionCallback,gamepadPauseCallback,gamepadButtonCallback,gamepadCursorCallback,gamepadSensorCallback, touchPadCallback);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnregisterInputCallbacks ()
		{
			// Detaches the native callbacks registered above; OnDestroy does not call it.
			InputManager_UnregisterInputCallbacks ( this.self );
		}
	}
}
