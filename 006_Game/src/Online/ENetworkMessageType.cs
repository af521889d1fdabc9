namespace Game.Online
{
	/// <summary>
	/// The message types of the game server's protocol, as a NetworkMessage's header Id carries
	/// them; the dispatcher registers a handler for each type it reads.
	/// </summary>
	public enum ENetworkMessageType : ushort
	{
		HESTIA_CONFIG_RESPONSE,
		LEVEL_FINISHED_NEW
	}
}
