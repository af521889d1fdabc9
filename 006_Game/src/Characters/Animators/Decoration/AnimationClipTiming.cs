/*
 * A value type naming the clip to play by its path and how many times it loops; being a struct, it
 * is copied whenever it is assigned or passed.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;

namespace Game.Characters.Animators.Decoration
{
    public struct AnimationClipTiming
    {
        public List<string> AnimationClipNames{[MethodImpl( MethodImplOptions.NoInlining )] set{} }
        public Time Time{[MethodImpl( MethodImplOptions.NoInlining )] set{} }
        public bool Loop{[MethodImpl( MethodImplOptions.NoInlining )] set{} }
        /// <summary>The clip to play and how many times it loops.</summary>
        public string ClipPath { get; set; }
        public int NumLoop { get; set; }
    }
}
