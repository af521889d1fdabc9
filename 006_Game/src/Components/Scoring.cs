/*
 * A component registered as "Scoring" that holds a target score, a score per tile and a current
 * score, each stored through a set-only property. It also carries score milestones and a public
 * callback for added score.
 */
using Game.Scripts;
using Ixtarex.Engine;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System;

namespace Game.Components
{
    [Component("Scoring")]
    public class Scoring : Component
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int targetScore;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int scoreForTile;     

        public int TargetScore
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                targetScore = value;
            }
        }

        public int ScoreForTile
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                scoreForTile = value;
            }
        }

        private float[] scoreMilestones;
        /// <summary>
        /// A public delegate field, not an event, so any holder can invoke it, and assigning with =
        /// replaces every handler already attached.
        /// </summary>
        public Action<int> OnScoreAdded;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int score;
        /// <summary>
        /// Set-only: the score goes into the private field and cannot be read back through this
        /// property.
        /// </summary>
        public int Score
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                score = value;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void OnStart()
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void OnStop()
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)] private void OnTileCollectionAnimationComplete(string tileTag)
        {

        }   
        [MethodImpl(MethodImplOptions.NoInlining)] public void AddScore(int amount)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)] public Scoring()
        {
        }
    }
}
