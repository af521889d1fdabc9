namespace Ixtarex.Engine
{
	/// <summary>
	/// The device's motion sensors, as the UI asks them how the device is held.
	/// </summary>
	public class Accelerator
	{
		private static Accelerator instance;

		public static Accelerator Instance
		{
			get { return instance ?? (instance = new Accelerator()); }
		}

		/// <summary>
		/// Landscape when the platform reports either landscape orientation; portrait otherwise.
		/// </summary>
		public DeviceOrientationMode DeviceOrientation
		{
			get
			{
				PlatformInfo.Orientation orientation = PlatformInfo.CurrentOrientation;
				return orientation == PlatformInfo.Orientation.LANDSCAPE_LEFT || orientation == PlatformInfo.Orientation.LANDSCAPE_RIGHT ? DeviceOrientationMode.landscape : DeviceOrientationMode.portrait;
			}
		}
	}
}
