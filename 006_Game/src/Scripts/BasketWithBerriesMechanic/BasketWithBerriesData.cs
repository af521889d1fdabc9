/*
 * Carries the left and right lid collection conditions, which can be set from outside but read
 * only inside this class.
 */
using JetBrains.Annotations;
using Ixtarex.Engine;
using Game.Scripts.Conditions;

namespace Game.Scripts.BasketWithBerriesMechanic
{
    public class BasketWithBerriesData
    {
        public TileCollectionCondition LeftLidCondition { private get; set; }
        public TileCollectionCondition RightLidCondition { private get; set; }
    }
}
