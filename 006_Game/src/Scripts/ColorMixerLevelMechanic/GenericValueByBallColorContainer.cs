/*
 * Stores colour-to-value pairs in a plain list and answers lookups by scanning it front to back,
 * so a colour stored twice always yields its first entry. The list must be assigned through
 * `Dictionary` before either lookup runs, because both iterate it without a null check.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Game.Utils;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    public class GenericValueByBallColorContainer<TValue> : ValueByBallColorContainer
    {
        private List<ValueByBallColorPair<TValue>> dictionary;

        public List<ValueByBallColorPair<TValue>> Dictionary
        {
            private get
            {
                return this.dictionary;
            }
            set
            {
                this.dictionary = value;
            }
        }

        public override bool ContainsBallColor(BallColorUtils.BallColor ballColor)
        {
            foreach (var v in this.Dictionary)
                if (v.BallColor == ballColor)
                    return true;
            return false;
        }

        /// <summary>
        /// Returns the boxed value of the first matching pair, or null when none matches. A stored
        /// null also returns null, so callers check `ContainsBallColor` first.
        /// </summary>
        public override object GetValueByBallColor(BallColorUtils.BallColor ballColor)
        {
            foreach (var v in this.Dictionary)
                if (v.BallColor == ballColor)
                    return v.Value;
            return null;
        }
	}
}
