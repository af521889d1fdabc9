/*
 * Carries what a fired event block hands to its handler: the output connection to continue from, a
 * time connection, and the property values keyed by their connections. SequenceHost starts a fiber
 * at OutConnection and declares each property as a fiber variable named after its connection.
 */
using System;

using System.Collections.Generic;

using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    public class EventTriggeredEventArgs : EventArgs
    {
        public Connection OutConnection { [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public Dictionary<Connection, object> Properties { [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public Connection TimeConnection { [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// The properties dictionary is stored as the same instance passed in.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EventTriggeredEventArgs(Connection connection, Connection timeConnection, Dictionary<Connection, object> properties)
        {
            OutConnection = connection;
            TimeConnection = timeConnection;
            Properties = properties;
        }
    }
}
