/*
 * Rearranges and repeats the components of a three-float value into new vectors: each property
 * name lists which stored field feeds the result's X, Y and, for three-letter names, Z. The 27
 * three-letter properties cover every ordered choice of three fields with repeats, and the 9
 * two-letter ones every ordered pair, building a fresh Vector3 or Vector2 on each read.
 * Vector3.Sizzle fills the three fields from a vector; after that the getters read whatever the
 * fields hold, so assigning X, Y or Z changes what they return.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine {
    public struct Vector3Sizzle {
 /// <summary>
 /// Plain public fields with no link back to a source vector; every getter reads them at the moment
 /// it is called.
 /// </summary>
 public float X; 
        public float Y; 
        public float Z; 
        /// <summary>
        /// With X = 1, Y = 2, Z = 3, XXX gives (1, 1, 1).
        /// </summary>
        public Vector3 XXX { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(X, X, X); } }
        public Vector3 XXY { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(X, X, Y); } }
        public Vector3 XXZ { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(X, X, Z); } }
        public Vector3 XYX { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(X, Y, X); } }
        public Vector3 XYY { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(X, Y, Y); } }
        /// <summary>
        /// Keeps the stored order, rebuilding the vector the fields came from.
        /// </summary>
        public Vector3 XYZ { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(X, Y, Z); } }
        public Vector3 XZX { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(X, Z, X); } }
        public Vector3 XZY { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(X, Z, Y); } }
        public Vector3 XZZ { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(X, Z, Z); } }
        public Vector3 YXX { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Y, X, X); } }
        public Vector3 YXY { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Y, X, Y); } }
        public Vector3 YXZ { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Y, X, Z); } }
        public Vector3 YYX { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Y, Y, X); } }
        public Vector3 YYY { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Y, Y, Y); } }
        public Vector3 YYZ { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Y, Y, Z); } }
        public Vector3 YZX { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Y, Z, X); } }
        public Vector3 YZY { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Y, Z, Y); } }
        public Vector3 YZZ { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Y, Z, Z); } }
        public Vector3 ZXX { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Z, X, X); } }
        public Vector3 ZXY { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Z, X, Y); } }
        public Vector3 ZXZ { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Z, X, Z); } }
        /// <summary>
        /// Reverses the order: (1, 2, 3) gives (3, 2, 1).
        /// </summary>
        public Vector3 ZYX { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Z, Y, X); } }
        public Vector3 ZYY { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Z, Y, Y); } }
        public Vector3 ZYZ { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Z, Y, Z); } }
        public Vector3 ZZX { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Z, Z, X); } }
        public Vector3 ZZY { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Z, Z, Y); } }
        public Vector3 ZZZ { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3(Z, Z, Z); } }
        public Vector2 XX { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector2(X, X); } }
        /// <summary>
        /// Two-letter names build a Vector2; XY drops Z, matching the Vector2(Vector3) constructor.
        /// </summary>
        public Vector2 XY { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector2(X, Y); } }
        /// <summary>
        /// (1, 2, 3) gives (1, 3), the components off the Y axis, which Vector3.Up marks as up.
        /// </summary>
        public Vector2 XZ { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector2(X, Z); } }
        public Vector2 YX { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector2(Y, X); } }
        public Vector2 YY { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector2(Y, Y); } }
        public Vector2 YZ { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector2(Y, Z); } }
        public Vector2 ZX { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector2(Z, X); } }
        public Vector2 ZY { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector2(Z, Y); } }
        public Vector2 ZZ { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector2(Z, Z); } }
    };
}
