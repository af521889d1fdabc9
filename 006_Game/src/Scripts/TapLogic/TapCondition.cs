using Ixtarex.Engine;

namespace Game.Scripts.TapLogic
{
    /// <summary>
    /// Sits below a conditional tap: how long after its condition is fulfilled the tile is tapped.
    /// </summary>
    [Component("Scripts/TapLogic/Tap Condition", false)]
    public class TapCondition : Component
    {
        public Time TapDelay { get; set; }
    }
}
