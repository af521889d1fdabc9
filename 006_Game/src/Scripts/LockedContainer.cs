/*
 * Clears the container's inherited isLocked flag when the ConditionHandler found on its object on
 * start reports a fulfilled condition. It subscribes in OnStart and unsubscribes in OnStop, so
 * OnStop relies on OnStart having run first.
 */
using Game.Scripts.Conditions;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game.Scripts
{
    [Component("Scripts/LockedContainer")]
    public class LockedContainer : Container, IFastAccess
    {
        private ConditionHandler conditionHandler;

        public override void OnStart()
        {
            conditionHandler = GetComponent<ConditionHandler>();

            conditionHandler.ConditionFulfilled += ConditionHandler_ConditionFulfilled;
        }

        public override void OnStop()
        {
            conditionHandler.ConditionFulfilled -= ConditionHandler_ConditionFulfilled;
        }

        /// <summary>
        /// Nothing here sets isLocked back to true, so one fulfilled condition leaves the container
        /// unlocked from then on.
        /// </summary>
        private void ConditionHandler_ConditionFulfilled()
        {
            isLocked = false;
        }

        #region Fast Access

        private static new Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int> {
        };

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
            }
        }
        #endregion
    }
}
