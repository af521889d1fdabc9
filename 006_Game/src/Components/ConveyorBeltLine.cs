/*
 * Serialized component that holds only a Priority value, which other code can set but only this
 * class can read.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace Game.Components
{
    [Component("Scripts/ConveyorBeltLine")]
    class ConveyorBeltLine : Component, IFastAccess
    {
        [@Serializable(SerializationScheme.FastAccess)]
        public int Priority
        {
            private get;
            set;
        }
    }
}
