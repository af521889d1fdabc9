/*
 * Sets one global game parameter of the sound system from a definition and value chosen in the
 * editor. The value is pushed through ApplyParameterValue whenever either one changes, and again
 * on activation.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Templates;

namespace Ixtarex.VSS
{
    [KeepInHeadlessMode(false)]
    [ComponentAttribute("Audio/VSS/AudioGameParameter")]
    public partial class AudioGameParameterComponent : Component
    {
        private AudioVariableDefinition m_parameter;
        private float m_value;

        [Choice("GameParameters")]
        public AudioVariableDefinition Parameter
        {
            set
            {
                m_parameter = value;
                // Choosing a definition resets the value to that definition's default, and the
                // CurrentValue setter applies it at once.
                if (m_parameter != null)
                    CurrentValue = m_parameter.DefaultValue;
            }
        }

        /// <summary>
        /// The slider bounds are read from the MinValue and MaxValue properties.
        /// </summary>
        [Range("MinValue", "MaxValue")]
        public float CurrentValue
        {
            set
            {
                m_value = value;
                ApplyParameterValue();
            }
        }

        [TemplateIgnore(true)]
        public Dictionary<string, AudioVariableDefinition> GameParameters
        {
            // Builds a new dictionary on each read, from the bank path of the
            // AudioSettingsComponent on the same game object. Only global game variables are
            // listed.
            get
            {
                Dictionary<string, AudioVariableDefinition> parameterList = new Dictionary<string, AudioVariableDefinition>();

                String bankPath = GameObject.GetComponent<AudioSettingsComponent>().BankPath;
                AudioVariableType type = AudioVariableType.GAME_VARIABLE_TYPE;
                AudioVariableScope scope = AudioVariableScope.GLOBAL_VARIABLE_SCOPE;
                Vector3 pos = GameObject.Transform.WorldLocation; //GLOBAL doesn't require a position
                GetVariableDefinitions(parameterList, bankPath, type, scope, pos);

                return parameterList;
            }
        }

        [TemplateIgnore(true)]
        public float MaxValue { get; private set; }
        [TemplateIgnore(true)]
        public float MinValue { get; private set; }

        public override void OnActivate()
        {
            ApplyParameterValue();
        }
    }
}
