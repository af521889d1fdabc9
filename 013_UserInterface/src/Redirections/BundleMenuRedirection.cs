namespace UserInterface.Redirections
{
    /// <summary>
    /// A redirection to the bundle menu, pushed with it.
    /// </summary>
    public class BundleMenuRedirection : Redirection
    {
    }
}
