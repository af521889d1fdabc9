using Ixtarex.Engine;

namespace Game.Characters.Animators
{
    /// <summary>
    /// Turns a character's layers, its child objects.
    /// </summary>
    public class Rotator : Component
    {
        public int GetLayerCount() => GameObject.Children.Count;
    }
}
