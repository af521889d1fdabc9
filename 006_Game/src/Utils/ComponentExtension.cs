/*
 * Wraps adding and removing a handler on a Component's PropertyChanged event as extension methods;
 * removing needs the same delegate that was added.
 */
using Ixtarex.Engine;

namespace Game.Utils
{
    public static class ComponentExtension
    {
        public static void SubscribePropertyChanged(this Component component, Component.PropertyChangedDelegate method)
        {
            component.PropertyChanged += method;
        }

        public static void UnsubscribePropertyChanged(this Component component, Component.PropertyChangedDelegate method)
        {
            component.PropertyChanged -= method;
        }
    }
}
