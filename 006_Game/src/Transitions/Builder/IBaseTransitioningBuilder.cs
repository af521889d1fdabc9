namespace Game.Transitions.Builder
{
	/// <summary>
	/// What Transitioning.Builder hands out (a new BaseTransitioningBuilder on each access).
	/// </summary>
	public interface IBaseTransitioningBuilder
	{
	}
}
