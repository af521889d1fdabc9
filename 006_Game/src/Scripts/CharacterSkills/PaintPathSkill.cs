/*
 * Paint skill that sends a path object over the tagged goal area. PreparePaintSkill loads a path
 * prefab by name and places it at the last area collider with TargetTag. It attaches a looping
 * PathMover with a random step distance. On each step, when the world tag is numeric and the step
 * paints, the first ball tile is moved toward its nearest Normal or Color tile. A stage transition
 * disables the path collider and stops looping. OnSkillStop stops the mover, re-enables the single
 * area collider and destroys the path.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Game.DataTables.Skills;
using Game.Scripts.GhostedTiles.GhostMovement;
using Game.Scripts.Stages;
using Game.Scripts.TapLogic;
using Game.Scripts.TileActions;
using Game.Utils;
using Ixtarex.Engine;

namespace Game.Scripts.CharacterSkills
{
    [Component("Scripts/Character Skills/Paint Path")]
    public class PaintPathSkill : PaintSkill
    {
        private const string kPaintPathCategory = "PaintPath";

        [Category(kPaintPathCategory)]
        public string PathTemplateName { get; set; }

        [Category(kPaintPathCategory)]
        public float PathRadius { get; set; }

        private GameObject path;
        private EdgeCollider2D colliderPath;
        private float stepDistance;
        private PathMover pathMover;

        protected override void OnSkillStart()
        {
        }

        protected override void OnSkillStop()
        {
            // The stage event is unsubscribed only inside this branch, that is, only when the
            // mover is still running at stop.
            if (pathMover.IsRunning)
            {
                pathMover.Stop();
                stage.TransitionFinishedEvent -= OnStageTransitionFinished;
            }
            // The collider is re-enabled only when exactly one area has the tag. With several, a
            // warning is logged and none is touched.
            List<BoxCollider2D> areaCollider2DWithTag = CharacterSkillHelper.GetAreaCollider2DWithTag(World, TargetTag);
            if (areaCollider2DWithTag.Count == 1)
                areaCollider2DWithTag[0].enabled = true;
            if (areaCollider2DWithTag.Count > 1)
                Log.Warning(string.Format("More than one [{0}] GoalArea found! Please fix this bug.", TargetTag));
            path.Destroy();
        }

        /// <summary>
        /// This only disables the path collider and ends looping; the mover keeps running until it
        /// stops on its own or OnSkillStop stops it.
        /// </summary>
        protected void OnStageTransitionFinished(Stage stage)
        {
            colliderPath.enabled = false;
            pathMover.Loop = false;
        }

        protected override void PreparePaintSkill()
        {
            // Both a TargetTag and a loadable prefab named by PathTemplateName are required,
            // otherwise preparation throws.
            if (string.IsNullOrEmpty(TargetTag))
                throw new System.Exception("TargetTag is required!");
            path = Game.LoadPrefabAndInstantiate("Prefab/Level_Mechanic/PathGenerator/" + PathTemplateName, "Game");
            if (path == null)
                throw new System.Exception(string.Format("{0} path template not found!", PathTemplateName));
            List<BoxCollider2D> areaCollider2DWithTag = CharacterSkillHelper.GetAreaCollider2DWithTag(World, TargetTag);
            colliderPath = path.GetComponent<EdgeCollider2D>();
            if (areaCollider2DWithTag.Count > 1)
                Log.Warning(string.Format("More than one [{0}] GoalArea found! Please fix this bug.", TargetTag));
            // The last matching area is used. At least one area with the tag must exist, since an
            // empty list gives index -1.
            int index = areaCollider2DWithTag.Count - 1;
            // The step distance is drawn once per preparation from the data's min/max step ratios
            // and minimum distance, and is then fixed for this path.
            stepDistance = PaintUtils.RandomStepDistance(skillData.MinStepPaintRatio, skillData.MaxStepPaintRatio,
                skillData.MinStepPaintDistance);
            // Only the x and y of the area's position are used.
            path.WorldPosition = (Vector2) areaCollider2DWithTag[index].transform.position;
            pathMover = path.AddComponent<PathMover>();
            pathMover.Radius = PathRadius;
            pathMover.PaintRadius = skillData.PaintRadius;
            pathMover.StepDistance = stepDistance;
            pathMover.Loop = true;
            // This subscription is paired with the -= in OnSkillStop.
            stage.TransitionFinishedEvent += OnStageTransitionFinished;
            pathMover.OnStepPassed += (step =>
            {
                // Steps are ignored unless World.Tag parses as an integer.
                if (!int.TryParse(World.Tag, out int _))
                    return;
                // Ball tiles are those whose tag is a parent of Tag.kBall. The step is still
                // painted only when at least one such tile exists.
                IEnumerable<Tile> tiles = World.FindAllWithTag<Tile>(stag => new Tag(stag).IsParentOf(Tag.kBall));
                if (tiles.Count() <= 0 || !step.Paint(skillData.GoalSubType))
                    return;
                List<Tile> tileList = World.FindAllWithTag<Tile>(tag =>
                    new Tag(tag).IsParentOf(Tag.kNormal) || new Tag(tag).IsParentOf(Tag.kColor)).ToList();
                Tile ball = tiles.First();
                // Normal and Color tiles are sorted by distance from the first ball, so the
                // nearest one becomes the trajectory target.
                tileList = tileList.OrderBy(x =>
                    (ball.Transform.WorldPosition - x.Transform.WorldPosition).magnitude).ToList();
                Tile tile = tileList.First();
                // GetOrAddComponent reuses an existing Trajectory on the ball rather than adding
                // another.
                tiles.First().GetOrAddComponent<Trajectory>().StartMoveTo(tile.Transform.WorldPosition);
            });
            pathMover.Start();
        }
    }
}
