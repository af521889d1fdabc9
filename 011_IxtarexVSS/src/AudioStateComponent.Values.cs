using System.Collections.Generic;

namespace Ixtarex.VSS
{
    public partial class AudioStateComponent
    {
        /// <summary>
        /// Sets the chosen state of the chosen set on the global actor.
        /// </summary>
        private void ApplyStateValue()
        {
            if (m_stateSet == null || m_state == null)
            {
                return;
            }
            AudioGlobalActorComponent globalActor = GameObject.GetComponent<AudioGlobalActorComponent>();
            if (globalActor != null)
            {
                globalActor.SetState(m_stateSet.label, m_state);
            }
        }

        /// <summary>
        /// The state sets of the loaded banks, by label.
        /// </summary>
        private static void GetStateDefinitions(Dictionary<string, AudioStateSetDefinition> stateSetList, string bankPath)
        {
            foreach (KeyValuePair<string, AudioStateSetDefinition> definition in VoxSoundSystemFramework.StateSetDefinitions)
            {
                stateSetList[definition.Key] = definition.Value;
            }
        }
    }
}
