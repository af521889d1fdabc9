using System.Collections.Generic;
using Game.DataTables;
using Ixtarex.Engine;

namespace Game.Components
{
    /// <summary>
    /// The player's collectable resources and their amounts.
    /// </summary>
    [Component("RewardCollectionComponent", false)]
    public class RewardCollectionComponent : Component
    {
        public Dictionary<ResourceType, int> CollectableResources { get; } = new Dictionary<ResourceType, int>();
    }
}
