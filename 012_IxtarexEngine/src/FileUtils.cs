/*
 * Writes JSON tokens to files under the resource path, either as a whole document or by replacing
 * one key in an existing file.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public class FileUtils
    {
        public static void WriteJsonInFile(string relativePath, JToken obj)
        {
            File.WriteAllText(FileSystemManager.GetResourcePath(relativePath), obj.ToString());
        }

        /// <summary>
        /// Reads the whole file and sets the key. It rewrites the file only after the reader has
        /// been disposed, and the rest of the document keeps its values.
        /// </summary>
        public static void SetValueInJsonFile(string jsonFilePath, string key, JToken newValue)
        {
            JToken obj;
            using (StreamReader reader = File.OpenText(FileSystemManager.GetResourcePath(jsonFilePath)))
            {
                obj = JToken.ReadFrom(new JsonTextReader(reader));
                if (!obj.IsNull())
                {
                    obj[key] = newValue;
                }
            }
            File.WriteAllText(FileSystemManager.GetResourcePath(jsonFilePath), obj.ToString());
        }
    }
}
