/*
 * Plays a reward animation on this object's embedded animator: a non-looping action clip first,
 * then the idle clip once the animator raises an event. Apply does its work only once per
 * instance. It finds the animator, subscribes to its events, starts the first clip and shifts the
 * object by the stored offset. The overload records a movie clip and offset, then delegates to it.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;

namespace Game.Scripts
{
    [Component("Scripts/RewardLocation", false)]
    public partial class GetRewardAnimation : Component
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private MaterialComponent material;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private MovieClip _MovieClip;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _Transparent;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _MaterialTextureName;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _BitMapScale;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private float _Scale;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _ActionClipName;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _IdleClipName;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private EmbeddedAnimatorComponent _animator;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Vector2 MovieClipOffset;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _Applied;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _CanPlayAnimation;

        public MaterialComponent Material { set => material = value; }
        public MovieClip render { set => _MovieClip = value; }
        public Vector2 Offset { set => MovieClipOffset = value; }
        public bool Transparent { set => _Transparent = value; }
        public string MaterialTextureName { set => _MaterialTextureName = value; }
        public int BitMapScale { set => _BitMapScale = value; }
        public float Scale { set => _Scale = value; }
        public string ActionClipName { set => _ActionClipName = value; }
        public string IdleClipName { set => _IdleClipName = value; }
        private EmbeddedAnimatorComponent animator { set => _animator = value; }

        [Verb]
        public void Apply()
        {
            // The flag is set before any other work, so a second Apply through either overload
            // leaves the subscription and position untouched.
            if (_Applied)
            {
                return;
            }
            _Applied = true;

            EmbeddedAnimatorComponent animator = GameObject.GetComponent<EmbeddedAnimatorComponent>();
            this.animator = animator;
            // The handler is subscribed before the first clip starts, so the event raised when the
            // action clip finishes reaches it.
            animator.EventHandlers += Animator_EventHandlers;
            HandleAnimations();

            // Only x and y move and z is kept; position (3, 5, 1) with offset (2, -1) becomes (5,
            // 4, 1).
            GameObject.WorldPosition = new Vector3(GameObject.WorldPosition.x + MovieClipOffset.x,
                                                        GameObject.WorldPosition.y + MovieClipOffset.y,
                                                        GameObject.WorldPosition.z);
        }

        public void Apply(MovieClip render, Vector2? offset = null)
        {
            // Returns before overwriting the clip or offset, so a repeat call cannot change stored
            // values after the animation has started.
            if (_Applied)
            {
                return;
            }
            this._MovieClip = render;

            // A null offset stores (0, 0), replacing any value set earlier through the Offset
            // property.
            this.MovieClipOffset = offset != null ? offset.Value : default(Vector2);

            this.Apply();
        }

        /// <summary>
        /// The clip depends on _CanPlayAnimation: false plays the action clip once, and true plays
        /// the idle clip. Nothing plays without an animator or when the chosen clip name is null.
        /// </summary>
        public void HandleAnimations()
        {
            if (_animator == null)
            {
                return;
            }

            if (_CanPlayAnimation)
            {
                if (_IdleClipName != null)
                {
                    _animator.Play(_IdleClipName);
                }
            }
            else
            {
                if (_ActionClipName != null)
                {
                    // Events are timed to the end of this non-looping clip, so the animator's
                    // event marks the action clip's finish.
                    _animator.Play(_ActionClipName, new AnimatorPlaybackSettings
                    {EventsTiming = AnimationEventsTiming.OnFinished, Loop = false});
                }
            }
        }

        /// <summary>
        /// Any animator event sets the flag for good and switches playback to the idle clip; later
        /// events replay the idle clip.
        /// </summary>
        private void Animator_EventHandlers(object sender, AnimatorEventArgs e)
        {
            _CanPlayAnimation = true;
            HandleAnimations();
        }
    }
}
