namespace Manhattan
{
    /// <summary>
    /// The table of contents an asset manager has: an entry for each asset file it lists.
    /// </summary>
    public class Toc
    {
        /// <summary>
        /// Begins the file names of the bundles the game mounts into its virtual file system.
        /// </summary>
        public const string VFSBundlePrefix = "vfs_";

        public class Entry
        {
            public ulong size;
        }

        private readonly AssetManager mAssetManager;

        public Toc(AssetManager i_assetManager)
        {
            mAssetManager = i_assetManager;
        }

        /// <summary>
        /// The entry of the asset whose file is the given one, looked up with the given prefix
        /// and without it, or null.
        /// </summary>
        public Entry GetEntry(string i_fileName, string i_prefix)
        {
            foreach (Asset asset in mAssetManager.GetAssets(a => a.FileName == i_prefix + i_fileName || a.FileName == i_fileName, null))
                return new Entry { size = asset.SizeInBytes };
            return null;
        }
    }
}
