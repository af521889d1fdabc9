namespace Ixtarex.Engine
{
	/// <summary>
	/// The base of the components that hold a subsystem's settings (audio, ...), whose properties
	/// the application preferences keep on the device.
	/// </summary>
	public abstract class AbstractSettingsComponent : Component
	{
	}
}
