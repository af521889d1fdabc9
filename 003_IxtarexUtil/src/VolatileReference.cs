/*
 * Lets holders share a wrapper that can be repointed. Each VolatileReference<T> registers itself
 * in VolatileObject<T> under its current target, so ChangeReference can find it by the old object.
 * If the target is an IObservableObject, the wrapper listens through a weak handler and follows
 * the new value it reports.
 */
namespace Ixtarex.Util
{
    public static class VolatileReference
    {
        // Update the old reference to the new one
        public static void ChangeReference<T>(T oldReference, T newReference)
            where T : class
        {
            VolatileReference<T> v = VolatileObject<T>.Get(oldReference);
            // Nothing happens when no wrapper is registered for the old object.
            if (v != null)
            {
                v.Reference = newReference;
            }
        }
    }

    public class VolatileReference<T>
        where T : class
    {
        private T reference;

        public VolatileReference(T reference)
        {
            this.Reference = reference;
        }

        private void reference_ReferenceChanged(object sender, ValueChangedEventArgs<object> e)
        {
            this.Reference = (T)e.NewValue;
        }

        public T Reference
        {
            get
            {
                return this.reference;
            }
            internal set
            {
                if (this.reference != null)
                {
                    // The old target is unregistered and unsubscribed before the field changes, so
                    // it no longer points back to this wrapper.
                    VolatileObject<T>.Remove(this.reference, this);
                    var r = this.reference as IObservableObject;
                    if (r != null)
                        r.RemoveWeakReference(this.reference_ReferenceChanged);
                }

                this.reference = value;

                if (this.reference != null)
                {
                    // Registered, so VolatileReference.ChangeReference finds this wrapper by its
                    // object.
                    VolatileObject<T>.Set(this.reference, this);
                    var r = this.reference as IObservableObject;
                    if (r != null)
                        r.AddWeakReference(this.reference_ReferenceChanged);
                }
            }
        }
    }
}
