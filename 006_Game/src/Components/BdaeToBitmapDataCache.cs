using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IOPath = System.IO.Path;


namespace Game.Components
{
	/// <summary>
	/// BDAE to bitmap data cache:
	/// </summary>
	[Ixtarex.Engine.ComponentAttribute("Components/BdaeToBitmapDataCache", true)]
	public class BdaeToBitmapDataCache : global::Ixtarex.Engine.Component, global::Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Raised event when on cache invalidated:
		/// </summary>
		public event System.Action<string, BitmapData, BitmapData> OnCacheInvalidated;

		/// <summary>
		/// The fixed 2x resolution multipliers:
		/// </summary>
		public const int kResolutionMultiplier = 2;

		/// <summary>
		/// Gets the texture cache folder:
		/// </summary>
		/// <value>The texture cache folder.</value>
		private string TextureCacheFolder => IOPath.Combine(OS.GetPath("testcache"), "BdaeToBitmapCache");

		/// <summary>
		/// Gets the cache info file:
		/// </summary>
		/// <value>The cache info file.</value>
		private string CacheInfoFile => IOPath.Combine(this.TextureCacheFolder, "CacheInfo.json");

		/// <summary>
		/// The cache root:
		/// </summary>
		private GameObject CacheRoot;

		/// <summary>
		/// The cache:
		/// </summary>
		private readonly Dictionary<string, Ixtarex.Engine.UI.Flash.Display.BitmapData> cache = new Dictionary<string, Ixtarex.Engine.UI.Flash.Display.BitmapData>();

		/// <summary>
		/// The current version name:
		/// </summary>
		private string currentVersionName;

		/// <summary>
		/// Dunc when on start this instance:
		/// </summary>
		public override void OnStart()
		{
			// The folder must exist before files are read or subfolders are enumerated.
			if (this.FileSystem.DirectoryExists(this.TextureCacheFolder) == false)
			{
				this.FileSystem.CreateDirectory(this.TextureCacheFolder);
			}

			var cacheInfoContent = this.FileSystem.ReadText(this.CacheInfoFile);
			if (cacheInfoContent == null)
			{
				Log.Error("[BdaeToBitmapDataCache] CacheInfo file is missing !");
				// A missing file is parsed as an empty object, so the version falls back to the
				// default below.
				cacheInfoContent = "{}";
			}

			var cacheInfo = new SaveDataContext(this.FileSystem).FromTextScriptFormat(cacheInfoContent);
			if (cacheInfo.IsNull() || cacheInfo.ContainsKey("CacheInfo") == false)
			{
				Log.Error("[BdaeToBitmapDataCache] CacheInfo save data is invalid !");
			}

			// The cached version is read from the "CacheInfo" key.
			string currentCachedVersion = "CacheInfo".TryGetOrDefault(cacheInfo, string.Empty);
			this.ClearOutDatedFolders(currentCachedVersion);

			this.InitCaptureEnvironment();
		}

		private void ClearOutDatedFolders(string cacheFolder)
		{
			// The case-insensitive match means an unchanged version keeps every folder.
			if (string.Compare(cacheFolder, this.currentVersionName, true) == 0)
			{
				return;
			}

			foreach (var folderPath in this.FileSystem.EnumerateDirectoryPaths(this.TextureCacheFolder, string.Empty, true))
			{
				var folderName = IOPath.GetFileName(folderPath);
				// Otherwise, every subfolder is deleted except the one named for the current
				// version.
				if (string.Compare(folderName, this.currentVersionName, true) == 0)
				{
					continue;
				}

				Log.Debug("[BdaeToBitmapDataCache.OnStart] Delete folder: " + folderPath);
				this.FileSystem.DeleteDirectory(folderPath);
			}
		}

		private void ClearCache()
		{
			// One bitmap can sit under several keys; the set destroys each only once.
			var uniqueBitmapDatas = this.cache.Values.ToHashSet();
			foreach (var bitmapData in uniqueBitmapDatas)
			{
				bitmapData.Dispose();
			}

			this.cache.Clear();
		}

		protected override void OnDestroy()
		{
			this.ClearCache();

			if (this.CacheRoot.IsNotNull())
			{
				this.CacheRoot.Destroy();
				this.CacheRoot = null;
			}
		}

		/// <summary>
		/// Inits the capture environment:
		/// </summary>
		private void InitCaptureEnvironment()
		{
			// Removes any earlier capture root under the owner before a new one is made.
			var cachedContext = this.GameObject.Owner.FindChild("#BdaeToBitmapDataCache");
			if (cachedContext.IsNotNull())
			{
				cachedContext.Destroy();
			}

			Application app = this.GameObject.Owner as Application;
			// The owner must be an Application; the root is parented to its game camera's object.
			this.CacheRoot = GameObject.CreateNew("#BdaeToBitmapDataCache", app.GameBasedCameraComponent.GameObject);
			this.CacheRoot.SetActive(true, false, true);
		}

		/// <summary>
		/// Sets the cached data:
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="data">Data.</param>
		private void SetCachedData(string key, BitmapData data)
		{
			// A different bitmap under an existing key raises OnCacheInvalidated with old and new,
			// then destroys the old one unless another key still holds it. Storing the same
			// instance again does neither.
			if (this.cache.ContainsKey(key) && this.cache[key] != data)
			{
				OnCacheInvalidated?.Invoke(key, this.cache[key], data);
				if (this.cache.Values.Count(value => value == this.cache[key]) == 1)
					this.cache[key]?.Dispose();
			}

			// Each stored bitmap carries its cache key as its Uri.
			data.Uri = key;
			this.cache[key] = data;
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
				default: base.SetFastValue(token, level, value); break;
			}
		}
	}
}
