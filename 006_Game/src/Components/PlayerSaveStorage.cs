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

namespace Game.Components
{
    /// <summary>
    /// Player save storage: save slots, cloud sync, and deletion or reset of progress.
    /// </summary>
    [Component("Components/PlayerSaveStorage", false)]
    public class PlayerSaveStorage : PermanentComponentStorage
    {
        #region Member

        public string StrFileName { get; private set; }
        /// <summary>
        /// Slot selection and slot count can be set only inside this class.
        /// </summary>
        public int SelectedData { get; private set; }
        public int SaveDataCount { get; private set; }
        public bool markDeleted { get; private set; }
        /// <summary>
        /// Static, so the selection flag is shared by every instance and can be read without one.
        /// </summary>
        public static bool SaveDataSelected { get; private set; }

        public DeferredAction OnSaveLoaded { [MethodImpl( MethodImplOptions.NoInlining )] set{} }

        public event Action OnServerSaveReceived;

        /// <summary>
        /// Tells of each request to save the player's progress.
        /// </summary>
        public IObservable<System.Reactive.Unit> PlayerSaveRequested { get; } = new System.Reactive.Subjects.Subject<System.Reactive.Unit>();

        [TemplateIgnore(true)]
        public bool DisableSerialize { [MethodImpl( MethodImplOptions.NoInlining )] set{} }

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
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OverrideSaveData(string filename, JObject jData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectSavedData(int value, bool isSelectNew = true)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteSaveData(int value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteAllData()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearSaveInMemory()
        {
        }

        /// <summary>
        /// Static debug command in the Debug category, so it can be called without a storage
        /// instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Debug")]
        public static void ResetPlayerProgress()
        {
        }

        /// <summary>
        /// The int overload takes a save-data id. A bool argument, or no argument at all, resolves
        /// to the overload below, where deletePictures defaults to false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteProgress(int saveDataId)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteProgress(bool deletePictures = false)
        {
        }

        #endregion

        #region Message handling

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnSaveReceived(NetworkMessage msg)
        {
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
            Deserialize(component, (JObject)Get(component.SerializedName));
        }

        /// <summary>
        /// This overload takes the JSON data explicitly instead of relying only on the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Deserialize(IPermanentComponent component, JObject jData)
        {
            if (jData != null)
                using (JsonReader reader = jData.CreateReader())
                    JsonSerializer.CreateDefault().Populate(reader, component.PermanentData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Serialize(IPermanentComponent component)
        {
            component.OnBeforeSerialize();
            Set(component.SerializedName, JObject.FromObject(component.PermanentData));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateSaveState()
        {
        }

        #endregion
    }
}
