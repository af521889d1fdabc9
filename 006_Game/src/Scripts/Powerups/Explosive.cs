/*
 * Base for powerups whose reach is a set of 2D trigger areas. The tiles hit are those whose game
 * objects have colliders inside any area, and Powerup's activation collects them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.Powerups
{
    [Component("Scripts/Powerups/Explosive", false)]
    public class Explosive : Powerup
    {
        [FileName("VFX template", "*.tx")]
        public List<string> VfxTemplates { set { } }
        public Angle VfxRotationAngle { set { } }
        /// <summary>
        /// GetAffectedTiles reads this at activation, so it must be non-null by then. A tile inside
        /// two overlapping areas is yielded once per area, and objects with no Tile component are
        /// dropped.
        /// </summary>
        public List<Collider2D> ExplosionAreaTriggers { get; set; }
        public string ExplosionSFX { set { } }
        public Curve ProjectilePositionCurve { set { } }
        public float CollisionCheckScale { set { } }
        public bool AllowBlocking { set { } }
        public bool UseBox2DCollisionCheck { set { } }

        public event Action OnBeforeExploded;

        /// <summary>
        /// The bomb hits the tiles inside its explosion areas.
        /// </summary>
        public override IEnumerable<Tile> GetAffectedTiles() =>
            ExplosionAreaTriggers.SelectMany(area => area.CollidersInside).Select(inside => inside.GameObject.GetComponent<Tile>()).Where(tile => tile != null);

        public void PlayExplodeAnimation()
        {
        }

        protected virtual void OnExplodeAnimation()
        {
        }

        private void setVfxRotation(GameObject vfxObj)
        {
        }
    }
}
