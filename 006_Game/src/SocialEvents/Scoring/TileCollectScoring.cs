using System.Collections.Generic;
using Game.Scripts;
using Game.Scripts.TapLogic;

namespace Game.SocialEvents.Scoring
{
	public partial class TileCollectScoring
	{
		/// <summary>
		/// Template values that a collection event hands on to the next run of itself.
		/// </summary>
		public string TileTypesToCollect { private set; get; }
		public string TileTypeScores { private set; get; }
		public int DefaultTileScore { private set; get; }
		public string ServerValidationEventKey { private set; get; }
		public string ServerValidationBagKey { private set; get; }
		public string TargetEventKey { private set; get; }
		public string TargetBagKey { private set; get; }

		/// <summary>
		/// A spawned tile scores nothing until it is collected.
		/// </summary>
		private void OnTileSpawned(Tile tile)
		{
		}

		/// <summary>
		/// The tokens collected in the match count once it is over.
		/// </summary>
		private void OnMatchFinished(Cluster cluster)
		{
			AddScore(UnaccountedTokens);
			UnaccountedTokens = 0;
		}
	}
}
