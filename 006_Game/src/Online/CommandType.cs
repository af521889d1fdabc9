namespace Game.Online
{
    /// <summary>
    /// The kinds of mail the inbox handles itself (a mail's "type").
    /// </summary>
    public static class CommandType
    {
        public const string DataCenter = "DataCenter";
        public const string TunaAdd = "TunaAdd";
    }
}
