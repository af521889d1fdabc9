using Ixtarex.Engine;

namespace Game.Characters.Animators.Randall
{
    /// <summary>
    /// Generic over the value type T, and pairs a MaterialComponent with a string name.
    /// </summary>
    public class MaterialProperty <T>
    {
        public T Value { set{} }

        /// <summary>
        /// Both fields are readonly, so only the constructor can assign them.
        /// </summary>
        readonly MaterialComponent materialComponent;
        readonly string name;

        public MaterialProperty(MaterialComponent materialComponent, string name) {}
    }
}
