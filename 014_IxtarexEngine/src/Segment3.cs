/*
 * Holds an immutable line segment between two 3D points and derives its midpoint and its length,
 * squared or not, from the endpoints on every read.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine {
    [StructLayout(LayoutKind.Explicit)]
    public struct Segment3 {
        [FieldOffset(0)] public readonly Vector3 Start;
        [FieldOffset(sizeof(float) * 3)] public readonly Vector3 End;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Segment3(Vector3 p1, Vector3 p2) {
            Start = p1;
            End = p2;
        }

        public Vector3 Center {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (Start + End) * 0.5f;
            }
        }

        public float Length {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return (Start - End).Length;
            }
        }

        public float LengthSq {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // Skips the square root, so it fits length comparisons: (0,0,0) to (3,4,0) gives
                // 25 here and 5 from Length.
                return (Start - End).LengthSq;
            }
        }
    };
}
