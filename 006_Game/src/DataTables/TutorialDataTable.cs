using System.Collections.Generic;
using Game.Tutorials;
using Ixtarex.CaptainPlanet;

namespace Game.DataTables
{
    /// <summary>
    /// The tutorial data of each A/B version of the tutorials, a row a version, whose id is the
    /// version's name.
    /// </summary>
    public class TutorialDataTable : CrmTableComponent
    {
        /// <summary>
        /// The row of the version; null when the table has none.
        /// </summary>
        public TutorialData GetCurrentVersionData(TutorialABTestVersion version) =>
            Refresh<List<TutorialData>, TutorialData>().Find(row => row.Id == version.ToString());
    }
}
