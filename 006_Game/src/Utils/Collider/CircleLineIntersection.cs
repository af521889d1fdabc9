/*
 * Holds a line segment's two ends and a circle's center and radius, all set-only from outside.
 */
using Ixtarex.Engine;

namespace Game.Utils.Collider
{
    public class CircleLineIntersection
    {
        public Vector2 LineStart { private get; set; }

        public Vector2 LineEnd { private get; set; }

        public Vector2 Center { private get; set; }

        public float Radius { private get; set; }
    }
}
