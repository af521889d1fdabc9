using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;
using Ixtarex.CaptainPlanet;
using Ixtarex.Logs;

namespace Game.DataTables
{
    [Component("DataTables/NarrativeDataTable", true)]
    public class NarrativeDataTable : CrmTableComponent
    {
        private readonly Dictionary<string, NarrativeTable> tables = new Dictionary<string, NarrativeTable>();

        /// <summary>
        /// Remote table refreshes take no action in this component.
        /// </summary>
        protected override void OnTableRefreshed()
        {
        }
    }
}
