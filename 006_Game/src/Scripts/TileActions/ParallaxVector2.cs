namespace Game.Scripts.TileActions
{
	/// <summary>
	/// A flyer's parallax offset as its template sets it (the discard's endless flyer, the
	/// Parallaxy flyer adder); it is only carried from the settings to the flyer.
	/// </summary>
	public struct ParallaxVector2
	{
	}
}
