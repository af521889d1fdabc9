using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>
        /// Plays the controller's command sequences on this animator's frames.
        /// </summary>
        public SequenceRunner SequenceRunner { get; }

        /// <summary>
        /// A rotation that replaces the animated one each frame once set (the character turns to a
        /// target).
        /// </summary>
        public Quaternion? OverrideRotation { get; set; }

        /// <summary>
        /// The animator as its package made it; its clip names are the clips it offers.
        /// </summary>
        public CharacterAnimatorComponent OriginalState { get { return this; } }

        public CharacterAnimatorComponent()
        {
            this.SequenceRunner = new SequenceRunner(this);
        }

        /// <summary>
        /// The current clips, each under its own name.
        /// </summary>
        public Dictionary<string, string> GetClipNames()
        {
            return (this.CurrentClips ?? string.Empty)
                .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => name.Trim())
                .Distinct()
                .ToDictionary(name => name, name => name);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            this.SequenceRunner.Update();

            if (this.OverrideRotation.HasValue)
                this.GameObject.Transform.Rotation = this.OverrideRotation.Value;
        }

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
