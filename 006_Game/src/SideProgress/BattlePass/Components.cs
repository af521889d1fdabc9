using System;
using System.Linq;
using Game.Components;

namespace Game.SideProgress.BattlePass
{
    /// <summary>
    /// The running world's battle passes as the battle-pass data provider reaches them: each one,
    /// or the first that maps to a value.
    /// </summary>
    public static class Components
    {
        public static void For(Action<IBattlePassDataProvider> action)
        {
            foreach (IBattlePassDataProvider provider in Find.AllWithInterface<IBattlePassDataProvider>().ToList())
                action(provider);
        }

        /// <summary>
        /// The first non-null value that the map gives for a battle pass; null when none.
        /// </summary>
        public static TResult FirstOrDefaultOfType<TResult>(Func<IBattlePassDataProvider, TResult> map) where TResult : class
        {
            return Find.AllWithInterface<IBattlePassDataProvider>().Select(map).FirstOrDefault(value => value != null);
        }
    }
}
