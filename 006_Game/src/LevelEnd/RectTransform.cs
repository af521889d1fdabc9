using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// The placement of a game object laid out on the board: its position relative to its parent
    /// (anchoredPosition) and the area it covers (rect); the rest is its object's transform.
    /// </summary>
    [Component("LevelEnd/RectTransform", false)]
    public class RectTransform : Component
    {
        /// <summary>
        /// The area the object covers, in its own space.
        /// </summary>
        public Rect rect { get; set; }

        public Vector2 anchoredPosition
        {
            get => new Vector2(GameObject.Transform.LocalPosition.X, GameObject.Transform.LocalPosition.Y);
            set => GameObject.Transform.LocalPosition = new Vector3(value, GameObject.Transform.LocalPosition.Z);
        }

        public Vector3 localScale
        {
            get => GameObject.Transform.localScale;
            set => GameObject.Transform.localScale = value;
        }

        public Vector3 position
        {
            get => GameObject.Transform.position;
            set => GameObject.Transform.position = value;
        }

        public void SetParent(Transform parent)
        {
            GameObject.Transform.SetParent(parent);
        }

        /// <summary>
        /// The point of the object's own space in the world.
        /// </summary>
        public Vector3 TransformPoint(Vector2 point)
        {
            var transform = GameObject.Transform;
            return transform.Position + transform.Rotation * new Vector3(point.X * transform.Scale.X, point.Y * transform.Scale.Y, 0);
        }

        /// <summary>
        /// The rect transform of the transform's object.
        /// </summary>
        public static explicit operator RectTransform(Transform transform) => transform.GetComponent<RectTransform>();
    }
}
