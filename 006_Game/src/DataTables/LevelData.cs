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
/// The tag of the tile a level's spawner creates first.
/// </summary>
public string FirstTileType { get; set; }
/// <summary>
/// The chapter of the map the level is on, and its number in that chapter.
/// </summary>
public int Chapter { get; set; }
public int Level { get; set; }
public Game.Scripts.BoardType BoardType { get; set; }
/// <summary>
/// The time a permanent wave's tiles restart from when a hint hides or a tile joins the wave.
/// </summary>
public Time PermanentWaveReset { get; set; }
/// <summary>
/// Currency spent to play a level. It is virtual so subclasses such as LevelChallengeLevelData can
/// spend a different one.
/// </summary>
public virtual CurrencyType LifeType => CurrencyType.Life;
/// <summary>
/// The level's file: its path and its data.
/// </summary>
public JsonFile Json { get; set; }
}
}
