/*
 * Holds the names listed in MarkDeletedFile and the integer LastSelectedSaveData.
 */
using System.Collections.Generic;

namespace Game.SaveData
{
    public class iCloudSaveData
    {
        public List<string> MarkDeletedFile;
        public int LastSelectedSaveData;
    }
}
