namespace Game.Components.CampaignMap
{
	/// <summary>
	/// The game shows its campaign map.
	/// </summary>
	public class CampaignState : GameState
	{
		/// <summary>
		/// The campaign map of the world; null while there is none.
		/// </summary>
		public Map Map => Find.First<Map>();

		public override bool IsCurrent => Map != null;
	}
}
