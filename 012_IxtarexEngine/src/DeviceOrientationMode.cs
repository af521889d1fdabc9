namespace Ixtarex.Engine
{
	/// <summary>
	/// How the device is held.
	/// </summary>
	public enum DeviceOrientationMode
	{
		portrait,
		landscape,
	}
}
