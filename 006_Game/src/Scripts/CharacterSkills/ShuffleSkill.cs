/*
 * Character skill that repaints its result goal area the way PaintAreaSkill does, always using the
 * Color tag with the paint colour and recipe from ShuffleSkillData. It also attaches a
 * SkillTileCollector as the post-process of the cluster it performs on.
 */
using System.ComponentModel;
using System.Linq;
using Common.Scripts.Miscellaneous.Pattern;
using Game.DataTables.Skills;
using Game.Scripts.Events;
using Game.Scripts.Shuffling;
using Game.Scripts.Shuffling.ShuffleMethods;
using Game.Scripts.TapLogic;
using Game.Scripts.TileActions;
using Ixtarex.Engine;

namespace Game.Scripts.CharacterSkills
{
    public class ShuffleSkill : CharacterSkill, IAreaSkill
    {
        private const string kShuffleCategory = "Shuffle";

        [Category(kShuffleCategory)]
        public AreaOfEffect AreaOfEffect { get; set; }

        [Category(kShuffleCategory)]
        public Ixtarex.Engine.Component ShuffleMethod { set; get; }

        [Category(kShuffleCategory)]
        public Ixtarex.Engine.Component ShuffleAnimator { set; get; }

        private ShuffleSkillData skillData;
        private IShuffleMethod shuffleMethod;
        private IShuffleAnimator shuffleAnimator;

        /// <summary>
        /// Depends only on the data flag, with no Duration check.
        /// </summary>
        protected override bool FreezeBoard => skillData.FreezeBoard;

        public override void SetData(SkillData data)
        {
            skillData = data as ShuffleSkillData;
        }

        protected override void OnSkillStart()
        {
        }

        protected override void OnSkillStop()
        {
        }

        protected override void PrepareSkill()
        {
            if (ResultGoalArea != null)
            {
                // The filter covers Color and Normal tiles, and Tag.kColor is passed as the
                // target.
                ResultGoalArea.SetEntityFilter(World.FindAllWithTag<Tile>(sTag =>
                        new Tag(sTag).IsChildOf(Tag.kColor) || new Tag(sTag).IsChildOf(Tag.kNormal)).ToArray(),
                    Tag.kColor);
                ResultGoalArea.SetCornerPaints(skillData.TopLeftCornerPaint, skillData.TopRightCornerPaint,
                    skillData.BottomLeftCornerPaint, skillData.BottomRightCornerPaint);
                ResultGoalArea.Paint(skillData.PaintColor, Tile => true);
                ResultGoalArea.ExecuteRecipe(skillData.Recipe);
            }
        }

        protected override void PerformSkill(Cluster cluster)
        {
            // Collection for this cluster is handed to a SkillTileCollector built for it rather
            // than done here.
            cluster.SetPostProcess(new SkillTileCollector(cluster));
        }
    }
}
