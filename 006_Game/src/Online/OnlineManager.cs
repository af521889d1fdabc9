namespace Game.Online
{
    public static class OnlineManager
    {
        /// <summary>
        /// A request to a server area: the message named after the request, with the area and
        /// the request's arguments as its parameters.
        /// </summary>
        public static NetworkMessage CreateArea(MessageArea area, string request, string[] args)
        {
            var msg = new NetworkMessage(request);
            msg.SetParamString("area", area.ToString());
            msg.SetParam("args", args);
            return msg;
        }
    }
}
