/*
 * Keeps a set of cooldowns and, on every update, ends and drops each one whose end time has passed
 * by the TimeManager clock. New cooldowns are announced through Added, and name lookups and
 * removals scan the set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Game.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Cooldowns
{
    [ComponentSystem(ComponentSystemCreationMode.AlwaysCreate)]
    public class CooldownManager : Component, IFastAccess
    {
        private readonly HashSet<Cooldown> cooldowns = new HashSet<Cooldown>();

        private readonly Subject<Cooldown> added = new Subject<Cooldown>();

        internal IObservable<Cooldown> Added => added;

        /// <summary>
        /// Looked up by the GameRoot tag on every access, so a TimeManager must be findable
        /// whenever OnUpdate or Unregister runs.
        /// </summary>
        private TimeManager TimeManager => GameObject.FindWithTag("GameRoot")?.GetComponent<TimeManager>();

        public override void OnUpdate()
        {
            var now = TimeManager.Now;

            // Loops over a copy, so Unregister can remove from the set in the middle of the loop.
            foreach (var cooldown in new HashSet<Cooldown>(cooldowns)) {
                // A cooldown with StartTime 10:00:00 and Duration 90 s ends on the first update at
                // or after 10:01:30.
                if (now >= cooldown.EndTime) {
                    UpdateCooldown(cooldown);
                    cooldown.End();
                    Unregister(cooldown);
                }
            }
        }

        public Cooldown GetCooldown(string name) => cooldowns.FirstOrDefault(cooldown => cooldown.name == name);

        public void AddCooldown(Cooldown cooldown)
        {
            cooldowns.Add(cooldown);
            // Announced even when the same instance is already in the set and the Add changes
            // nothing.
            added.OnNext(cooldown);
        }

        /// <summary>
        /// Drops every cooldown with that name without calling End, so neither Ended nor Fired is
        /// raised for it.
        /// </summary>
        public void RemoveCooldown(string name) => cooldowns.RemoveWhere(cooldown => cooldown.name == name);

        private void Unregister(Cooldown cooldown)
        {
            TimeManager.TimeAdditionalListeners -= cooldown.End;
            cooldowns.Remove(cooldown);
        }

        private void UpdateCooldown(Cooldown cooldown)
        {
        }
    }
}
