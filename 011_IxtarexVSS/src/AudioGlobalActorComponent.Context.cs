using Ixtarex.Engine;

namespace Ixtarex.VSS
{
    public partial class AudioGlobalActorComponent
    {
        /// <summary>
        /// The global actor of the audio context on this game object, once that context has one.
        /// </summary>
        private ulong m_contextId;

        /// <summary>
        /// Takes the global actor of the game object's audio context; false while there is none.
        /// </summary>
        private bool CheckContextId()
        {
            if (m_contextId == 0)
            {
                AudioContextComponent context = GameObject.GetComponent<AudioContextComponent>();
                if (context != null)
                {
                    m_contextId = context.GlobalActorId;
                }
            }
            return m_contextId != 0;
        }
    }
}
