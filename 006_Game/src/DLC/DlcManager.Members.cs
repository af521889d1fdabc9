using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game.DataTables;
using Game.DLC;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Manhattan;

namespace Game
{
	/// <summary>
	/// The DLC manager's settings, its mounting of installed assets and the waits for the assets
	/// that templates require.
	/// </summary>
	public partial class DlcManager
	{
		/// <summary>
		/// The DLC settings: a config bundle of the asset set, named "Settings".
		/// </summary>
		public class Settings : Bundle
		{
			public List<Bundle> MandatoryFiles = new List<Bundle>();
			public CachedParams CachedParamsData = new CachedParams();
			public IEnumerable<dynamic> DataFiles = new List<string>();
			public List<string> DataFilesLocalized = new List<string>();
			public List<LocalizationTableAsset> LocalizationTables = new List<LocalizationTableAsset>();
			public string Environment;
			public string HostBaseUri;
			public string HostBaseUriInternal;
			public string Prefix;
			public uint ToCVersion;

			/// <summary>
			/// The name an asset is mounted under: its name without extension.
			/// </summary>
			public static bool TryGetRealPath(string assetName, out string name)
			{
				name = Path.GetFileNameWithoutExtension(assetName);
				return !string.IsNullOrEmpty(name);
			}
		}


		/// <summary>
		/// The screens the DLC manager opens.
		/// </summary>
		private static class Screen
		{
			/// <summary>
			/// Tells the player a download failed; its button retries.
			/// </summary>
			public static Popup RetryPopup(Func<Task> onRetry) => new Popup { Name = "RetryPopup", OnAction = onRetry };
		}


		/// <summary>
		/// The names of the DLCs whose parameter rows are cached, and those rows by type.
		/// </summary>
		public class CachedParams
		{
			public class Rows<T> : List<T>
			{
				public bool IsLoaded { get; set; }
			}

			private readonly List<string> names = new List<string>();
			private readonly Dictionary<Type, object> rows = new Dictionary<Type, object>();

			public void Clear()
			{
				names.Clear();
				rows.Clear();
			}

			public void Add(string name) => names.Add(name);

			public Rows<T> Set<T>()
			{
				if (!rows.TryGetValue(typeof(T), out var set))
					rows[typeof(T)] = set = new Rows<T>();
				return (Rows<T>)set;
			}

			public T Get<T>(string id) where T : DLCData => Set<T>().FirstOrDefault(row => row.AssetName == id);
		}


		/// <summary>
		/// Seconds between two checks of the download state.
		/// </summary>
		private const double ProgressUpdatePeriodThrottle = 1d;

		/// <summary>
		/// The parts that asset bundles are installed with automatically.
		/// </summary>
		private static readonly Bundle.Part[] autoInstallParts = { Bundle.Part.Configs };

		private Settings settings;
		private DLCInstallationStrategy installationStrategy;
		private BranchingTablesAsset editedDataTable;
		private int retryCountForToc = 3;


		private LocalizationFormatterComponent lang() => GameApplication.Instance.GameDefinition?.GetComponents<LocalizationFormatterComponent>().FirstOrDefault();


		private bool IsMandatory(Asset asset) => asset.IsMandatory || MandatoryDlc.Contains(asset.Name);


		private static bool IsStreamingAsset(Asset asset) => asset is StreamingAsset;


		private static bool IsAssetInstalled(Asset asset) => asset.IsInstalled;


		/// <summary>
		/// Default groups are the assets whose names carry no DLC prefix; they are not installed
		/// automatically.
		/// </summary>
		public bool CheckIfGroupIsDefault(string assetName) => !assetName.Contains(DlcPrefix);


		/// <summary>
		/// An asset the installer reports installed is mounted again from its new file.
		/// </summary>
		public void HandleOnInstalled(string assetName)
		{
			var asset = assetSet.Resolve(assetName);
			if (asset != null)
				RemountAsset(asset);
		}


		private void MountDataTable(ILocalizedBundle localized, DataTablesBundle tables)
		{
			if (tables == null)
				return;
			MountConfigs.Instance.AllTables[tables.TableName] = tables;
			MountConfigs.Instance.IsLoaded = true;
		}


		private void UnmountAll()
		{
			foreach (var name in mountedDLCs.Keys.ToArray())
				Unmount(name);
			mountedDLCs.Clear();
		}


		/// <summary>
		/// The cultures whose localized file of the given table the bundle holds.
		/// </summary>
		private List<DataTables.Instance.Culture> GetParsedCultures(Bundle bundle, string tableName)
		{
			return DataTables.Instance.cultures.supportedCultures
				.Where(c => File.Exists(assetManager.MountedBundlePaths(tableName.Replace(LocalizationTables.AnyLocalePlaceholder, c.FullName))))
				.ToList();
		}


		private void UpdateStorageInfo()
		{
			Log.Info("DLCManager", $"DLC folder {assetManager.NameBasedMountedBundlePath()}");
		}


		/// <summary>
		/// Downloading ends when no installation is left.
		/// </summary>
		private void HandleFinishedState()
		{
			if (activeInstallations.Count == 0 && IsDownloading)
			{
				IsDownloading = false;
				OnDownloadStateChanged?.Invoke();
			}
		}


		private void ShowDlcMounted(Installation installation, Installation.FinishedEventData e)
		{
			if (!e.IsSucceeded)
				return;
			var name = installation.MainBundle?.name;
			OnDlcMounted?.Invoke(name);
			OnDlcMounted_Leaky?.Invoke(name);
		}


		private Action<string> GetPlaceholderHandler() => template => Log.Info("DLCManager", $"Placeholder shown until '{template}' is installed");


		/// <summary>
		/// Installs the asset a template requires, showing the placeholder meanwhile, and completes
		/// when it is installed. A template already requested or installed completes at once.
		/// </summary>
		public async Task TemplateRequired(string template, Action<string> placeholderHandler, CancellationToken cancellationToken = default)
		{
			var asset = assetSet.Resolve(template);
			if (asset == null || IsAssetInstalled(asset) || !RequestedDlcs.Add(template))
				return;

			placeholderHandler?.Invoke(template);
			var installation = Installation.ForContext(new AssetSet(new List<Asset> { asset }, new List<Locale>()));
			Installation.Register(installation);
			StartInstallation(installation);
			await installation.WaitForCompletionAsync(cancellationToken);
		}
	}
}
