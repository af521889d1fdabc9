namespace Game.Levels.Action_Masks_for_Tiles
{
    /// <summary>
    /// The tile is locked and takes no part in new clusters.
    /// </summary>
    public class LockMask : ActionMask
    {
    }
}
