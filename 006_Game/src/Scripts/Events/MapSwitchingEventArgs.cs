/*
 * Carries the location to switch the map to and a list of tasks; both can only be set, through
 * write-only properties.
 */
using Game.DataTables;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Game.Scripts.Events
{
    public class MapSwitchingEventArgs : EventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Task> tasksToWait;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CampaignDataTable.LocationData locationToSwitch;

        public List<Task> TasksToWait { set { tasksToWait = value; } }

        public CampaignDataTable.LocationData LocationToSwitch { set { locationToSwitch = value; } }
    }
}
