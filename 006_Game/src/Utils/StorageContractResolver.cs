using Newtonsoft.Json.Serialization;

namespace Game.Utils
{
	/// <summary>
	/// One shared resolver; StorageType can only be set, never read from outside.
	/// </summary>
	public class StorageContractResolver : DefaultContractResolver
	{
		public static readonly StorageContractResolver Instance = new StorageContractResolver();
		
		/// <summary>
		/// Do not ever assign to this field directly
		/// </summary>
		private TargetStorageType storageType;

		public TargetStorageType StorageType
		{
			set => storageType = value;
		}
	}
}
