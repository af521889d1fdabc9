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

		private static void Frame(Keyboard keyboard, GameInput input, uint type, params Keyboard.Key[] keys)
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
			preset.AddBinding("Right", Keyboard.Key.D);
			preset.AddBinding("Left", Keyboard.Key.A);
			preset.AddBinding("Dash", Keyboard.Key.LeftShift, Keyboard.Key.Space);
			input.BindInputs(keyboard, preset);

			Frame(keyboard, input, Pressed, Keyboard.Key.D, Keyboard.Key.Space);
			Assert.Equal(1f, move.Value);
			Assert.False(dash.IsPressed);

			Frame(keyboard, input, Pressed, Keyboard.Key.LeftShift, Keyboard.Key.A);
			Assert.Equal(0f, move.Value);
			Assert.True(dash.IsPressed);

			Frame(keyboard, input, Released, Keyboard.Key.D, Keyboard.Key.Space);
			Assert.Equal(-1f, move.Value);
			Assert.False(dash.IsPressed);

			input.UnBindInputs();
			Frame(keyboard, input, Pressed, Keyboard.Key.D, Keyboard.Key.Space);
			Assert.Equal(0f, move.Value);
			Assert.False(dash.IsPressed);
		}

		/// <summary>
		/// E09: the input manager tells its listeners which of its devices input came from, as a
		/// key the program simulates goes through the native core to the keyboard.
		/// </summary>
		[Fact]
		public void TheInputManagerTellsWhichDeviceInputCameFrom()
		{
			Stubs.NativeStandIn.Map(typeof(InputManager).Assembly);
			var input = new InputManager();
			var heard = new System.Collections.Generic.List<IInputDevice>();
			input.OnInputReceived += device => heard.Add(device);

			input.SimulateInputEvent(InputManager.InputEventType.Key_Pressed, (int)Keyboard.Key.Esc, 0, 0, InputManager.TransformPosition.NONE);
			input.SimulateInputEvent(InputManager.InputEventType.Key_Released, (int)Keyboard.Key.Esc, 0, 0, InputManager.TransformPosition.NONE);

			Assert.Equal(new[] { typeof(Keyboard), typeof(Keyboard) }, heard.ConvertAll(device => device.GetType()));
		}
	}
}
