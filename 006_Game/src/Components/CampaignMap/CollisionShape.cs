using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The clickable shapes of an object: each intersection added is a shape it can be touched on.
    /// </summary>
    public class CollisionShape : Component
    {
        private readonly List<Intersection> intersections = new List<Intersection>();

        public bool SupportCollisions { get; set; }

        public bool IsClickable { get; set; }

        public Intersection AddIntersection(AxisBox2Shape shape)
        {
            var intersection = new Intersection(shape);
            intersections.Add(intersection);
            return intersection;
        }

        public class Intersection
        {
            public Intersection(AxisBox2Shape shape)
            {
                Shape = shape;
            }

            public AxisBox2Shape Shape { get; }

            public bool SupportOnClick { get; set; }
        }
    }
}
