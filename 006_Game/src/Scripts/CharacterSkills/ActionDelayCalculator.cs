/*
 * Holds the timing settings for skill tile actions: tile and area offsets, a tile duration, a
 * direction, an area of effect, the affected tiles and how the tiles are limited.
 */
using System.Collections.Generic;
using Game.Scripts;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.CharacterSkills
{
    public class ActionDelayCalculator
    {
        public Time TileActionOffset { set { } }
        public Time TileActionDuration { set { } }
        public Time AreaActionOffset { set { } }
        public Game.CharacterSkills.SkillDirection Direction { set { } }
        public AreaOfEffect AreaOfEffect { set { } }
        public IEnumerable<Tile> AffectedTiles { set { } }
        public TileLimit TileLimitType { set { } }
        private Level Level { get; }
        private bool HasAreaActionOffset { get; }
        /// <summary>
        /// The two ways of limiting tiles, SafeArea or AreaOfEffect; CharacterSkill exposes this as
        /// its TileLimitType config value.
        /// </summary>
        public enum TileLimit
        {
            SafeArea,
            AreaOfEffect
        }
    }
}
