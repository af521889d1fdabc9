/*
 * Caches a component of type T fetched from a holder component, and fetches it again through Ref
 * whenever the cached one is missing or destroyed.
 */
using Ixtarex.Engine;

namespace Game.Scripts
{
    public class ReferenceContainer<T> where T : class
    {
        private Ixtarex.Engine.Component component;

        public Ixtarex.Engine.Component Component { set { component = value; } }
        
        /// <summary>
        /// The reference, looked up again when it is no longer valid.
        /// </summary>
        public T Ref
        {
            get
            {
                AssertReferenceValidity();
                return Reference;
            }
        }

        public T Reference { get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private set; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AssertReferenceValidity()
        {
            if (Reference != null)
            {
                // Only an engine Component that is not destroyed is kept. Any other cached T is
                // dropped and fetched again on each Ref access.
                if (Reference is Ixtarex.Engine.Component component && component.Destroyed == false)
                {
                    return;
                }
            
                Reference = null;
            }

            // Here component is the holder set through Component. With no holder set, the
            // reference becomes null.
            Reference = component?.GetComponent<T>();
        }
    }
}
