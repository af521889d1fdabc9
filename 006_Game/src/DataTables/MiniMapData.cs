namespace Game.DataTables
{
    /// <summary>
    /// A character's data when it plays on a mini map.
    /// </summary>
    public class MiniMapData : CharacterData
    {
        /// <summary>
        /// True while the mini map is activated.
        /// </summary>
        public bool IsACTIVED { get; set; }
    }
}
