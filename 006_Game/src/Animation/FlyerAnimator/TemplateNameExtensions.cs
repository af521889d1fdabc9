using Ixtarex.Engine;

namespace Game.Animation.FlyerAnimator
{
    /// <summary>
    /// Objects made from templates named by strings.
    /// </summary>
    public static class TemplateNameExtensions
    {
        /// <summary>
        /// A new object made from the template of that name, under the world's root.
        /// </summary>
        public static GameObject GetGameObjectByName(this string templateName)
        {
            var root = GameApplication.Instance.World.Root;
            var gameObject = root.Instantiate(templateName);
            root.AddChild(gameObject);
            return gameObject;
        }
    }
}
