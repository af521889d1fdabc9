namespace UserInterface
{
    /// <summary>
    /// The application's handling of several touches at once, and whether it holds them frozen.
    /// </summary>
    public class MultipleTouchTool
    {
        public FreezeState FreezeState { get; set; }
    }
}
