using Ixtarex.Engine;

namespace Game.Utils
{
    /// <summary>
    /// Makes objects from their templates.
    /// </summary>
    public static class ResourceManager
    {
        /// <summary>
        /// An object made from the named template, put under the parent's object.
        /// </summary>
        public static GameObject InstantiateScene(string templateName, Transform parent)
        {
            var gameObject = parent.GameObject.Instantiate(templateName);
            parent.GameObject.AddChild(gameObject);
            return gameObject;
        }
    }
}
