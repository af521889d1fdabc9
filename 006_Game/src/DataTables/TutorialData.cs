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
    }

    public class TutorialOverrideData : GenericElement<string>
    {
        public string Id { set; get; }

        public string Level { set; get; }
    }
}
