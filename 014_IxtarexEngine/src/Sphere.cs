/*
 * Stores a sphere's centre and radius, set at construction and replaceable through write-only
 * properties; the radius is stored as given with no sign check.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class Sphere {
        private Vector3 _position;
        private float _radius;

        public Vector3 Position { [MethodImpl(MethodImplOptions.NoInlining)] set { _position = value; } }
        public float Radius { [MethodImpl(MethodImplOptions.NoInlining)] set { _radius = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Sphere(Vector3 position, float radius) {
            _position = position;
            _radius = radius;
        }
    };
}
