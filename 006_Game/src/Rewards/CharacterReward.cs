namespace Game.Rewards
{
    /// <summary>
    /// A character given as a reward, named by its id.
    /// </summary>
    public class CharacterReward : IReward
    {
        public string Id => CharacterId;

        public string CharacterId { get; set; }
    }
}
