using System;

namespace Game.SideProgress.BattlePass
{
    /// <summary>
    /// A value that may be missing (null): an action runs on it only when it is there.
    /// </summary>
    public static class Maybe
    {
        public static T Just<T>(T value) where T : class
        {
            return value;
        }

        public static void MatchSome<T>(this T value, Action<T> action) where T : class
        {
            if (value != null)
                action(value);
        }
    }
}
