using System;
using Game;
using Game.Cooldowns;
using Newtonsoft.Json;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The value types that the game's save data and tables keep: the protected int and cooldowns.
	/// </summary>
	public class ValueTests
	{
		[Fact]
		public void PintKeepsItsValueThroughSetAndConversions()
		{
			Assert.Equal(0, (int)new Pint());
			Pint amount = 7;
			Assert.Equal(7, (int)amount);
			amount.Set(-3);
			Assert.Equal(-3, (int)amount);
			amount = amount + 5;
			Assert.Equal(2, (int)amount);
		}

		[Fact]
		public void CooldownReadsItsDurationInSecondsAndEndsOnce()
		{
			var cooldown = JsonConvert.DeserializeObject<Cooldown>("{\"StartTime\":\"2026-01-02T03:04:05+00:00\",\"Duration\":90}");
			Assert.Equal(new DateTimeOffset(2026, 1, 2, 3, 5, 35, TimeSpan.Zero), cooldown.EndTime);

			int ended = 0;
			cooldown.Ended.Subscribe(_ => ended++);
			cooldown.End();
			cooldown.End();
			Assert.Equal(1, ended);
		}
	}
}
