using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [KeepInHeadlessMode(false)]
    [Component("Graphics/Fog")]
    public class FogComponent : Component, IFastAccess
    {
        private float nearDistance;
        private float farDistance;
        private float intensity;
        private Texture2D qualitativeTexture;
        private Texture2D sequentialTexture;
        private Texture2D divergingTexture;
    }
}
