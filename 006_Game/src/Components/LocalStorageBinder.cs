using Ixtarex.Engine;
using Newtonsoft.Json;

namespace Game.Components
{

	/// <summary>
	/// Keeps an owner's cached data (K) on the device under the owner's type name: in the secure
	/// store when encrypted, else in the app's preferences.
	/// </summary>
	public class LocalStorageBinder<T, K>
	{
		private readonly string key = typeof(T).Name;
		private readonly bool encrypted;

		/// <summary>
		/// The form the sound manager binds itself with: the owner and a flag.
		/// </summary>
		public LocalStorageBinder(T owner, bool encrypted)
		{
			this.encrypted = encrypted;
		}

		/// <summary>
		/// The data last kept for the owner; the default when none was kept.
		/// </summary>
		public K LoadCache()
		{
			string json = encrypted ? SecureStorage.GetValue(key) : AppPreferences.GetPreference(key, (string)null);
			return string.IsNullOrEmpty(json) ? default(K) : JsonConvert.DeserializeObject<K>(json);
		}

	    public void SaveCache(K item)
	    {
			string json = JsonConvert.SerializeObject(item);
			if (encrypted)
				SecureStorage.SaveValue(key, json);
			else
				AppPreferences.SetPreference(key, json);
		}
	}
}
