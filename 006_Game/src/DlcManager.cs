/*
 * Downloads, installs and mounts DLC content for the game as a system that runs once a frame.
 * OnCreate builds the shared collections and completion sources, then Init starts an asset manager
 * that reports back through the delegate callbacks. A successful start downloads the table of
 * contents; when it is up to date, installed assets are mounted and the missing ones are queued as
 * automatic installations. Every installation goes through StartInstallation, is held in
 * activeInstallations and installationState, and is started by OnUpdate. Its finished handler
 * updates saved tables, mounts the result and trims cached localization files. Popups and the
 * debug clear command feed new requests into the same path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using static Ixtarex.Engine.World;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Newtonsoft.Json;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Util;
using Game.DataTables;
using Game.Tracking;
using Manhattan;


namespace Game
{
	[DependsOn(typeof(CaptainPlanet))]
	public partial class DlcManager : ISystem, IDLCAssetManagerDelagete
	{
		/// <summary>
		/// DlcPrefix filters asset names in OptionalDlc, and CharacterPostfix picks the character
		/// or content tracking name when an installation finishes.
		/// </summary>
		public const string DlcPrefix = "DLC";
		public const string CharacterPostfix = "Character";
		public const string ContentPostfix = "Content";
		private const string NullDlcName = "null";


		/// <summary>
		/// Names are dropped when an installation is cancelled with no progress or when it
		/// finishes; OnCreate and the clear command empty the set.
		/// </summary>
		private HashSet<string> RequestedDlcs = new HashSet<string>();

		/// <summary>
		/// When true at Init, the user id, environment, host and prefix come from the debug DLC
		/// tester, and both application ids get a ".debug" suffix.
		/// </summary>
		[Debug("DLC")]
		public static bool EnableDLC { get; set; }
		[Debug("DLC")]
		public static bool SimulateMobileConnection { get; set; }


		/// <summary>
		/// Base for the manager's failures. InitializationFailedException faults
		/// InitializationFinished, and TocDownloadFailedException faults TocAvailable and
		/// TocUpdateFinished.
		/// </summary>
		public class DlcException : Exception
		{
			public DlcException() { }
			public DlcException(string message) : base(message) { }
		}


		public class InitializationFailedException : DlcException
		{
			public InitializationFailedException() {}
		}


		public class TocDownloadFailedException : DlcException
		{
			public TocDownloadFailedException() {}
		}


		public class DlcDownloadFailedException : DlcException
		{
			public DlcDownloadFailedException() {}
		}


		public class DuplicatedInstallException : DlcException
		{
			public DuplicatedInstallException(string dlcName) : base($"Installation is already running for {dlcName}") {}
		}


		/// <summary>
		/// Resets DLC content to a fresh state: it deletes downloaded files, clears mount history,
		/// reinstalls the mandatory configs, waits for a table of contents if none is on disk, then
		/// restarts the app state.
		/// </summary>
		public void ClearDLCsCheat()
		{
			var dataManager = GameApplication.Instance.FindSystem<DataManager>();
			// Only a stored boxed true stops the reset; a missing key or any other value lets it
			// run.
			if (dataManager.SaveData.TryGetValue("clearing_dlc_with_data_in_progress", out var clearing) && clearing is bool clearProgress && clearProgress)
			{
				return;
			}

			RequestedDlcs.Clear();
			Log.Debug("DLCManager", "Clearing DLC directory... " + assetManager.NameBasedMountedBundlePath());
			// Only files are deleted; the directory tree under the mounted bundle path is left in
			// place.
			foreach (var file in Directory.GetFiles(assetManager.NameBasedMountedBundlePath(), "*.*", SearchOption.AllDirectories))
			{
				Log.Debug("DLCManager", "Removing " + file);
				File.Delete(file);
			}

			Log.Debug("DLCManager", "Clearing mounted DLC mouting history...");
			dataManager.SaveData["dlc_mounted_mount_data"] = null;
			dataManager.SaveData[assetManager.DLCMountFile.ToString()] = null;
			UnmountAll();
			settings.CachedParamsData.Clear();
			// CachedParamsData is rebuilt to hold just the mandatory file names, so anything
			// cached for optional DLCs is forgotten.
			foreach (var item in settings.MandatoryFiles)
			{
				settings.CachedParamsData.Add(item.name);
				Log.Debug("DLCManager", $"Mandatory File {item.name}");
			}
			dataManager.SaveData["dlc_mandatory_files"] = null;

			Log.Debug("DLCManager", "Installing mandatory assets");
			// StartInstallation files this under its main bundle name, and OnUpdate starts it on
			// the next frame.
			var installation = Installation.ForContext(assetManager.CurrentConfigData);
			Installation.Register(installation);
			StartInstallation(installation);

			Log.Debug("DLCManager", "Checking for TOC");
			var tocFilePath = assetManager.FileInMountedDirectory(assetManager.TocFile);
			if (!File.Exists(tocFilePath))
			{
				Log.Debug("DLCManager", "Toc file does not exist, downloading toc file: " + assetManager.TocUri());
				assetManager.StopManager();
				// Blocks the calling thread until OnTocIsUpToDate completes the task. If
				// OnTocUpdateFailed faults it, Wait throws an AggregateException and the state
				// change below is skipped.
				TocUpdateFinished.Wait();
			}

			GameApplication.Instance.GameDefinition.ChangeState<AppInitState>();
		}


		/// <summary>
		/// Removes every subscriber that WhenDlcMounted added, one delegate at a time, which leaves
		/// the event null. The null check is needed because GetInvocationList cannot be called on
		/// an event with no handlers.
		/// </summary>
		public void ClearMountHandlers()
		{
			if (OnDlcMounted_Leaky == null)
				return;
			foreach (var dlc in OnDlcMounted_Leaky.GetInvocationList())
				OnDlcMounted_Leaky -= (Action<string>)dlc;
		}


		/// <summary>
		/// Looks the system up on every access; nothing is cached here.
		/// </summary>
		public static DlcManager Instance => GameApplication.Instance.FindSystem<DlcManager>();

		/// <summary>
		/// The names of the DLCs mounted now.
		/// </summary>
		public static ICollection<string> ActiveDlcs => Instance.mountedDLCs.Keys;


		/// <summary>
		/// Lazily yields the settings' mandatory file names, read from settings each time the
		/// sequence is enumerated.
		/// </summary>
		public IEnumerable<string> MandatoryDlc
		{
			get
			{
				foreach (var file in settings.MandatoryFiles)
					yield return file.name;
			}
		}


		/// <summary>
		/// Yields asset names that contain "DLC" (case-sensitive) and that IsMandatory rejects,
		/// taken from the current assetSet when enumerated.
		/// </summary>
		public IEnumerable<string> OptionalDlc
		{
			get
			{
				foreach (var f in assetSet)
				{
					if (f.Name.Contains(DlcPrefix) && !IsMandatory(f))
						yield return f.Name;
				}
			}
		}


		/// <summary>
		/// Getting this blocks until initialization completes, and throws if it failed. Each
		/// subscription adds a handler to OnDlcMounted_Leaky, and disposing the subscription
		/// removes it.
		/// </summary>
		public IObservable<string> WhenDlcMounted
		{
			get
			{
				InitializationFinished.Wait();
				return Observable.FromEvent<string>(h => OnDlcMounted_Leaky += h, h => OnDlcMounted_Leaky -= h);
			}
		}


		/// <summary>
		/// Set from MountConfigs in OnInitializationOk and set to true by every MountAsset. In
		/// OnUpdate it chooses between verifying mounted bundles and the throttled download-state
		/// check.
		/// </summary>
		private bool isInited;
		private AssetManager assetManager;
		private AssetSet assetSet;
		/// <summary>
		/// Sums frame times until ProgressUpdatePeriodThrottle is reached, then is reset to zero.
		/// </summary>
		private double accumulatorThrottle;
		/// <summary>
		/// Each source backs one of the public tasks and can be completed once. A second SetResult
		/// or SetException on the same source throws.
		/// </summary>
		private TaskCompletionSource<bool> initializationCompletionSource;
		private TaskCompletionSource<bool> tocAvailableCompletionSource;
		private TaskCompletionSource<bool> tocUpdateCompletionSource;
		/// <summary>
		/// Real path name mapped to the mounted asset's absolute path. MountAsset fills it, and
		/// OnUpdate removes entries whose file has disappeared.
		/// </summary>
		private Dictionary<string, string> mountedDLCs;
		/// <summary>
		/// Names of assets queued for automatic installation, without duplicates; OnUpdate searches
		/// it for skin-set replacements.
		/// </summary>
		private List<string> DLCMountHistory;
		/// <summary>
		/// Keyed by main bundle name, so a new installation for the same name replaces the one held
		/// before.
		/// </summary>
		private Dictionary<string, Installation> activeInstallations;
		/// <summary>
		/// Membership on finish decides whether the localization cache trimming in
		/// Installation_OnFinished runs.
		/// </summary>
		private HashSet<Installation> automaticInstallations;
		/// <summary>
		/// Installation ids. Add returning false makes a repeated cancel a no-op; the id is
		/// consumed when the installation finishes while downloading.
		/// </summary>
		private HashSet<string> cancelledInstallations;
		private List<string> inactiveInstallations;
		/// <summary>
		/// Installation id mapped to its latest progress value; it is only touched under a lock on
		/// itself.
		/// </summary>
		private Dictionary<string, ulong> progresses;

		/// <summary>
		/// StartInstallation sets Idle, and the started and progress events set Started. The entry
		/// is removed when the installation finishes.
		/// </summary>
		private enum InstallationState
		{
			Idle,
			Started,
			Paused,
		}


		private Dictionary<Installation, InstallationState> installationState;

		public Task InitializationFinished { get; private set; }
		public Task TocAvailable { get; private set; }
		private Task TocUpdateFinished { get; set; }
		/// <summary>
		/// Set to true by any started event. It is cleared only in OnUpdate's throttled branch,
		/// once no installation shows progress or a downloaded or installed state.
		/// </summary>
		public bool IsDownloading { get; private set; }
		public event Action OnDownloadStateChanged;
		public event Action<string> OnDlcMounted;
		/// <summary>
		/// Backs WhenDlcMounted, whose subscriptions attach and detach here; ClearMountHandlers
		/// empties it.
		/// </summary>
		private event Action<string> OnDlcMounted_Leaky;


		public bool IsAutomaticDownloadEnabled { get; set; }

		/// <summary>
		/// The step the running installation is at, as DLCInstallationStrategy reports it.
		/// </summary>
		public EventLockStep eventLockStep;

		/// <summary>
		/// The DLC state the game was last told of.
		/// </summary>
		public GameDLCStep DLCStep { get; private set; }

		public void SetDLCStep(GameDLCStep step) => DLCStep = step;


		/// <summary>
		/// True only when the asset manager is initialized and its version equals the settings'
		/// table-of-contents version.
		/// </summary>
		public bool IsDownloadAvaiable => assetManager.IsInitialized && assetManager.Version == settings.ToCVersion;

		public List<Installation> ActiveInstallations { get; private set; }


		/// <summary>
		/// Requires an installationState entry; the indexer throws for an installation that never
		/// went through StartInstallation.
		/// </summary>
		private void ContinueInstallation(Installation installation)
		{
			if (installation.IsFinished)
				return;

			// OnUpdate calls this every frame for installations with no progress, so a Started one
			// is left alone rather than restarted.
			if(installationState[installation] == InstallationState.Started)
				return; // Installation proccess can be issued more than one time... lets give some initial time to finish!

			// A paused installation resumes where it stopped; any other one is started.
			if(installation.IsPaused)
				installation.Resume();
			else
				installation.Start();
		}


		/// <summary>
		/// Hands an installation to the manager: its events reach the handlers below, it is kept
		/// under its DLC's name until it finishes, and OnUpdate starts it while it has no progress.
		/// </summary>
		private void StartInstallation(Installation installation)
		{
			installation.OnStarted += Installation_OnStarted;
			installation.OnProgress += Installation_OnProgress;
			installation.OnFinished += Installation_OnFinished;
			// The strategy is created in OnCreate and shared by all installations.
			installation.SetInstallationStrategy(installationStrategy);
			installationState[installation] = InstallationState.Idle;
			// A later installation with the same main bundle name replaces this entry.
			activeInstallations[installation.MainBundle.name] = installation;
		}


		/// <summary>
		/// Registers an unknown installation and starts it at once. After a failed TryGetValue,
		/// state holds default(InstallationState), which is Idle, so the new one is continued. A
		/// known one is continued only while Idle.
		/// </summary>
		public void ForceInstallation(Installation installation)
		{
			InstallationState state;
			if (!installationState.TryGetValue(installation, out state))
				StartInstallation(installation);

			if(state == InstallationState.Idle)
				ContinueInstallation(installation);
		}


		/// <summary>
		/// Matches by substring of the main bundle name. SingleOrDefault throws if more than one
		/// matches, for example "DLC_A" against both "DLC_A" and "DLC_AB".
		/// </summary>
		private void CancelInstallation(string dlcName)
		{
			var installation = activeInstallations.Values.SingleOrDefault(i => i.MainBundle.name.Contains(dlcName));
			if (installation != null)
				CancelInstallation(installation);
		}


		/// <summary>
		/// Runs once per installation id. While downloading, an installation with no progress is
		/// dropped from the requested names and cancelled if idle or unheld. The state switch below
		/// then settles the rest.
		/// </summary>
		public void CancelInstallation(Installation installation)
		{
			if (!cancelledInstallations.Add(installation.Id))
				return;

			var dlcName = installation.MainBundle.name;
			if (IsDownloading)
			{
				if (installation.Progress == 0f)
				{
					// An installation that cannot be cancelled is still tracked, as a background
					// download.
					if(!installation.CanBeCancelled)
						Track(GameTrackingComponent.DlcAssetName.Background);

					RequestedDlcs.Remove(dlcName);

					if(!installationState.ContainsKey(installation) || installationState[installation] == InstallationState.Idle)
						installation.Cancel();
				}

				Track(GameTrackingComponent.DlcAssetName.Cancel);
			}

			// Enum.TryParse matches the name case-sensitively, so "Cancel" tracks and "cancel"
			// does not.
			GameTrackingComponent.DlcAssetName assetName;
			// A bundle whose name is a DlcAssetName member is tracked under it; any other pack is
			// cancelled untracked.
			if(Enum.TryParse(dlcName, out assetName))
				Track(assetName);

			// One already finished is no longer held and is skipped.
			if (!installationState.ContainsKey(installation))
				return;

			// Idle and Paused installations are cancelled. A Started one is only resumed when it
			// cannot be cancelled, and is otherwise left running.
			switch (installationState[installation])
			{
				case InstallationState.Idle:
					installation.Cancel();
					break;

				case InstallationState.Started:
					if(!installation.CanBeCancelled)
						installation.Resume();
					break;

				case InstallationState.Paused:
					installation.Cancel();
					break;
			}
		}


		/// <summary>
		/// Marks the installation Started, so ContinueInstallation stops reissuing Start for it,
		/// and tells listeners a download is under way.
		/// </summary>
		private void Installation_OnStarted(object sender, Installation.StartedEventData e)
		{
			IsDownloading = true;
			OnDownloadStateChanged?.Invoke();
			installationState[(Installation) sender] = InstallationState.Started;
		}


		/// <summary>
		/// Any progress event also marks the installation Started, covering one that reports
		/// progress before its start event.
		/// </summary>
		private void Installation_OnProgress(object sender, Installation.ProgressEventData e)
		{
			var currentInstallation = (Installation) sender;
			lock (progresses)
			{
				progresses[currentInstallation.Id] = e.Progress.CurrentValue;
			}
			installationState[(Installation) sender] = InstallationState.Started;
		}

		/// <summary>
		/// Tracks the result, releases all bookkeeping for the installation, merges saved DLC table
		/// rows on success, mounts what was installed, and trims cached localization files for
		/// automatic installs.
		/// </summary>
		private void Installation_OnFinished(object sender, Installation.FinishedEventData e)
		{
			var installation = (Installation)sender;
			var succeeded = e.Result.IsSucceeded;

			// Tracking uses the result as reported, before a cancellation turns it into a failure
			// further down.
			if (succeeded)
			{
				Track(installation.MainBundle.name.Contains(CharacterPostfix) ? GameTrackingComponent.DlcAssetName.Success_Character : GameTrackingComponent.DlcAssetName.Success_Content);
			}
			else
			{
				var error = e.Result;
				Track(installation.MainBundle.name.Contains(CharacterPostfix) ? GameTrackingComponent.DlcAssetName.Error_Character : GameTrackingComponent.DlcAssetName.Error_Content, error);
			}

			// Remove returns whether this was an automatic installation, and the cache trimming
			// below needs that answer.
			var wasAutomaticAssetNotInstalled = automaticInstallations.Remove(installation);

			lock (progresses)
			{
				progresses.Remove(installation.Id);
			}

			var dlcName = installation.MainBundle.name;

			if (IsDownloading)
			{
				// The cancelled id is consumed only while downloading. An installation cancelled
				// after downloading stopped keeps its id and its reported result.
				if (cancelledInstallations.Remove(installation.Id))
				{
					inactiveInstallations.RemoveAll(s => s == installation.MainBundle.name);
					succeeded = false;
				}
			}

			// This check sees the rewritten result: a cancelled installation was turned into a
			// failure above, so it skips caching and table updates even though it was tracked as a
			// success.
			if (succeeded)
			{
				// A streaming asset is cached under its name; any other successful bundle clears
				// the whole mounter cache.
				if(IsStreamingAsset(installation.MainBundle))
				{
					CaptainPlanetMounter.Instance.Cache(dlcName, false);
				}
				else
				{
					CaptainPlanetMounter.Instance.ClearCache();
				}
			}

			RequestedDlcs.Remove(installation.MainBundle.name);

			// Once removed from both maps, ContinueInstallation would throw for this installation,
			// and CancelInstallation returns before its state switch.
			activeInstallations.Remove(dlcName);
			installationState.Remove(installation);

			var dataManager = GameApplication.Instance.FindSystem<DataManager>();

			if (succeeded)
			{
				// Only a Configs-part bundle that is a data table bundle for the "dlcs" table
				// updates save data here.
				switch (installation.MainBundle.part)
				{
					case Bundle.Part.Configs:
						if (installation.MainBundle is IDataTableBundle table)
						{
							List<(string, object)> updateList;
							switch (table.TableName)
							{
								case "dlcs":
									var list = DataTables.Instance.dlcs;
									var tables = DataTables.Instance.tables;
									foreach (var tab in tables)
									{
										// A table qualifies when the dlcs list yields it as saved
										// data, the list is dirty for this bundle, and the item
										// may be saved.
										if (list.GetTable(tab.Key) is ISavedData<long> t1 && list.IsDirty(table) && SavedData.CanSaveItem(t1)) // Saved table
										{
											if (dataManager.SaveData.ContainsKey(t1.SavedData))
											{
												Log.Info("DLCManager", $"DLC SAVE DATA RESOLVED {dataManager.SaveData[t1.SavedData].GetType()}");
												updateList = new List<(string, object)>();
												Log.Info("DLCManager", $"DLC SAVE DATA RESOLVED {dataManager.SaveData[t1.SavedData].GetType()}");
												var dict = (IDictionary)dataManager.SaveData[t1.SavedData];
												foreach (var item in dict.Values)
												{
													// Each saved row's key is read by reflection from
													// its RowId property.
													dynamic rowId = item.GetType().GetProperty("RowId").GetValue(item, null);
													var currentDlcTable = settings.DataFiles.SingleOrDefault(p => p.name == t1.SavedData);
													Bundle.Part newestPart;
													// A row gets an update only when the bundle has a
													// newest part for the matching data file; the JSON
													// for that part and row is queued.
													if(installation.MainBundle.TryGetNewestPart(currentDlcTable, out newestPart))
														updateList.Add((rowId, table.GetPartJson(newestPart, rowId)));
												}

												// PopulateObject merges the JSON into the existing
												// row object in place. Keys that are not in the
												// saved dictionary are logged and skipped.
												foreach (var item in updateList)
												{
													if (t1 is ICommitable commitEvent)
														commitEvent.OnPreCommit(new PreCommit(item.Item1));
													if (dict.Contains(item.Item1))
														JsonConvert.PopulateObject((string)item.Item2, dict[item.Item1]);
													else
														Log.Error("DLCManager", $"[DESIGN_ERROR] Unknown Key: '{item.Item1}' In the DLC: '{installation.MainBundle.name}' For the table: '{table.TableName}'");
												}
											}
										}
									}
									break;
							}
						}
						break;
				}
			}

			// A data table bundle mounts only on success, while asset bundles and streaming assets
			// are remounted whether or not the installation succeeded.
			if (installation.MainBundle is IDataTableBundle bundle && succeeded)
				MountDataTable(bundle as ILocalizedBundle, bundle as DataTablesBundle);
			else if (installation.MainBundle is AssetBundle || installation.MainBundle is StreamingAsset)
				MountAsset(installation.MainBundle);

			var dlcDataCached = settings.CachedParamsData.Set<DLCData>();
			var isCachedBundle = dlcDataCached.Exists((DLCData data) => data.AssetName == installation.MainBundle.name);
			// Trimming runs for a successful automatic installation whose bundle is either a
			// cached, loaded DLCData entry or a data table bundle.
			if (wasAutomaticAssetNotInstalled && succeeded && (isCachedBundle && dlcDataCached.IsLoaded || installation.MainBundle is IDataTableBundle))
			{
				DataTables.Data data;
				var isPending = DataTables.Instance.IsPending(installation, out data);

				if (isPending)
				{
					var dlcData = settings.CachedParamsData.Get<DLCData>(installation.MainBundle.name);
					// Returning here also skips HandleFinishedState and ShowDlcMounted for this
					// installation.
					if (dlcData == null)
					{
						Log.Error($"Can not find DLCData object with id {installation.MainBundle.name}");
						return;
					}

					ulong totalSize = 0;
					foreach (var outPath in settings.LocalizationTables)
					{
						var parsedCultures = GetParsedCultures(installation.MainBundle, outPath.name);
						var relative = assetManager.MountedBundlePaths(outPath.name);
						// Prefers the mounted copy of the localization table and falls back to the
						// download directory.
						if (!relative.FromRelativeUri().Exists)
							relative = assetManager.DownloadBundlePaths(outPath.name);

						if(relative.FromRelativeUri().Exists)
						{
							// An entry missing from the table of contents adds zero to the total.
							var size = assetManager.TocVersion.GetEntry(Path.GetFileName(relative), Toc.VFSBundlePrefix)?.size ?? 0;
							totalSize += size;

							foreach (var culture in DataTables.Instance.cultures.supportedCultures)
							{
								if (parsedCultures.Contains(culture))
									continue;

								// Files for supported cultures not in the parsed list are deleted,
								// with the locale placeholder replaced by each culture's full
								// name.
								var cultureRelative = relative.Replace(LocalizationTables.AnyLocalePlaceholder, culture.FullName);
								var path = cultureRelative.FromRelativeUri();
								if (path.Exists)
								{
									path.Delete();
								}
							}
						}
					}

					// For example, localization tables totalling 5000 with an AssetSize of 3000
					// cache 2000; equal sizes give 0, and nothing is cached.
					var cachedSize = totalSize - dlcData.AssetSize;

					if(cachedSize > 0)
						dlcData.Cache(cachedSize);
				}
			}

			HandleFinishedState();
			ShowDlcMounted(installation, e);

		}


		/// <summary>
		/// Mounts the installed assets of the set; one not installed yet has no file to mount.
		/// </summary>
		private void MountContext(AssetSet context)
		{
			// IsAssetInstalled filters the set before anything is loaded.
			foreach (var asset in context.Where(IsAssetInstalled))
			{
				// Only plain bundles are logged; data table bundles mount silently.
				if(asset is Bundle && !(asset is IDataTableBundle))
					Log.Info("DLCManager", "DLC Mount " + asset.Name);
				MountAsset(asset);
			}
		}


		/// <summary>
		/// Unmount only unloads on Android and iOS, but MountAsset replaces the mountedDLCs entry
		/// on every platform.
		/// </summary>
		public void RemountAsset(Asset asset)
		{
			Unmount(asset.Name);
			MountAsset(asset);
		}


		private void MountAsset(Asset asset)
		{
			// The interface case comes first, so a data table bundle that is also a Bundle is
			// mounted as a table. Any unknown asset type throws.
			switch (asset)
			{
				case IDataTableBundle table:
					MountDataTable(table as ILocalizedBundle, table as DataTablesBundle);
					break;
				case Bundle bundle:
					bundle.AbsolutePath.LoadBundle();
					break;
				case StreamingAsset streamingAsset:
					StreamingAssetMounter.Instance.MountAsset(streamingAsset.AbsolutePath);
					break;
				default:
					throw new Exception($"Unknown Asset for mounting {asset.Name}");
			}

			// Remove before Add replaces an earlier mount under the same real name; Add alone
			// would throw on the duplicate key.
			if (Settings.TryGetRealPath(asset.Name, out var name))
			{
				mountedDLCs.Remove(name);
				mountedDLCs.Add(name, asset.AbsolutePath);
			}

			isInited = true; // One Dlc Mounted at least
		}


		/// <summary>
		/// Acts only on Android and iOS, only for a mapped name whose file exists. The entry stays
		/// in mountedDLCs.
		/// </summary>
		private void Unmount(string assetName)
		{
			if (Settings.TryGetRealPath(assetName, out var name) && mountedDLCs.TryGetValue(name, out var bundlePath))
			{
				if (new[] { PlatformInfo.PlatformType.Android, PlatformInfo.PlatformType.iOS }.Contains(PlatformInfo.CurrentPlatform))
				{
					Log.Info("DLCManager", "Unloading bundle " + assetName);
					if (bundlePath.Exists())
					{
						Log.Info("DLCManager", "Unloading file exists " + assetName);
						var bundle = Manhattan.Bundle.Load(bundlePath);
						bundle.Unload();
					}
				}
			}
		}


		/// <summary>
		/// Mounts what is installed and queues the rest. The loop runs once: it breaks after
		/// success or after logging an error. In development builds the exception propagates
		/// instead.
		/// </summary>
		private void MountInstalledAssets()
		{
			Asset[] assetsToMount = assetSet.ToArray();

			string remainingAssets = string.Join(",", assetsToMount.Select(a => a.Name));
			Log.Info("DLCManager", "DLC Mounting " + remainingAssets);

			MountContext(assetSet);

			// Add the rest of dlcs to the queue for installation
			while (true)
				try
				{
					AddUninstalledAssetsToQueue();
					break;
				}
				catch (Exception) when (PlatformInfo.IsDevelopment)
				{
					throw;
				}
				catch (Exception e)
				{
					Log.Error("DLCManager", "Error while building installation queue: " + e);
					break;
				}
		}


		/// <summary>
		/// Queues an automatic installation for each uninstalled asset bundle or streaming asset
		/// that has no held installation, or only a failed one.
		/// </summary>
		private void AddUninstalledAssetsToQueue()
		{
			foreach (var asset in assetSet)
				if (!IsAssetInstalled(asset) && (asset is AssetBundle || asset is StreamingAsset))
					if (!activeInstallations.TryGetValue(asset.Name, out var installation) || installation.State == Installation.InstallationState.Failed)
					{
						if(!DLCMountHistory.Contains(asset.Name))
							DLCMountHistory.Add(asset.Name);
						// Picks the first auto-install part whose download file already exists,
						// and otherwise the first part; First throws if there are no parts.
						var selectedPart = autoInstallParts.FirstOrDefault(p => File.Exists(asset.GetUriInDownloadDirectory(p)));

						if (selectedPart == default)
							selectedPart = autoInstallParts.First();

						List<Asset> assets = new List<Asset>();
						// If even the first part equals default, the asset list stays empty.
						if (selectedPart != default)
						{
							assets.Add(asset);
							// A retry reuses the failed installation's assets after its first. A
							// fresh one adds the asset's dependencies without duplicates.
							if (installation != null && installation.State == Installation.InstallationState.Failed)
								assets.AddRange(installation.Assets.Skip(1));
							else
								if (!asset.IsInstalled)
									assetManager.Dependencies(asset).ForEach(op => { if (!assets.Contains(op)) assets.Add(op); });
								else
									Log.Debug("DLCManager", "Dependency found installed!");
						}

						var i = Installation.ForContext(new AssetSet(assets, new List<Locale>()));
						Log.Info("DLCManager", $"DLC Auto Installation Item {asset.Name}");
						Installation.Register(i);
						automaticInstallations.Add(i);
						StartInstallation(i);
					}
		}


		/// <summary>
		/// Each call uses one retry and polls the asset manager; at zero retries it does nothing.
		/// </summary>
		public void RetryToc()
		{
			if (retryCountForToc > 0)
			{
				retryCountForToc--;
				assetManager.Poll();
			}
		}


		/// <summary>
		/// Turns the debug DLC environment off before running the reset on the live system.
		/// </summary>
		[Debug("DLC")]
		public static void ClearDLCs()
		{
			EnableDLC = false;
			Action internalClearCommand = GameApplication.Instance.FindSystem<DlcManager>().ClearDLCsCheat;
			internalClearCommand();
		}


		/// <summary>
		/// All collections and completion sources exist before Init passes this manager to the
		/// asset manager as its delegate, so the callbacks find them in place.
		/// </summary>
		void ISystem.OnCreate()
		{
			assetSet = new AssetSet();
			mountedDLCs = new Dictionary<string, string>();
			DLCMountHistory = new List<string>();
			activeInstallations = new Dictionary<string, Installation>();
			ActiveInstallations = new List<Installation>();
			installationState = new Dictionary<Installation, InstallationState>();
			automaticInstallations = new HashSet<Installation>();
			cancelledInstallations = new HashSet<string>();
			inactiveInstallations = new List<string>();
			progresses = new Dictionary<string, ulong>();
			initializationCompletionSource = new TaskCompletionSource<bool>();
			InitializationFinished = initializationCompletionSource.Task;
			tocAvailableCompletionSource = new TaskCompletionSource<bool>();
			TocAvailable = tocAvailableCompletionSource.Task;
			tocUpdateCompletionSource = new TaskCompletionSource<bool>();
			TocUpdateFinished = tocUpdateCompletionSource.Task;
			RequestedDlcs.Clear();
			assetManager = new AssetManager(new DLCAssetManagerStrategy(this));
			installationStrategy = new DLCInstallationStrategy(this);
			// The manager starts before its first update.
			Init();
		}


		/// <summary>
		/// The asset manager advances its checks, downloads and installations once a frame.
		/// </summary>
		private void ContinueAssetManager() => assetManager.Update();


		/// <summary>
		/// Chooses settings, builds the localized data file names, picks credentials (overridden
		/// when EnableDLC is set) and starts the asset manager.
		/// </summary>
		private void Init()
		{
			var capturePlanet = GameApplication.Instance.FindSystem<CaptainPlanet>();
			// Without a Settings config in the set (no table of contents yet), the manager starts
			// with the default settings.
			settings = (Settings)assetSet.Configs.FirstOrDefault(a => a.name == "Settings") ?? new Settings();
			settings.DataFiles = new List<string>();
			settings.DataFilesLocalized = new List<string>();
			// With no language list, no localized names are added. Otherwise each localization
			// table adds one name per language, so two languages and one table give two names.
			string[] languages = lang()?.SupportedLanguages?.ToArray() ?? new string[0];
			foreach (LocalizationTableAsset localizations in settings.LocalizationTables)
			{
				settings.DataFilesLocalized.AddRange(from l in languages select localizations.name.Replace(LocalizationTables.AnyLocalePlaceholder, l));
			}

			string userId = capturePlanet.AnonymousCredential;
			string applicationGoogleBundle = GameApplication.Instance.BundleId;
			string applicationAppleId = GameApplication.Instance.BundleId;

			if (EnableDLC)
			{
				userId = GameApplication.Instance.FindSystem<DebugShortcutManager>().DlcTester.UserId;

				settings.Environment = GameApplication.Instance.FindSystem<DebugShortcutManager>().DlcTester.Environment;
				settings.HostBaseUriInternal = settings.HostBaseUri;
				// The configured host is kept in HostBaseUriInternal while the tester's address is
				// used for initialization.
				settings.HostBaseUri = GameApplication.Instance.FindSystem<DebugShortcutManager>().DlcTester.CdnAddress;
				settings.Prefix = "DLC_1_4";
				applicationGoogleBundle += ".debug";
				applicationAppleId += ".debug";
			}

			// Enum.Parse throws for an environment name that is not a member; a null environment
			// passes null.
			assetManager.Init(
				this,
				userId,
				settings.ToCVersion,
				applicationGoogleBundle,
				applicationAppleId,
				// Force non production environment for debug purposes
				settings.Environment != null ? (Manhattan.Environment?)Enum.Parse(typeof(Manhattan.Environment), settings.Environment) : null
			);

			// After initialization the host is set back from HostBaseUriInternal.
			settings.HostBaseUri = settings.HostBaseUriInternal;
			UpdateStorageInfo();
		}


		/// <summary>
		/// While downloading, every held installation is recorded as inactive and each unfinished,
		/// uncancelled one is paused. Every mounted path is then unloaded.
		/// </summary>
		void ISystem.OnDestroy()
		{
			if (IsDownloading)
			{
				inactiveInstallations.AddRange(activeInstallations.Keys);
				foreach (var installation in activeInstallations.Values)
				{
					if (!installation.IsFinished)
						if (!cancelledInstallations.Contains(installation.Id))
							installation.Pause();
				}
			}
			foreach (var kvp in mountedDLCs)
				kvp.Value.LoadBundle().Unload();
		}


		/// <summary>
		/// Blocks on the download result, and AssertOk throws on failure. A switched-to-update
		/// context is handled directly as an up-to-date table of contents.
		/// </summary>
		private void DownloadToc()
		{
			var result = assetManager.DownloadToC().Result;
			var contextUpdate = result.AssertOk();

			if (contextUpdate is Manhattan.SwitchedToUpdateContext)
			{
				IDLCAssetManagerDelagete delegat = this;
				delegat.OnTocIsUpToDate((Manhattan.SwitchedToUpdateContext)contextUpdate);
			}
		}


		/// <summary>
		/// Completing the task releases WhenDlcMounted callers before the table-of-contents
		/// download starts.
		/// </summary>
		void IDLCAssetManagerDelagete.OnInitializationOk()
		{
			isInited = MountConfigs.Instance.IsLoaded;

			initializationCompletionSource.SetResult(true);
			DownloadToc();
		}


		/// <summary>
		/// Faults InitializationFinished, so WhenDlcMounted and other waiters throw.
		/// </summary>
		void IDLCAssetManagerDelagete.OnInitializationFailed(Manhattan.Result result)
		{
			var exception = new InitializationFailedException();
			Log.Error("DLCManager", $"{Enum.Parse(typeof(ResultCode), result.ErrorCode)}", exception);
			initializationCompletionSource.SetException(exception);
		}


		/// <summary>
		/// Downloads the fresh table of contents asynchronously; mounting happens later in
		/// OnTocIsUpToDate, not in this callback.
		/// </summary>
		void IDLCAssetManagerDelagete.OnTocUpdateAvailable(Manhattan.UpdateContext updateContext)
		{
			Log.Info("DLCManager", "Downloading");
			Track(GameTrackingComponent.DlcAssetName.Update);

			// An Ok result is only logged, a cancelled one is ignored, and an error is tracked and
			// logged.
			updateContext.DownloadFreshToc(result =>
			{
				switch (result.Status)
				{
					case Manhattan.Result.Status.Ok:
						Log.Info("DLCManager", "Download OK");
						break;
					case Manhattan.Result.Status.Cancelled:
						break;
					case Manhattan.Result.Status.Error:
						Track(GameTrackingComponent.DlcAssetName.NotAvailable, result as Manhattan.Result.Error);
						Log.Error("DLCManager", $"{Enum.Parse(typeof(ResultCode), result.ErrorCode)}");
						break;
				}
			});
		}


		void IDLCAssetManagerDelagete.OnTocIsUpToDate(Manhattan.SwitchedToUpdateContext updateContext)
		{
			// TrySetResult inside the message also completes initialization if it is still
			// pending. The logged value is true only when it had already been completed.
			Log.Info("DLCManager", $"Download OK, mounting contents! (TocDownload Request Sent: {initializationCompletionSource != null && !initializationCompletionSource.TrySetResult(true)})");
			Track(GameTrackingComponent.DlcAssetName.Success);

			// SetResult throws if the source was already completed, so this handler can run to
			// completion only once per manager.
			tocUpdateCompletionSource.SetResult(true);
			if (!tocAvailableCompletionSource.TrySetResult(true))
				Log.Error("DLCManager", $"Program Error! Can not update TocAvailable");

			// The set is the table of contents': its installed assets are mounted, the others queued.
			assetSet = assetManager.GetAssets(CommonAssetSelector.All, null);
			MountInstalledAssets();
		}


		/// <summary>
		/// Faults both table-of-contents tasks and throws if TocAvailable was already completed.
		/// The retry popup appears only when there is no update completion source.
		/// </summary>
		void IDLCAssetManagerDelagete.OnTocUpdateFailed(Manhattan.Result result)
		{
			var exception = new TocDownloadFailedException();
			Log.Error("DLCManager", $"{Enum.Parse(typeof(ResultCode), result.ErrorCode)}", exception);

			var isInitiallyDownloaded = tocUpdateCompletionSource == null;
			tocUpdateCompletionSource?.SetException(exception);
			if (!tocAvailableCompletionSource.TrySetException(exception))
				throw new Exception("Program Error! Can not update TocAvailable");

			if (isInitiallyDownloaded)
			{
				var popup2 = Screen.RetryPopup(() => {
					RetryToc();
					return Task.CompletedTask;
				});
				UIHelpers.Instance.PushSilentPopup(popup2);
			}
		}


		/// <summary>
		/// Advances the asset manager, starts installations with no progress, then either verifies
		/// mounts or, before anything is mounted, checks whether downloading has stopped.
		/// </summary>
		void ISystem.OnUpdate(double dt)
		{
			ContinueAssetManager();
			var activeSessionsCount = activeInstallations.Count;
			// The counter starts at the number of held installations, so the loop stops only after
			// that many visits.
			foreach (var behaviours in activeInstallations.Where(a => a.Value.State == Installation.InstallationState.NotInstalled && a.Value.Progress == 0))
			{
				var installation = behaviours.Value;

				ContinueInstallation(installation);
				if (installation.State == Installation.InstallationState.Installed)
					Log.Info("DLCManager", "Installation already cached!");
				else
					MountContext(behaviours.Value.Assets);

				activeSessionsCount--;
				if (activeSessionsCount == 0)
					break;
			}

			if (isInited)
			{
				// ToArray takes a copy, so entries can be removed from mountedDLCs inside the
				// loop.
				foreach (var dlcNameAndPath in mountedDLCs.ToArray())
				{
					// Replaces the skin-set prefix in each history name with each localization
					// table name. It returns the first such asset that differs from the current
					// key and still starts with the prefix.
					object TryFindReplacement()
					{
						foreach (var dlcName in DLCMountHistory)
						{
							foreach (var path in settings.LocalizationTables)
							{
								var replacement = dlcName.Replace(BranchingTables.SkinSetPrefix, path.name);

								if (assetManager.TryFindAsset(replacement, out var replacementAsset))
									if (replacement != dlcNameAndPath.Key && replacement.StartsWith(BranchingTables.SkinSetPrefix)) // to avoid recurring adding
									{
										Log.Info("DLCManager", $"Yu-Gi-oh! SkinSetAsset Found '{dlcName}'");
										return replacementAsset;
									}
							}
						}

						return null;
					}

					// Switching to a skin set first clears the dirty exceptions of a current
					// branching table tied to the edited table, then makes the new asset both
					// current and edited.
					if (TryFindReplacement() is BranchingTablesAsset skinSetAsset)
					{
						var dlcName = dlcNameAndPath.Key;
						var currentTableSetList = DataTables.Instance.currentTablesList;
						if (currentTableSetList is BranchingTables && currentTableSetList.saveDataName == editedDataTable.name)
						{
							currentTableSetList.BlacklistAllDirtyExceptions();
							currentTableSetList.whitelistedDirtyExceptions.Clear();
							currentTableSetList.dirtyExceptions.Clear();
						}

						DataTables.Instance.SetCurrentTable(skinSetAsset);
						editedDataTable = skinSetAsset;

						Log.Info("DLCManager", $"Yu-Gi-oh! SkinSetAsset Applied '{dlcName}'");

						continue;
					}



					var dlcName2 = dlcNameAndPath.Key;
					var dlcProjectPath = dlcNameAndPath.Value;
					Log.Info("DLCManager", $"Verification for Bundle {dlcName2}, file {dlcProjectPath}");
					var dlcAsset = dlcName2.LoadBundle();
					// Entries whose file still exists stay; the rest are removed and logged.
					if (dlcProjectPath.Exists())
						continue;

					mountedDLCs.Remove(dlcName2);

					Log.Info("DLCManager", $"DLC Installation '{dlcName2}' not found: '{dlcProjectPath}'");
				}
			}
			else
			{
				accumulatorThrottle += dt;
				// With a period of 1 and 0.4-second frames, the check runs on the third frame at
				// 1.2, and the accumulator then resets to zero.
				if (assetManager.MgrError == null && assetManager.MgrErrorStatus == null && accumulatorThrottle >= ProgressUpdatePeriodThrottle)
				{
					if (IsDownloading)
					{
						// Counts installations showing progress or a downloaded or installed
						// state; a count of zero ends the download state.
						var activeInstallationCount = activeInstallations.Count(pair =>
							   pair.Value.Progress != 0 ||
							   pair.Value.State == Installation.InstallationState.Downloaded ||
							   pair.Value.State == Installation.InstallationState.Installed
						);

						Log.Info("DLCManager", $"Active Installation Downlaoding:{IsDownloading}, active installation count {activeInstallationCount}");

						if (activeInstallationCount == 0)
						{
							IsDownloading = false;
							OnDownloadStateChanged?.Invoke();
						}
					}
					accumulatorThrottle = 0d;
				}
			}
		}


		/// <summary>
		/// Maps the connection type to a tracking value, with anything other than mobile data or
		/// Wi-Fi counted as none. It also records login status and download location, and tracks
		/// the error when the result failed.
		/// </summary>
		private void Track(GameTrackingComponent.DlcAssetName name, Result result = null, bool isBackgroundDownload = true)
		{
			var internetConnection = GameTrackingComponent.InternetConnection.None;
			switch (Connection.Check())
			{
				case NetworkConnection.DataOverMobile:
					internetConnection = GameTrackingComponent.InternetConnection.Mobile;
					break;
				case NetworkConnection.WifiWithInternet:
					internetConnection = GameTrackingComponent.InternetConnection.Wi_Fi;
					break;
			}

			var playerStatus = Components.Find.First<GameTrackingComponent>().State == GameTrackingComponent.Chapter.None ? GameTrackingComponent.PlayerStatus.NotLoggedIn : GameTrackingComponent.PlayerStatus.LoggedIn;
			var downloadLocation = isBackgroundDownload ? GameTrackingComponent.DlcDownloadLocation.Main : GameTrackingComponent.DlcDownloadLocation.Popup;

			Components.Find.First<GameTrackingComponent>().TrackDlcChapter(name, downloadLocation, internetConnection, playerStatus);
			if (result != null && result.IsFailed)
			{
				var error = result;
				Components.Find.First<GameTrackingComponent>().TrackDlcError(error);
			}
		}


		/// <summary>
		/// Shows either a notice followed by a restart, or a download popup that fetches templates
		/// and then requests a background download of the named assets.
		/// </summary>
		public void ShowDLCPopup(params string[] assetNames)
		{
			var uIManager = UIHelpers.Instance;
			var gameTrackingComponent = Components.Find.First<GameTrackingComponent>();
			// True when no name, without its extension, is a key of the mounted tables; an empty
			// name list is also true.
			var isEverythingDownloaded = assetNames.All(name => MountConfigs.Instance.AllTables.All(p => p.Key != Path.GetFileNameWithoutExtension(name)));
			if (isEverythingDownloaded && !uIManager.PopupStackIsEmpty())
			{
				uIManager.PushPopup(Popup.DLCDownloadPreviousPopup(delegate
				{
					uIManager.DiscardAllPopups();
					uIManager.CleanUpUI();
					GameApplication.Instance.GameDefinition.ChangeState<AppInitState>();
					return Task.CompletedTask;
				}));
			}
			else
			{
				uIManager.DiscardAllPopups();
				// The "already downloaded" hint is used when the check above holds, or when no
				// names were given and a download is running.
				var string_Hint = isEverythingDownloaded || (!assetNames.Any() && IsDownloading) ? "POPUP_DLC_DESCRIPTION_1_ALREADY_DOWNLOADED" : "POPUP_DLC_DESCRIPTION_1";
				uIManager.PushPopup(Popup.DLCDownloadPopup(OnBackHandler: delegate
				{
					gameTrackingComponent.TrackDlcOpenPopup(GameTrackingComponent.LocationList.LocationInternetPopup);
					uIManager.DiscardAllPopups();
					uIManager.CleanUpUI();
					GameApplication.Instance.GameDefinition.ChangeState<AppInitState>();
					return Task.CompletedTask;
				}, onDownloadButtonAction: async delegate
				{
					gameTrackingComponent.TrackDlcOpenPopup(GameTrackingComponent.LocationList.LocationInternetPopup);
					uIManager.DiscardAllPopups();
					foreach (var dlcName in assetNames)
						await TemplateRequired(Path.GetFileNameWithoutExtension(dlcName), GetPlaceholderHandler());
					uIManager.DiscardAllPopups();
					RequestBackgroundDownload(assetNames);
				}, imageName: "img_DLC_popup", productDescription: LocString.Formatted($"#{string_Hint}#", new object[0])));
			}
		}


		/// <summary>
		/// Offers every modified asset bundle except the download-all bundle.
		/// </summary>
		public void ShowDownloadAllPopup()
		{
			var dlcsDownloadAll = "DLCs_DownloadAll";
			var requiredDlcAssets = (from s in assetManager.ModifiedAssets(assetSet)
							   where s is AssetBundle && !s.name.Equals(dlcsDownloadAll)
							   select s).ToArray();
			ShowDLCPopup(requiredDlcAssets.Select(dlc => dlc.name).ToArray());
		}


		/// <summary>
		/// Resolves each name in the current set and places all of them in one automatic
		/// installation, which OnUpdate starts on the next frame.
		/// </summary>
		public void RequestBackgroundDownload(params string[] dlcNames)
		{
			var installation = Installation.ForContext(new AssetSet((from dlc in dlcNames select assetSet.Resolve(dlc)).ToList(), new List<Locale>()));
			Instance.automaticInstallations.Add(installation);
			Installation.Register(installation);
			StartInstallation(installation);
		}


		/// <summary>
		/// Forwards with CancellationToken.None.
		/// </summary>
		[Obsolete("Callback based TemplateRequireds are dangerous! Use Task-returning overloads")]
		public void TemplateRequired(string template, Action<string, bool, CancellationToken> callback)
			=> TemplateRequired(template, CancellationToken.None, callback);


		/// <summary>
		/// The callback always receives true, but only when the await completes; an exception skips
		/// it and escapes the async void method.
		/// </summary>
		[Obsolete("Callback based TemplateRequireds are dangerous! Use Task-returning overloads")]
		public async void TemplateRequired(string template, CancellationToken cancellationToken,
												   Action<string, bool, CancellationToken> callback)
		{
			await TemplateRequired(template, null, cancellationToken);
			callback(template, true, cancellationToken);
		}
	}
}
