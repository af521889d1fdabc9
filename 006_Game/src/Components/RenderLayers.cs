using Ixtarex.Engine;

namespace Game.Components
{
    /// <summary>
    /// The render layers of the menus: the engine's menu layer and the second menu layer above it.
    /// </summary>
    public static class RenderLayers
    {
        public const int Menu = (int)World.RenderLayer.Menu;

        public const int MenuLayer2 = Menu + 2;
    }
}
