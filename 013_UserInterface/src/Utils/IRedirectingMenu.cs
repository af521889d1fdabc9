namespace UserInterface.Utils
{
    /// <summary>
    /// This interface specifies the requirements for redirecting screens.
    /// </summary>
    public interface IRedirectingMenu
    {
        /// <summary>
        /// Read-only, so a redirecting screen exposes its target but callers cannot replace it.
        /// </summary>
        UserInterface.Redirections.Redirection Redirection { [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }
    }
}
