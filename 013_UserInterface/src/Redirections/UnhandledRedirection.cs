namespace UserInterface.Redirections
{
    /// <summary>
    /// This enumeration specifies the methods of handling the redirection in case it cannot be processed immediately.
    /// </summary>
    public enum UnhandledRedirection
    {
        /// <summary>
        /// Popping is the zero value and is what an unset field holds.
        /// </summary>
        Popping,
        Blocking
    }
}
