namespace Game.Utils.Selectors
{
	/// <summary>
	/// Picks elements one after another (SelectorFactory.SelectorType names the kinds).
	/// </summary>
	public interface ISelector<T>
	{
	}
}
