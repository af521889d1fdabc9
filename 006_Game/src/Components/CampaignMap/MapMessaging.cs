using System.Linq;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// Messages sent by name to an object's components: every component with a public method of
    /// that name taking as many arguments handles it.
    /// </summary>
    public static class MapMessaging
    {
        public static bool TrySendMessage(this GameObject target, string message, params object[] arguments)
        {
            bool handled = false;
            arguments ??= new object[] { null };
            foreach (var component in target?.GetComponents() ?? Enumerable.Empty<Component>())
            {
                var method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == message && m.GetParameters().Length == arguments.Length);
                if (method == null) continue;
                method.Invoke(component, arguments);
                handled = true;
            }
            return handled;
        }

        public static bool TrySendMessage(this Transform target, string message, Parameter parameter = null)
        {
            return parameter == null ? target.GameObject.TrySendMessage(message, new object[0]) : target.GameObject.TrySendMessage(message, parameter);
        }

        public static bool TrySendMessage<T>(this GameObject target, string message, T argument)
        {
            return target.TrySendMessage(message, new object[] { argument });
        }

        public static void Send(this GameObject target, string message, params object[] arguments)
        {
            target.TrySendMessage(message, arguments);
        }

        public static void Send<T>(this GameObject target, string message, T argument)
        {
            target.TrySendMessage(message, new object[] { argument });
        }

        /// <summary>
        /// Sets the named property on every component of the object that has it.
        /// </summary>
        public static void TryUpdate(this GameObject target, string property, object value)
        {
            foreach (var component in target?.GetComponents() ?? Enumerable.Empty<Component>())
            {
                component.GetType().GetProperty(property)?.SetValue(component, value);
            }
        }

        /// <summary>
        /// The object the map's kernel instantiated under this id, found in world.
        /// </summary>
        public static GameObject FindFirstObjectByTypeTraverseHierarchy(this int id, World world, string name)
        {
            return world?.Root.GetComponentsInChildren<Kernel>().Select(kernel => kernel.Find(id)).FirstOrDefault(found => found != null);
        }

        public static GameObject FindFirstObjectByTypeTraverseHierarchy(this int id, GameObject found)
        {
            return found;
        }
    }
}
