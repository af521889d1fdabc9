using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;
namespace Game.DataTables {
public class RewardPoolData : GenericElement<string>, Game.Rewards.IReward {
public RewardPoolData() {
}

public RewardPoolData(string id, int amount) {
	this.Id = id;
	this.Amount = amount;
}

public string Id { get; set; }
/// <summary>
/// The public int reads and writes through the Pint-typed backing property.
/// </summary>
public int Amount { get { return this.Private_amount; } set { this.Private_amount = value; } }
Pint Private_amount { get; set; }
/// <summary>
/// The milestone rewards of the post-progress pattern the pool was made for.
/// </summary>
public MilestoneReward MilestoneReward { get; set; }
}
}
