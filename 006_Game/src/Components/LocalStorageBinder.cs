namespace Game.Components
{

	/// <summary>
	/// Only K is used, as SaveCache's parameter.
	/// </summary>
	public class LocalStorageBinder<T, K>
	{
		/// <summary>
		/// The form the sound manager binds itself with: the owner and a flag.
		/// </summary>
		public LocalStorageBinder(T owner, bool encrypted)
		{
		}

	    
	    public void SaveCache(K item)
	    {
		}
	}
}
