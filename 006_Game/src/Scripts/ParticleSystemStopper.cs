/*
 * Watches the particle systems under its object and reacts when they stop. OnStart collects them
 * and subscribes Stopped to each. Stopped raises OnStopped, then either destroys the object or
 * turns off particle births. With no child systems, Stopped runs at once during OnStart.
 */
namespace Game.Scripts
{
    using System;
    using System.Collections.Generic;
    using Ixtarex.Engine;
    using Ixtarex.Util;
    using Game.Scripts.Powerups;

    [Component("Scripts/ParticleSystemStopper", false)]
    public class ParticleSystemStopper : Component
    {
        public bool DestroyOnStop { private get; set; }

        public event EventHandler OnStopped;

        private List<ParticleSystemComponent> particleSystems;
        private List<ParticleSystemComponent> runningParticleSystems;

        public override void OnStart()
        {
            base.OnStart();

            particleSystems = new List<ParticleSystemComponent>(this.GameObject.GetComponentsInChildren<ParticleSystemComponent>());
            particleSystems.ForEach(ps => { ps.OnStopped += Stopped; });
            runningParticleSystems = new List<ParticleSystemComponent>(particleSystems);
            if (runningParticleSystems.Count == 0)
            {
                Stopped();
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate(); 
        }

        /// <summary>
        /// Runs on every child's stop report, not once after all have stopped. The event is raised
        /// with a null sender before the object is destroyed, so listeners still see it alive.
        /// </summary>
        private void Stopped()
        {
            if (OnStopped != null)
            {
                OnStopped(null, EventArgs.Empty);
            }

            if (DestroyOnStop)
            {
                GameObject.Destroy();
            }
            else
            {
                SetBirthsEnabled(false);
            }
        }

        /// <summary>
        /// Applies to every collected system, including ones that are still running.
        /// </summary>
        private void SetBirthsEnabled(bool enabled)
        {
            particleSystems.ForEach(ps => ps.BirthEnabled = enabled);
        }
    }
}
