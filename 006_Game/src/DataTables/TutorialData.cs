using Ixtarex.Engine.TableLoader;
using Newtonsoft.Json;

namespace Game.DataTables
{
    /// <summary>
    /// Enabled can be switched off by TutorialsDataTable.InitTutorials when the tutorial is outside
    /// the active A/B version.
    /// </summary>
    public class TutorialData : GenericElement<string>
    {
        public string Id { set; get; }

        public string Level { set; get; }

        public bool Enabled { set; get; }

        /// <summary>
        /// For a version's row (TutorialDataTable): the tutorial it runs without a level, and the
        /// levels of its tutorials, which go before the table's levels.
        /// </summary>
        public string TutorialWithoutLevel { set; get; }

        public System.Collections.Generic.List<LevelData> Levels { set; get; }
    }

    public class TutorialOverrideData : GenericElement<string>
    {
        public string Id { set; get; }

        public string Level { set; get; }
    }
}
