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

        /// <summary>
        /// Starts the action once, on the game object's sound actor, or on the global actor when
        /// it has none.
        /// </summary>
        public override void OnStart()
        {
            if (m_triggered || m_action == null)
                return;
            m_triggered = true;
            AudioActorComponent actor = GameObject.GetComponent<AudioActorComponent>();
            if (actor != null)
                actor.StartAction(m_action);
            else
            {
                AudioGlobalActorComponent globalActor = GameObject.GetComponent<AudioGlobalActorComponent>();
                if (globalActor != null)
                    globalActor.StartAction(m_action);
            }
        }
    }
}
