using System.Collections.Generic;
using System.Linq;
using Game.DataTables;
using Ixtarex.Logs;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The random rewards table checks the wheel's and the boosters' rows as it reads them: a column
	/// outside its rule is logged with its table and column, a row within the rules logs nothing.
	/// </summary>
	[Collection("Start")]
	public class RandomRewardsDataTableTests
	{
		class Recorder : ILogger
		{
			public readonly List<string> Messages = new List<string>();

			public void EntryAdded(LogEntry entry)
			{
				Messages.Add(entry.message as string);
			}
		}

		[Fact]
		public void EachRowsColumnsAreCheckedAgainstTheirRules()
		{
			GameRun.InWorld(application =>
			{
				var recorder = new Recorder();
				Log.AddLogger(recorder);
				try
				{
					DataTableTests.AddTable<RandomRewardsDataTable>(application, @"[
						{ ""Id"": ""LotteryWheel"", ""Value"": [
							{ ""RewardSetup"": ""S"", ""RewardChanceWeight"": 36, ""MinAmount"": -1, ""MaxAmount"": 2, ""MinSegments"": 2, ""MaxSegments"": 4 } ] },
						{ ""Id"": ""RandomBooster"", ""Value"": [
							{ ""MinAmount"": 1, ""MaxAmount"": 3, ""MinSegments"": 2, ""MaxSegments"": 4, ""RedBoosters"": 10, ""GreenBoosters"": 10,
							  ""Lollipops"": 6, ""Leppers"": 4, ""Hammers"": 4, ""MultiHammers"": 2 },
							{ ""MinAmount"": 1, ""MaxAmount"": 3, ""MinSegments"": 2, ""MaxSegments"": 6, ""RedBoosters"": 36 } ] } ]");
				}
				finally
				{
					Log.RemoveLogger(recorder);
				}

				Assert.Equal(new[] { "LotteryWheel - Min Amount: -1 must be greater than or equal to 0", "RandomBooster - Max Segments: 6 must be in range 2..5" },
					recorder.Messages.Where(message => message != null && (message.StartsWith("LotteryWheel - M") || message.StartsWith("RandomBooster - "))));
			});
		}
	}
}
