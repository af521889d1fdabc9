using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// Keys mapped to actions through a preset: single keys, a chord that needs all its keys, an
	/// axis read from two actions, and unbinding.
	/// </summary>
	public class GameInputTests
	{
		private const uint Pressed = (uint)InputManager.InputEventType.Key_Pressed;
		private const uint Released = (uint)InputManager.InputEventType.Key_Released;

		private static void Frame(Keyboard keyboard, GameInput input, uint type, params InputManager.Key[] keys)
		{
			foreach (var key in keys)
				Keyboard.OnKeyEvent(type, 0, (int)key, 0, 0);
			keyboard.DispatchInputEvents();
			input.Commit();
		}

		[Fact]
		public void APresetMapsKeysChordsAndAxesUntilUnbound()
		{
			var keyboard = new Keyboard(null);
			var input = new GameInput();
			var move = input.AddAxis("Move", "Right", "Left");
			var dash = input.AddAction("Dash");
			var preset = new GameInputPreset("Player");
			preset.AddBinding("Right", InputManager.Key.D);
			preset.AddBinding("Left", InputManager.Key.A);
			preset.AddBinding("Dash", InputManager.Key.LeftShift, InputManager.Key.Space);
			input.BindInputs(keyboard, preset);

			Frame(keyboard, input, Pressed, InputManager.Key.D, InputManager.Key.Space);
			Assert.Equal(1f, move.Value);
			Assert.False(dash.IsPressed);

			Frame(keyboard, input, Pressed, InputManager.Key.LeftShift, InputManager.Key.A);
			Assert.Equal(0f, move.Value);
			Assert.True(dash.IsPressed);

			Frame(keyboard, input, Released, InputManager.Key.D, InputManager.Key.Space);
			Assert.Equal(-1f, move.Value);
			Assert.False(dash.IsPressed);

			input.UnBindInputs();
			Frame(keyboard, input, Pressed, InputManager.Key.D, InputManager.Key.Space);
			Assert.Equal(0f, move.Value);
			Assert.False(dash.IsPressed);
		}

		/// <summary>
		/// A new input manager on the native core's stand-in; the devices its listeners hear of go
		/// to heard.
		/// </summary>
		private static InputManager StartInputManager(System.Collections.Generic.List<IInputDevice> heard)
		{
			Stubs.NativeStandIn.Map(typeof(InputManager).Assembly);
			var input = new InputManager();
			input.OnInputReceived += device => heard.Add(device);
			return input;
		}

		/// <summary>
		/// The input manager tells its listeners which of its devices input came from, as a
		/// key the program simulates goes through the native core to the keyboard.
		/// </summary>
		[Fact]
		public void TheInputManagerTellsWhichDeviceInputCameFrom()
		{
			var heard = new System.Collections.Generic.List<IInputDevice>();
			var input = StartInputManager(heard);

			input.SimulateInputEvent(InputManager.InputEventType.Key_Pressed, (int)InputManager.Key.Esc, 0, 0, InputManager.TransformPosition.NONE);
			input.SimulateInputEvent(InputManager.InputEventType.Key_Released, (int)InputManager.Key.Esc, 0, 0, InputManager.TransformPosition.NONE);

			Assert.Equal(new[] { typeof(Keyboard), typeof(Keyboard) }, heard.ConvertAll(device => device.GetType()));
		}

		/// <summary>
		/// A pad's button that the native core hands to the input manager's callback reaches
		/// the manager's pad, whose listeners hear it, and through its mapper the action a preset
		/// binds to it; an event of another pad's index is left to others.
		/// </summary>
		[Fact]
		public void APadsButtonFromTheNativeCoreReachesTheActionBoundToIt()
		{
			var heard = new System.Collections.Generic.List<IInputDevice>();
			StartInputManager(heard);
			System.Func<int, bool, bool> button = (pad, pressed) =>
				Gamepad.OnButtonEvent(0, new Gamepad.OnButtonChangedArgs { gamepadIndex = pad, buttonIndex = 0, pressState = pressed });

			Assert.True(button(0, false));
			var gamepad = Assert.IsType<Gamepad>(Assert.Single(heard));
			var game = new GameInput();
			var jump = game.AddAction("Jump");
			var preset = new GameInputPreset("Pad");
			preset.AddBinding("Jump", new Gamepad.Binding(Gamepad.InputSource.Action1));
			game.BindInputs(gamepad, preset);

			Assert.True(button(0, true));
			gamepad.DispatchInputEvents();
			game.Commit();
			Assert.True(jump.IsPressed);

			Assert.False(button(1, false));
			gamepad.DispatchInputEvents();
			game.Commit();
			Assert.True(jump.IsPressed);
		}
	}
}
