/*
 * Declares a fog component, kept out of headless mode, whose near and far distances, intensity and
 * three textures are private fields.
 */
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
        private Texture qualitativeTexture;
        private Texture sequentialTexture;
        private Texture divergingTexture;
    }
}
