namespace UserInterface
{
    /// <summary>
    /// The keys under which whole screens are pushed on the menu stack.
    /// </summary>
    public static class ScreenID
    {
        public const string OptionsScreen = "OptionsScreen";
    }
}
