/*
 * Plays one container, named by an action label, in the sound system's default context. It holds
 * at most one instance, from Start until Unload or Dispose.
 */
using System;
using Ixtarex.Engine;

namespace Ixtarex.VSS
{
    public class AudioTrack : IAudioTrack, IDisposable
    {
        /// <summary>
        /// Because this constructor is private, every track is built with a label.
        /// </summary>
        private AudioTrack() { }
        public AudioTrack(String actionLabel)
        {
            m_targetActionLabel = actionLabel;
        }

        public void Unload()
        {
            if (m_referenceInstanceId != 0)
            {
                VssInteropApi.ReleaseContainerInstance(m_referenceInstanceId);
                // Zeroing the id lets a later Start create a fresh instance.
                m_referenceInstanceId = 0;
            }
        }

        public void Start()
        {
            // A second Start while an instance is held does nothing.
            if (m_referenceInstanceId == 0)
            {
                m_referenceInstanceId = VssInteropApi.CreateContainerInstance(AudioContextComponent.DefaultContextId, m_targetActionLabel);

                // If creation returns 0, nothing starts and the next Start tries again.
                if (m_referenceInstanceId != 0)
                {
                    VssInteropApi.StartContainer(m_referenceInstanceId);
                }
            }
        }

        public void Pause()
        {
            if (m_referenceInstanceId != 0)
            {
                VssInteropApi.PauseContainer(m_referenceInstanceId);
            }
        }

        public void Dispose()
        {
            Unload();
        }

        private readonly String m_targetActionLabel;
        private ulong m_referenceInstanceId = 0;
    }

}
