using System;
using System.IO;
using Game.Tracking;
using Xunit;

namespace Program.Tests.Tracking
{
	/// <summary>
	/// An analytic event, once finished, is reported under its name with the parameters it was
	/// given (the analytics stand-in writes what it is given to standard error).
	/// </summary>
	public class AnalyticEventTests
	{
		[Fact]
		public void AFinishedEventIsReportedUnderItsNameWithItsParameters()
		{
			var analytics = new StringWriter();
			TextWriter error = Console.Error;
			Console.SetError(analytics);
			try
			{
				var levelWon = new BaseAnalyticEvent("LevelWon", null);
				levelWon.AddParam("level", 12);
				levelWon.FinalizeEvent();
			}
			finally
			{
				Console.SetError(error);
			}

			Assert.Contains("LevelWon level=12", analytics.ToString());
		}
	}
}
