/*
 * Base for components that react when a tile is being collected. Activation subscribes
 * OnBeingCollected to the first EventManager found, deactivation removes that same method, and
 * each subclass decides what the reaction does.
 */
using Game.Scripts.Events;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Game.Components;

namespace Game.Scripts.TileActions.FlyerCreators
{
	public abstract class TileCollectingAction : Component, IFastAccess
	{
		Tile tile;

		public Tile Tile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { tile = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnActivate()
		{
			ListenTileBeingCollected(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnDeactivate()
		{
			ListenTileBeingCollected(false);
		}

		/// <summary>
		/// Looks up the EventManager on every call, so adding and removing use whichever instance
		/// Find.First returns at that moment; true adds the handler, false removes it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ListenTileBeingCollected(bool listen)
		{
			EventManager eventManager = Find.First<EventManager>();
			if (listen)
				eventManager.AddTileBeingCollected(OnBeingCollected);
			else
				eventManager.RemoveTileBeingCollected(OnBeingCollected);
		}

		/// <summary>
		/// Receives the tile reported by the event; the private tile field is only written through
		/// the Tile setter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected abstract void OnBeingCollected(Tile tile);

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
