using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.Input;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The mouse as an input device. The native core reports its buttons, moves and wheel through
	/// OnMouseEvent; the bindings listening to a source hear of it when the input manager
	/// dispatches the frame's input.
	/// </summary>
	public class Mouse : IInputDevice
	{
		/// <summary>
		/// The sources a binding can listen to, numbered as the input manager's mouse buttons.
		/// </summary>
		public enum InputSource
		{
			Left,
			Right,
			Middle,
			WheelUp,
			WheelDown,
			Button0,
			Button1,
			Button2,
			Button3,
		}

		static Mouse instance;

		readonly InputManager inputManager;
		readonly InputSourceListeners<InputSource> listeners = new InputSourceListeners<InputSource>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Mouse(InputManager inputManager)
		{
			this.inputManager = inputManager;
			instance = this;
		}

		public bool IsConnected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return inputManager.IsDeviceConnected(InputManager.InputDevice.Mouse); }
		}

		/// <summary>
		/// Where the pointer was last reported, in screen pixels.
		/// </summary>
		public Vector2 Position { get; private set; }

		public event EventHandler InputReceived;

		/// <summary>
		/// A mouse has no keyboard keys to tell of.
		/// </summary>
		event Action<InputManager.Key, bool> IInputDevice.KeyChanged { add { } remove { } }

		/// <summary>
		/// Called from the native core for each mouse event; answers whether the mouse took it.
		/// A wheel turn is a press and release of WheelUp or WheelDown.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool OnMouseEvent(uint type, int button, short pointX, short pointY, float wheel)
		{
			if (instance == null)
				return false;
			instance.Position = new Vector2(pointX, pointY);
			switch ((InputManager.InputEventType)type)
			{
				case InputManager.InputEventType.Mouse_Button_Down:
				case InputManager.InputEventType.Mouse_Button_Up:
					if (button < 0 || button > (int)InputSource.Button3)
						return false;
					instance.OnInputChanged((InputSource)button, type == (uint)InputManager.InputEventType.Mouse_Button_Down ? 1f : 0f);
					return true;
				case InputManager.InputEventType.Mouse_Wheel:
					if (wheel == 0f)
						return false;
					InputSource source = wheel > 0f ? InputSource.WheelUp : InputSource.WheelDown;
					instance.OnInputChanged(source, 1f);
					instance.OnInputChanged(source, 0f);
					return true;
				case InputManager.InputEventType.Mouse_Moved:
					instance.InputReceived?.Invoke(instance, EventArgs.Empty);
					return true;
				default:
					return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnInputChanged(InputSource source, float value)
		{
			listeners.Enqueue(source, value);
			InputReceived?.Invoke(this, EventArgs.Empty);
		}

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
		public void AddListener(InputSource source, Action<float> listener)
		{
			listeners.Add(source, listener);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveListener(InputSource source, Action<float> listener)
		{
			listeners.Remove(source, listener);
		}

		/// <summary>
		/// Binds mouse sources to an action together, as the gamepad's bindings do: its value is
		/// the product of theirs, so it is set only while all of them are.
		/// </summary>
		public class Binding : IInputSourceBinding
		{
			public readonly InputSource[] InputSources;

			readonly List<KeyValuePair<Mouse, Action<float>[]>> records = new List<KeyValuePair<Mouse, Action<float>[]>>();

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Binding(InputSource inputSource, params InputSource[] inputSources)
			{
				InputSources = new InputSource[inputSources.Length + 1];
				InputSources[0] = inputSource;
				inputSources.CopyTo(InputSources, 1);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Bind(IInputDevice device, Action<float> action)
			{
				var mouse = device as Mouse;
				if (mouse == null)
					return;
				var values = new float[InputSources.Length];
				var listeners = new Action<float>[InputSources.Length];
				for (int i = 0; i < InputSources.Length; ++i)
				{
					int index = i;
					listeners[i] = value =>
					{
						values[index] = value;
						float combined = 1f;
						foreach (float v in values)
							combined *= v;
						action(combined);
					};
					mouse.AddListener(InputSources[i], listeners[i]);
				}
				records.Add(new KeyValuePair<Mouse, Action<float>[]>(mouse, listeners));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void UnbindAll()
			{
				foreach (var record in records)
					for (int i = 0; i < InputSources.Length; ++i)
						record.Key.RemoveListener(InputSources[i], record.Value[i]);
				records.Clear();
			}
		}
	}
}
