/*
 * Registers a tile flyer handler under the character animation decorator path, derived from
 * ForEachTileFlyerHandler. It declares FlyerGroup, a serializable value type with write-only
 * properties for a group's start delay, given as a Time, and its flyer count.
 */
using System.Collections.Generic;
using Game.Scripts.TileFlyers;
using Game.Scripts;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Block = Game.Scripts.TileFlyers.Block;
using Game.Utils;
using System.Runtime.CompilerServices;
using System;

namespace Game.Characters.Animators.Decoration
{
    [Component("Animations/CharacterAnimationControllerDecorators/ForEachTileFlyerGroupHandler", false)]
    public class ForEachTileFlyerGroupHandler : ForEachTileFlyerHandler
    {
        #region Classes

        [System.Serializable]
        public struct FlyerGroup
        {
            public Time StartDelay{[MethodImpl( MethodImplOptions.NoInlining )] set{} }
            public int FlyerCount{[MethodImpl( MethodImplOptions.NoInlining )] set{} }
        }

        #endregion
    }
}
