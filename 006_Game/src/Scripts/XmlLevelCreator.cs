using Game.Scripts.TapLogic;

namespace Game.Scripts
{
    /// <summary>
    /// The level creator: its cluster provider lists the ball and special tile types that are
    /// pooled at a level's start.
    /// </summary>
    public class XmlLevelCreator
    {
        public static XmlLevelCreator Instance { get; set; } = new XmlLevelCreator();

        public ClusterProvider ClusterProvider { get; set; } = new ClusterProvider(null, null);
    }
}
