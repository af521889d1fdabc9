namespace Game.DataTables
{
	/// <summary>
	/// The kind of an avatar row of the avatar table; its values come from the table as numbers.
	/// </summary>
	public enum AvatarType
	{
	}
}
