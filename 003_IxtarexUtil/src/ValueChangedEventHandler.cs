/*
 * Handler signature for value-changed events; IObservableObject takes handlers of this type for
 * object.
 */
namespace Ixtarex.Util
{
    public delegate void ValueChangedEventHandler<T>(object sender, ValueChangedEventArgs<T> e);
}
