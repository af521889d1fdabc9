namespace UserInterface
{
    /// <summary>
    /// The types of the start-up events the screens dispatch through EventDispatcher.Dispatch.
    /// </summary>
    public static class bootstrap
    {
        public const string ACTIVATE_NEW_LOGIN = "ACTIVATE_NEW_LOGIN";
    }
}
