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
}
}
