namespace Game.Scripts
{
    using Ixtarex.Engine;

    /// <summary>
    /// The pilot of a seagull action; tells whether it has already painted, in which case the
    /// paint areas of the tile it replaced are not repainted.
    /// </summary>
    public class PilotProceduralMiss : Component
    {
        public bool Painted { private get; set; }

        public bool HasPainted()
        {
            return Painted;
        }
    }
}
