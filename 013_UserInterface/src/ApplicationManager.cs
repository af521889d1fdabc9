namespace UserInterface
{
    /// <summary>
    /// The application's shared touch handling, which the screens ask before acting on the back
    /// key.
    /// </summary>
    public class ApplicationManager
    {
        public static ApplicationManager Instance { get; } = new ApplicationManager();

        public MultipleTouchTool multipleTouchTool { get; } = new MultipleTouchTool();
    }
}
