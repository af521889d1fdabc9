namespace Ixtarex.Aspects
{
	/// <summary>
	/// A class whose members can be set by token. Each implementing class keeps a static
	/// <c>Dictionary&lt;FastTokenKey, int&gt; __FastAccessMap</c> from a member's key to the case
	/// number its SetFastValue switches on; the token is the hash of the member's name
	/// (<see cref="FastTokenKey.Compute"/>) and the level the key's level.
	/// </summary>
	public interface IFastAccess
	{
		/// <summary>
		/// Sets the member that token and level name to value.
		/// </summary>
		void SetFastValue(int token, int level, object value);
	}
}
