using System;
using Ixtarex.Engine;

namespace Game.Characters
{
    public class CharacterAnimatorComponent : AnimatorComponent, ICustomPausable
    {
        /// <summary>
        /// Backing delegate for OnRootContextUpdated, which uses custom add and remove accessors.
        /// </summary>
        private Action onRootContextUpdated;

        /// <summary>
        /// Null means no time scale is stored yet, which stays distinct from a stored zero.
        /// </summary>
        private float? originalGlobalTimeScale = null;

        public event Action OnRootContextUpdated
        {
            add
            {
                
            }

            remove
            {
              
            }
        }

        public override void OnActivate()
        {
            
        }

        void ResolveMissingAnimationPackage()
        {
            
        }

        /// <summary>
        /// Explicit interface members: Pause and Resume can only be called through an
        /// ICustomPausable reference.
        /// </summary>
        void ICustomPausable.Pause()
        {
            
        }

        void ICustomPausable.Resume()
        {
            
        }
    }
}
