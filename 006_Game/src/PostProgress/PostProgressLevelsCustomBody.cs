using System.Collections.Generic;

namespace Game.PostProgress
{
    /// <summary>
    /// The server's answer to the post-progress levels request: the ids of the new levels.
    /// </summary>
    public class PostProgressLevelsCustomBody
    {
        public List<string> NewLevels { get; set; }
    }
}
