using System.Collections.Generic;

namespace Game.DataTables
{
    /// <summary>
    /// A data file as the tables read it: its path, and its rows of named values by key.
    /// </summary>
    public class JsonFile
    {
        public string FilePath { get; set; }

        public Dictionary<string, Dictionary<string, string>> data { get; set; }
    }
}
