namespace UserInterface.Redirections
{
    /// <summary>
    /// A redirection to the level-failed screen, pushed with it.
    /// </summary>
    public class LevelFailedRedirection : Redirection
    {
    }
}
