using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Components;
using Game.DataTables;
using Game.SaveData;
using Newtonsoft.Json.Linq;

namespace Game.iCloud
{
    /// <summary>
    /// Component that keeps the game progress
    /// </summary>
    [Component("iCloud/iCloudLocalSaveData", false)]
    public class iCloudLocalSaveData : Ixtarex.Engine.Component
    {
        /// <summary>
        /// Game progress cached data
        /// </summary>
        private iCloudSaveData cacheData;

        /// <summary>
        /// Local storage binder for the game progress
        /// </summary>
        private LocalStorageBinder<iCloudLocalSaveData, iCloudSaveData> lsb;

        /// <summary>
        /// Check if the game progress was loaded or not
        /// </summary>
        private bool isLoaded;
        
        /// <summary>
        /// Start
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // The binder reads cacheData through the lambda each time. It therefore sees the
            // field's current value, not a copy taken at this point.
            LoadLocaliCloudData();
        }

        /// <summary>
        /// Loads the game progress
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadLocaliCloudData()
        {
            lsb = new LocalStorageBinder<iCloudLocalSaveData, iCloudSaveData>(iCloudSaveData.PATH, CacheManager.Instance.EncryptPassword, l => cacheData);
        }

        /// <summary>
        /// Changes the last selected save in game data
        /// </summary>
        /// <param name="Id">The id of the save</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeLastSelectedSaveData(int Id)
        {
            // Updates only the cached data. Writing it out is left to the local storage binder.
            cacheData.LastSelectedSaveData = Id;
        }

        /// <summary>
        /// The last selected save file
        /// </summary>
        public int LastSelectedSaveData { [MethodImpl(MethodImplOptions.NoInlining)] get => cacheData.LastSelectedSaveData; }

        /// <summary>
        /// Adds a mark when loading after removing all saves 
        /// </summary>
        /// <param name="fileName">Save file which was removed</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddMarkDeleted(string fileName)
        {
            // There is no Contains check here, unlike in RemoveMarkDeleted.
            cacheData.MarkDeletedFile.Add(fileName);
        }

        /// <summary>
        /// Removes a mark after saving progress after all saves were removed
        /// </summary>
        /// <param name="fileName">Save file which was removed</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveMarkDeleted(string fileName)
        {
            // Removing a name that was never marked does nothing.
            if (cacheData.MarkDeletedFile.Contains(fileName))
            {
                cacheData.MarkDeletedFile.Remove(fileName);
            }
        }
    }
}
