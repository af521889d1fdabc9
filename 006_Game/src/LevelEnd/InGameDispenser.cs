using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// The dispenser shown in the level: the object whose dispatcher sends the flyers.
    /// </summary>
    [Component("LevelEnd/InGameDispenser", false)]
    public class InGameDispenser : Component
    {
        public GameObject VisualsObject => GameObject;
    }
}
