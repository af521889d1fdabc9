namespace Ixtarex.Engine {
    /// <summary>
    /// Holds a copy of the two components; each property builds a new vector whose letters name, in
    /// order, which component fills each slot. With X=1, Y=2: YX gives (2,1).
    /// </summary>
    public struct Vector2Sizzle {
        public float X;
        public float Y;

        public Vector2 XX { get { return new Vector2(X, X); } }
        public Vector2 XY { get { return new Vector2(X, Y); } }
        public Vector2 YX { get { return new Vector2(Y, X); } }
        public Vector2 YY { get { return new Vector2(Y, Y); } }
    };
}
