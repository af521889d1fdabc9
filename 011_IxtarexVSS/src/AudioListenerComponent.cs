/*
 * Keeps a sound-system listener actor at the game object's position and facing, with a velocity
 * tracker, from create until destroy. A static count of started listeners is shared across all
 * instances.
 */
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.VSS
{
    [KeepInHeadlessMode(false)]
    [ComponentAttribute("Audio/VSS/AudioListener")]
    class AudioListenerComponent : Component
    {
        private static int s_listenersCount = 0;

        /// <summary>
        /// Each time the count becomes exactly 1, whether up from 0 or down from 2, a context is
        /// created and immediately destroyed.
        /// </summary>
        private static int VssListenersCount
        {
            get { return s_listenersCount; }
            set
            {
                s_listenersCount = value;
                if (value == 1)
                {
                    VssInteropApi.DestroyContext(VssInteropApi.CreateContext());
                }
            }
        }

        private ulong m_id = 0;
        protected VssVelocity m_velocity = null;

        [Browsable(false)]
        public int VelocityFrameCount
        {
            set
            {
                if (m_velocity != null)
                    m_velocity.AverageFrameCount = value;
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            AudioGlobalActorComponent globalActor = GameObject.GetComponent<AudioGlobalActorComponent>();
            VssInteropApi.ActorPositionInfo parameters = new VssInteropApi.ActorPositionInfo(GameObject.Transform.WorldLocation, GameObject.Transform.Forward, GameObject.Transform.Up, GameObject.Transform.Scale);

            // Every listener actor is created with this same template and label. A 0 id leaves no
            // velocity tracker.
            m_id = VssInteropApi.CreateActor("AudioListener.Listener", null, parameters);
            if (m_id != 0)
                VssInteropApi.SetActorLabel(m_id, "AudioListener.Listener");
            if (m_id != 0)
            {
                m_velocity = new VssVelocity(m_id, GameObject, null);
                // The frame count starts at 0; VelocityFrameCount can change it later, because the
                // tracker now exists.
                m_velocity.AverageFrameCount = 0;
            }
        }

        protected override void OnDestroy()
        {
            DestroyListener();

            base.OnDestroy();
        }

        protected void DestroyListener()
        {
            VssInteropApi.DestroyActor(m_id);
            m_id = 0;
            m_velocity = null;
        }

        public override void OnStart()
        {
            // OnStart and OnStop each move the shared count by one, separately from OnCreate and
            // OnDestroy.
            ++VssListenersCount;
        }

        public override void OnStop()
        {
            --VssListenersCount;
        }

        public override void OnActivate()
        {
            base.OnActivate();
        }


        public override void OnPostUpdate()
        {
            base.OnPostUpdate();
            VssInteropApi.SetActorPosition(m_id, GameObject.Transform.WorldLocation);
            VssInteropApi.SetActorDirection(m_id, GameObject.Transform.Forward);
            // The tracker gets the same world location that was sent to the actor, together with
            // the frame's delta time.
            m_velocity?.Update(GameObject.Transform.WorldLocation, Time.DeltaTime);
        }

    }
}
