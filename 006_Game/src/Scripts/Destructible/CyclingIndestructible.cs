/*
 * A mesh-changing destructible item that can play a numbered hit clip instead of taking a normal
 * hit. Each destroy attempt first works out the current cycle index; if a cycle clip should play,
 * the "Hit_" clip for that index is shown and its end may start the next cycle, otherwise the base
 * hit logic lowers health. A finished cycle at zero health with more cycles left disposes the
 * input block and cycles again.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Scripts.TapLogic;
using System;
using System.Diagnostics;

namespace Game.Scripts.Destructible
{
	internal partial class CyclingIndestructible : MeshChangingDestructibleItem
	{
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool shouldPlayOpenAnimation;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool fullCycleForPowerups;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool cycleOnAnimationClipEnd;

        private Game.Components.InputBlockScope inputblock;

        /// <summary>
        /// A cycle index of 2 gives "Hit_2".
        /// </summary>
        public string HitAnimName => "Hit_" + currentCycleIndex;

        public bool ShouldPlayOpenAnimation { get { return shouldPlayOpenAnimation; } private set { shouldPlayOpenAnimation = value; } }

        public bool FullCycleForPowerups { set { fullCycleForPowerups = value; } }

        public bool CycleOnAnimationClipEnd { set { cycleOnAnimationClipEnd = value; } }

        public event System.Action OnHealthReachedZero;

        private AnimationActivator AnimationActivator => GameObject.GetComponentInParent<AnimationActivator>();

        private Game.Components.InputHandler inputHandler => GameObject.GetComponentInParent<Game.Components.InputHandler>();

		public override void OnStop()
		{
			inputblock.Dispose();
		}

        public override void TryToDestroy(ClusterProviderType providerType)
        {
            // The cycle index must be evaluated before ShouldPlayCycleAnimation and HitAnimName
            // read it.
            EvaluateCurrentCycleIndex();

            if (ShouldPlayCycleAnimation())
            {
                Cycle();
            }
            else
            {
                base.TryToDestroy(providerType);
            }
        }

        private void OnClipEnd()
        {
            // Keeps cycling only while health is gone, cycles remain and a cycle clip should play;
            // otherwise a pending open-animation flag is cleared.
            if (base.currentHealth <= 0 && HasMoreCycles && ShouldPlayCycleAnimation())
            {
                inputblock.Dispose();
                Cycle();
            }
            else if (shouldPlayOpenAnimation)
            {
                ShouldPlayOpenAnimation = false;
            }
        }

        private void Cycle()
        {
            string hitAnimName = HitAnimName;
            ShowHitVfx(hitAnimName);
            // A clip of zero duration never reports its end, so the end handler runs directly.
            if (base.GameObject.Animation.Animations[hitAnimName].Duration == 0)
            {
                OnClipEnd();
            }
            else
            {
                // The ClipEnd handler is wrapped by AnimationActivator.HandlerOnce and calls
                // OnClipEnd only for the clip whose name matches the "Hit" clip name.
                AnimatorAccessor.GetOrCreateAccessor(GameObject.Animation).ClipEnd += AnimationActivator.HandlerOnce((EventHandler<AnimatorEventArgs>)delegate (object _, AnimatorEventArgs e)
                {
                    if (e.ClipNameWithoutFramework == EnumValidator<DestructibleClipNames>.GetName("Hit"))
                    {
                        OnClipEnd();
                    }
                });
            }
        }
    }
}
