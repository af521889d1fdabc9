namespace UserInterface
{
    /// <summary>
    /// The types of the account events the screens dispatch through EventDispatcher.Dispatch.
    /// </summary>
    public static class EVENTS
    {
        public const string EVENT_ADD_ACCOUNT = "EVENT_ADD_ACCOUNT";
    }
}
