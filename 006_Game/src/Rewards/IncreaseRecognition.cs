namespace Game.Rewards
{
    /// <summary>
    /// Claims a reward as an increase of the player's holdings (rather than a replacement).
    /// </summary>
    public class IncreaseRecognition
    {
    }
}
