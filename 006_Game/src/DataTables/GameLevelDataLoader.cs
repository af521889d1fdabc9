using System.IO;
using Ixtarex.Engine;
using Newtonsoft.Json;

namespace Game.DataTables
{
    /// <summary>
    /// Loads a table of the game's level data: the JSON file named after the table (table.json)
    /// under the game's data paths, as the data tables find theirs.
    /// </summary>
    public static class GameLevelDataLoader
    {
        /// <summary>
        /// False, with an empty T, when the table's file is not found or can't be read into T.
        /// </summary>
        public static bool LoadFromCrmTable<T>(string tableName, out T data) where T : new()
        {
            string path = tableName == null ? null : GameApplication.Instance?.FindSystem<FileSystemManager>()?.FindDataFile(tableName + ".json");
            try
            {
                data = path == null ? default(T) : JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
            }
            catch (JsonException)
            {
                data = default(T);
            }

            if (data != null)
                return true;
            data = new T();
            return false;
        }
    }
}
