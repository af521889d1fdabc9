using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;
namespace Game.DataTables {
public class LevelData : GenericElement<string> {
public string Id { get; set; }
public int LevelOrder { get; set; }
public string Name { get; set; }
public string TopScene { get; set; }
public string RewardPool { get; set; }
public int TrackingID { get; set; }
public int LevelVersion { get; set; }
public string PostProgressCategory { get; set; }
/// <summary>
/// Currency spent to play a level. It is virtual so subclasses such as LevelChallengeLevelData can
/// spend a different one.
/// </summary>
public virtual CurrencyType LifeType => CurrencyType.Life;
}
}
