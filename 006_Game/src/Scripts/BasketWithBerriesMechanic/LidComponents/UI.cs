/*
 * Holds the lid's editor-facing values, the tile type to collect and the target amount, plus a
 * Changed callback. Changed is raised when the parent component of either assigned label reports a
 * property change.
 */
using System;
using Game.Labels;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.BasketWithBerriesMechanic.LidComponents
{
    public class UI
    {
        [SerializeIgnore] public Action Changed { set; internal get; }

        public string TileTypeToCollect { set; internal get; }
        public int TargetAmount { set; internal get; }

        private LabelTile labelTile;
        private LabelText labelText;

        public LabelTile LabelTile
        {
            set
            {
                labelTile = value;
                // Removing the handler before adding it keeps a repeated assignment of the same
                // label from subscribing twice.
                labelTile.Parent.PropertyChanged -= OnLabelTilePropertyChanged;
                labelTile.Parent.PropertyChanged += OnLabelTilePropertyChanged;
            }
        }
        
        public LabelText LabelText
        {
            set
            {
                labelText = value;
                labelText.Parent.PropertyChanged -= OnLabelTextPropertyChanged;
                labelText.Parent.PropertyChanged += OnLabelTextPropertyChanged;
            }
        }

        /// <summary>
        /// Both handlers ignore the sender and the property name, so any change on either parent
        /// simply raises Changed.
        /// </summary>
        private void OnLabelTilePropertyChanged(Component sender, string propertyName)
        {
            Changed?.Invoke();
        }
        
        private void OnLabelTextPropertyChanged(Component sender, string propertyName)
        {
            Changed?.Invoke();
        }
    }
}
