namespace Game.Utils.Transitioning
{
	/// <summary>
	/// A value that moves from its current state towards a target.
	/// </summary>
	public interface ITransitioning
	{
		bool IsTransitioning { get; }
	}
}
