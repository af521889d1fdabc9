namespace Game.DataTables
{
    /// <summary>
    /// A table's reference to an asset of type T by its path.
    /// </summary>
    public class AssetReference<T>
    {
        public AssetReference(string prefab)
        {
            Prefab = prefab;
        }

        /// <summary>
        /// The path of the asset, as the world instantiates it.
        /// </summary>
        public string Prefab { get; }
    }
}
