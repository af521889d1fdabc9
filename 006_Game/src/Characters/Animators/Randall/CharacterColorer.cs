/*
 * Groups a MaterialComponent, two float mix amounts, a Time duration and a float MaterialProperty
 * behind public Init, ColorCharacter and ColorCharacterToDefault methods; it is a plain class, not
 * a registered component.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Characters.Animators.Randall
{
    public class CharacterColorer
    {
        private MaterialComponent materialComponent;
        private float targetColorMixAmount;

        public MaterialComponent MaterialComponent { set{} }
        public float TargetColorMixAmount { set{} }
        public Time ColorTransitionTime { set{} }

        private float defaultColorMixAmount;
        private MaterialProperty<float> colorMixAmount;

        public void Init() {}

        public void ColorCharacter(Color color) {}

        public void ColorCharacterToDefault() {}

        /// <summary>
        /// The parameter shares its name with the field, so inside this method the bare name means
        /// the parameter and the field needs this.
        /// </summary>
        private void AddCoroutineInterpolateColorMixAmount(float targetColorMixAmount) {}
    }
}
