namespace UserInterface.Redirections
{
    /// <summary>
    /// A redirection to the level-progress coins screen.
    /// </summary>
    public class LevelProgressCoinsRedirection : Redirection
    {
    }
}
