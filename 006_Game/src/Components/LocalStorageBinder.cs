namespace Game.Components
{

	/// <summary>
	/// Only K is used, as SaveCache's parameter.
	/// </summary>
	public class LocalStorageBinder<T, K>
	{
	    
	    public void SaveCache(K item)
	    {
		}
	}
}
