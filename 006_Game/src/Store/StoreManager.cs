/*
 * Keeps the game's store catalogue, keyed by item name. OnStart subscribes to CaptainPlanet's
 * offline store event and OnStop removes that handler. Each time a catalogue arrives, the handler
 * rebuilds the dictionary, stores the promo data and marks the manager loaded. Lookups made before
 * the first arrival find nothing and return the dummy item.
 */
using Ixtarex.CaptainPlanet;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game.Store
{
	[Component("StoreManager", true)]
	public class StoreManager : Component, IFastAccess
	{
		private Dictionary<string, StoreItem> store;

		private readonly StoreItem dummyStoreItem;

		public bool IsLoaded { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }
		public OfflinePromoData offlinePromoData { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StoreManager()
		{
			store = new Dictionary<string, StoreItem>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
			CaptainPlanet.Instance.OnOfflineStoreLoaded += StoreManager_OnOfflineStoreLoaded;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
			CaptainPlanet.Instance.OnOfflineStoreLoaded -= StoreManager_OnOfflineStoreLoaded;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StoreManager_OnOfflineStoreLoaded(OfflineStoreData storeData)
		{
			// Clearing first drops items that are missing from the newer catalogue. If two items
			// share a name, only the later one is kept.
			store.Clear();
			foreach (OfflineStoreItem item in storeData.Items)
				store[item.Name] = new StoreItem(item);
			offlinePromoData = storeData.PromoData;
			IsLoaded = true;
		}

		/// <summary>
		/// The catalogue's item of that name; the dummy item (none) when the catalogue lacks it.
		/// </summary>
		public StoreItem GetStoreItem(string name) => store.TryGetValue(name, out StoreItem item) ? item : dummyStoreItem;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Maps the token and level pair to a case number. A pair absent from the map throws
			// KeyNotFoundException, and any mapped number other than 0 sets nothing.
			switch(__FastAccessMap[new FastTokenKey{ token = token, level = level }])
			{
				case 0:
					IsLoaded = (bool)value;
					break;

			}
		}
	}
}
