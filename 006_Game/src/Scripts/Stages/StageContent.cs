namespace Game.Scripts.Stages
{
    /// <summary>
    /// What a stage shows: the content of the staged level that owns it.
    /// </summary>
    public class StageContent
    {
        public StageContent(StagedLevel owner)
        {
            Owner = owner;
        }

        public StagedLevel Owner { get; }
    }
}
