/*
 * Keeps the player's progress as one JSON object in the base storage, holding each started
 * permanent component's data under its serialized name. Json.NET moves the data both ways:
 * Populate fills a component when it is added, and JObject.FromObject stores it when the component
 * is marked dirty or removed. The whole object can be replaced by an override, a deletion or a
 * save sent by the server. Whenever that happens, the started components are cleared and added
 * again so each one reads the new data.
 */
using Ixtarex.Engine;
using System;
using Ixtarex.Templates;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Util;
using Game.Scripts.TapLogic;
using Game.Online;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Game.Components
{
    [Component("Components/PlayerSaveStorage", false)]
    public class PlayerSaveStorage : PermanentComponentStorage
    {
        #region Member

        public string StrFileName { get; private set; }
        public int SelectedData { get; private set; }
        public int SaveDataCount { get; private set; }
        /// <summary>
        /// Set by DeleteAllData and cleared by a successful cloud save, so it marks a wipe that no
        /// cloud save has followed yet.
        /// </summary>
        public bool markDeleted { get; private set; }
        /// <summary>
        /// Static, so it is shared by all instances; nothing in this class sets it back to false.
        /// </summary>
        public static bool SaveDataSelected { get; private set; }

        private DeferredAction onSaveLoaded;

        /// <summary>
        /// Runs once the storage has read its save, so it is set before the storage starts.
        /// </summary>
        public DeferredAction OnSaveLoaded { [MethodImpl( MethodImplOptions.NoInlining )] set{ onSaveLoaded = value; } }

        public event Action OnServerSaveReceived;

        /// <summary>
        /// Tells of each request to save the player's progress.
        /// </summary>
        public IObservable<System.Reactive.Unit> PlayerSaveRequested { get; } = new System.Reactive.Subjects.Subject<System.Reactive.Unit>();

        /// <summary>
        /// Read only by Serialize, so while it is set, Remove and MarkAsDirty leave the last stored
        /// data in place.
        /// </summary>
        private bool disableSerialize;

        /// <summary>
        /// While set, the components' data is not written to the storage.
        /// </summary>
        [TemplateIgnore(true)]
        public bool DisableSerialize { [MethodImpl( MethodImplOptions.NoInlining )] set{ disableSerialize = value; } }

        [TemplateIgnore(true)]
        public Time LastSaveTime { [MethodImpl( MethodImplOptions.NoInlining )] set{} }

        #endregion

        #region In-game managment

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            base.OnStart();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPostStart()
        {
            onSaveLoaded?.Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAfterHestiaApplied()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            base.OnStop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLevelStarted()
        {
        }

        #endregion // In-game managment

        #region Save data

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDataSavedToCloud(bool status, string filename, string data)
        {
            // A progress saved once all data was deleted takes the deleted mark away.
            if (status)
                markDeleted = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OverrideSaveData(string filename, JObject jData)
        {
            // The new object must be in place before UpdateSaveState, since each re-added
            // component reads its part of it through Get.
            mData = jData;
            UpdateSaveState();
            Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectSavedData(int value, bool isSelectNew = true)
        {
            SelectedData = value;
            SaveDataSelected = true;
            // The hourly reward chest gathers its reward pools once the player's save is chosen.
            Find.First<Game.DataTables.HourlyRewardDataTable>()?.ContinueLoadData();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteSaveData(int value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteAllData()
        {
            // The empty save is written before the deleted mark is set.
            DeleteProgress(true);
            markDeleted = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearSaveInMemory()
        {
            mData = new JObject();
            UpdateSaveState();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Debug")]
        public static void ResetPlayerProgress()
        {
            // Does nothing when no PlayerSaveStorage exists; the call with no argument picks the
            // bool overload, so deletePictures is false.
            Find.First<PlayerSaveStorage>()?.DeleteProgress();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteProgress(int saveDataId)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteProgress(bool deletePictures = false)
        {
            ClearSaveInMemory();
            Save();
        }

        #endregion

        #region Message handling

        /// <summary>
        /// syncData must be the text of a JSON object; JObject.Parse throws on anything else,
        /// before the storage changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnSaveReceived(NetworkMessage msg)
        {
            // The server sends the player's save as it does at login, under syncData; the running
            // save takes it.
            Set(nameof(PlayerSave), JObject.Parse((string)msg.GetParam("syncData")));
            // Only a started PlayerSave component is refreshed; otherwise the data waits in
            // storage and is read when that component is added.
            IPermanentComponent save;
            if (components.TryGetValue(nameof(PlayerSave), out save))
            {
                // Clear runs before Add because Populate sets only the properties the server data
                // holds; Add then reads what Set has just stored.
                save.Clear();
                Add(save);
            }
            OnServerSaveReceived?.Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NeedOfflineSaveMessageHandler(NetworkMessage msg)
        {
        }

        #endregion

        #region Serialization

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Deserialize(IPermanentComponent component)
        {
            // A null value leaves the component as it is; a stored value that is not a JSON object
            // makes the cast throw.
            Deserialize(component, (JObject)Get(component.SerializedName));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Deserialize(IPermanentComponent component, JObject jData)
        {
            // Populate writes into the existing PermanentData object, setting only the properties
            // that jData holds.
            if (jData != null)
                using (JsonReader reader = jData.CreateReader())
                    JsonSerializer.CreateDefault().Populate(reader, component.PermanentData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Serialize(IPermanentComponent component)
        {
            if (disableSerialize)
                return;
            component.OnBeforeSerialize();
            // Only the in-memory save changes; the file is written when Save runs, as MarkAsDirty
            // does when immediately is set.
            Set(component.SerializedName, JObject.FromObject(component.PermanentData));
        }

        /// <summary>
        /// Loops over a copied list because Add writes back into components, which a live
        /// enumeration of its Values would not allow.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateSaveState()
        {
            // Each started component takes the data the storage now holds, from fresh data.
            foreach (var component in new List<IPermanentComponent>(components.Values))
            {
                component.Clear();
                Add(component);
            }
        }

        #endregion
    }
}
