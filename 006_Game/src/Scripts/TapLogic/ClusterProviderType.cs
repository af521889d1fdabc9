namespace Game.Scripts.TapLogic
{
    /// <summary>
    /// What made a <see cref="Cluster"/>: a tap, a powerup, a skill, the level's end... Each
    /// <see cref="ClusterProviderBase"/> names its own, and the tiles it collects carry it on.
    /// </summary>
    public enum ClusterProviderType
    {
        None,
        User,
        Tap,
        OnTapCluster,
        PreCluster,
        Preview,
        ClusterCollection,
        ClusterResolvedCollection,
        TileStrengthening,
        Bomb,
        ColumnClearScreenBlast,
        RegularSkill,
        Practical,
        LevelFinish
    }
}
