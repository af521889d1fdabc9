namespace Game.Levels.Action_Masks_for_Tiles
{
    /// <summary>
    /// The tile has been used by an action and takes no part in new clusters.
    /// </summary>
    public class UsedMask : ActionMask
    {
    }
}
