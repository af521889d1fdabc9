namespace Game.SaveData
{
	/// <summary>
	/// The kind of an inbox message (its "type" in the server's JSON, a number).
	/// </summary>
	public enum InboxMessageType
	{
		INBOX_DATA_CENTER,
		INBOX_TEST_ADD_JSON
	}
}
