/*
 * Holds the book's current ball color, its color index and the list of symbol colors that
 * ColorController reads; these are assigned only from inside the class, while the DestructibleItem
 * and DataContainer references come in through setters.
 */
using System.Collections.Generic;
using Game.Scripts.Destructible;
using static Game.Utils.BallColorUtils;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.MagicBookLevelMechanic {
    [Component("Scripts/LevelMechanics/MagicBook/ColorProvider")]
    public class ColorProvider : Component, IFastAccess {
        
        DestructibleItem _destructibleItem;
        public DestructibleItem DestructibleItem { set { _destructibleItem = value; } }

        DataContainer _dataContainer;
        public DataContainer DataContainer { set { _dataContainer = value; } }

        public Game.Utils.BallColorUtils.BallColor Color { get; private set; }
        /// <summary>
        /// Starts at -1 before any color is chosen.
        /// </summary>
        public int ColorIndex { get; private set; } = -1;
        public List<Game.Utils.BallColorUtils.BallColor> SymbolColors { get; private set; }
    }
}
