namespace Ixtarex.Aspects
{
	/// <summary>
	/// Whether the members made fast are also sent to other players.
	/// </summary>
	public enum RPCLevel
	{
		NoRPC,
	}
}
