/*
 * Builds one feature per objective in the level's primary objective set: 1 if the objective is
 * affected by a skill, otherwise 0. The values are then passed through InjectAsIsOrPad with
 * MaxNumberOfFeatures (80). When a human skill preview is present, its elements first get the
 * level's current time, and then it marks the objectives it affects before they are read.
 */
using System.Linq;
using Game.CharacterSkills;
using Game.Scripts;

namespace Game.AI.Extractors
{
    internal class AffectedObjectivesExtractor : FeatureExtractor
    {
        private const int MaxNumberOfFeatures = 80;

        private Level level;

        public AffectedObjectivesExtractor() : base(nameof(AffectedObjectivesExtractor))
        {
        }

        protected override void ExtractFeature()
        {
            Objectives levelObjectives = level.GetFirstComponentInChildren<Objectives>().primaryObjective;

            //Skill Preview.
            //Mark Objectives Affected By Skill (Skill Preview).
            ICharacterSkillPreview_Internal skillPreview = CharacterSkillHuman.preview as ICharacterSkillPreview_Internal;
            //I have to set again the level - time is not saved.
            if (skillPreview != null)
            {
                foreach(var c in skillPreview.elements)
                {
                    c.SetTime_Internal(level.Time);
                }
            }

            // Marking runs after the elements have their time, so the preview works from the
            // level's current time.
            if (skillPreview != null)
            {
                skillPreview.MarkObjectivesAffectedBySkill(levelObjectives);
            }
            //And now, save them.
            Features = levelObjectives.Select(levelObjective =>
            {
                return levelObjective.IsAffectedBySkill() ? 1f : 0f;
            }).InjectAsIsOrPad(MaxNumberOfFeatures);
        }

        /// <summary>
        /// Comma-joins the values; for three objectives where only the first is affected, this
        /// gives 1,0,0.
        /// </summary>
        protected override string FeatureToString()
        {
            return string.Join(",", Features);
        }
    }
}
