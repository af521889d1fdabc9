using System;
using Game.Tutorials;
using Ixtarex.CaptainPlanet;

namespace Game.DataTables
{
    /// <summary>
    /// The version of the tutorials the player's A/B test gives, in the row "Version".
    /// </summary>
    public class TutorialABTestVersioningDataTable : CrmTableComponent
    {
        /// <summary>
        /// The version the table names; defaultVersion when it names none.
        /// </summary>
        public TutorialABTestVersion? GetCurrentVersion(TutorialABTestVersion defaultVersion) =>
            Enum.TryParse(TryGetValue<string>("Version"), out TutorialABTestVersion version) ? version : defaultVersion;
    }
}
