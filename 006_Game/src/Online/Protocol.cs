using Game.SaveData;

namespace Game.Online
{
    /// <summary>
    /// The game server's names that the inbox uses: its message types and the request that
    /// tells the server a message was read.
    /// </summary>
    public static class Protocol
    {
        public const InboxMessageType INBOX_DATA_CENTER = InboxMessageType.INBOX_DATA_CENTER;
        public const InboxMessageType INBOX_TEST_ADD_JSON = InboxMessageType.INBOX_TEST_ADD_JSON;
        public const string READ_INBOX = "inbox_read";
    }
}
