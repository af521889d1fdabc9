/*
 * Marches each tile from its start point to its end point in X and Y, keeping per-tile X and Y
 * curves that are reused and rebuilt on each shuffle. The tile stays still for the first half of
 * its curve, then moves in a straight line to its end. Animate yields one eased task per tile in
 * dictionary order.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Utils;
using Ixtarex.Engine;

namespace Game.Scripts.Shuffling
{
    /// <summary>
    /// Does the shuffle animation, which has a marching effect.
    /// </summary>
    [Component("Scripts/Shuffling/MarchingShuffleAnimator")]
    public class MarchingShuffleAnimator : ShuffleAnimatorBase
    {
        /// <summary>
        /// Holds one tile's X and Y curves so the MoveTile closure can read them on every tick.
        /// </summary>
        private class Curves
        {
            private Curve curveX;
            private Curve curveY;

            public Curve CurveX
            {
                get { return curveX; }
                set { curveX = value; }
            }
            
            public Curve CurveY
            {
                get { return curveY; }
                set { curveY = value; }
            }
        }
        
        /// <summary>
        /// This dictionary outlives a single shuffle, so a tile keeps its Curves object across
        /// calls.
        /// </summary>
        private IDictionary<Tile, Curves> curves = new Dictionary<Tile, Curves>();
        private Time marchDuration;
        private Time marchOffset;
        private Time marchStartOffset;
        
        public Time MarchDuration
        {
            set { marchDuration = value; }
        }
        
        public Time MarchOffset
        {
            set { marchOffset = value; }
        }
        
        public Time MarchStartOffset
        {
            set { marchStartOffset = value; }
        }

        protected override IEnumerator Animate(IDictionary<Tile, ShuffleChange> changes)
        {
            // Example: start offset 0.5, offset 0.2, duration 2 and 3 changes give 0.5 + (1.2 * 1
            // + 1) * 2 + 1 = 5.9.
            float finalDuration = marchStartOffset +
                                  (((marchOffset + 1f) * (marchDuration - 1f)) +  1f) *
                                  (changes.Count - 1) + 1f;
            
            foreach (var change in changes)
            {
                Tile        tile   = change.Key;
                ShuffleChange shuffleChange = change.Value;

                // Z is always set to 0, and a tile without a LabelTile is left where it is.
                void MoveTile(float e)
                {
                    if (tile.LabelTile != null)
                        tile.LabelTile.BongoObject.Position = new Vector3f(curves[tile].CurveX.Calculate(e),
                            curves[tile].CurveY.Calculate(e), 0f);
                }

                // Keys from an earlier shuffle are cleared first. A tile without an entry in the
                // curves dictionary gets a new one.
                if (!curves.ContainsKey(tile))
                    curves[tile] = new Curves { CurveX = new Curve(), CurveY = new Curve() };
                curves[tile].CurveX.Keys.Clear();
                curves[tile].CurveY.Keys.Clear();
                
                // Keys at 0 and 0.5 both hold the start, so with a start X of 2 and an end X of 6
                // the curve gives 2 up to 0.5 and 4 at 0.75.
                curves[tile].CurveX.Add(new CurveKey(shuffleChange.StartPosition.X, 0f), CurveInterpolation.Linear);
                curves[tile].CurveX.Add(new CurveKey(shuffleChange.StartPosition.X, 0.5f), CurveInterpolation.Linear);
                curves[tile].CurveX.Add(new CurveKey(shuffleChange.EndPosition.X, 1f), CurveInterpolation.Linear);

                curves[tile].CurveY.Add(new CurveKey(shuffleChange.StartPosition.Y, 0f), CurveInterpolation.Linear);
                curves[tile].CurveY.Add(new CurveKey(shuffleChange.StartPosition.Y, 0.5f), CurveInterpolation.Linear);
                curves[tile].CurveY.Add(new CurveKey(shuffleChange.EndPosition.Y, 1f), CurveInterpolation.Linear);

                // Yielding here makes the enumerator stop after each tile's task, and the start
                // delay works out to zero.
                yield return this.Task
                (
                    duration: marchDuration,
                    onTick: e => MoveTile(e),
                    easing: "inoutexpo",
                    startDelay: 0 * (marchDuration + marchOffset)
                );
            }
            
            yield break;
        }
    }
}
