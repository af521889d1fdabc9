namespace Game.LevelEnd
{
    /// <summary>
    /// Makes the tiles of the level-end rockets, as the bomb factory does.
    /// </summary>
    public class RocketFactory : BombFactory
    {
    }
}
