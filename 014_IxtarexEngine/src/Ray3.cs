/*
 * Stores an immutable ray as an origin and a direction packed back to back, the origin in the
 * first three floats and the direction in the next three; the direction is kept exactly as given.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine {
    [StructLayout(LayoutKind.Explicit)]
    public struct Ray3
    {
        [FieldOffset(0)] public readonly Vector3 Origin;
        [FieldOffset(sizeof(float) * 3)] public readonly Vector3 Direction;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Ray3(Vector3 origin, Vector3 direction)
        {
            Origin = origin;
            Direction = direction;
        }
    };
}
