/*
 * Declares TagNameProvider, a component that takes a ColorProvider and a ValueByBallColorContainer
 * from the color mixer mechanic. It exposes a read-only TagName string and a private read-only
 * Color property of type BallColor.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json;

using System.Runtime.CompilerServices;



#pragma warning disable 1591, 169, 807, 596, 219, 67, 414

namespace Game.Scripts.MagicBookLevelMechanic
{
    [Component("Scripts/LevelMechanics/MagicBook/TagNameProvider")]
    public class TagNameProvider : Component, IFastAccess
    {
        public ColorProvider ColorProvider
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        /// <summary>
        /// Written fully qualified because the ColorMixerLevelMechanic namespace is not imported in
        /// this file.
        /// </summary>
        public Game.Scripts.ColorMixerLevelMechanic.ValueByBallColorContainer TagNameByBallColorContainer
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        private Game.Utils.BallColorUtils.BallColor Color
        {
            // Returns default(BallColor), the zero value of that type.
            [Ixtarex.Util.Preserve]
            get { return default(Game.Utils.BallColorUtils.BallColor); }
        }

        public string TagName
        {
            [Ixtarex.Util.Preserve]
            get { return ""; }
        }

        [Ixtarex.Util.Preserve]
        public TagNameProvider()
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
