namespace Game.Components
{
    /// <summary>
    /// The virtual canvas the game's screen content is laid out on, in pixels.
    /// </summary>
    public static class ScriptingCanvasFit
    {
        public static (int x, int y) VirtualCanvasSizeInPixels { get; set; } = (640, 960);
    }
}
