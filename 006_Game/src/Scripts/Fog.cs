/*
 * Holds fog settings whose setters store each value and report it through Notify.
 */
namespace Game.Scripts
{
    using Ixtarex.Engine;

    [Component("Scripts/Fog", false)]
    public class Fog : Component
    {
        private float nearDistance;
        private float farDistance;
        private Color nearColor;
        private Color farColor;
        private float intensity;

        // Each setter tells the property's listeners (the fog manager) of the change.
        public float NearDistance
        {
            get => nearDistance;
            set { nearDistance = value; Notify(value); }
        }

        public float FarDistance
        {
            get => farDistance;
            set { farDistance = value; Notify(value); }
        }

        public Color NearColor
        {
            get => nearColor;
            // The color is stored as a new Color built from the given channels.
            set { nearColor = new Color(value.r, value.g, value.b, value.a ); Notify(value); }
        }

        public Color FarColor
        {
            get => farColor;
            set { farColor = new Color(value.r, value.g, value.b, value.a ); Notify(value); }
        }

        public float Intensity
        {
            get => intensity;
            // The value is stored as a fraction while Notify gets the raw value: setting 50 stores
            // 0.5, and the getter then returns 0.5, not 50.
            set { intensity = value / 100; Notify(value); }
        }
    }
}
