/*
 * Owns one sound-system context: a non-persistent object creates it on activation, registers it
 * with VoxSoundSystemFramework, places the context's global actor at its transform, and destroys
 * it on deactivation after stopping its containers. Rendering is paused through a counter shared
 * by app focus changes and play-mode changes, so the context stays paused until every pause has
 * been matched by a resume. Each post-update and editor update commits the context. It also keeps
 * a locked set of listener ids.
 */
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.VSS
{
    [KeepInHeadlessMode(false)]
    [ComponentAttribute("Audio/VSS/AudioContext")]
    public class AudioContextComponent : Component
    {
        /// <summary>
        /// Number of pauses not yet matched by a resume. The sound system is told only on the steps
        /// from 0 to 1 and from 1 to 0.
        /// </summary>
        int m_pauseCount;

        /// <summary>
        /// The id the sound system gives its default audio context.
        /// </summary>
        public const ulong DefaultContextId = 9223262936789245078uL;

        /// <summary>
        /// Changed only by OnActivate and OnDeactivate, and only for non-persistent objects; 0
        /// means no context.
        /// </summary>
        public ulong Id { get; private set; }
        internal ulong GlobalActorId { get; private set; }

        /// <summary>
        /// The listeners made in this context, which the sound system forgets one by one as it
        /// destroys them.
        /// </summary>
        private readonly System.Collections.Generic.HashSet<ulong> m_listenerIds = new System.Collections.Generic.HashSet<ulong>();

        internal void AddListener(ulong listenerId)
        {
            // The lock makes additions and removals from different threads apply one at a time.
            // Adding an id that is already present changes nothing.
            lock (m_listenerIds)
            {
                m_listenerIds.Add(listenerId);
            }
        }

        internal bool TryRemoveListener(ulong listenerId)
        {
            lock (m_listenerIds)
            {
                // Returns false when the id was not in the set, so removing the same id a second
                // time reports false.
                return m_listenerIds.Remove(listenerId);
            }
        }

        private void Instance_AppFocusLost()
        {
            PauseAudioRendering();
        }

        private void Instance_AppFocusGained()
        {
            ResumeAudioRendering();
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            m_pauseCount = 0;
            // These handlers are removed in OnDestroy; otherwise the event sources would keep
            // calling into a destroyed component.
            ApplicationLink.Instance.AppFocusGained += Instance_AppFocusGained;
            ApplicationLink.Instance.AppFocusLost += Instance_AppFocusLost;
            World.PlayModeChanged += OnPlayModeChanged;
        }

        protected override void OnDestroy()
        {
            ApplicationLink.Instance.AppFocusLost -= Instance_AppFocusLost;
            ApplicationLink.Instance.AppFocusGained -= Instance_AppFocusGained;
            World.PlayModeChanged -= OnPlayModeChanged;

            base.OnDestroy();
        }

        private void OnPlayModeChanged(object sender, PlayModeChangedEventArgs e)
        {
            ProcessPlayMode(e.PlayMode);
        }

        void ProcessPlayMode(PlayMode mode)
        {
            // PlayingPaused and Stopped each add one pause, so entering them twice adds two. Modes
            // other than these and Playing change nothing.
            if (mode == PlayMode.PlayingPaused || mode == PlayMode.Stopped)
            {
                PauseAudioRendering();
            }
            else if (mode == PlayMode.Playing)
            {
                ResumeAudioRendering();
            }
        }

        public override void OnActivate()
        {
            base.OnActivate();

            if (!GameObject.Persistent)
            {
                if (Id == 0)
                {
                    Id = VssInteropApi.CreateContext();
                    // A 0 result leaves Id at 0. The context is then not registered, and pause and
                    // resume calls skip it.
                    if (Id != 0)
                        VoxSoundSystemFramework.AddContext(this);
                }
            }

            // Runs on every activation, persistent or not, with the current Id.
            GlobalActorId = VssInteropApi.GetGlobalActor(Id);
            VssInteropApi.SetActorPosition(GlobalActorId, GameObject.Transform.WorldLocation);
            VssInteropApi.SetActorDirection(GlobalActorId, GameObject.Transform.Forward);

            // Matches the pause state to the play mode: paused or stopped pauses, playing
            // resumes.
            ProcessPlayMode(World.PlayMode);
        }

        public override void OnDeactivate()
        {
            // Runs before teardown, so the pause state follows the play mode while Id still names
            // the context.
            ProcessPlayMode(World.PlayMode);

            if (!GameObject.Persistent)
            {
                StopAllContainers();
                if (Id != 0)
                {
                    VoxSoundSystemFramework.RemoveContext(Id);
                    VssInteropApi.DestroyContext(Id);
                    Id = 0;
                    // With the counter reset, the next context starts from zero pauses.
                    m_pauseCount = 0;
                }
            }

            base.OnDeactivate();
        }

        public override void OnEditorUpdate()
        {
            Commit();
            base.OnEditorUpdate();
        }

        public override void OnPostUpdate()
        {
            Commit();
            base.OnPostUpdate();
        }

        public void Commit()
        {
            VssInteropApi.CommitContext(Id);
        }

        /// <summary>
        /// Example: focus lost (count 1, paused), then PlayingPaused (count 2), then focus gained
        /// (count 1, still paused), then Playing (count 0, rendering resumes).
        /// </summary>
        public void PauseAudioRendering()
        {
            if (Id != 0)
            {
                if (m_pauseCount == 0)
                {
                    VssInteropApi.ContextSetPause(Id, true);
                }
                m_pauseCount++;
            }
        }

        public void ResumeAudioRendering()
        {
            // A resume with no pending pause is ignored, so the counter never goes below zero.
            if (Id != 0 && m_pauseCount > 0)
            {
                m_pauseCount--;
                if (m_pauseCount == 0)
                {
                    VssInteropApi.ContextSetPause(Id, false);
                }
            }
        }

        public void SetVariable(string variableLabel, float value)
        {
            VssInteropApi.ContextSetVariable(Id, variableLabel, value);
        }

        private void StopAllContainers()
        {
            VssInteropApi.StopAllContainers(Id);
        }
    }
}
