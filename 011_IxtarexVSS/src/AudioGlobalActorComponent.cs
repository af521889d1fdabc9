/*
 * Passes script actions, variables and states to the sound system under the id this component
 * resolves, and drops each call while that id is 0.
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Ixtarex.VSS
{
    [Exposed]
    [ComponentAttribute("Audio/VSS/AudioGlobalActor")]
    public partial class AudioGlobalActorComponent : Component
    {
        /// <summary>
        /// Re-checked through CheckContextId on every read, so a method that checks and then uses
        /// Id runs the check twice.
        /// </summary>
        public ulong Id
        {
            get
            {
                if (CheckContextId())
                    return m_contextId;
                return 0;
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        [Exposed]
        public void StartAction(string actionLabel)
        {
            if (Id != 0 && actionLabel != null)
                VssInteropApi.TriggerAction(Id, actionLabel);
        }

        [Exposed]
        public void SetVariable(string variableLabel, float value)
        {
            if (Id != 0 && variableLabel != null)
                VssInteropApi.SetVariableValue(Id, variableLabel, value);
        }

        [Exposed]
        public void SetState(string variableLabel, string value)
        {
            if (Id != 0 && variableLabel != null && value != null)
                VssInteropApi.SetStateValue(Id, variableLabel, value);
        }
    }
}
