using System;

namespace Game.Modules.Badges
{
    /// <summary>
    /// The badges' data: the start and end of the event the badges are shown for.
    /// </summary>
    public class Badges
    {
        public static class CustomBehaviourData
        {
            public static class BadgesData
            {
                public static DateTimeOffset EventStartTime;
                public static DateTimeOffset EventEndTime;
            }
        }
    }
}
