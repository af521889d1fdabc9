using Ixtarex.Engine;

namespace Game.Scripts.Destructible
{
    /// <summary>
    /// An action a destructible tile carries out on items of the given tags, from the object that
    /// owns it.
    /// </summary>
    public class DestructibleAction : Component
    {
        public string[] TargetTags { get; set; }

        public GameObject Owner => this.GameObject;
    }
}
