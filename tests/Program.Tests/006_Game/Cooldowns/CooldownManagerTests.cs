using System;
using Game.Components;
using Game.Cooldowns;
using Ixtarex.Engine;
using Newtonsoft.Json;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Cooldowns
{
	/// <summary>
	/// The cooldowns the world's cooldown manager keeps end once the game's clock has passed
	/// them.
	/// </summary>
	[Collection("Start")]
	public class CooldownManagerTests
	{
		[Fact]
		public void ACooldownThatHasComeDueEndsOnTheNextUpdateAndLeavesTheManager()
		{
			GameRun.InWorld(application =>
			{
				// The clock: the time manager on the game root reads its online time (not started: no connection).
				var root = new GameObject(application.World, "GameRoot") { Enabled = false };
				root.Tags.Add("GameRoot");
				application.World.Root.AddChild(root);
				root.AddComponent<Game.Online.EasyOnlineComponent>();
				var clock = root.AddComponent<TimeManager>();
				// The manager, which a world makes with its level (no level is loaded here).
				var cooldowns = root.AddComponent<CooldownManager>();
				var due = new Cooldown("due", TimeSpan.Zero);
				due.Start(clock.Now);
				var later = new Cooldown("later", TimeSpan.FromHours(1));
				later.Start(clock.Now);
				int fired = 0;
				due.Fired += () => fired++;
				cooldowns.AddCooldown(due);
				cooldowns.AddCooldown(later);

				cooldowns.OnUpdate();

				Assert.Equal(1, fired);
				Assert.Null(cooldowns.GetCooldown("due"));
				Assert.Same(later, cooldowns.GetCooldown("later"));
			});
		}

		/// <summary>
		/// A cooldown is kept in its owner's save (the trial event's scoring keeps its life
		/// cooldown): read back, it ends when it did, under its name.
		/// </summary>
		[Fact]
		public void ACooldownReadBackFromItsSaveEndsWhenItDid()
		{
			var cooldown = new Cooldown("trial_lifeCooldown", TimeSpan.FromMinutes(30));
			cooldown.Start(new DateTimeOffset(2026, 1, 2, 3, 4, 5, TimeSpan.Zero));

			var read = JsonConvert.DeserializeObject<Cooldown>(JsonConvert.SerializeObject(cooldown));

			Assert.Equal(cooldown.EndTime, read.EndTime);
			Assert.Equal("trial_lifeCooldown", read.name);
		}
	}
}
