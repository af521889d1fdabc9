using System.Collections.Generic;

namespace Manhattan
{
    /// <summary>
    /// An asset that a game loads as a whole: named, and holding one part of the game's content.
    /// Loaded bundles are kept by path until they are unloaded.
    /// </summary>
    public class Bundle : Asset
    {
        public enum Part
        {
            None,
            Configs,
        }

        private static readonly Dictionary<string, Bundle> loaded = new Dictionary<string, Bundle>();

        public string name;
        public Part part;
        private string path;

        public static Bundle Load(string i_path)
        {
            lock (loaded)
            {
                if (!loaded.TryGetValue(i_path, out var bundle))
                    loaded[i_path] = bundle = new Bundle { name = System.IO.Path.GetFileNameWithoutExtension(i_path), path = i_path };
                return bundle;
            }
        }

        public void Unload()
        {
            lock (loaded)
            {
                if (path != null)
                    loaded.Remove(path);
            }
        }

        /// <summary>
        /// The newest part of this bundle that the given data file has, if it has one.
        /// </summary>
        public bool TryGetNewestPart(string i_dataFile, out Part o_part)
        {
            o_part = part;
            return i_dataFile != null && part != Part.None;
        }
    }
}
