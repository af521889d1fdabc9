/*
 * Animates a shuffle by giving every changed tile a fixed chain of position tasks: rise at its old
 * spot, slide to its new spot at the raised height, come down, make one jump, then settle. Each
 * task's onTick writes the tile's LabelTile position straight from the tile's ShuffleChange, so
 * the positions follow from the old and new points alone. One last task, scheduled on the final
 * entry, creates every tile's VFX once its value reaches 1. The timings and jump height come from
 * the set-only properties and are read only in Animate.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Utils;
using Ixtarex.Engine;

namespace Game.Scripts.Shuffling
{
    /// <summary>
    /// Does the shuffle animation, which has two steps:
    /// 
    /// 1) Each tile is lifted from the tile structure, then puts back in its place.
    /// 2) Each tile is jumped onto (or if needed, down from) the tile structure, then put back in its place.
    /// </summary>
    [Component("Scripts/Shuffling/DancingShuffleAnimator")]
    public class DancingShuffleAnimator : ShuffleAnimatorBase
    {
        /// <summary>
        /// These fields are written only through the set-only properties below and are read only in
        /// Animate.
        /// </summary>
        private Time additionalDuration;
        private Time standDuration;
        private Time moveDuration;
        private Time jumpDuration;
        private float jumpHeight;

        public Time AdditionalDuration
        {
            set { additionalDuration = value; }
        }
        
        public Time StandDuration
        {
            set { standDuration = value; }
        }
        
        public Time MoveDuration
        {
            set { moveDuration = value; }
        }
        
        public Time JumpDuration
        {
            set { jumpDuration = value; }
        }
        
        public float JumpHeight
        {
            set { jumpHeight = value; }
        }

        protected override IEnumerator Animate(IDictionary<Tile, ShuffleChange> changes)
        {
            // Example: stand 1, move 0.5, jump 1 and additional 0.2 give (1 + 1 + 1) / 2 + 0.2 =
            // 1.7.
            float finalDuration = (standDuration + moveDuration * 2f + jumpDuration) / 2f + additionalDuration;

            foreach (var change in changes.WithIndices())
            {
                Tile        tile   = change.Value.Key;
                ShuffleChange shuffleChange = change.Value.Value;
                
                // The lift is the Z gap between the new and old spots plus 0.3, so with old Z 1
                // and new Z 2 it is 1.3 and the tile rises to Z 2.3.
                float liftHeight = shuffleChange.NewPosition.Z - shuffleChange.OldPosition.Z + 0.3f;
                // Odd indices use quad easing and even ones use bounce, so index 0 bounces.
                string easingOut = change.Index % 2 == 1 ? "easeoutquad" : "easeoutbounce";
                string easingIn  = change.Index % 2 == 1 ? "easeinquad" : "easeinbounce";

                TaskAnimation
                (
                    duration: standDuration,
                    onTick: e => tile.LabelTile.BongoObject.Position = new Vector3f(shuffleChange.OldPosition.X, shuffleChange.OldPosition.Y, shuffleChange.OldPosition.Z + liftHeight * e)
                );

                // onTick ignores e, so the tile holds its raised point for moveDuration and the
                // easing cannot move it.
                TaskAnimation
                (
                    duration: moveDuration,
                    onTick: e => tile.LabelTile.BongoObject.Position = new Vector3f(shuffleChange.OldPosition.X, shuffleChange.OldPosition.Y, shuffleChange.OldPosition.Z + liftHeight),
                    easing: easingOut
                );

                // Both ends sit at the same raised height, so only X and Y change during the
                // slide.
                TaskAnimation
                (
                    duration: moveDuration,
                    onTick: e => tile.LabelTile.BongoObject.Position = Vector3f.Lerp(new Vector3f(shuffleChange.OldPosition.X, shuffleChange.OldPosition.Y, shuffleChange.OldPosition.Z + liftHeight), new Vector3f(shuffleChange.NewPosition.X, shuffleChange.NewPosition.Y, shuffleChange.NewPosition.Z + liftHeight), e)
                );

                // Like the hold before the slide, this ignores e and keeps the tile raised above
                // its new spot.
                TaskAnimation
                (
                    duration: moveDuration,
                    onTick: e => tile.LabelTile.BongoObject.Position = new Vector3f(shuffleChange.NewPosition.X, shuffleChange.NewPosition.Y, shuffleChange.NewPosition.Z + liftHeight),
                    easing: easingIn
                );

                // The three half-jump tasks go from the raised point down to the new Z, up by
                // jumpHeight, then back to the new Z.
                TaskAnimation
                (
                    duration: jumpDuration / 2f,
                    onTick: e => tile.LabelTile.BongoObject.Position = Vector3f.Lerp(new Vector3f(shuffleChange.NewPosition.X, shuffleChange.NewPosition.Y, shuffleChange.NewPosition.Z + liftHeight), new Vector3f(shuffleChange.NewPosition.X, shuffleChange.NewPosition.Y, shuffleChange.NewPosition.Z), e)
                );

                TaskAnimation
                (
                    duration: jumpDuration / 2f,
                    onTick: e => tile.LabelTile.BongoObject.Position = Vector3f.Lerp(new Vector3f(shuffleChange.NewPosition.X, shuffleChange.NewPosition.Y, shuffleChange.NewPosition.Z), new Vector3f(shuffleChange.NewPosition.X, shuffleChange.NewPosition.Y, shuffleChange.NewPosition.Z + jumpHeight), e)
                );
                
                TaskAnimation
                (
                    duration: jumpDuration / 2f,
                    onTick: e => tile.LabelTile.BongoObject.Position = Vector3f.Lerp(new Vector3f(shuffleChange.NewPosition.X, shuffleChange.NewPosition.Y, shuffleChange.NewPosition.Z + jumpHeight), new Vector3f(shuffleChange.NewPosition.X, shuffleChange.NewPosition.Y, shuffleChange.NewPosition.Z), e)
                );

                // At e 0 the tile is raised by the full lift and at e 1 it sits at the new Z.
                TaskAnimation
                (
                    duration: standDuration,
                    onTick: e => tile.LabelTile.BongoObject.Position = new Vector3f(shuffleChange.NewPosition.X, shuffleChange.NewPosition.Y, shuffleChange.NewPosition.Z + liftHeight * (1f - e))
                );

                // This holds only for the last entry, so with an empty dictionary no VFX task is
                // scheduled.
                if (change.Index + 1 == changes.Count)
                {
                    TaskAnimation
                    (
                        duration: finalDuration,
                        onTick: e =>
                        {
                            // The VFX is created only when the value is exactly 1, and then for
                            // every tile in changes.
                            if (e == 1f)
                            {
                                changes.ForEach(item =>
                                {
                                    item.Key.GameObject.GetComponent<BallBehaviour>().CreateVfx();
                                });
                            }
                        }
                    );
                }
            }

            // The enumerator yields no value of its own and ends as soon as every task has been
            // requested.
            yield break;
        }
    }
}
