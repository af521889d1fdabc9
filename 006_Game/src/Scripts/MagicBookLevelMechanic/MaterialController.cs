/*
 * Declares MaterialController, a component that links a book color and a list of symbol colors to
 * MaterialBallColorHandler instances, and holds a list of SymbolFillController instances. Its
 * private fields for book color, symbol colors and filled-symbol count sit beside setter-only
 * public properties of the same names and types. Besides the OnCreate and OnStart overrides, it
 * declares private update steps for the book color, the symbol colors and the symbol fillings.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Newtonsoft.Json;
using Game.Scripts.ColorMixerLevelMechanic;
using static Game.Utils.BallColorUtils;
using Ixtarex.Util;

using System.Runtime.CompilerServices;




#pragma warning disable 1591, 169, 807, 596, 219, 67, 414

namespace Game.Scripts.MagicBookLevelMechanic
{
    [Component("Scripts/LevelMechanics/MagicBook/MaterialController")]
    public class MaterialController : Component, IFastAccess
    {
        private Game.Utils.BallColorUtils.BallColor bookColor;
        private List<Game.Utils.BallColorUtils.BallColor> symbolColors;
        /// <summary>
        /// Counter that starts at 0, the default for an int field, on each new instance.
        /// </summary>
        private int filledSymbolCount;

        public MaterialBallColorHandler BookColorHandler
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        public MaterialBallColorHandler CurrentSymbolColorHandler
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        public List<MaterialBallColorHandler> SymbolColorHandlers
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        /// <summary>
        /// Each element is a SymbolFillController component, so its Fill and Empty verbs are
        /// reachable from here.
        /// </summary>
        public List<SymbolFillController> SymbolFillHandlers
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        public Game.Utils.BallColorUtils.BallColor BookColor
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        public List<Game.Utils.BallColorUtils.BallColor> SymbolColors
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        public int FilledSymbolCount
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        [Ixtarex.Util.Preserve]
        protected override void OnCreate()
        {
        }

        [Ixtarex.Util.Preserve]
        public override void OnStart()
        {
        }

        [Ixtarex.Util.Preserve]
        private void Init()
        {
        }

        [Ixtarex.Util.Preserve]
        private void UpdateBookColor()
        {
        }

        [Ixtarex.Util.Preserve]
        private void UpdateSymbolColors()
        {
        }

        /// <summary>
        /// Takes a single handler, whereas UpdateSymbolColors takes no parameters.
        /// </summary>
        [Ixtarex.Util.Preserve]
        private void UpdateSymbolColor(MaterialBallColorHandler symbolColorHandler)
        {
        }

        [Ixtarex.Util.Preserve]
        private void UpdateSymbolFillings()
        {
        }

        [Ixtarex.Util.Preserve]
        public MaterialController()
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
