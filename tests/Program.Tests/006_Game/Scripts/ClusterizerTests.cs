/*
 * Checks that a clusterizer update leaves out the skill cluster of an inactive ability. The test
 * ability reports its activity from a field and does nothing when used. A level is loaded with a
 * character manager forced to a mini-map character that holds this ability, plus a clusterizer,
 * before one update runs.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Characters;
using Game.CharacterSkills;
using Game.DataTables;
using Game.Scripts;
using Game.Scripts.CharacterSkills;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// The clusterizer's update keeps the skill clusters of the character on the mini map: an
	/// ability that is not active shows none.
	/// </summary>
	[Collection("Start")]
	public class ClusterizerTests
	{
		/// <summary>
		/// An ability of a mini-map character, active or not as set.
		/// </summary>
		sealed class Ability : AbilityBase
		{
			/// <summary>
			/// Left false here, so AbilityIsActive and CanActivate both report the ability as
			/// inactive.
			/// </summary>
			public bool Active;

			public override bool AbilityIsActive() => Active;

			public override bool CanActivate() => Active;

			public override void ActivateSkill(Cluster cluster)
			{
			}

			public override IEnumerable<Tile> GetAffectedTiles() => Enumerable.Empty<Tile>();

			public override EndingAction GetActionOnEnd(Tile tile) => default;
		}

		[Fact]
		public void AnInactiveAbilityShowsNoSkillCluster()
		{
			GameRun.InWorld(application =>
			{
				var world = application.World;
				var ability = new GameObject(world, "Ability").AddComponent<Ability>();
				// A cluster is set anyway, so the assert shows it is skipped for being inactive,
				// not for lacking a cluster.
				ability.ClusterForVFX = new Cluster(Time.Zero, ClusterProviderType.OnTapCluster, GameLogicTests.NewTile(world, "Leaf"));
				// LoadLevel invokes this before running out its load coroutine, so these objects
				// exist as the level loads.
				GameLogicTests.LoadLevel(application, 20, () =>
				{
					RewardFacadeTests.AddPlayer(application);
					var characters = new GameObject(world, "Characters");
					world.Root.AddChild(characters);
					var mini = new MiniMapData { Id = "g22mini", IsACTIVED = true, Skills = new List<CharacterSkillBase> { ability } };
					characters.AddComponent<CharacterManager>().ForcedCharacter = mini;
					CharacterFactory.Instance.GetCharacterObject(mini).AddComponent<DonaldSkill>();
					var clusterizerObject = new GameObject(world, "Clusterizer");
					world.Root.AddChild(clusterizerObject);
					clusterizerObject.AddComponent<Clusterizer>();
				});
				var clusterizer = Game.Components.Find.First<Clusterizer>();
				// Confirms the forced character was taken up; without it, an empty result would
				// prove nothing.
				Assert.NotNull(Game.Components.Find.First<CharacterManager>().Character);

				clusterizer.OnUpdate();

				Assert.DoesNotContain(ability, clusterizer.SkillClusters.Keys);
			});
		}
	}
}
