using System.Net.NetworkInformation;
using Ixtarex.Engine;

namespace Game.Online
{
	/// <summary>
	/// The app's own view of the network.
	/// </summary>
	public class AppComponent : Component
	{
		/// <summary>
		/// Whether the device has a network connection up.
		/// </summary>
		public bool IsOnline()
		{
			return NetworkInterface.GetIsNetworkAvailable();
		}
	}
}
