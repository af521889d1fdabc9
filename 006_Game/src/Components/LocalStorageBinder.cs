namespace Game.Components
{
	using Game.DevelopmentParameters;
	using Ixtarex.Engine.SaveSystem;
	using UnityEngine;
	using Util;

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
