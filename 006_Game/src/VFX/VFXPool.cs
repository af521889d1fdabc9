/*
 * Keeps a pool of one VFX template's game objects and decides when each used instance may go back.
 * It releases an instance at once when it has no animator, has no children or its animator is
 * done; otherwise it waits until the per-frame check sees the animator finish. While any instance
 * is still waiting, the pool reports itself as executing through IBoardActivity. Pause and resume
 * act only on the waiting instances' animators and particle systems, and what they change is
 * recorded so that Resume and Clear can undo exactly that.
 */
using Game.BoardElements;
using Game.DataTables;
using Game.Utils;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Templates;

namespace Game.VFX
{
    public partial class VFXPool : Component, ICustomPausable, IBoardActivity
    {
        readonly VFXData vfxData;

        /// <summary>
        /// Instances still playing their clip; OnUpdate moves finished ones to release, and their
        /// count drives isExecuting.
        /// </summary>
        HashSet<GameObject> waitingForClipEnd = new HashSet<GameObject>();
        HashSet<GameObject> instancesWithoutAnimator = new HashSet<GameObject>();
        HashSet<GameObject> releaseSet = new HashSet<GameObject>();
        GameObjectPool pool;
        /// <summary>
        /// Only animators this pool paused, so Resume and Clear do not unpause ones paused
        /// elsewhere.
        /// </summary>
        HashSet<EmbeddedAnimatorComponent> pausedAnimators = new HashSet<EmbeddedAnimatorComponent>();
        /// <summary>
        /// Each paused particle system with the simulation speed it had before pausing.
        /// </summary>
        Dictionary<ParticleSystemComponent, float> pausedParticleSystems = new Dictionary<ParticleSystemComponent, float>();

        bool immediate;

        bool isExecuting;
        System.EventHandler onExecutingChanged;

        public VFXPool(VFXData vfxData, bool immediate = false)
        {
            this.vfxData = vfxData;
            this.immediate = immediate;

            // The handlers are named as strings here and in OnDestroy, so both places must follow
            // any rename.
            eventManager.Subscribe(GameEvents.PauseGame, "OnGamePause");
            eventManager.Subscribe(GameEvents.ResumeGame, "OnGameResume");
        }

        /// <summary>
        /// Because this is async void, OnStart returns before the pool is ready: the pool is built
        /// from the template named in vfxData, warmed up and only then activated.
        /// </summary>
        public override async void OnStart()
        {
            base.OnStart();

            var asset = (TObject)Game.Utils.AssetsUtils.GetResourcesAsset(vfxData.Filename);
            pool = new GameObjectPool(asset, 1,
                (instance) =>
                {
                });

            await pool.Warmup();
            pool.Activate(true);
        }

        public void DestroyVfxInstance(GameObject instance)
        {
            var animator = instance.GetComponentInChildren<EmbeddedAnimatorComponent>();

            // Released at once when nothing is left to play; otherwise held until
            // AddUnrootedClipsToReleaseSet sees its animator done.
            if (animator == null || animator.IsDone() || instance.transform.childCount == 0) AddToReleaseSet(instance, true);
            else waitingForClipEnd.Add(instance);
        }

        public override void OnUpdate() 
        {
            UpdateIsExecuting();
            AddUnrootedClipsToReleaseSet();
        }

        void AddUnrootedClipsToReleaseSet()
        {
            // Finished instances are collected first because removing from waitingForClipEnd while
            // enumerating it would throw.
            HashSet<GameObject> addToReleaseSet = new HashSet<GameObject>();
            foreach (GameObject obj in waitingForClipEnd)
            {
                EmbeddedAnimatorComponent animator = obj.GetComponentInChildren<EmbeddedAnimatorComponent>();
                
                // An instance whose animator has gone null stays waiting.
                if (animator != null && animator.IsDone())
                {
                    addToReleaseSet.Add(obj);
                    instancesWithoutAnimator.Add(obj);
                }
            }

            foreach (GameObject go in addToReleaseSet)
            {
                waitingForClipEnd.Remove(go);
                AddToReleaseSet(go, true);
                instancesWithoutAnimator.Remove(go);
            }
        } 

        protected override void OnDestroy()
        {
            eventManager.Unsubscribe(GameEvents.PauseGame, "OnGamePause");
            eventManager.Unsubscribe(GameEvents.ResumeGame, "OnGameResume");
            base.OnDestroy();
        }

        void Clear()
        {
            // Undoes any pause before tearing down: animators and particle speeds are restored,
            // waiting instances destroyed, released ones recycled and the pool emptied.
            foreach (EmbeddedAnimatorComponent animator in pausedAnimators)
            {
                if(animator == null) continue;
                animator.Paused = false;
            }

            pausedAnimators.Clear();

            foreach (KeyValuePair<ParticleSystemComponent, float> kv in pausedParticleSystems)
            {
                kv.Key.main.simulationSpeed = kv.Value;
            }

            pausedParticleSystems.Clear();

            ListExecution(waitingForClipEnd, (elem) => elem.Destroy());
            ListExecution(releaseSet, (elem) => elem.Recycle());

            pool.Return(true);

            ResetCollections();
        }

        void AnimatorEventHandler(object sender, AnimatorEventArgs e)
        {
            if (e.Name.Equals(GameStateManager.DEAD)) {
                AddToInternalCollection(e.GameObject);
            }
        }
        
        void ICustomPausable.Pause()
        {
            IPausable pausable = this;

            // Guarded so a second Pause does not record already slowed speeds as the originals.
            if (pausable.Paused == true) return;

            pausable.Paused = true;
            
            foreach (GameObject obj in waitingForClipEnd)
            {
                foreach (EmbeddedAnimatorComponent animator in obj.GetComponentsInChildren<EmbeddedAnimatorComponent>())
                {
                    if (animator.Paused == false)
                    {
                        animator.Paused = true;
                        pausedAnimators.Add(animator);
                    }
                }

                foreach (ParticleSystemComponent particleSystem in obj.GetComponentsInChildren<ParticleSystemComponent>())
                {
                    pausedParticleSystems.Add(particleSystem, particleSystem.main.simulationSpeed.Value);
                    // Particles are slowed rather than stopped: a speed of 2 becomes 0.0002, and a
                    // speed near 0 becomes 0.0001.
                    particleSystem.main.simulationSpeed = Mathf.Approximately(0f, pausedParticleSystems[particleSystem]) ? 0.0001f : 0.0001f * pausedParticleSystems[particleSystem];
                }
            }

        }

        void ICustomPausable.Resume()
        {
            IPausable pausable = this;

            if (pausable.Paused == false) return;
            
            pausable.Paused = false;
            
            foreach (EmbeddedAnimatorComponent animator in pausedAnimators)
            {
                if(animator == null) continue;
                animator.Paused = false;
            }

            pausedAnimators.Clear();

            foreach (KeyValuePair<ParticleSystemComponent, float> kv in pausedParticleSystems)
            {
                kv.Key.main.simulationSpeed = kv.Value;
            }

            pausedParticleSystems.Clear();
        }

        void UpdateIsExecuting()
        {
            var wasExecuting = isExecuting;
            // Executing means at least one instance is still waiting for its clip; the event fires
            // only when this changes.
            isExecuting = waitingForClipEnd.Count > 0;

            if (isExecuting != wasExecuting) 
            {
                if (Ixtarex.Android.NativeUtils.isDemoRelease && !pausedAnimators.Any())
                {
                    // Workaround for bug with Animators duration under demo environment
                    foreach (var ea in waitingForClipEnd.SelectMany(clip => clip.GetComponentsInChildren<EmbeddedAnimatorComponent>(true)))
                        ea.ClipSpeedFactor = 100;
                }

                onExecutingChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }

        #region IBoardActivity Impl

        /// <summary>
        /// Board activity watchers see the same flag that UpdateIsExecuting keeps, refreshed once
        /// per update.
        /// </summary>
        bool IBoardActivity.IsExecuting => isExecuting;

        event System.EventHandler IBoardActivity.OnExecutingChanged
        {
            add => onExecutingChanged += value;
            remove => onExecutingChanged -= value;
        }

        #endregion
    }
}
