namespace Game.DataTables
{
	/// <summary>
	/// The kind of a character: the humans have an album page of their own, the four minion kinds
	/// share pages. NONE is no character; FILTER is the character that filters clusters on the board.
	/// </summary>
	public enum CharacterType
	{
		NONE,
		TypeHuman,
		TypeMinion01,
		TypeMinion02,
		TypeMinion03,
		TypeMinion04,
		FILTER,
	}
}
