namespace Game.Scripts.ConditionLevelMechanic
{
	/// <summary>
	/// Marks a level mechanic that changes its object's animation (such as Lightning).
	/// </summary>
	public interface IAnimationChanger
	{
	}
}
