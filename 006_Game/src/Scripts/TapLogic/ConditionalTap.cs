/*
 * Turns a condition on a tile into a delayed tap of that tile. OnStart finds the parent tile and
 * the shared tap logic, then subscribes to the condition handler; when the condition is fulfilled,
 * a timed tap is queued using the delay of the child TapCondition. If the remaining counter is
 * shown, the label mirrors the Progress of a child TileCollectionCondition. OnStop undoes both
 * hooks.
 */
using Game.Labels;
using Game.Scripts.Conditions;
using Game.Utils;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Linq;
using Game.Components;

namespace Game.Scripts.TapLogic
{
    [Component("Scripts/TapLogic/Conditional Tap", false)]
    public class ConditionalTap : Component, IFastAccess
    {
        public ConditionHandler ConditionHandler
        {
            set;

            get;
        }

        public bool ShowRemainingCounter
        {
            set;

            get;
        }

        public LabelText LabelText
        {
            set;

            get;
        }

        private Tile tile;
        private FreeBlastTapLogic tapLogic;
        private TileCollectionCondition tileCollectionCondition;

        public override void OnStart()
        {
            tile = GameObject.GetComponentInParent<Tile>();
            tapLogic = Find.First<FreeBlastTapLogic>();
            // Drops any tap still queued for this tile when it is destroyed, so no pending tap
            // fires for it.
            tile.OnDestroyed += _ => tapLogic.RemoveTileFromTimedTaps(tile);
            ConditionHandler.ConditionFulfilled += ConditionFulfilled;

            if (ShowRemainingCounter)
            {
                // First throws when ShowRemainingCounter is set but no TileCollectionCondition
                // child exists.
                tileCollectionCondition = GameObject.GetComponentsInChildren<TileCollectionCondition>().First();
                // Takes over the condition's property-set hook, which OnStop clears again.
                tileCollectionCondition.OnPropertySetEditor = TileConditionPropertyChanged;
                UpdateCounter();
            }
        }

        public override void OnStop()
        {
            ConditionHandler.ConditionFulfilled -= ConditionFulfilled;
            if (ShowRemainingCounter)
            {
                tileCollectionCondition.OnPropertySetEditor = null;
            }
        }

        private void TileConditionPropertyChanged(Component sender, string propertyName)
        {
            // Only a change to Progress refreshes the label. Other property edits are ignored.
            if (propertyName == Helpers.GetInspectorName((TileCollectionCondition c) => c.Progress))
            {
                UpdateCounter();
            }
        }

        private void ConditionFulfilled()
        {
            // The delay is read when the condition is fulfilled, so the TapCondition child must
            // exist at that time.
            tapLogic.TimedTap(tile, GetChild<TapCondition>().TapDelay);
        }

        private void UpdateCounter()
        {
            LabelText.Text = tileCollectionCondition.Progress.ToString();
        }

        #region Fast access stuff
        void IFastAccess.SetFastValue(int token, int level, object value) { }
        #endregion
    }
}
