using System.Collections.Generic;
using Ixtarex.Engine;

namespace Ixtarex.VSS
{
    public partial class AudioGameParameterComponent
    {
        /// <summary>
        /// Sets the chosen parameter to the current value on the global actor, and keeps the
        /// parameter's range for the editor.
        /// </summary>
        private void ApplyParameterValue()
        {
            if (m_parameter == null)
            {
                return;
            }
            MinValue = m_parameter.min;
            MaxValue = m_parameter.max;
            AudioGlobalActorComponent globalActor = GameObject.GetComponent<AudioGlobalActorComponent>();
            if (globalActor != null)
            {
                globalActor.SetVariable(m_parameter.label, m_value);
            }
        }

        /// <summary>
        /// The game parameters of the loaded banks, by label: for the global scope those that are
        /// global, for an actor's the others.
        /// </summary>
        private static void GetVariableDefinitions(Dictionary<string, AudioVariableDefinition> parameterList, string bankPath, AudioVariableType type, AudioVariableScope scope, Vector3 pos)
        {
            foreach (KeyValuePair<string, AudioVariableDefinition> definition in VoxSoundSystemFramework.VariableDefinitions)
            {
                if (definition.Value.isGlobal == (scope == AudioVariableScope.GLOBAL_VARIABLE_SCOPE))
                {
                    parameterList[definition.Key] = definition.Value;
                }
            }
        }
    }
}
