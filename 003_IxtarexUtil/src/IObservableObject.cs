namespace Ixtarex.Util
{
    /// <summary>
    /// An object that tells the handlers added here when it is replaced by another, as
    /// VolatileReference follows it.
    /// </summary>
    public interface IObservableObject
    {
        void AddWeakReference(ValueChangedEventHandler<object> handler);
        void RemoveWeakReference(ValueChangedEventHandler<object> handler);
    }
}
