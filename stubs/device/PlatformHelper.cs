// Stand-in for the phone OS's device checks: a desktop is no Android debug device.
namespace Game.Utils
{
	public static class PlatformHelper
	{
		public static bool IsPlayDeviceAndroidDebugHack()
		{
			return false;
		}
	}
}
