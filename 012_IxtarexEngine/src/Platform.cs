using System.Net.NetworkInformation;

namespace Ixtarex.Engine
{
	/// <summary>
	/// What the engine asks of the platform it runs on: whether it is a console, and whether the
	/// device has a network link.
	/// </summary>
	public static class Platform
	{
		/// <summary>
		/// Consoles have no mouse or keyboard of their own; their pads stand in for both.
		/// </summary>
		public static bool IsConsole()
		{
			return PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Nx;
		}

		public static class PlatformUtil
		{
			/// <summary>
			/// True when a network interface other than loopback is up (cellular or wifi on a
			/// phone).
			/// </summary>
			public static bool IsConnected()
			{
				return NetworkInterface.GetIsNetworkAvailable();
			}
		}
	}
}
