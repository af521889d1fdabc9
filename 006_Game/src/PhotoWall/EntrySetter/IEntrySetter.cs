namespace Game.PhotoWall.EntrySetter
{
	/// <summary>
	/// Fills one photo-wall entry (its mesh, texture, character or reward) once its properties are set.
	/// </summary>
	public interface IEntrySetter
	{
		void Setup();
	}
}
