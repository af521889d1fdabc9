using Ixtarex.Engine;

namespace Game
{
	public static class Connection
	{
		/// <summary>
		/// The device's network link; a link is taken as wifi, the platform telling no more.
		/// </summary>
		public static NetworkConnection Check() => Platform.PlatformUtil.IsConnected() ? NetworkConnection.WifiWithInternet : NetworkConnection.None;
	}
}
