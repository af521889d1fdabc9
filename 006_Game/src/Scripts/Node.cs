namespace Game.Scripts
{
    /// <summary>
    /// A node of the board standing on a cell; the hints darken the cells of the reachable nodes
    /// that break.
    /// </summary>
    public class Node
    {
        public Cell Cell { get; set; }

        public bool IsReachable { get; set; }
    }
}
