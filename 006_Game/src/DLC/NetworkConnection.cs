namespace Game
{
	/// <summary>
	/// The device's network link.
	/// </summary>
	public enum NetworkConnection
	{
		None,
		DataOverMobile,
		WifiWithInternet,
	}
}
