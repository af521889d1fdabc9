using Ixtarex.Engine.TableLoader;
using Newtonsoft.Json;

namespace Game.DataTables.Quests
{
    /// <summary>
    /// Base for quest rows; subclasses add their own goal columns such as Amount.
    /// </summary>
    public abstract class QuestData : GenericElement<string>
    {
        public string Id { set; get; }

        public string Reward { set; get; }

        public int RewardAmount { set; get; }

        public int TrackingID { set; get; }
    }
}
