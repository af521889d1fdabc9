/*
 * Tile action that discards a tile. When it fires, it destroys the tile's cluster, optionally
 * launches an endless flyer, ends the action and plays the hide animation. Init must run first to
 * set the delay, the completion callback and the fall-flyer flag; TileDiscardingSettings supplies
 * the flyer's duration and parallax offset.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Scripts.Events;
using Game.Scripts.TileActions.FlyerCreators;
using Ixtarex.Util;
using Game.Scripts.TapLogic;

namespace Game.Scripts.TileActions
{
	[Component("Scripts/TileDiscarding", isPrototypable: true)]
	public class TileDiscarding : TileAction, IFastAccess
	{
		TileDiscardingSettings settings;
		bool createFallFlyer;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Init(Time? delay, Action<Tile> onCollectionComplete, bool createFallFlyer)
		{
			Internal.Set(delay);
			OnCollectionComplete = onCollectionComplete;
			this.createFallFlyer = createFallFlyer;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnTileAction()
		{
			// The cluster goes first; the optional flyer, OnActEnd and the hide animation then
			// follow in that order.
			ClusteringWorker.DestroyCluster(this, null);

			// Both conditions must hold: a tile with HasCollectedAsObjective false gets no flyer
			// even when Init asked for one, and the flyer is built from this tile and the
			// settings' duration and offset.
			if (HasCollectedAsObjective && createFallFlyer)
			{
				var endlessFlyerParameters = EventManager.FlyerParameters.NewEndlessFlyerParameters(Tile, settings.FlyerDuration, settings.FlyerParallaxOffset);
				EventManager.Instance.CreateFlyer(endlessFlyerParameters, null);
			}

			OnActEnd();

			AnimateHide();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnTileActionIntermezzo() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
			}
		}

		static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
	}

	public class TileDiscardingSettings
    {
		public Time Delay
        {
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
        }

		public Time FlyerDuration
        {
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
        }

		public bool UseRandomOffsetCurve
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		public ParallaxVector2 FlyerParallaxOffset
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
	}
}
