using System;
using Ixtarex.Engine;
using Ixtarex.VSS;
using Ixtarex.Util;

namespace Ixtarex.VSS
{
    /// <summary>
    /// Holds an action label chosen in the editor; the setter only stores it.
    /// </summary>
    [KeepInHeadlessMode(false)]
    [ComponentAttribute("Audio/VSS/AudioAction")]
    class AudioActionComponent : Component
    {
        private String m_action;
        private bool m_triggered;

        [AudioAction]
        public string Action
        {
            set { m_action = value; }
        }

        public override void OnStart()
        {
        }
    }
}
