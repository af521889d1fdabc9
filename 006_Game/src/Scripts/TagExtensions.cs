using Ixtarex.Engine;

namespace Game.Scripts
{
    public static class TagExtensions
    {
        /// <summary>
        /// True when the game object carries the tag.
        /// </summary>
        public static bool NotNull(this GameObject gameObject, string tag)
        {
            return gameObject.Tags.Contains(tag);
        }

        /// <summary>
        /// True when the component's game object carries the tag.
        /// </summary>
        public static bool NotNull(this Component component, string tag)
        {
            return component.GameObject.NotNull(tag);
        }
    }
}
