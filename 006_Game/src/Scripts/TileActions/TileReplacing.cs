/*
 * Tile action that collects a tile and puts a Random-type tile at its position. The long Init
 * records whether to collect first and forwards the shared collection settings to the base Init.
 * The short one sets delay, callback and provider type directly and always turns collect-first
 * off. When the action fires with collect-first set, only the collecting effects start; otherwise
 * the action is ended, the component destroyed, the replacement requested, the cluster collected
 * and the tile hidden.
 */
using System;
using Ixtarex.Engine;
using Game.Transitions;
using Game.Scripts.Conditions;
using Game.Animation;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;
using Game.Scripts.TapLogic;

namespace Game.Scripts.TileActions
{
	[Component("Scripts/TileReplacing", isPrototypable: true)]
	public class TileReplacing : TileCollecting, IFastAccess
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Init(bool collectBeforeReplace, Time? delay, Action<Tile> onCollectionComplete, bool createObjectiveFlyer, Action<string> onCollectionAnimationComplete, ClusterProviderType providerType, TileCollectionCondition[] conditions = null)
		{
			this.collectBeforeReplace = collectBeforeReplace;
			Init(delay, onCollectionComplete, createObjectiveFlyer, onCollectionAnimationComplete, providerType, conditions);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Init(Time? delay, Action<Tile> onCollectionComplete, ClusterProviderType providerType)
		{
			Internal.Set(delay);
			OnCollectionComplete = onCollectionComplete;
			ClusterProviderType = providerType;
			collectBeforeReplace = false;
		}

		bool collectBeforeReplace;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnTileAction()
		{
			if (collectBeforeReplace)
			{
				StartCollectingVfx();
			}
			else
			{
				OnActEnd();
				Destroy();
				StartReplacingVfx();

				CollectCluster(GameObject);
				AnimateHide();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StartReplacingVfx()
		{
			TileReplacer.ReplaceTile(CachedTransform.Position, TileType.Random);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnTileActionIntermezzo() { }

		/// <summary>
		/// Extends the base trigger: reports the collection with its flyer colour to Intermezzo,
		/// then announces through EventManager that replacement has started for the cluster
		/// collecting processor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void TriggerTileAction()
		{
			base.TriggerTileAction();
			Intermezzo.OnTileCollected(this, FlyerColor);
			Events.EventManager.TilesReplacementStarted(ClusterCollectingProcessor);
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
