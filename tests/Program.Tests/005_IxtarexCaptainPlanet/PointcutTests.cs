/*
 * Checks that Pointcut's static OnPointcutTriggered event gives each subscriber a location name
 * and a JObject payload for every trigger.
 */
using System.Collections.Generic;
using Ixtarex.CaptainPlanet;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.OnlineServices
{
	/// <summary>
	/// The pointcut hub that the CRM listens to.
	/// </summary>
	public class PointcutTests
	{
		[Fact]
		public void EventReachesEachSubscriberOnceWithItsData()
		{
			List<KeyValuePair<string, JObject>> received = new List<KeyValuePair<string, JObject>>();
			System.Action<string, JObject> handler = (location, data) => received.Add(new KeyValuePair<string, JObject>(location, data));
			// The same handler is added twice, yet two triggers must give two entries, not four.
			Pointcut.OnPointcutTriggered += handler;
			Pointcut.OnPointcutTriggered += handler;
			try
			{
				Pointcut.LevelUp(7);
				Pointcut.Launch(true);
			}
			finally
			{
				// A single removal must detach it fully, so the Pause after it adds nothing.
				Pointcut.OnPointcutTriggered -= handler;
			}
			Pointcut.Pause();

			Assert.Equal(2, received.Count);
			Assert.Equal("LevelUp", received[0].Key);
			// The payload keeps trigger values under "data", while "is_first_time" sits at its top
			// level.
			Assert.Equal(7, (int)received[0].Value["data"]["level"]);
			Assert.Equal("Launch", received[1].Key);
			Assert.True((bool)received[1].Value["is_first_time"]);
			Assert.False((bool)received[1].Value["data"]["resumed"]);
		}
	}
}
