namespace UserInterface
{
    /// <summary>
    /// The keys under which the UI root registers its menus.
    /// </summary>
    public static class MenuNames
    {
        public const string LevelFailed = "ii_level_failed_menu";
    }
}
