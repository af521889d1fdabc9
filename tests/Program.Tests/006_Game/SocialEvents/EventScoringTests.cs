using System;
using System.Collections.Generic;
using Game.SocialEvents.Scoring;
using Xunit;

namespace Program.Tests.SocialEvents
{
	/// <summary>
	/// An event's score rises up to its maximum and has no floor; a score set outright
	/// goes through the same change, and every change is told with the new score.
	/// </summary>
	public class EventScoringTests
	{
		[Fact]
		public void TheScoreIsCappedAtItsMaximumButNotFloored()
		{
			var streak = new ResetingLevelCompleteScoring { MaxScore = 5 };
			var told = new List<int>();
			streak.ScoreChanged.Subscribe(told.Add);

			streak.AddScore(3);
			streak.AddScore(4);
			Assert.Equal(5, streak.Score);

			streak.SetScore(1);
			streak.SubtractScore(3);
			Assert.Equal(-2, streak.Score);

			streak.AddScore(9, calculateChange: false);
			Assert.Equal(new[] { 3, 5, 1, -2, 5 }, told);
		}

		[Fact]
		public void TheBattlePassHandsOnItsCachedValuesThoughOneOfThemIsComputed()
		{
			var scoring = new BattlePassProgressLevelCompleteScoring();
			typeof(BattlePassProgressLevelCompleteScoring).GetProperty(nameof(scoring.CollectibleTag)).SetValue(scoring, "berry");
			var other = new BattlePassProgressLevelCompleteScoring();

			// The names BattlePassProgressEvent.CopyProgressFrom hands on.
			scoring.CopyCachedTemplateDataTo(new List<string> { nameof(scoring.CollectibleTag), nameof(scoring.IsEligibleForMultiplier), nameof(scoring.HasScoreMultiplier) }, other);

			Assert.Equal("berry", other.CollectibleTag);
		}
	}
}
