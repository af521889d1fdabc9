namespace Game.Rewards
{
    /// <summary>
    /// Where a named reward is kept: a currency goes to the economy's balances, a resource to the
    /// player's collectable resources.
    /// </summary>
    public enum RewardTypes
    {
        Currency,
        Resource,
    }
}
