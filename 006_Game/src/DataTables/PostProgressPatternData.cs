using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;
namespace Game.DataTables {
/// <summary>
/// Pairs a pattern Id and category with a reward pool name.
/// </summary>
public class PostProgressPatternData : GenericElement<string> {
public string Id { get; set; }
public string Category { get; set; }
public string RewardPool { get; set; }
/// <summary>
/// The pattern's name; its levels, given inline (their ids) or by the table that lists them; the
/// table of its reward pools; and its milestone rewards.
/// </summary>
public string Name { get; set; }
public System.Collections.Generic.List<string> Levels { get; set; } = new System.Collections.Generic.List<string>();
public string LevelsTable { get; set; }
public string RewardPoolsTable { get; set; }
public MilestoneReward MilestoneRewards { get; set; }
}
}
