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

        public float NearDistance
        {
            set => nearDistance = value;
        }

        public float FarDistance
        {
            set => farDistance = value;
        }

        public Color NearColor
        {
            // Stores a new Color built from the incoming channels.
            set => nearColor = new Color(value.r, value.g, value.b, value.a );
        }

        public Color FarColor
        {
            set => farColor = new Color(value.r, value.g, value.b, value.a );
        }

        public float Intensity
        {
            // Intensity is given as a percentage: 50 becomes 0.5.
            set => intensity = value / 100;
        }
    }
}
