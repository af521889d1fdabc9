namespace Game.Online
{
    /// <summary>
    /// The data center's mail: the data a data-center mail carries.
    /// </summary>
    public static class DataCenter
    {
        public class VersionInfo
        {
            public string GiftID;
            public string InboxDataID;
        }
    }
}
