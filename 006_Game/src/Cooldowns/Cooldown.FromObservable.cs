using System;
using System.Reactive.Linq;

namespace Game.Cooldowns
{
    public partial class Cooldown
    {
        /// <summary>
        /// Each cooldown that the manager takes under the name.
        /// </summary>
        public static IObservable<Cooldown> FromObservable(CooldownManager manager, string name) => manager.Added.Where(cooldown => cooldown.name == name);
    }
}
