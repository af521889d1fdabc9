namespace UserInterface
{
    /// <summary>
    /// What the screens ask of the UI as a whole.
    /// </summary>
    public class GlobalUIManager
    {
        /// <summary>
        /// The file of the UI movie that holds a screen, from its path under the UI folder
        /// ("Menu/WelcomeMenu"): UI movies are .swf files.
        /// </summary>
        public static string GetMenuPath(string menuPath)
        {
            return menuPath + ".swf";
        }
    }
}
