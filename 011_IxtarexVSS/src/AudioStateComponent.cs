/*
 * Sets a state of the sound system from a state set and state name chosen in the editor. It
 * applies the state through ApplyStateValue whenever either one changes, and on activation.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Engine;

namespace Ixtarex.VSS
{
    [KeepInHeadlessMode(false)]
    [ComponentAttribute("Audio/VSS/AudioState")]
    public partial class AudioStateComponent : Component
    {
        private AudioStateSetDefinition m_stateSet;
        private string m_state;

        [Choice("StateSets")]
        public AudioStateSetDefinition StateSet
        {
            set
            {
                m_stateSet = value;
                // Choosing a set selects its default state at once, and the State setter applies
                // it.
                if(m_stateSet != null)
                    State = m_stateSet.DefaultStateName;
            }
        }

        [Choice("States")]
        public String State
        {
            set
            {
                m_state = value;
                ApplyStateValue();
            }
        }

        [TemplateIgnore(true)]
        public Dictionary<string, AudioStateSetDefinition> StateSets
        {
            get
            {
                // Built fresh on each read, from the bank path of the AudioSettingsComponent on
                // the same game object.
                Dictionary<string, AudioStateSetDefinition> stateSetList = new Dictionary<string, AudioStateSetDefinition>();

                String bankPath = GameObject.GetComponent<AudioSettingsComponent>().BankPath;
                GetStateDefinitions(stateSetList, bankPath);

                return stateSetList;
            }
        }

        [TemplateIgnore(true)]
        public Dictionary<string, String> States
        {
            get
            {
                Dictionary<string, String> states = new Dictionary<string,string>();

                // Stays empty until a state set is chosen.
                if (m_stateSet != null)
                {
                    foreach (String state in m_stateSet.StateNames)
                    {
                        // Each name maps to itself. A repeated name overwrites instead of
                        // throwing, so it appears only once.
                        states[state] = state;
                    }
                }

                return states;
            }
        }

        public override void OnActivate()
        {
            ApplyStateValue();
        }
    }
}
