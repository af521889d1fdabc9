using System.Collections.Generic;
using System.Linq;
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
        private readonly HashSet<string> locked = new HashSet<string>();
        private readonly HashSet<string> unlocked = new HashSet<string>();

        /// <summary>
        /// Ids of the narratives that are locked, and of those that are unlocked.
        /// </summary>
        public IReadOnlyCollection<string> Locked => locked;
        public IReadOnlyCollection<string> Unlocked => unlocked;

        /// <summary>
        /// The step with this id in any narrative; null when none has it.
        /// </summary>
        public NarrativeStep GetNarrativeStep(string stepId) =>
            tables.Values.Select(table => table.StepsByID.TryGetValue(stepId, out var step) ? step : null).FirstOrDefault(step => step != null);

        /// <summary>
        /// Each row is a narrative: its id, whether it is locked, and its steps in order.
        /// </summary>
        protected override void OnTableRefreshed()
        {
            tables.Clear();
            locked.Clear();
            unlocked.Clear();
            foreach (var row in Rows)
            {
                string narrativeId = (string)row["Id"];
                tables[narrativeId] = new NarrativeTable(narrativeId, row["Steps"]?.ToObject<List<NarrativeStep>>() ?? new List<NarrativeStep>());
                ((bool?)row["Locked"] == true ? locked : unlocked).Add(narrativeId);
            }
        }
    }
}
