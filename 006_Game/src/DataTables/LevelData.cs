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
/// <summary>The table of the level's own reward pools; null for the table's official levels.</summary>
public string RewardPoolsTable { get; set; }
/// <summary>The level's place on the map and the point of interest it belongs to.</summary>
public Vector3? Location { get; set; }
public string PointOfInterestName { get; set; }
/// <summary>
/// Replaces the wildcards in the level's names (its name, top scene and reward pool).
/// </summary>
public void ExpandWildCards(WildcardExpander expander) {
	Name = expander.Expand(Name);
	TopScene = expander.Expand(TopScene);
	RewardPool = expander.Expand(RewardPool);
}
/// <summary>The level's id before any override replaced it, and the id shown to the player.</summary>
public string OriginalId { get; set; }
public string FriendlyId { get; set; }
/// <summary>For a post-progress level, whether the stationary map shows it.</summary>
public bool ShowOnStationaryMap { get; set; }
/// <summary>Whether the level lets the player choose among characters of different ranks.</summary>
public CharacterRankMixing CharacterRankMixing { get; set; }
/// <summary>
/// The ids of a post-progress level's reward pools: a post-progress pool carries its level's id.
/// </summary>
public System.Collections.Generic.IEnumerable<string> PostProgressRewardPool => new[] { Id };
}
}
