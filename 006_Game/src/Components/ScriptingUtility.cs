namespace Game.Components
{
    public static class ScriptingUtility
    {
        /// <summary>
        /// A height in pixels of the virtual canvas as a screen coordinate, -1 at its bottom to 1
        /// at its top: on a 960 pixel high canvas, 720 gives 0.5.
        /// </summary>
        public static float ConvertPixelToScreen(float pixels)
        {
            return pixels / ScriptingCanvasFit.VirtualCanvasSizeInPixels.y * 2f - 1f;
        }
    }
}
