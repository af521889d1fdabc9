/*
 * Declares SymbolFillController, a component that pairs a MaterialPropertyHandler with a
 * SymbolFillData component and offers Fill and Empty as Verb methods. A private MaterialProperty,
 * typed as object, is read through a getter. Private helpers take three bool conditions and a
 * float y for a Vector2 material property.
 */
using Game.Scripts.ColorMixerLevelMechanic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

using System.Runtime.CompilerServices;




#pragma warning disable 1591, 169, 807, 596, 219, 67, 414

namespace Game.Scripts.MagicBookLevelMechanic
{
    [Component("Scripts/LevelMechanics/MagicBook/SymbolFillHandler")]
    public class SymbolFillController : Component, IFastAccess
    {
        public MaterialPropertyHandler MaterialPropertyHandler
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        public SymbolFillData FillData
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        /// <summary>
        /// Typed as object, so any caller must cast or type-test the value before using it as a
        /// Vector2.
        /// </summary>
        private object MaterialProperty
        {
            [Ixtarex.Util.Preserve]
            get { return null; }
        }

        [Ixtarex.Util.Preserve, Verb()]
        public void Fill()
        {
        }

        [Ixtarex.Util.Preserve, Verb()]
        public void Empty()
        {
        }

        /// <summary>
        /// Each parameter is a separate bool, so the caller works out every condition before the
        /// call.
        /// </summary>
        [Ixtarex.Util.Preserve]
        private void Assert(bool hasMaterialPropertyHandler, bool hasFillData, bool isMaterialPropertyVector2)
        {
        }

        /// <summary>
        /// Receives only the y value; nothing is passed in for x.
        /// </summary>
        [Ixtarex.Util.Preserve]
        private void SetMaterialPropertyVector2Y(float y)
        {
        }

        [Ixtarex.Util.Preserve]
        public SymbolFillController()
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
