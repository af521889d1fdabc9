/*
 * A character skill that marks a random set of board tiles to generate a configured tile type.
 * PrepareSkill rebuilds the affected list from ground-level tiles, excluding respawn tiles and
 * tiles that already have the generated type. Tiles inside blocker areas are also excluded, and
 * those areas are consumed in the process. OnSkillStart adds the generate flag to each listed
 * tile, and OnSkillStop removes it from the same list. The list must therefore stay unchanged
 * between start and stop.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Game.DataTables.Skills;
using Game.Scripts.Camera;
using Game.Scripts.Common.Utils.Random;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.CharacterSkills
{
    [Component("Scripts/Character Skills/Generate Tile")]
    public class GenerateTileSkill : CharacterSkill
    {
        private const string kGenerateTileSkillCategory = "GenerateTile";

        private GenerateTileSkillData skillData;

        private readonly List<BoxCollider2D> skillBlockerAreas = new List<BoxCollider2D>();
        private readonly List<Tile> affectedTiles = new List<Tile>();

        /// <summary>
        /// The board freezes only when the data asks for it and Duration is positive; a zero
        /// duration never freezes.
        /// </summary>
        protected override bool FreezeBoard
        {
            get { return skillData.FreezeBoard && skillData.Duration > 0.0; }
        }

        [Category(kGenerateTileSkillCategory)]
        public Time TimeOffset { set { } }

        public override void SetData(SkillData data)
        {
            // The as cast leaves skillData null for any SkillData that is not a
            // GenerateTileSkillData.
            skillData = data as GenerateTileSkillData;
        }

        protected override void OnSkillStart()
        {
            foreach (Tile tile in affectedTiles)
            {
                tile.AddGenerateFlag(skillData.GeneratedTile);
                tile.RefreshUI();
            }
        }

        protected override void OnSkillStop()
        {
            // This undoes exactly what OnSkillStart added, using the same affectedTiles list.
            foreach (Tile tile in affectedTiles)
            {
                tile.RemoveGenerateFlag(skillData.GeneratedTile);
                tile.RefreshUI();
            }
        }

        protected override void PrepareSkill()
        {
            CollectAffectedTiles();
        }

        private void CollectAffectedTiles()
        {
            affectedTiles.Clear();

            // This query is lazy, so its filters run during the final foreach, after the blocker
            // areas have been processed.
            IEnumerable<Tile> candidateTiles = World.Root.GetComponentsInChildren<Tile>()
                .Where(tile => tile.GetComponent<TileHeightLevel>().TileHeightLevelValue == 0)
                .Where(tile => !tile.EntityData.Tags.Contains(Game.Tag.kRespawn))
                .Where(tile => !tile.HasEntityType(skillData.GeneratedTile));

            var blockedTiles = new HashSet<Tile>();
            // Each area's TileMover and GameObject are destroyed and the list is cleared, so
            // blocker areas take effect for one preparation only.
            if (skillData.AddBlockerArea)
            {
                foreach (BoxCollider2D area in skillBlockerAreas)
                {
                    TileMover mover = area.GetComponentWithSameName<TileMover>();
                    if (mover != null)
                        mover.Destroy();

                    blockedTiles.UnionWith(World.GetTilesInArea(area));
                    area.GameObject.Destroy();
                }
                skillBlockerAreas.Clear();
            }

            // Candidates are taken in enumeration order until GenerateAmount is reached. Because
            // of short-circuiting, no further random rolls happen once the list is full. Example:
            // with GenerateAmount 2, the first two unblocked candidates that win their roll are
            // chosen.
            foreach (Tile tile in candidateTiles)
                if (!blockedTiles.Contains(tile) && affectedTiles.Count < skillData.GenerateAmount &&
                    RandomChance.YouHaveBeenLucky(skillData.GeneratingChance))
                    affectedTiles.Add(tile);
        }
    }
}
