namespace UserInterface.Redirections
{
    /// <summary>
    /// This enumeration specifies interaction types from redirecting menu to <see cref="StateManager"/>.
    /// </summary>
    public enum RedirectionStatus
    {
        /// <summary>
        /// Forwarded is the zero value, so an unset status reads as Forwarded rather than
        /// Completed.
        /// </summary>
        Forwarded,
        Completed
    }
}
