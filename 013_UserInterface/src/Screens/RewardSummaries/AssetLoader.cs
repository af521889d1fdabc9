/*
 * Base for loaders that fetch a purchase-summary asset: Init(screen) stores the screen and its
 * store item, then runs the subclass Init hook, and Dispose clears both references.
 */
using System;
using Game.DataTables;
using Game.Rewards;
using Game.SocialEvents;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;

namespace UserInterface.Screens.RewardSummaries
{
	public abstract class AssetLoader: IDisposable
	{
		protected PurchaseSummary screen;
		protected IapStoreItem storeItem;

		public abstract void LoadAsset();

		public void Init(PurchaseSummary screen)
		{
			this.screen = screen;
			storeItem = this.screen.data.StoreItem;

			Init();
		}

		public virtual void Dispose()
		{
			screen = null;
			storeItem = null;
		}

		protected virtual void Init()
		{
		}
	}
}
