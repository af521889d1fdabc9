// Stands in for the cross-promotion ("more games") service that the native menus tell when an
// external screen comes and goes: an ad service, which is not rebuilt. It keeps what it is told.
public static class MGMoreGames
{
	/// <summary>Whether an external screen is connected, as the menus last said.</summary>
	public static bool NativeScreenConnected { get; private set; }

	public static void NotifyNativeScreenConnectionState(bool connected)
	{
		NativeScreenConnected = connected;
	}
}
