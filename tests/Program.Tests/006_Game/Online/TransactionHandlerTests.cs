/*
 * Moves a store purchase from pending to done through the message dispatcher. A transaction is
 * registered as pending, a pending_transactions message naming it with its gifts is queued, and
 * one dispatcher update pays the gifts. The same update clears the pending entry and raises the
 * event manager's finished-transaction event once, with a successful result.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Components;
using Game.DataTables;
using Game.Online;
using Game.Rewards;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Online
{
	/// <summary>
	/// A store transaction waits, pending, until the game server's message hands it over:
	/// its gifts are then given once, it is no longer pending, and the listeners hear its result.
	/// </summary>
	[Collection("Start")]
	public class TransactionHandlerTests
	{
		[Fact]
		public void APendingPurchaseHandedOverByTheServerGivesItsGiftsAndIsNoLongerPending()
		{
			GameRun.InWorld(application =>
			{
				// The player's EventManager carries the finished-transaction event, and Economy
				// receives the gifts through RewardFacade.
				var player = RewardFacadeTests.AddPlayer(application);
				var events = player.AddComponent<EventManager>();
				var economy = player.AddComponent<Economy>();
				// An empty currency map makes the GEM balance start at nothing, so 50 afterwards
				// can only come from the gift.
				economy.SaveData.CurrencyAmount = new Dictionary<CurrencyType, Pint>();
				player.AddComponent<RewardFacade>();
				// The game root is a separate object, and the dispatcher is taken from it once
				// PurchaseManager and EasyOnlineComponent have been added.
				var root = new GameObject(application.World, "GameRoot");
				application.World.Root.AddChild(root);
				root.AddComponent<PurchaseManager>();
				var online = root.AddComponent<EasyOnlineComponent>();
				var dispatcher = root.GetComponent<MessageDispatcherComponent>();
				var transactions = online.transactionHandler;
				var results = new List<(SyncTransactionResult, TransactionHandler.TransactionType, string)>();
				events.OnTransactionFinishedWithResult += (result, type, entry, code, message) => results.Add((result, type, entry));

				transactions.AddPendingIapTransaction("t1", "gems_small");
				Assert.Equal(new[] { "t1" }, transactions.GetPendingTransactions(TransactionHandler.TransactionType.Iap));
				var message = new NetworkMessage("pending_transactions");
				message.SetParam("transactions", new[] { new { id = "t1", entry = "gems_small", gifts = new Dictionary<string, int> { ["GEM"] = 50 } } });
				// The message is queued directly, so no socket is involved, and the synchronous
				// OnUpdate call handles it before the asserts.
				dispatcher.IncommingMessages.Enqueue(message);
				dispatcher.OnUpdate();

				Assert.Equal(50, economy.GetBalance(CurrencyType.GEM));
				Assert.Empty(transactions.GetPendingTransactions(TransactionHandler.TransactionType.Iap));
				// Single shows that the listener ran exactly once for the one transaction.
				var (finished, finishedType, finishedEntry) = Assert.Single(results);
				Assert.True(finished.IsSuccessful);
				Assert.Equal(("t1", TransactionHandler.TransactionType.Iap, "gems_small"), (finished.TransactionID, finishedType, finishedEntry));
			});
		}
	}
}
