namespace Game.Levels.Action_Masks_for_Tiles
{
    /// <summary>
    /// What a tile is doing at the moment, which tells whether it can still join a cluster.
    /// </summary>
    public abstract class ActionMask
    {
    }
}
