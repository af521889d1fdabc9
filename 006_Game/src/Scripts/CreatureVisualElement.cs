using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// The visual of a creature on the board; its id names the creature's own clips
    /// ("idle_" + id).
    /// </summary>
    public class CreatureVisualElement : Component
    {
        public string Id { get; set; }
    }
}
