using Newtonsoft.Json.Linq;

namespace Game.Components
{
	/// <summary>
	/// The player's local save, kept by the world's PermanentComponentStorage: Local reads the
	/// values stored by key, LocalData the values the level end keeps, ForceSave writes the save
	/// at once. Without a storage, reads give the defaults and writes do nothing.
	/// </summary>
	public class PersistenceManager
	{
		public static PersistenceManager Instance { get; } = new PersistenceManager();

		public static PersistenceManager Local => Instance;

		public static PersistedLocalData LocalData { get; } = new PersistedLocalData();

		private static PermanentComponentStorage Storage => Find.First<PermanentComponentStorage>();

		/// <summary>
		/// The value stored under the key; defaultValue when there is none.
		/// </summary>
		public T Get<T>(string key, T defaultValue)
		{
			var token = Storage?.Get(key);
			return token == null || token.Type == JTokenType.Null ? defaultValue : token.ToObject<T>();
		}

		public void Set<T>(string key, T value) => Storage?.Set(key, JToken.FromObject(value));

		/// <summary>
		/// Keeps the data of every permanent component and writes the save file now.
		/// </summary>
		public void ForceSave()
		{
			var storage = Storage;
			if (storage == null)
				return;

			foreach (var component in Find.AllWithInterface<IPermanentComponent>())
				storage.MarkAsDirty(component.SerializedName);
			storage.Save();
		}
	}
}
