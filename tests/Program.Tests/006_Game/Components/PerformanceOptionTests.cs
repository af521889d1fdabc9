using System.Collections.Generic;
using Game.Components;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The game's settings follow the performance options of the running program: the game's
	/// applier registers with the options system and takes the options it knows.
	/// </summary>
	[Collection("Start")]
	public class PerformanceOptionTests
	{
		class Provider : IPerformanceOptionProvider
		{
			public IReadOnlyDictionary<string, object> Options { get; set; }
		}

		[Fact]
		public void TheGamesApplierTakesTheOptionsItKnowsOnceItIsCreated()
		{
			GameRun.InWorld(application =>
			{
				var system = application.FindSystem<PerformanceOptionSystem>();
				system.AddProvider(new Provider
				{
					Options = new Dictionary<string, object> { { "OptimizedComponentUpdateCooldown", 3L }, { "Unknown", 5 } },
				});
				var settings = new GameObject(application.World, "Settings");
				application.World.Root.AddChild(settings);

				var applier = settings.AddComponent<GamePerformanceOptionApplier>();

				Assert.Equal(3, applier.OptimizedComponentUpdateCooldown);
				Assert.False(applier.ApplyPerformanceOption("Unknown", 5));
			});
		}
	}
}
