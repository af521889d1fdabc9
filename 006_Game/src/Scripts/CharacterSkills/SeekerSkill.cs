/*
 * Character skill that starts a TargetSeeker on ground-level tiles containing the configured
 * colour. PrepareSkill rebuilds affectedTiles and starts the seeker with them, and OnSkillStop
 * stops it. Tiles already carrying a SeekerController are skipped.
 */
using System.Linq;
using System.Collections.Generic;
using Game.Scripts.CharacterSkills;
using Game.DataTables.Skills;
using Game.Scripts.Common.Utils.Random;
using Game.Scripts.TapLogic;
using Game.Scripts.TileActions;
using Helpers;
using Ixtarex.Engine;

namespace Game.Scripts.CharacterSkills
{
    [Component("Scripts/Character Skills/Seeker")]
    public class SeekerSkill : CharacterSkill
    {
        /// <summary>
        /// A single seeker instance is reused across every start and stop of this skill.
        /// </summary>
        private TargetSeeker targetSeeker = new TargetSeeker();
        protected SeekerSkillData skillData;

        /// <summary>
        /// This is cleared and refilled on each preparation. The list is the same object that is
        /// passed to the seeker.
        /// </summary>
        protected readonly List<Tile> affectedTiles = new List<Tile>();

        protected override bool FreezeBoard
        {
            get { return skillData.FreezeBoard && skillData.Duration > 0.0; }
        }

        public override void SetData(SkillData data)
        {
            skillData = data as SeekerSkillData;
        }

        protected override void OnSkillStop()
        {
            targetSeeker.Stop();
        }

        protected override void PrepareSkill()
        {
            StartSeek();
        }

        private void StartSeek()
        {
            CollectAffectedTiles();
            targetSeeker.Start(affectedTiles);
        }

        private void CollectAffectedTiles()
        {
            var disabledTags = new[] { Tag.kEmpty, Tag.kBadge, Tag.kNormal, Tag.kBonus };
            affectedTiles.Clear();
            // A tile qualifies if its tag is a child of any of these four tags, it is at height
            // level 0 and it has no SeekerController.
            foreach (Tile t in World.FindAllWithTag<Tile>(tag => disabledTags.Any(dag => new Tag(tag).IsChildOf(dag)))
                .Where(t => t.GetComponent<TileHeightLevel>().TileHeightLevelValue == 0)
                .Where(t => !t.GetComponent<SeekerController>())
                .ToList())
            {
                // Each of the three listed target types adds the tile when it contains
                // skillData.Color.
                switch (skillData.Target)
                {
                    case TargetType.SpecificColor:
                        if (World.TileContainsColor(t, skillData.Color))
                            affectedTiles.Add(t);
                        continue;
                    case TargetType.SeekColor:
                        if (World.TileContainsColor(t, skillData.Color))
                            affectedTiles.Add(t);
                        continue;
                    case TargetType.RandomColor:
                        if (World.TileContainsColor(t, skillData.Color))
                            affectedTiles.Add(t);
                        continue;
                    // Any other target type adds nothing, so the seeker starts with an empty list.
                    default:
                        continue;
                }
            }
        }
    }
}
