using System.Collections.Generic;

namespace Game.Online
{
    /// <summary>
    /// The player's own data the inbox claims from: the messages of the player's inbox.
    /// </summary>
    public static class NaturalData
    {
        public static List<SaveData.InboxMessage> Inbox { get; } = new List<SaveData.InboxMessage>();
    }
}
