using Game.Components;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// The screen of a level's objectives; opening it shows its object.
    /// </summary>
    [Component("Scripts/ObjectivesManager")]
    public class ObjectivesManager : Component
    {
        public static ObjectivesManager Instance => Find.First<ObjectivesManager>();

        public void Open()
        {
            GameObject.Enabled = true;
        }
    }
}
