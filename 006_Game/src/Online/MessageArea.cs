namespace Game.Online
{
    /// <summary>
    /// The server area a request goes to.
    /// </summary>
    public enum MessageArea
    {
        DataCenter
    }
}
