/*
 * Declares SymbolFillData, a component that carries two float settings, FillOffset and
 * EmptyOffset. SymbolFillController receives this type through its FillData property.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

using System.Runtime.CompilerServices;



#pragma warning disable 1591, 169, 807, 596, 219, 67, 414

namespace Game.Scripts.MagicBookLevelMechanic
{
    [Component("Scripts/LevelMechanics/MagicBook/SymbolFillData")]
    public class SymbolFillData : Component, IFastAccess
    {
        /// <summary>
        /// Both offsets are setter-only floats, so they can be assigned but not read through these
        /// properties.
        /// </summary>
        public float FillOffset
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        public float EmptyOffset
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        [Ixtarex.Util.Preserve]
        public SymbolFillData()
        {
        }

        /// <summary>
        /// Explicit implementation, reachable only through an IFastAccess reference.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
