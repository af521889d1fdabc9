using Game.Leaderboard;
using Newtonsoft.Json;
using Xunit;

namespace Program.Tests.Online
{
	/// <summary>
	/// The leaderboard the server sends, kept in the save by its id and read back, and the
	/// client's own score cached into it, the entries ordered by score.
	/// </summary>
	public class LeaderboardCacheTests
	{
		const string ServerLeaderboard =
			"{\"ClientData\":{\"id\":\"me\",\"rank\":2,\"avatar\":\"a1\",\"display_name\":\"Me\",\"score\":40}," +
			"\"Leaderboard\":[{\"id\":\"c\",\"rank\":3,\"score\":10},{\"id\":\"a\",\"rank\":1,\"score\":90},{\"id\":\"me\",\"rank\":2,\"score\":40}]}";

		[Fact]
		public void AServerLeaderboardIsCachedBySaveAndOrderedByScoreWhenTheClientScores()
		{
			var save = new LeaderboardSaveData();
			save.LeaderboardsById["powerups"] = JsonConvert.DeserializeObject<LeaderboardData>(ServerLeaderboard);

			var loaded = JsonConvert.DeserializeObject<LeaderboardSaveData>(JsonConvert.SerializeObject(save));
			var board = loaded.LeaderboardsById["powerups"];
			Assert.Equal("Me", board.ClientData.DisplayName);
			Assert.Equal("a1", board.ClientData.AvatarId);
			Assert.Equal(new[] { "c", "a", "me" }, board.Leaderboard.ConvertAll(user => user.Id));

			// The client's score passes the leader's: its entry comes first, with that score.
			board.CacheClientScore(95);
			Assert.Equal(95, board.ClientData.Score);
			Assert.Equal(new[] { "me", "a", "c" }, board.Leaderboard.ConvertAll(user => user.Id));
			Assert.Equal(95, board.Leaderboard[0].Score);
		}
	}
}
