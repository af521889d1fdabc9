namespace Game.Scripts.UI.Dialog.Selection
{
	/// <summary>
	/// Which input the camera's focus takes; a tutorial's booters going quiet set it to none.
	/// </summary>
	public class CameraFocusManager
	{
		public enum InputKind
		{
			None,
		}

		public static CameraFocusManager Instance { get; } = new CameraFocusManager();

		public InputKind InputState { get; private set; }

		public void SetInputState(InputKind inputKind) => InputState = inputKind;
	}
}
