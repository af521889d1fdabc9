namespace Game.Transitions.Builder
{
	/// <summary>
	/// What PositionTransitioningBuilder is built as.
	/// </summary>
	public interface IPositionTransitioningBuilder
	{
	}
}
