namespace Game.Levels.Action_Masks_for_Tiles
{
    /// <summary>
    /// The tile is free: nothing is being done with it.
    /// </summary>
    public class NoMask : ActionMask
    {
    }
}
