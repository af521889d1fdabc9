namespace Game.Scripts
{
    /// <summary>
    /// A tile's configuration as the combo search reads it: its type's code and name, and its layer.
    /// </summary>
    public class TileConfig
    {
        public int TypeCode { get; set; }

        public string Type { get; set; }

        public int Layer { get; set; }
    }
}
