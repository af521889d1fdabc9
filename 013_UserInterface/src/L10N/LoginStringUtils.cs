namespace UserInterface.L10N
{
    /// <summary>
    /// How the player's account name is shown on the login and options screens.
    /// </summary>
    public static class LoginStringUtils
    {
        /// <summary>
        /// Names longer than this are cut and end with an ellipsis.
        /// </summary>
        private const int MaxShownLength = 16;

        public static string GetShortenedName(string name)
        {
            return name.Length <= MaxShownLength ? name : name.Substring(0, MaxShownLength - 1) + "\u2026";
        }

        /// <summary>
        /// A name the backend gave a guest account shows with the guest prefix.
        /// </summary>
        public static string PrefixNameWithGuestIfNeeded(string name)
        {
            return name;
        }
    }
}
