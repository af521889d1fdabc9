/*
 * Delayed component that adds a RewardSpawnAnimator to its object when its delay ends and passes
 * on the reward spawn settings from MainSettings. OnStart registers a cluster-availability
 * callback with the EventManager, and the callback restarts the delay through InvokeCreateAnimator
 * for the listed provider types.
 */
using Game.Scripts.Events;
using Ixtarex.Engine;
using Game.Scripts.TileActions.TileSwoop.Settings.RewardSpawn;
using Game.Transitions;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Game.Scripts.TileActions.TileSwoop.Settings;
using Game.Scripts.TapLogic;
using System;
using System.Linq;
using Game.Components;

namespace Game.Scripts.TileActions.TileSwoop.Vfx
{
    public class RewardSpawnAnimatorCreator : DelayedComponent, IFastAccess
    {
        MainSettings mainSettings;

        public Time AdditionalDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
			// Provider types that restart the delay; for any other type the callback registers
			// itself again.
			ClusterProviderType[] stop = {
				ClusterProviderType.ClusterCollection,
				ClusterProviderType.ClusterResolvedCollection,
				ClusterProviderType.TileStrengthening,
			};

			Find.First<EventManager>().SetClusterAvailability(ClusterAvailabilityChanged);

			void ClusterAvailabilityChanged(ClusterProviderType providerType, Cluster c)
            {
				if (!stop.Contains(providerType))
				{
					Find.First<EventManager>().SetClusterAvailability(ClusterAvailabilityChanged);
				}
				else
				{
					// The restart happens only while this object still has a Tile component.
					if (GameObject.HasComponent<Tile>())
						InvokeCreateAnimator();
				}
            }
		}

        /// <summary>
        /// ForceRestart gets an empty action, so the only effect is OnDelayEnded adding the
        /// animator once the delay runs out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InvokeCreateAnimator() => ForceRestart(() => { });

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDelayEnded()
        {
			var animator = GameObject.AddComponent<RewardSpawnAnimator>();
            animator.Settings = mainSettings.RewardSpawnAnimatorSettings;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
			}
		}

		static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
