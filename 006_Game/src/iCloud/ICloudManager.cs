/*
 * Synchronizes save slots between local storage and the device cloud through a native bridge whose
 * results arrive in static callbacks. A load starts with StartLoadSaveData, which asks the bridge
 * for one file per slot; each answer passes through LoadCallbackFunc into ListenLoadCallback,
 * which parses it into saveDataList, and IncreaseCounter runs the cleanup and conflict check once
 * every slot has answered. Deletes go through StartDeleteSaveData or StartDeleteAllSaveData, with
 * results routed by DeleteCallbackFunc into ListenDeleteCallback, and DeleteDataInCloud reloads a
 * file once its deletion succeeds. The static callbacks reach the instance through
 * SettingsManager, and the three Start methods call RegisterCallbackFunc themselves before issuing
 * requests. State shared across calls lives in the pending-callback fields, the per-slot array and
 * the override fields.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Scripts.Events;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Templates;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.iCloud
{
    /// <summary>
    /// Result of loading one save slot: the cloud copy, the matching local copy and any error text,
    /// plus a flag set when the cloud returned several versions as a JSON array.
    /// </summary>
    public struct LoadedSaveData
    {
        public int Id;
        public string fileName;
        public bool IsConflict;
        public JObject iCloudSaveData;
        public JObject localSaveData;
        public JObject resolvedSaveData;
        public bool isResolved;
        public string error;

        /// <summary>
        /// Starts a slot record with no data, no conflict and no error, so fields that
        /// ListenLoadCallback does not fill in read as empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LoadedSaveData(int Id, string fileName)
        {
            this.Id = Id;
            this.fileName = fileName;
            IsConflict = false;
            iCloudSaveData = null;
            localSaveData = null;
            resolvedSaveData = null;
            isResolved = false;
            error = null;
        }
    }

    public partial class ICloudManager : Ixtarex.Engine.Component
    {
        /// <summary>
        /// One record per slot, indexed like the iCloudLocalSaveData paths; replaced by a fresh
        /// array at each load start, so entries stay default structs with a null fileName until
        /// their slot answers. The static callbacks also read it to map a file name to a profile
        /// number.
        /// </summary>
        private LoadedSaveData[] saveDataList;
        /// <summary>
        /// Set only by SkipLoadOnlineData, just before it feeds a synthetic answer for the default
        /// path into ListenLoadCallback.
        /// </summary>
        public bool LoadSaveDataCompleted { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; } = false;
        private const int loadingDataTimeout = 5000;
        /// <summary>
        /// Callbacks waiting for the end of a load; IncreaseCounter takes and clears them only when
        /// no conflict was found, so with a conflict they stay pending.
        /// </summary>
        private Action<LoadedSaveData[]> OnLoadCompleted = null;
        /// <summary>
        /// Set by the native user-change callback; while true, the next StartLoadSaveData first
        /// writes every local slot to the cloud and then clears it.
        /// </summary>
        public bool AccountChanged { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; } = false;

        /// <summary>
        /// The three override fields are set together, by OverrideDataInCloud or by the empty and
        /// corrupt cleanup in IncreaseCounter; each new staging replaces the previous one.
        /// </summary>
        private JObject jDataToOverride = null;
        private string fileNameToOverride = null;
        private bool overrideInProcess = false;

        /// <summary>
        /// True once every slot of the current load has answered, even when a conflict holds back
        /// OnLoadCompleted.
        /// </summary>
        public bool LoadCloudCompleted { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; } = false;
        /// <summary>
        /// Answers counted for the current load; reset to 0 at each load start and compared with
        /// MaxIndex in IncreaseCounter.
        /// </summary>
        private int loadCloudCounter = 0;

        /// <summary>
        /// File name of the pending single delete; ListenDeleteCallback drops results for any other
        /// file.
        /// </summary>
        private string fileNameDeleteTarget = null;
        public bool DeleteSaveDataCompleted { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; } = false;
        public bool DeleteAllSaveDataCompleted { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; } = false;
        /// <summary>
        /// Delete results counted while a delete-all handler is pending; completion fires when the
        /// count reaches MaxIndex.
        /// </summary>
        public int DeleteAllSaveDataCount = 0;
        /// <summary>
        /// Single-delete handler; it receives "SUCCESS_" plus the file name, or "Error", and is
        /// cleared after one result.
        /// </summary>
        private Action<string> OnDeleteSaveDataCompleted = null;
        /// <summary>
        /// Delete-all handler; called once all slots have reported, or at once if the cloud becomes
        /// unavailable.
        /// </summary>
        private Action OnDeleteAllSaveDataCompleted = null;

        private Ixtarex.CaptainPlanet.CaptainPlanet CaptainPlanet { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Fetched with GetComponent on each access, so it can be null when the component is
        /// missing; OverrideDataInCloud and OnOverrideCompleted check for that.
        /// </summary>
        private iCloudLocalSaveData iCloudLocalSaveData { [MethodImpl(MethodImplOptions.NoInlining)] get => GetComponent<iCloudLocalSaveData>(); }
        
        /// <summary>
        /// Static so the native quota callback can set it without an instance.
        /// </summary>
        public static bool CloudStorageIsFull { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; } = false;

        /// <summary>
        /// Set after RegisterCallbackFunc has run.
        /// </summary>
        private static bool callbackFuncRegistered = false;

        /// <summary>
        /// When the conflict popup was last shown; CanShowConflictPopUp waits 15 minutes after it.
        /// </summary>
        private DateTime dateTimeLastConflict;

        /// <summary>
        /// Serializes the cloud loads and deletes; made on first use.
        /// </summary>
        private object iCloudLock;

        /// <summary>
        /// The profile id ("Profile_N") found for each cloud file name, read from the native callbacks.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, string> icloudIdLookup = new System.Collections.Generic.Dictionary<string, string>();

        /// <summary>
        /// Set once the gameplay's last synced data has been taken from a cloud load.
        /// </summary>
        private static bool bMetalLevelLastSyncedData;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
        }

        /// <summary>
        /// Pairs with the InstallEvents call made in RegisterCallbackFunc.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            UninstallEvents();
        }

        /// <summary>
        /// A game restart destroys this component.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGameRestart(GameRestartEventArgs arg)
        {
            Destroy();
        }

        /// <summary>
        /// Registers the static handlers with the native bridge; each Start method calls it again
        /// before issuing requests. The handlers are static because they are marshalled as native
        /// callbacks, and they find this component through SettingsManager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterCallbackFunc()
        {
            InstallEvents();

            Ixtarex.CaptainPlanet.CaptainPlanet.Instance.RegisterSaveCloudCallback(SaveCallbackFunc);
            Ixtarex.CaptainPlanet.CaptainPlanet.Instance.RegisterLoadCloudCallback(LoadCallbackFunc);
            Ixtarex.CaptainPlanet.CaptainPlanet.Instance.RegisterDeleteCloudCallback(DeleteCallbackFunc);
            // register users changes callback
            Ixtarex.CaptainPlanet.CaptainPlanet.Instance.RegisterUserChangesCallback(UserChangesCallbackFunc);
            Ixtarex.CaptainPlanet.CaptainPlanet.Instance.RegisterCloudQuotaExceededCallback(CloudQuotaExceededbackFunc);

            callbackFuncRegistered = true;
        }

        /// <summary>
        /// Set by IncreaseCounter when a slot's cloud data differs from local or has no local
        /// counterpart; while true, OverrideDataInCloud does nothing and load callbacks are held.
        /// </summary>
        public bool HasConflict { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; } = false;
        /// <summary>
        /// True when more than 15 minutes have passed since UpdateDataConflictPopUpLastTime; the
        /// field starts at DateTime.MinValue, so it is true until that is first called. Example:
        /// popup at 10:00 UTC, false at 10:15, true at 10:16.
        /// </summary>
        public bool CanShowConflictPopUp { [MethodImpl(MethodImplOptions.NoInlining)] get => (DateTime.UtcNow - dateTimeLastConflict).TotalMinutes > 15; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateDataConflictPopUpLastTime()
        {
            dateTimeLastConflict = DateTime.UtcNow;
        }

        /// <summary>
        /// Holds the last conflicted slot in index order: with slots 0 and 2 conflicted it ends as
        /// slot 2.
        /// </summary>
        private LoadedSaveData mconflictedData; 
        /// <summary>
        /// Returns a copy of the struct, so changing the result leaves the stored record unchanged.
        /// </summary>
        public LoadedSaveData ConflictedData  { [MethodImpl(MethodImplOptions.NoInlining)]get => mconflictedData;}
        
        /// <summary>
        /// Blocks a second SaveCurrentDataToCloud until ResetSaveProcess runs or the pre-save load
        /// fails.
        /// </summary>
        private bool saveCloudInProcess = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetSaveProcess()
        {
            saveCloudInProcess = false;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveCurrentDataToCloud(string fileName)
        {
            // A call made while a save is in progress returns without doing anything or queuing
            // the file.
            if (saveCloudInProcess) return;

            saveCloudInProcess = true;
            TrySaveCurrentDataToCloud(fileName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TrySaveCurrentDataToCloud(string fileName)
        {
            // Loads the file first; its result arrives in OnTrySaveCurrentDataLoadCompleted.
            Ixtarex.CaptainPlanet.CaptainPlanet.LoadData(fileName, OnTrySaveCurrentDataLoadCompleted);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTrySaveCurrentDataLoadCompleted(bool status, string filename, string data)
        {
            // Only a failed load releases the guard; after a successful one the flag stays set
            // until ResetSaveProcess.
            if (!status)
            {
                // if result in conflict, then save not processed yet
                saveCloudInProcess = false;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartLoadSaveData(Action<LoadedSaveData[]> callBackfunc)
        {
            // Without cloud support or access the callback receives null at once and no slot is
            // requested.
            if (Ixtarex.CaptainPlanet.CaptainPlanet.IsICloudSupported == false || IsCloudAccess == false)
            {
                callBackfunc(null);
                return;
            }

            // A null callback starts nothing, so no load begins without a receiver.
            if (callBackfunc != null)
            {
                RegisterCallbackFunc();
                OnLoadCompleted += callBackfunc;
                loadCloudCounter = 0;
                // Sized by MaxIndex; the fresh array drops every record from the previous load.
                saveDataList = new LoadedSaveData[iCloudLocalSaveData.MaxIndex];

                if (AccountChanged)
                {
                    Log.Info("** User's cloud setting had changed. Overide all cloud data with local data.");

                    // perform a save the the current ones
                    for (var i = 0; i < iCloudLocalSaveData.MaxIndex; ++i)
                    {
                        // Each slot's local data is wrapped with an "iCloudData" key, the same key
                        // IncreaseCounter compares, and a UTC ticks "cloudTimestamp", then pushed
                        // through OverrideDataInCloud, which deletes the cloud file first.
                        var path = iCloudLocalSaveData.GetSaveDataPath(i);
                        var localSaveData = iCloudLocalSaveData.GetiCloudLocalSaveData(i);

                        // actual data overriding
                        JObject jData = new JObject
                        {
                            {"iCloudData", localSaveData},
                            {"cloudTimestamp", DateTime.UtcNow.Ticks}
                        };

                        OverrideDataInCloud(path, jData);
                    }

                    // The flag is cleared before the nested call so it takes the normal branch
                    // instead of overriding again, and the callback is removed because the nested
                    // call adds it back; otherwise it would run twice.
                    AccountChanged = false;
                    OnLoadCompleted -= callBackfunc;
                    StartLoadSaveData(callBackfunc);
                }
                else
                {
                    // One request per slot; answers come back through LoadCallbackFunc into
                    // ListenLoadCallback in whatever order the bridge sends them.
                    for (var i = 0; i < iCloudLocalSaveData.MaxIndex; ++i)
                    {
                        var path = iCloudLocalSaveData.GetSaveDataPath(i);
                        LoadDataFromCloud(path);
                    }
                }
            }
        }
        
        /// <summary>
        /// Stores one native load answer into the slot whose path equals the file name and counts
        /// it toward completion. A successful answer with no matching slot is not counted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ListenLoadCallback(bool status, string fileName, string data)
        {
            if (status)
            {
                for (var i = 0; i < iCloudLocalSaveData.MaxIndex; ++i)
                {
                    if(iCloudLocalSaveData.GetSaveDataPath(i) == fileName)
                    {
                        saveDataList[i] = new LoadedSaveData(i, fileName);

                        Log.Info("TESTING CLOUD SAVE STATUS 3.5");
                        // Empty text means the cloud has no file for the slot: cloud data stays
                        // null, which the cleanup in IncreaseCounter treats as an empty slot.
                        if (string.IsNullOrEmpty(data))
                        {
                            Log.Info("data is empty");
                            saveDataList[i].iCloudSaveData = null;
                            saveDataList[i].IsConflict = false;
                        }
                        else if (data.StartsWith("[") && data.EndsWith("]"))
                        {
                            // A JSON array means several versions; each element must be a string
                            // holding a JSON object. Example: ["{\"a\":1}","{\"a\":2}"] becomes
                            // {"jsonData":"[{\"a\":1},{\"a\":2}]"}, with the array kept as text.
                            Log.Info("data is an array");
                            var dataArray = JArray.Parse(data);

                            var parents = new JArray();

                            foreach (var value in dataArray)
                            {
                                var jsonObject = JObject.Parse((string)value);
                                Log.Info($"data has value {jsonObject != null}");
                                parents.Add(jsonObject);
                            }

                            data = parents.ToString();

                            var JsonData = new JObject {{"jsonData", data}};
                            
                            Log.Info($"json data is {JsonData}");

                            saveDataList[i].iCloudSaveData = JsonData;
                            // The wrapper has no "iCloudData" key, so IncreaseCounter's deep
                            // compare never matches it; such a slot is marked conflicted there
                            // only when it has no local data.
                            saveDataList[i].IsConflict = true; // check for conflict later
                        }
						else
                        {
                            Log.Info("data is an object");

                            // Any other text must parse as a single JSON object; JObject.Parse
                            // throws otherwise, before the slot is counted.
                            var dataObj = JObject.Parse(data);
                            saveDataList[i].iCloudSaveData = dataObj;
                            saveDataList[i].IsConflict = false;
                            
                            Log.Info($"data has value {dataObj != null}");
                        }

                        // The break counts an answer once even if two slots share the same path.
                        IncreaseCounter(); break;
                    }
                }
            }
            else
            {
                for (var i = 0; i < iCloudLocalSaveData.MaxIndex; ++i)
                {
                    if (iCloudLocalSaveData.GetSaveDataPath(i) == fileName)
                    {
                        // Every slot with this path gets an error record holding the error text;
                        // IncreaseCounter later scans these for the corrupt-data marker.
                        saveDataList[i] = new LoadedSaveData(i, fileName) { error = data };
                    }
                }

                // if there is an error during download
                if (!string.IsNullOrEmpty(data))
                {
                    // for null error, ignore since there is no download event
                    if (data.Contains("NSUnderlyingError=0x155fbab30"))
                    {
                        // no need to count
                    }
                    else
                    {
                        // Errors containing the marker checked just above are left uncounted; any
                        // other error text is queued and the slot counts as answered, so the load
                        // can still finish.
                        QueueGeneralException(data, 1);
                        IncreaseCounter();
                    }
                }
                else
                {
                    // A failure without error text also counts as answered.
                    IncreaseCounter();
                }
            }
        }

        /// <summary>
        /// Counts one answered slot; on reaching MaxIndex it runs cleanup, then the conflict check,
        /// then completion. Example: with MaxIndex 3, the third counted answer runs the block. The
        /// test is &gt;= rather than ==, so an answer arriving after completion, such as the reload
        /// that follows a cleanup delete, runs the block again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IncreaseCounter()
        {
            loadCloudCounter++;

            if (loadCloudCounter >= iCloudLocalSaveData.MaxIndex)
            {
                // Corrupt cleanup takes precedence over empty cleanup, and both need
                // AutoDeleteEmptySaveOnConfilct. A local save counts as worth keeping only when
                // its "jsonSave" text contains APP.RelicAndRuin.MetalState.
                if (iCloudLocalSaveData.AutoDeleteEmptySaveOnConfilct && HasCloudCorrupt)
                {
                    // we need to auto delete the empty 
                    for (int i = 0; i < iCloudLocalSaveData.MaxIndex; ++i)
                    {
                        // For slots whose error has the corrupt marker: without a local save worth
                        // keeping the cloud file is just deleted; otherwise local data is staged
                        // as an override and the file is deleted.
                        if (saveDataList[i].error != null
                            && saveDataList[i].error.Contains("NSUnderlyingError=0x16e88b030"))
                        {
                            var localSaveData = iCloudLocalSaveData.GetiCloudLocalSaveData(i);

                            if (localSaveData == null || !((string) localSaveData["jsonSave"]).Contains(APP.RelicAndRuin.MetalState))
                            {
                                // delete and dont process it
                                DeleteDataInCloud(saveDataList[i].fileName);
                            }
                            else
                            {
                                // clean up the corrupted json.
                                Log.Info("Local save found cloud corrupted. clean up the corrput data");

                                jDataToOverride = new JObject
                                {
                                    {"iCloudData", localSaveData},
                                    {"cloudTimestamp", DateTime.UtcNow.Ticks}
                                };

                                // Staging overwrites the previous one, so with several such slots
                                // only the last stays staged.
                                fileNameToOverride = saveDataList[i].fileName;
                                overrideInProcess = true;
                                DeleteDataInCloud(saveDataList[i].fileName);
                            }
                        }
                    }
                }
                else if (iCloudLocalSaveData.AutoDeleteEmptySaveOnConfilct && HasCloudEmpty)
                {
                    // we need to auto delete the empty 
                    for (int i = 0; i < iCloudLocalSaveData.MaxIndex; ++i)
                    {
                        // Empty cloud slots are deleted when local has nothing worth keeping;
                        // otherwise local data is staged as an override without any delete.
                        if (saveDataList[i].iCloudSaveData == null)
                        {
                            var localSaveData = iCloudLocalSaveData.GetiCloudLocalSaveData(i);

                            if (localSaveData == null || !((string) localSaveData["jsonSave"]).Contains(APP.RelicAndRuin.MetalState))
                            {
                                // delete and dont process it
                                DeleteDataInCloud(saveDataList[i].fileName);
                            }
                            else
                            {
                                // We have local save so we skip now
                                Log.Info("Local save found cloud empty, skip local save deletion");

                                jDataToOverride = new JObject
                                {
                                    {"iCloudData", localSaveData},
                                    {"cloudTimestamp", DateTime.UtcNow.Ticks}
                                };

                                fileNameToOverride = saveDataList[i].fileName;
                                overrideInProcess = true;
                                Log.Info("Found cloud empty override it with the local data!");
                            }
                        }
                    }
                }
                
                // Conflict check over slots with cloud data. Local data is read in if not already
                // present; a slot conflicts when its "iCloudData" object differs from local, or
                // when no local data exists. Example: cloud {"iCloudData":{"level":5}} against
                // local {"level":4} conflicts; equal objects do not.
                for (int i = 0; i < iCloudLocalSaveData.MaxIndex; ++i)
                {
                    if (saveDataList[i].iCloudSaveData == null)
                        continue;

                    if (saveDataList[i].localSaveData == null)
                    {
                        saveDataList[i].localSaveData = iCloudLocalSaveData.GetiCloudLocalSaveData(i);
                    }

                    if (saveDataList[i].localSaveData != null)
                    {
                        if (saveDataList[i].iCloudSaveData.GetValue("iCloudData") is JObject currentJObject
                            && saveDataList[i].localSaveData is JObject localJObject
                            && !JToken.DeepEquals(currentJObject, localJObject))
                        {
                            HasConflict = true;
                            this.mconflictedData = saveDataList[i];
                        }
                    }
                    else
                    {
                        HasConflict = true;
                        this.mconflictedData = saveDataList[i];
                    }
                }

                // Completion is marked even with a conflict, but the callbacks run only without
                // one. They are moved to a local and the field cleared before invoking, so a
                // callback that starts another load is not run again by this one.
                this.LoadCloudCompleted = true;
                if (!this.HasConflict)
                {
                    var loadCompleted = this.OnLoadCompleted;
                    this.OnLoadCompleted = null;
                    loadCompleted?.Invoke(this.saveDataList);
                }
            }
        }

        /// <summary>
        /// Deletes the cloud file of every slot not marked conflicted, waits for a delete result
        /// when any were sent, then feeds ListenLoadCallback a successful empty answer for the
        /// default path so that slot is stored as having no cloud data and counted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void SkipLoadOnlineData()
        {
            // send for deletion
            var IsDone = false;
            for (int i = 0; i < iCloudLocalSaveData.MaxIndex; ++i)
            {
                if (saveDataList[i].IsConflict)
                {
                    continue;
                }
                else
                {
                    DeleteDataInCloud(saveDataList[i].fileName);
                    IsDone = true;
                }
            }

            if (IsDone)
            {
                // we don't want any errors in the delete data here
                OnDeleteSaveDataCompleted = null;
                // Replacing the handler here sends the next accepted delete result to Compare
                // instead of the handler DeleteDataInCloud installed; since ListenDeleteCallback
                // only accepts the last requested file, that is the result awaited.
                var task = new TaskCompletionSource<bool>();
                void Compare(string status)
                {
                    // A result starting with "SUCCESS" continues and "Error" stops the skip; any
                    // other string leaves the task pending.
                    if (status.StartsWith("SUCCESS"))
                    {
                        task.SetResult(true);
                    }
                    else if (status == "Error")
                    {
                        task.SetResult(false);
                    }
                    DeleteSaveDataCompleted = false;
                }
                
                OnDeleteSaveDataCompleted = Compare;
                var result = await task.Task;
                if (result == false)
                {
                    Log.Info("Skipping download data...failed");
                    return;
                }
            }
            // go ahead and send this
            try
            {
                Log.Info($"Skipping download data ...");
                LoadSaveDataCompleted = true;
                // Exceptions thrown while handling the synthetic answer, including those from
                // IncreaseCounter, are logged and not rethrown.
                ListenLoadCallback(true, GetComponent<iCloudLocalSaveData>().SaveDataPathDefault, null); 
                Log.Info($"Skipping download data ...completed.");
            }
            catch (Exception e)
            {
                Log.Info($"Skipping download data ...completed with error: {e.Message}.");
            }
        }

        /// <summary>
        /// Starts one delete. Missing cloud support or access answers "Error" at once, and a null
        /// callback does nothing. The handler replaces any pending one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartDeleteSaveData(int Id, string fileName, Action<string> callbackFunc)
        {
            if (Ixtarex.CaptainPlanet.CaptainPlanet.IsICloudSupported == false || IsCloudAccess == false)
            {
                callbackFunc("Error");
                return;
            }

            if (callbackFunc != null)
            {
                RegisterCallbackFunc();
                OnDeleteSaveDataCompleted = callbackFunc;

                // A name containing "_1", "_2" or "_3" is used as the file itself; any other name
                // is replaced by the path of slot Id. Example: "save_2" is deleted as given, while
                // "default" with Id 0 becomes GetSaveDataPath(0). An empty path returns with the
                // handler still set and no result sent.
                if (fileName.Contains("_1") || fileName.Contains("_2") || fileName.Contains("_3"))
                {
                    fileNameDeleteTarget = fileName;
                    StartDeleteCloudSaveData(fileName);
                }
                else
                {
                    var path = GetComponent<iCloudLocalSaveData>().GetSaveDataPath(Id);
                    if (path == null || path.Equals(""))
                        return;
                    fileNameDeleteTarget = path;
                    StartDeleteCloudSaveData(path);
                }
            }
        }

        /// <summary>
        /// Issues the native delete, whose result comes back through DeleteCallbackFunc. If access
        /// was lost, both pending handlers are told right away instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartDeleteCloudSaveData(string fileName)
        {
            if (Ixtarex.CaptainPlanet.CaptainPlanet.IsICloudSupported == false || IsCloudAccess == false)
            {
                if (OnDeleteSaveDataCompleted != null)
                    OnDeleteSaveDataCompleted("Error");

                if (OnDeleteAllSaveDataCompleted != null)
                    OnDeleteAllSaveDataCompleted();

                return;
            }

            Log.Info("Deleting Cloud Data:" + fileName);
            Ixtarex.CaptainPlanet.CaptainPlanet.Instance.DeleteCloudData(fileName);
        }

        /// <summary>
        /// Requests deletion of every slot and calls back once MaxIndex results are counted. A null
        /// callback does nothing; without cloud access the callback runs at once. The loop stops at
        /// the first slot with no path, leaving later slots unrequested.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartDeleteAllSaveData(Action callbackFunc)
        {
            if (Ixtarex.CaptainPlanet.CaptainPlanet.IsICloudSupported == false || IsCloudAccess == false)
            {
                if (callbackFunc != null)
                    callbackFunc();
                return;
            }

            if (callbackFunc != null)
            {
                RegisterCallbackFunc();
                OnDeleteAllSaveDataCompleted = callbackFunc;
                int maxIndex = GetComponent<iCloudLocalSaveData>().MaxIndex;
                for (int i = 0; i < maxIndex; i++)
                {
                    var path = GetComponent<iCloudLocalSaveData>().GetSaveDataPath(i);
                    if (path == null || path.Equals(""))
                        return;
                    StartDeleteCloudSaveData(path);
                }
            }
        }
        
        /// <summary>
        /// Routes one delete result. A pending delete-all takes precedence and counts each result
        /// whatever its file or status; otherwise the single-delete handler gets one result, for
        /// the target file only. Example: with target "save_1", a result for "save_2" is logged and
        /// dropped, and the handler stays set for the right one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ListenDeleteCallback(bool status, string fileName, string data)
        {
            if (OnDeleteAllSaveDataCompleted != null)
            {
                DeleteAllSaveDataCount++;
                if (DeleteAllSaveDataCount >= GetComponent<iCloudLocalSaveData>().MaxIndex)
                {
                    DeleteAllSaveDataCompleted = true;
                    OnDeleteAllSaveDataCompleted();
                    OnDeleteAllSaveDataCompleted = null;
                }

                return;
            }

            if (OnDeleteSaveDataCompleted == null)
                return;

            if (!fileNameDeleteTarget.Equals(fileName))
            {
                Log.Info("[CloudSaveLoadManager] Got Delete Callback is not matched to the target to delete!");
                return;
            }


            // Success sends "SUCCESS_" plus the file name, which DeleteDataInCloud and
            // SkipLoadOnlineData test with StartsWith; failure sends "Error".
            if (status)
            {
                Log.Info("sent success msg for delete method");
                DeleteSaveDataCompleted = true;
                OnDeleteSaveDataCompleted("SUCCESS_" + fileName);
                OnDeleteSaveDataCompleted = null;
                return;
            }
            else
            {
                OnDeleteSaveDataCompleted("Error");
                OnDeleteSaveDataCompleted = null;
                return;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AccountChangesCallback()
        {
            // Only sets the flag; StartLoadSaveData acts on it.
            AccountChanged = true;
        }

        /// <summary>
        /// Replaces a cloud file by staging the new data and deleting the file first;
        /// DeleteDataInCloud reloads the file once the delete succeeds. The attempted path and a
        /// timestamp taken from jData are recorded on the local store so OnOverrideCompleted can
        /// confirm them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OverrideDataInCloud(string fileName, JObject jData)
        {
            // We don't want to override the one that is in conflict
            if (HasConflict)
                return;

            if (this.iCloudLocalSaveData != null)
            {
                iCloudLocalSaveData.lastCloudOverrideAttemptPath = fileName;
                iCloudLocalSaveData.lastCloudOverrideAttemptTimestamp = iCloudLocalSaveData.GetLastCloudTimeStamp(jData);
            }

            jDataToOverride = jData;
            fileNameToOverride = fileName;
            overrideInProcess = true;
            DeleteDataInCloud(fileName);
        }

        /// <summary>
        /// On success the attempted timestamp becomes the confirmed override timestamp; the
        /// completion event fires whether or not it succeeded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOverrideCompleted(bool status, string filename, string data)
        {
            if (status && this.iCloudLocalSaveData != null)
            {
                this.iCloudLocalSaveData.lastCloudOverrideTimeStamp =
                    this.iCloudLocalSaveData.lastCloudOverrideAttemptTimestamp;
            }
            this.OnOverrideDataInCloudCompleted?.Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveDataToCloud(string fileName)
        {
        }

        /// <summary>
        /// Asks the native bridge for one file, or for the default path when none is given; the
        /// answer arrives later in LoadCallbackFunc. The lock covers only issuing the request, not
        /// the answer, and the lock object is created on first use outside any lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadDataFromCloud(string fileName = null)
        {
            if (iCloudLock == null)
                iCloudLock = new System.Object();
            lock (iCloudLock)
            {
                if (fileName == null)
                    fileName = iCloudLocalSaveData.SaveDataPathDefault;

                Log.Info("Start loading data from cloud: " + System.DateTime.Now.ToShortTimeString());
                Ixtarex.CaptainPlanet.CaptainPlanet.Instance.LoadCloudData(fileName);
            }
        }

        /// <summary>
        /// Deletes one file and, once the delete reports success, reloads it so the answer passes
        /// through LoadCallbackFunc and ListenLoadCallback again. Being async void, it returns to
        /// its caller at the await and cannot be awaited.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void DeleteDataInCloud(string fileName = null)
        {
            if (iCloudLock == null)
                iCloudLock = new System.Object();

            if (fileName == null)
                fileName = iCloudLocalSaveData.SaveDataPathDefault;

            var task = new TaskCompletionSource<bool>();
            void DeleteSaveData(string result)
            {
                if (result.StartsWith("SUCCESS"))
                {
                    Log.Info("Done send success msg for delete!!!");
                    task.SetResult(true);
                }
                else
                {
                    task.SetResult(false);
                }
            }
            lock (iCloudLock)
            {
                // LastSelectedSaveData serves as the slot id only when the name lacks "_1", "_2"
                // and "_3".
                StartDeleteSaveData(GetComponent<iCloudLocalSaveData>().LastSelectedSaveData, fileName, DeleteSaveData);
            }

            bool deleted = await task.Task;
            if (deleted)
            {
                Log.Info("Start Load After delete: " + System.DateTime.Now.ToShortTimeString());
                Ixtarex.CaptainPlanet.CaptainPlanet.Instance.LoadCloudData(fileName);
            }
        }

        /// <summary>
        /// Native save result. A failure with error text is only logged; a success, or a failure
        /// without text, runs the post-save steps: profile id lookup and report, backup hand-off to
        /// the listener, data events, a new cloud timestamp, the "appdata" save, and removal of the
        /// file from the pending-error list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(Ixtarex.CaptainPlanet.CaptainPlanet.SaveLoadCloudCallbackFunc))]
        private static void SaveCallbackFunc(bool status, string filename, string data)
        {
            Ixtarex.Logs.Log.Info("SaveCallbackFunc -> status " + status);

            if (status == false && !String.IsNullOrEmpty(data))
            {
				Ixtarex.Logs.Log.Error($"Save Data Failed: Status: {status} - FileName: {filename} - Error: {data}");
            }
            else
            {
                var iCloudComponent = SettingsManager.Instance.GetComponent<ICloudManager>();
                string saveId = null;
                
                // Profile ids are cached per file name; on a miss, the first slot whose fileName
                // contains the name gives "Profile_" plus index + 1, so slot 1 becomes
                // "Profile_2". With no match saveId stays null and nothing is cached.
                if (!icloudIdLookup.TryGetValue(filename, out saveId))
                {
                    // This is used to identify which profile have been save successfully, we only get the profile id
                    for (int i = 0; i < iCloudComponent.iCloudLocalSaveData.MaxIndex; ++i)
                    {
                        if (iCloudComponent.saveDataList != null && iCloudComponent.saveDataList[i].fileName != null
                                                                 && iCloudComponent.saveDataList[i].fileName
                                                                     .Contains(filename))
                        {
                            icloudIdLookup[filename] = saveId = "Profile_" + (i + 1);
                            break;
                        }
                    }
                }

                DataReportManager.ReportSaveDataCloudSuccessEvent($"Save_{Settings.CleanLogDataString(saveId)}_Success");

                // check if we have only restore one sample, then we need to start upload all
                CloudManagerListener cloudManagerListener =
                    AppSettings.Instance.GetComponent<CloudManagerListener>();

                // In restore state without permission to process saves, nothing is backed up here
                // and the user's pick is awaited.
                if (cloudManagerListener != null
                    && cloudManagerListener.ListenerIsInRestoreCloudState
                    && !cloudManagerListener.IsAllowToProcessCloudSave)
                {
                    // only process sample data only
                    Ixtarex.Logs.Log.Info($"cloud manager is in restore case, no sync up all, will wait user pick");
                }
                else if (cloudManagerListener != null)
                {
                    // by default put ONLYSAMPLE
                    ePlayerLevelProfileBackupTag eBackupTag = ePlayerLevelProfileBackupTag.ONLYSAMPLE;

                    // The tag becomes ALLPROFILE only when the slot whose fileName equals this
                    // file exactly maps to the listener's target profile; otherwise it stays
                    // ONLYSAMPLE.
                    if (cloudManagerListener.IsAllowToProcessCloudSave)
                    {
                        string targetProfileId = null;
                        for (int i = 0; i < iCloudComponent.iCloudLocalSaveData.MaxIndex; ++i)
                        {
                            if (iCloudComponent.saveDataList[i].fileName == null)
                                continue;

                            if (iCloudComponent.saveDataList[i].fileName.Equals(filename))
                            {
                                targetProfileId = "Profile_" + (i + 1);
                                break;
                            }
                        }

                        eBackupTag = targetProfileId.Equals(cloudManagerListener.ListenerMsgTargetProfile)
                            ? ePlayerLevelProfileBackupTag.ALLPROFILE
                            : ePlayerLevelProfileBackupTag.ONLYSAMPLE;
                    }

                    Ixtarex.Logs.Log.Info(
                        $"cloud manager -> after save target, do start sync up all profiles as {eBackupTag.ToString()}");
                    cloudManagerListener.StartBackupSelectedPlayerProfile(eBackupTag);
                }

                // let pvmanager know some local data actually has been saved out
                CacheManager.Instance.eventHandler.ScoreEvent?.Invoke();
                CacheManager.Instance.eventHandler.MetalLevelEvent?.Invoke();

                SelectiveNtpTimeKeeper.QueryForCurrentWorldTime();
                // Prefers the network world time and falls back to the device's local clock while
                // that time is still DateTime.MinValue.
                DateTime updatedTimeStampForLastKnownActiveAccountStatus =
                    (SelectiveNtpTimeKeeper.CurrentWorldTime != DateTime.MinValue)
                        ? SelectiveNtpTimeKeeper.CurrentWorldTime
                        : new DateTime(DateTime.Now.Ticks);
                Settings.SetiCloudTimeStamp(updatedTimeStampForLastKnownActiveAccountStatus);

                // save out the app data as well
                var tempStructs = new
                {
                    iCloudTimeStamp = Settings.iCloudTimeStamp,
                    lastKnownActiveicloudAccountStatus = Settings.iCloudTimeStamp,
                    versionCloudData0 = 99000,
                    userClickedRequestInitiateCloudRestore = Settings.UserClickedRequestInitiateCloudRestore,
                    backupStatus = iCloudLocalSaveData.BackupStatus
                };
                // Both timestamps take the value just stored by SetiCloudTimeStamp; the object is
                // serialized to JSON and saved under the "appdata" name.
                var jsonData = JsonConvert.SerializeObject(tempStructs);
                
                Ixtarex.CaptainPlanet.CaptainPlanet.Instance.SaveCloudData("appdata", jsonData);

                var cloudLocalSaveData = AppSettings.Instance.GetComponent<iCloudLocalSaveData>();

                if (cloudLocalSaveData != null)
                    Ixtarex.Logs.Log.Info($"testing Debug.Logs:_lastSendErrors:{cloudLocalSaveData.lastSendErrors}");

                if (cloudLocalSaveData != null)
                    {
                        Ixtarex.Logs.Log.Info($"Force Destroying NewBackButtonFunc Script With the following filename {filename}");
                        // The pending-error list is comma-separated text and "name," is removed,
                        // so an entry not followed by a comma stays.
                        cloudLocalSaveData.lastSendErrors =
                            cloudLocalSaveData.lastSendErrors.Replace($"{filename},", "");
                        NewBackButtonFunc.refreshBackupPopupNow = true;
                        NewBackButtonFunc.ForceDestroy = true;
                    }

                ReferencePlayerProfileSettingsHolder();
                CacheManager.Instance.eventHandler.StatsLoadedEvent?.Invoke();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(Ixtarex.CaptainPlanet.CaptainPlanet.SaveLoadCloudCallbackFunc))]
        private static void LoadCallbackFunc(bool status, string filename, string data)
        {
            // Two tagged files are handled before slot processing and never reach
            // ListenLoadCallback. The MetalLevelLastSynced data is applied once per run and only
            // in gameplay mode; the static flag skips later arrivals.
            if(filename == ePlayerLevelTags.MetalLevelLastSynced.ToString())
            {
                MetalLevelLastSyncedCloudDataRetrieved = true;
                Ixtarex.Logs.Log.Info($"received data status: {status} - filename: {filename}");
                if (bMetalLevelLastSyncedData == false && AppSettings.Instance.GameMode == AppGameMode.GAMEPLAY)
                {
                    StartRefreshCloudMetalLevelUnlockStatus(data);
                    bMetalLevelLastSyncedData = true;
                }
                return;
            }
            if(filename == ePlayerLevelTags.EvoSettings.ToString())
            {
                EvoLevelLastSyncedCloudDataRetrieved = true;
                Ixtarex.Logs.Log.Info($"received data status: {status} - filename: {filename}");
                return;
            }
            Ixtarex.Logs.Log.Info($"received data status: {status} - filename: {filename}");

            var icloudInstance = SettingsManager.Instance.GetComponent<ICloudManager>();
            string loadId = null;
            
            // Same cached lookup as in SaveCallbackFunc.
            if (!icloudIdLookup.TryGetValue(filename, out loadId))
            {
                for (int i = 0; i < icloudInstance.iCloudLocalSaveData.MaxIndex; ++i)
                {
                    if (icloudInstance.saveDataList != null
                        && icloudInstance.saveDataList[i].fileName != null
                        && icloudInstance.saveDataList[i].fileName.Contains(filename))
                    {
                        icloudIdLookup[filename] = loadId = "Profile_" + (i + 1);
                        break;
                    }
                }
            }

            // This is used to identify which profile have been loaded successfully, we only get the profile id
            for (int i = 0; i < icloudInstance.iCloudLocalSaveData.MaxIndex; ++i)
            {
                // This scan runs even after a cache hit and overwrites loadId when a slot matches,
                // so the cached value is kept only when no slot matches.
                if (icloudInstance.saveDataList != null
                    && icloudInstance.saveDataList[i].fileName != null
                    && icloudInstance.saveDataList[i].fileName.Contains(filename))
                {
                    loadId = "Profile_" + (i + 1);
                    break;
                }
            }

            if (status)
            {
                DataReportManager.ReportSaveDataCloudSuccessEvent($"Load_{Settings.CleanLogDataString(loadId)}_Success");
            }
            else
            {
                DataReportManager.ReportSaveDataCloudSuccessEvent(
                    $"Load_{Settings.CleanLogDataString(loadId)}_Exception_{data}");
            }

            Ixtarex.Logs.Log.Info("LoadCallbackFunc Side");

            // A local 100-entry array of which only entry 0 is used, to classify the answer for
            // reporting before it is discarded. Parsing here runs before ListenLoadCallback, so
            // malformed JSON throws before the slot is stored.
            LoadedSaveData[] saveDataList = new LoadedSaveData[100];

            if (status)
            {
                saveDataList[0] = new LoadedSaveData();

                // The report prefix is the file name when it parses as an integer, else the
                // profile id. Example: "3" gives "3_Loaded" and a slot-0 file gives
                // "Profile_1_Loaded", followed by "_NoData", "_parent:HAD_CONFLICT" or
                // "_jsonParsed".
                var saveNoticeMsg = $"{(int.TryParse(filename, out _) ? filename : loadId)}_Loaded";

                if (string.IsNullOrEmpty(data))
                {
                    saveDataList[0].iCloudSaveData = new JObject();
                    saveDataList[0].IsConflict = false;
                    saveNoticeMsg += "_NoData";
                }
                else if (data.StartsWith("[") && data.EndsWith("]"))
                {
                    Ixtarex.Logs.Log.Info("TESTING CLOUD SAVE STATUS ARRAY");
                    var dataArray = JArray.Parse(data);
                    var parents = new JArray();

                    foreach (var value in dataArray)
                    {
                        var jsonObject = JObject.Parse((string) value);
                        parents.Add(jsonObject);
                    }

                    var parent = new JObject {{"jsonData", parents.ToString()}};
                    saveDataList[0].iCloudSaveData = parent;
                    saveDataList[0].IsConflict = true; // check for conflict later
                    saveNoticeMsg += "_parent:HAD_CONFLICT";
                }
                else
                {
                    saveDataList[0].iCloudSaveData = JObject.Parse(data);
                    saveDataList[0].IsConflict = false;
                    saveNoticeMsg += "_jsonParsed";
                }

                // A failing report is logged so the answer still reaches ListenLoadCallback.
                try
                {
                    DataReportManager.ReportSaveDataCloudSuccessEvent(saveNoticeMsg);
                }
                catch (Exception exception)
                {
                    Ixtarex.Logs.Log.Error("first time boot -> " + exception.StackTrace);
                }

                Ixtarex.Logs.Log.Info("SUCCESS");
            }
            else
            {
                saveDataList[0].localSaveData = null;
                saveDataList[0].error = data;
                // if there is an error during download
                if (!string.IsNullOrEmpty(data))
                {
                    // This first marker check stands alone and reports through
                    // ReportSaveDataCloudException; the chain below picks one report by marker
                    // text, with unmatched text going to the unknown-errors report and the general
                    // exception queue.
                    if (data.Contains("NSUnderlyingError=0x16e228b30"))
                    {
                        DataReportManager.ReportSaveDataCloudException("NSUnderlyingError=0x16e228b30");
                    }
                    
                    // for null error, ignore since there is no download event
                    if (data.Contains("NSUnderlyingError=0x155fbab30"))
                    {
                        Ixtarex.Logs.Log.Info("SWTCH BASED QUIT CALLED");
                        DataReportManager.ReportSaveDataCloudAccessNotAvailable(Settings.CleanLogDataString(loadId));
                    }
                    else if (data.Contains("NSUnderlyingError=0x16e332b30"))
                    {
                        DataReportManager.ReportSaveDataCloudUserCancelled(Settings.CleanLogDataString(loadId));
                    }
                    else if (data.Contains("permissions are denied"))
                    {
                        DataReportManager.ReportSaveDataCloudAccessNotAvailable(Settings.CleanLogDataString(loadId));
                    }
                    else if (data.Contains("NSUnderlyingError=0x16e88b030"))
                    {
                        // if empty allow re-calling for download
                        DataReportManager.ReportSaveDataCloudReDownload(Settings.CleanLogDataString(loadId));
                        Ixtarex.Logs.Log.Info("DEVICE HAS NO DATA OR CORRUPT DATA");
                    }
                    else
                    {
                        // The ,40 alignment right-aligns the id in 40 characters, so "Profile_1"
                        // gets 31 leading spaces before the underscore and error text.
                        DataReportManager.ReportSaveDataCloudUnknownErrors(
                            $"{Settings.CleanLogDataString(loadId), 40}_{data}");
                        QueueGeneralException(data, kAnalyticsPriority);
                    }
                }

                Ixtarex.Logs.Log.Info("FAILED");
                DataReportManager.ReportSaveDataCloudFailed($"{(int.TryParse(filename, out _) ? filename : loadId)}_LoadFailed");
            }

            Ixtarex.Logs.Log.Info("TESTING CLOUD SAVE STATUS 3");
            // Every slot answer reaches the instance with its original data, whatever was reported
            // above.
            icloudInstance.ListenLoadCallback(status, filename, data);
        }

        /// <summary>
        /// Native delete result. While the listener is restoring without permission to process
        /// saves it handles the result itself; otherwise the result goes to ListenDeleteCallback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(Ixtarex.CaptainPlanet.CaptainPlanet.SaveLoadCloudCallbackFunc))]
        private static void DeleteCallbackFunc(bool status, string filename, string data)
        {
            if (status)
            {
                Ixtarex.Logs.Log.Info("save to cloud success");
            }
            else
            {
                Ixtarex.Logs.Log.Info($"save to cloud error: {data}");
            }

            #region Handle Listener here

            CloudManagerListener cloudManagerListener =
                AppSettings.Instance.GetComponent<CloudManagerListener>();

            if (cloudManagerListener != null && cloudManagerListener.ListenerIsInRestoreCloudState &&
                !cloudManagerListener.IsAllowToProcessCloudSave)
            {
                // listener will process, no need to do anything here
                Ixtarex.Logs.Log.Info($"processing delete all profile has been handled by listener");
            }
            else
            {
                // let local process
                var iCloudComponent = SettingsManager.Instance.GetComponent<ICloudManager>();
                iCloudComponent.ListenDeleteCallback(status, filename, data);
            }
            #endregion
        }

        /// <summary>
        /// Runs on a cloud account change whatever its arguments: marks AccountChanged so the next
        /// load pushes local data up, then starts the listener in its switch-user state if one
        /// exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(Ixtarex.CaptainPlanet.CaptainPlanet.SaveLoadCloudCallbackFunc))]
        private static void UserChangesCallbackFunc(bool status, string filename, string data)
        {
            Ixtarex.Logs.Log.Info($"user settings change ok");
            var iCloudComponent = SettingsManager.Instance.GetComponent<ICloudManager>();
            // this part will always be performed
            iCloudComponent.AccountChangesCallback();

            // we will do data event here
            var instance = CloudManagerListener.Instance;
            if (instance != null)
            {
                instance.StartCloudManagerData(CloudManagerListener.CloudState.SWITCH_ICLOUD_USER);
            }
        }

        [Manhattan.MonoPInvokeCallback(typeof(Ixtarex.CaptainPlanet.CaptainPlanet.CloudQuotaExceededCallbackFunc))]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CloudQuotaExceededbackFunc(bool isFull)
        {

            // The flag follows every report, including a return to not full; tracking and the
            // listener notice happen only when full.
            CloudStorageIsFull = isFull;

            if(isFull)
            {
                // if true send tracking event: Device has no available cloud space
                DataReportManager.ReportSaveDataCloudTransferOrDelete();

                // Managed a case that the cloud storage is full, and listener is switched to listener that is try overriding the slot.
                // We need to ship that data back to our listener...
                var instance = CloudManagerListener.Instance;
                if (instance != null)
                {
                    instance.CloudStoreFullNotifyListener();
                }
            }
           
        }
    }
}
