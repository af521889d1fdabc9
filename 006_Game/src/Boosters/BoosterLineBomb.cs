namespace Game.Boosters
{
	/// <summary>
	/// The line bomb: the line-blast booster.
	/// </summary>
	public class BoosterLineBomb : Booster
	{
		public override BoosterType Type {get {return BoosterType.LINE_BLAST;}}
	}
}
