/*
 * Wraps the embedded animator of a critter. OnStart finds the Critter on the same game object and
 * subscribes to animator events, and OnDestroy unsubscribes. The two dizzy VFX event names switch
 * the vfx object on or off, and it can only be switched on while the critter is dizzy.
 * CritterClipName and CritterEventName hold the string keys shared with Critter and the animation
 * data.
 */
using System;
using System.Collections.Generic;
using Game.Scripts.Critter;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.Critter
{
    public class CritterAnimator : Component, IFastAccess
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Game.Scripts.Critter.Critter critter;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<String> idleAnimationClips;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private EmbeddedAnimatorComponent animator;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private GameObject vfx;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int maxPercentage;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int idleChance;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        #region Properties
        /// <summary>
        /// Set-only; OnStart uses it to store the sibling Critter in the critter field read by
        /// StartEffect.
        /// </summary>
        public Game.Scripts.Critter.Critter Critter
        {
            set => critter = value;
        }
        
        public List<String> IdleAnimationClips
        {
            set => idleAnimationClips = value;
        }
        
        public EmbeddedAnimatorComponent Animator
        {
            get => animator;
            set => animator = value;
        }
        
        public GameObject vfxObject
        {
            set => vfx = value;
        }
        public int MaxPercentage
        {
            set => maxPercentage = value;
        }
        public int IdleChance
        {
            set => idleChance = value;
        }
        #endregion

        #region Methods
        public override void OnStart()
        {
            // Get Critter ref
            Critter = GameObject.GetComponent<Game.Scripts.Critter.Critter>();

            // Register for Animation Events
            animator.EventHandlers += Critter_AnimatorEventHandler;
        }
        protected override void OnDestroy()
        {
            // Unregister for Animation Events
            animator.EventHandlers -= Critter_AnimatorEventHandler;
        }
        /// <summary>
        /// Writes the clip name into the animator's "CurrentClipName" string parameter.
        /// </summary>
        public void SetCurrentClipName(string clipName)
        {
            animator.SetString("CurrentClipName", clipName);
        }
        /// <summary>
        /// Shows the vfx only when enabled is true and the critter is Dizzy. A start event while
        /// idle, or any stop event, hides it.
        /// </summary>
        void StartEffect(bool enabled)
        {
            if(enabled && critter.State == Game.Scripts.Critter.Critter.CritterState.Dizzy)
                vfx.SetActive(true);
            else
                vfx.SetActive(false);
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Compares the event name ordinally and case-sensitively; event names other than the two
        /// dizzy VFX ones are ignored.
        /// </summary>
        void Critter_AnimatorEventHandler(object sender, AnimatorEventArgs e)
        {
            string variable = e.Name;

            if(String.Equals(variable, CritterEventName.VFXDizzyStart))
            {
                StartEffect(true);
            }
            else if(String.Equals(variable, CritterEventName.VFXDizzyStop))
            {
                StartEffect(false);
            }
        }
        #endregion

        #region Constructor
        public CritterAnimator()
        {
        }
        #endregion

        #region IFastAccess
        void IFastAccess.SetFastValue(int token, int level, System.Object value)
        {
            FastAccess.SetFastValue<CritterAnimator>(CritterAnimator.__FastAccessMap, this, token, level, value);
        }
        #endregion
        /// <summary>
        /// Clip names passed to PlayAnimation and SetCurrentClipName; they must match the animation
        /// data exactly.
        /// </summary>
        public static class CritterClipName
        {
            public const string Idle = "idle";
            public const string Dizzy = "dizzy";
            public const string Jump = "jump";
            public const string JumpDizzy = "jump_dizzy";
            public const string Death = "death";
        }

        /// <summary>
        /// Animation event names; only the two VFX entries are handled by
        /// Critter_AnimatorEventHandler.
        /// </summary>
        public static class CritterEventName
        {
            public const string StartJump = "start_jump";
            public const string StartDizzyJump = "start_dizzy_jump";
            public const string VFXDizzyStart = "vfx_fx_plague_bunny_dizzy";
            public const string VFXDizzyStop = "vfx_dizzy_stop";
        }
    }
}
