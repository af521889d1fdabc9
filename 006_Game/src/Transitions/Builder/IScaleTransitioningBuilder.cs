namespace Game.Transitions.Builder
{
	/// <summary>
	/// What ScaleTransitioningBuilder is built as.
	/// </summary>
	public interface IScaleTransitioningBuilder
	{
	}
}
