using System.Collections.Generic;

namespace Game.Components
{
	/// <summary>
	/// The local-storage binders that components register to take part in local save handling.
	/// </summary>
	public static class SaveLocalStorageManager
	{
		private static readonly List<object> registeredBinders = new List<object>();

		public static void RegisterSaveData<T, K>(LocalStorageBinder<T, K> binder)
		{
			registeredBinders.Add(binder);
		}
	}
}
