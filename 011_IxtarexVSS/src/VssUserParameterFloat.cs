/*
 * Holds one float user parameter of the sound system with its type, definition and last value. New
 * values are forwarded to the AudioSettingsComponent on the game definition's settings.
 */
using System;
using Ixtarex.Engine;

namespace Ixtarex.VSS
{
    public class VssUserParameterFloat : IVssUserParameter
    {
        private VssUserParameterType m_parameterType;
        private VssUserParameterDefinition m_parameterDefinition;
        private float m_floatValue;

        public VssUserParameterFloat(VssUserParameterType parameterType, VssUserParameterDefinition parameterDefinition, float initialValue)
        {
            m_parameterType = parameterType;
            m_parameterDefinition = parameterDefinition;
            m_floatValue = initialValue;
        }

        public Type GetPropertyType()
        {
            return typeof(float);
        }

        public VssUserParameterType GetParameterType()
        {
            return m_parameterType;
        }

        public VssUserParameterDefinition GetParameterDefinition()
        {
            return m_parameterDefinition;
        }

        public Object GetParameterValue()
        {
            return m_floatValue;
        }

        public System.Collections.Generic.IEnumerable<Attribute> GetParameterAttributes()
        {
            // No attributes are given for any parameter.
            return new Attribute[0];
        }

        public void SetParameterValue(String label, Object value)
        {
            // Finds the settings on the application's settings object (the game definition's
            // Settings) on every call.
            AudioSettingsComponent audioSettings = GameApplication.Instance.FindSystem<GameDefinitionSystem>().Settings.GetComponent<AudioSettingsComponent>();

            // Only a boxed float is accepted; a boxed int or double is ignored.
            if(value is float)
            {
                float floatValue = (float)value;
                // Exact comparison: setting the stored value again, for example 0.5f twice, sends
                // nothing the second time.
                if (floatValue != m_floatValue)
                {
                    audioSettings.SetInGamePropertyValue(label, floatValue);
                    m_floatValue = floatValue;
                }
            }
        }
    }
}
