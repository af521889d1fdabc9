/*
 * Reads a seeker skill row from JSON and checks how each "target_subtarget:chance" priority text
 * becomes a target, subtarget and chance.
 */
using Game.DataTables.Skills;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// A skill's row of the character table, read as the table loader reads rows: the seeker's
	/// priorities, written as "target_subtarget:chance".
	/// </summary>
	public class SkillDataTests
	{
		[Fact]
		public void SeekerPrioritiesKeepTheirTargetSubtargetAndChanceButNotTheGroups()
		{
			// Of the six priority texts, "Group:99" and "ObjectiveTileGroup:5" are dropped, so
			// four values remain in order.
			var seeker = JObject.Parse(@"{ ""Id"": ""seek"", ""TargetCount"": 3, ""SeekerPriority"": [
				""GoalAreaObjective:30"", ""ObjectiveTile_Red:22"", ""Group:99"", ""ObjectiveTileGroup:5"", ""Random:x"", ""Broken"" ] }")
				.ToObject<SeekerSkillData>();

			Assert.Equal(3, seeker.TargetCount);
			Assert.Equal(SkillUtils.SeekerSkillType, seeker.UI_SkillType);
			// An underscore splits target from subtarget; a non-numeric chance gives 0, and
			// "Broken", with no colon, leaves even the target empty.
			Assert.Collection(seeker.SeekerPriorityValues,
				first => Assert.Equal(("GoalAreaObjective", "", 30), (first.Target, first.SubTarget, first.Chance)),
				second => Assert.Equal(("ObjectiveTile", "Red", 22), (second.Target, second.SubTarget, second.Chance)),
				random => Assert.Equal(("Random", "", 0), (random.Target, random.SubTarget, random.Chance)),
				broken => Assert.Equal(("", "", 0), (broken.Target, broken.SubTarget, broken.Chance)));
		}
	}
}
