namespace Game.Scripts.TapLogic
{
    /// <summary>
    /// The action to perform on a tile when its collection ends
    /// (<see cref="ClusterProviderBase.GetActionOnEnd"/>, <see cref="ClusterElement.ActionOnEnd"/>).
    /// </summary>
    public enum EndingAction
    {
        Collect,
        Replace,
        Discard
    }
}
