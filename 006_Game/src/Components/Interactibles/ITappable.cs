namespace Game.Components.Interactibles
{
	/// <summary>
	/// A component on the campaign map that reacts when the player taps its object.
	/// </summary>
	public interface ITappable
	{
		void Tap();
	}
}
