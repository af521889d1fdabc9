/*
 * Holds one object's blob shadow settings; Focus, Opacity and FocusScale are clamped to 0..1 on
 * assignment, while Radius is stored as given.
 */
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Lighting/Blob Shadow")]
    public class BlobShadowComponent : Component
    {
        #region private fields

        float radius = 1.0f;

        [Radius]
        public float Radius
        {
            get => this.radius;
            set => this.radius = value;
        }

        float focus = 0.1f;

        public float Focus
        {
            get => this.focus;
            // For example, 1.5 is stored as 1 and -0.2 as 0.
            set => this.focus = Mathf.Clamp01(value);
        }

        float opacity = 0.7f;

        public float Opacity
        {
            get => this.opacity;
            set => this.opacity = Mathf.Clamp01(value);
        }

        float focusScale = 1.0f;

        public float FocusScale
        {
            // Write-only; the value is clamped like Focus.
            set => this.focusScale = Mathf.Clamp01(value);
        }

        #endregion
    }
}
