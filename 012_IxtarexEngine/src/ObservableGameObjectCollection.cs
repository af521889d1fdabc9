namespace Ixtarex.Engine
{
	/// <summary>
	/// The base of a game object's child list: the game object whose children it holds.
	/// </summary>
	public abstract class ObservableGameObjectCollection
	{
		protected ObservableGameObjectCollection(GameObject owner)
		{
			this.Owner = owner;
		}

		public GameObject Owner { get; private set; }
	}
}
