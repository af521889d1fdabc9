namespace Game.Levels.Action_Masks_for_Tiles
{
    /// <summary>
    /// The tile's ball is exploding and takes no part in new clusters.
    /// </summary>
    public class ExplodingBallMask : ActionMask
    {
    }
}
