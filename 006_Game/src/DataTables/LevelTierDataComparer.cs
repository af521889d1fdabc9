using System.Collections.Generic;

namespace Game.DataTables
{
	/// <summary>
	/// Two level tier rows are the same when they give the same tier at the same time.
	/// </summary>
	public class LevelTierDataComparer : IEqualityComparer<LevelTierData>
	{
		public bool Equals(LevelTierData x, LevelTierData y)
		{
			if (ReferenceEquals(x, y))
				return true;
			if (x is null || y is null)
				return false;
			return x.Tier == y.Tier && x.TimeSinceStart == y.TimeSinceStart;
		}

		public int GetHashCode(LevelTierData obj)
		{
			return (obj.Tier, obj.TimeSinceStart).GetHashCode();
		}
	}
}
