using Ixtarex.Engine;

namespace Game.Utils
{
    public static class ComponentExtension
    {
        /// <summary>
        /// The component must implement IPropertyChangedNotifier; otherwise the as cast gives null
        /// and this throws.
        /// </summary>
        public static void SubscribePropertyChanged(this Component component, Component.PropertyChangedDelegate method)
        {
            (component as IPropertyChangedNotifier).PropertyChanged += method;
        }

        /// <summary>
        /// The same delegate instance must be passed to remove it.
        /// </summary>
        public static void UnsubscribePropertyChanged(this Component component, Component.PropertyChangedDelegate method)
        {
            (component as IPropertyChangedNotifier).PropertyChanged -= method;
        }
    }
}
