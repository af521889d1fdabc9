/*
 * Holds the lid's editable settings, namely the tile type to collect and its target amount, and
 * reads the progress from the set TileCollectionCondition. Changed is the callback the
 * synchronizer hooks in order to push these values to the UI.
 */
using System;
using Game.Scripts.Conditions;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Ixtarex.Util;
using Manhattan;

namespace Game.Scripts.BasketWithBerriesMechanic.LidComponents
{
    public class Data
    {
        private TileCollectionCondition tileCollectionCondition;

        [SerializeIgnore] public Action Changed { set; internal get; }
        public string TileTypeToCollect { set; internal get; }
        public int TargetAmount { set; internal get; }
        public int Progress => TileCollectionCondition.Progress;

        public TileCollectionCondition TileCollectionCondition
        {
            set => tileCollectionCondition = value;
            internal get => tileCollectionCondition;
        }

        private void OnPropertyChanged(global::Ixtarex.Engine.Component sender, string propertyName)
        {
            Changed?.Invoke();
        }
    }
}
