using Ixtarex.Engine.Notifications;
using Xunit;

namespace Program.Tests.Services
{
	/// <summary>
	/// A scheduler finds a notification's config by its key, else by the first config whose
	/// pattern the key matches; a key that neither names nor matches one finds none.
	/// </summary>
	public class NotificationSchedulingTests
	{
		[Fact]
		public void ConfigIsFoundByKeyThenByPatternAndUnknownKeysFindNone()
		{
			var rules = new RuleSet<ScheduleConfig>();
			var daily = new ScheduleConfig("DAILY_LOGIN");
			var events = new ScheduleConfig("EVENT", "^EVENT_[0-9]+$");
			rules.Add(events);
			rules.Add(daily);

			Assert.Same(daily, rules.Find("DAILY_LOGIN"));
			Assert.Same(events, rules.Find("EVENT_42"));
			Assert.Null(rules.Find("EVENT_X"));
			Assert.Null(rules.Find(null));
		}
	}
}
