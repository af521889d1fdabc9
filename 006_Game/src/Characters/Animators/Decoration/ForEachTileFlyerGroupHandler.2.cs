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
    #region Classes

    /// <summary>
    /// Timing for animation clips: the clip names, a time, and whether the clips loop.
    /// </summary>
    public struct AnimationClipTiming
    {
        public List<string> AnimationClipNames{[MethodImpl( MethodImplOptions.NoInlining )] set{} }
        public Time Time{[MethodImpl( MethodImplOptions.NoInlining )] set{} }
        public bool Loop{[MethodImpl( MethodImplOptions.NoInlining )] set{} }
    }

    #endregion
		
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
