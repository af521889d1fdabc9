/*
 * Paint skill that repaints its result goal area. PreparePaintSkill limits the area to Color and
 * Normal tiles under the TargetTag. It then sets the four corner paints, paints every tile with
 * PaintColor and runs the Recipe. OnSkillStart and OnSkillStop do nothing, so all of the effect
 * happens during preparation.
 */
using System.ComponentModel;
using System.Linq;
using Game.DataTables.Skills;
using Game.Scripts.TapLogic;
using Game.Scripts.TileActions;
using Ixtarex.Engine;

namespace Game.Scripts.CharacterSkills
{
    [Component("Scripts/Character Skills/Paint Area")]
    public class PaintAreaSkill : PaintSkill, IAreaSkill
    {
        private const string kPaintAreaCategory = "PaintArea";

        [Category(kPaintAreaCategory)]
        public AreaOfEffect AreaOfEffect { get; set; }

        protected override void OnSkillStart()
        {
        }

        protected override void OnSkillStop()
        {
        }

        protected override void PreparePaintSkill()
        {
            // Nothing is painted if PaintSkill.PrepareSkill found no goal area for the tag.
            if (ResultGoalArea != null && TargetTag != string.Empty)
            {
                // The filter and corner paints are configured before Paint and ExecuteRecipe run.
                ResultGoalArea.SetEntityFilter(World.FindAllWithTag<Tile>(sTag =>
                        new Tag(sTag).IsChildOf(Tag.kColor) || new Tag(sTag).IsChildOf(Tag.kNormal)).ToArray(),
                    TargetTag);
                ResultGoalArea.SetCornerPaints(skillData.TopLeftCornerPaint, skillData.TopRightCornerPaint,
                    skillData.BottomLeftCornerPaint, skillData.BottomRightCornerPaint);
                // The predicate accepts every tile, so the whole filtered area is painted.
                ResultGoalArea.Paint(PaintColor, Tile => true);
                ResultGoalArea.ExecuteRecipe(Recipe);
            }
        }
    }
}
