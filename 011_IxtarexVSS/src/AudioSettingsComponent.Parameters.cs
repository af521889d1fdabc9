using System;
using System.Globalization;

namespace Ixtarex.VSS
{
    public partial class AudioSettingsComponent
    {
        /// <summary>
        /// The sound bank the audio components of the game use.
        /// </summary>
        public String BankPath { get; set; }

        /// <summary>
        /// Sets a number-valued user parameter of the sound system, by the name of its definition.
        /// </summary>
        public void SetInGamePropertyValue(string label, float value)
        {
            IVssUserParameter vssUserParameter;
            if (m_vssUserParameters != null && m_vssUserParameters.TryGetValue(label, out vssUserParameter))
            {
                VoxSoundSystemFramework.SetUserParameter((int)vssUserParameter.GetParameterDefinition(), (int)vssUserParameter.GetParameterType(), value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// A performance option that names one of the sound system's user parameters sets it;
        /// false for any other option.
        /// </summary>
        public bool ApplyPerformanceOption(string setting, object value)
        {
            if (m_vssUserParameters == null || !m_vssUserParameters.ContainsKey(setting))
            {
                return false;
            }
            SetPropertyValue(setting, value);
            return true;
        }
    }
}
