namespace Game.Tutorials
{
    /// <summary>
    /// IDs of tutorials the booters' conditions name.
    /// </summary>
    public static class TutorialID
    {
        public const string Tutorial_AlassKWhale = "Tutorial_AlassKWhale";
        public const string Tutorial_AlassKWhale_Alt = "Tutorial_AlassKWhale_Alt";
        public const string Tutorial_SonOfNA_AlassKWhale_Dialogue_Reward = "Tutorial_SonOfNA_AlassKWhale_Dialogue_Reward";
    }
}
