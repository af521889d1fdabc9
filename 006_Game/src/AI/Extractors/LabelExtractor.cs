/*
 * Produces the feature row for a chosen action. SetLabel must run before Extract, because it
 * stores the action and finds the first Level. Extract then gives a single 0 for both a click and
 * a skill use.
 */
using Game.Scripts;
using System.Linq;
using Game.CharacterSkills;
using Ixtarex.Engine;

namespace Game.AI.Extractors
{
    class LabelExtractor : FeatureExtractor
    {
        private IAIAction action;
        private Level level;

        private int label;

        public LabelExtractor() : base(nameof(LabelExtractor))
        {
        }

        protected override void ExtractFeature()
        {
            // An action of any other type leaves Features as it was.
            if(action is ClickTileAIAction cTA)
            {
                ExtractFeature(cTA);
            }

            if(action is UseSkillAIAction sA)
            {
                Features = new float[] { 0 };
            }
        }

        private void ExtractFeature(ClickTileAIAction clickAction)
        {
            Features = new float[] { 0 };
        }

        internal void SetLabel(IAIAction action)
        {
            label = 1;
            this.action = action;
            this.level = Game.Components.Find.First<Level>();
        }

        protected override string FeatureToString()
        {
            return string.Join(",", Features);
        }
    }
}
