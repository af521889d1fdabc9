using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.Input;
using Key = Ixtarex.Engine.InputManager.Key;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The keyboard as an input device. The native core reports each key through OnKeyEvent; the
	/// key is told to KeyChanged at once, and to the bindings listening to it when the input
	/// manager dispatches the frame's input.
	/// </summary>
	public class Keyboard : IInputDevice
	{
		static Keyboard instance;

		readonly InputManager inputManager;
		readonly InputSourceListeners<Key> listeners = new InputSourceListeners<Key>();
		readonly bool[] pressed = new bool[Enum.GetNames(typeof(Key)).Length];

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Keyboard(InputManager inputManager)
		{
			this.inputManager = inputManager;
			instance = this;
		}

		public bool IsConnected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return inputManager.IsDeviceConnected(InputManager.InputDevice.Keyboard); }
		}

		public event EventHandler InputReceived;

		public event Action<Key, bool> KeyChanged;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsKeyDown(Key key)
		{
			return pressed[(int)key];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsModifierKey(Key key)
		{
			switch (key)
			{
				case Key.LeftControl:
				case Key.RightControl:
				case Key.LeftAlt:
				case Key.RightAlt:
				case Key.LeftShift:
				case Key.RightShift:
				case Key.LeftWindows:
				case Key.RightWindows:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Called from the native core for each key event; answers whether the keyboard took it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool OnKeyEvent(uint type, ushort character, int key, int modifiers, int rawKeyCode)
		{
			if (instance == null || key < 0 || key >= instance.pressed.Length)
				return false;
			if (type == (uint)InputManager.InputEventType.Key_Pressed)
				instance.OnKeyChanged((Key)key, true);
			else if (type == (uint)InputManager.InputEventType.Key_Released)
				instance.OnKeyChanged((Key)key, false);
			else
				return false;
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnKeyChanged(Key key, bool isDown)
		{
			pressed[(int)key] = isDown;
			listeners.Enqueue(key, isDown ? 1f : 0f);
			InputReceived?.Invoke(this, EventArgs.Empty);
			KeyChanged?.Invoke(key, isDown);
		}

		/// <summary>
		/// Hands the keys changed since the last frame to their listeners: 1 pressed, 0 released.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DispatchInputEvents()
		{
			listeners.Dispatch();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SimulateConnectionChangedEvent()
		{
			InputReceived?.Invoke(this, EventArgs.Empty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddListener(Key key, Action<float> listener)
		{
			listeners.Add(key, listener);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveListener(Key key, Action<float> listener)
		{
			listeners.Remove(key, listener);
		}

		/// <summary>
		/// Binds a chord of keys to an action: its value is 1 while every key is down, else 0.
		/// </summary>
		public class Binding : IInputSourceBinding
		{
			public readonly Key[] Keys;

			readonly List<KeyValuePair<Keyboard, Action<float>[]>> records = new List<KeyValuePair<Keyboard, Action<float>[]>>();

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Binding(Key key, params Key[] keys)
			{
				Keys = new Key[keys.Length + 1];
				Keys[0] = key;
				keys.CopyTo(Keys, 1);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Bind(IInputDevice device, Action<float> action)
			{
				var keyboard = device as Keyboard;
				if (keyboard == null)
					return;
				var down = new bool[Keys.Length];
				var listeners = new Action<float>[Keys.Length];
				for (int i = 0; i < Keys.Length; ++i)
				{
					int index = i;
					listeners[i] = value =>
					{
						bool before = Array.TrueForAll(down, d => d);
						down[index] = value != 0f;
						bool after = Array.TrueForAll(down, d => d);
						if (before != after)
							action(after ? 1f : 0f);
					};
					keyboard.AddListener(Keys[i], listeners[i]);
				}
				records.Add(new KeyValuePair<Keyboard, Action<float>[]>(keyboard, listeners));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void UnbindAll()
			{
				foreach (var record in records)
					for (int i = 0; i < Keys.Length; ++i)
						record.Key.RemoveListener(Keys[i], record.Value[i]);
				records.Clear();
			}
		}
	}
}
