namespace Game.Components
{
    /// <summary>
    /// What the start screen shows next: whether the last level cost a life.
    /// </summary>
    public static class StartScreenSE
    {
        public static bool LostLive;
    }
}
