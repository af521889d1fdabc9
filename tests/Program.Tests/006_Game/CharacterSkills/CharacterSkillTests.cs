using System.Linq;
using Game.Characters;
using Game.CharacterSkills;
using Game.DataTables;
using Game.Scripts;
using Game.Scripts.CharacterSkills;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// The cluster a player's move collects charges the skill of the character that landed for
	/// the level (its load lands it, then starts it); a skill fires only on a full meter, then takes
	/// the board's largest colour of tiles and collects them as a skill does. A move past a full
	/// meter is kept as overcharge; a lone tile's move charges nothing. A character the level
	/// forces lands with its own object and plays with its skill.
	/// </summary>
	[Collection("Start")]
	public class CharacterSkillTests
	{
		/// <summary>
		/// A level whose scene holds the character chosen for it, its skill on its object (as its
		/// template makes it), and the spot it lands on, loaded: the character lands and the level
		/// starts; the level's meter is of the given size. A forced character is the level's own
		/// choice instead of the player's.
		/// </summary>
		internal static (GameLogic, DonaldSkill) LoadLevelWithSkill(GameApplication application, string id, int meter, bool forced = false)
		{
			var world = application.World;
			DonaldSkill skill = null;
			var logic = GameLogicTests.LoadLevel(application, 20, () =>
			{
				var hero = DataTableTests.AddTable<CharacterDataTable>(application, $"[ {{ \"Id\": \"{id}\" }} ]")[id];
				RewardFacadeTests.AddPlayer(application);
				var characters = new GameObject(world, "Characters");
				world.Root.AddChild(characters);
				var manager = characters.AddComponent<CharacterManager>();
				if (forced) manager.ForcedCharacter = hero; else manager.SelectedCharacter = hero;
				characters.AddComponent<SkillCharge>().NumTilesToChargeSkillAnyBall = meter;
				skill = CharacterFactory.Instance.GetCharacterObject(hero).AddComponent<DonaldSkill>();
				var landing = new GameObject(world, "Landing");
				characters.AddChild(landing);
				landing.AddComponent<CharacterLanding>();
			});
			return (logic, skill);
		}

		[Fact]
		public void APlayersClustersChargeTheSkillAndAFullMeterFiresItOnTheLargestColour()
		{
			GameRun.InWorld(application =>
			{
				var world = application.World;
				var (logic, skill) = LoadLevelWithSkill(application, "g10hero", 4);
				Assert.Same(skill, Game.Components.Find.First<CharacterManager>().Character.Skill);
				var tilesObject = new GameObject(world, "Tiles");
				logic.Level.GameObject.AddChild(tilesObject);
				tilesObject.AddComponent<TilesParent>();
				Tile Colour(Tile tile, string colour)
				{
					tile.GameObject.AddComponent<Game.Components.Tag>().TagName = colour;
					logic.Level.AddTile(tile);
					return tile;
				}
				var leaves = GameLogicTests.NewCluster(application, 3).Select(t => Colour(t, "leaf")).ToList();
				Tile Ball(int i)
				{
					var ball = new GameObject(world, "Berry" + i);
					ball.AddComponent<RigidBody2D>();
					ball.AddComponent<MaterialComponent>();
					return Colour(ball.AddComponent<Tile>(), "berry");
				}
				var berries = Enumerable.Range(0, 3).Select(Ball).ToList();
				var activated = 0;
				EventManager.Instance.OnSkillActivated += cluster => activated++;

				leaves[0].OnPointerDown();
				Assert.Equal(3, skill.SkillScore);
				skill.Prepare();
				Assert.Equal(0, activated);

				SkillCharge.ChargeSkill();
				skill.Prepare();

				Assert.Equal(1, activated);
				Assert.Equal(0, skill.SkillScore);
				Assert.Equal(CharacterSkill.CharacterSkillState.Idle, skill.State);
				Assert.All(berries, b => Assert.True(b.IsBeingCollectedBySkill && b.IsBeingCollected));
				Assert.False(leaves[1].IsBeingCollectedBySkill);
				GameLogicTests.RunCollections(leaves);
			});
		}

		[Fact]
		public void AForcedCharacterPlaysTheLevelWithItsSkill()
		{
			GameRun.InWorld(application =>
			{
				var (_, skill) = LoadLevelWithSkill(application, "g06forced", 4, forced: true);

				Assert.Same(skill, Game.Components.Find.First<CharacterManager>().Character?.Skill);
			});
		}

		[Fact]
		public void AMovePastAFullMeterOverchargesItAndALoneTilesMoveChargesNothing()
		{
			GameRun.InWorld(application =>
			{
				var (logic, skill) = LoadLevelWithSkill(application, "g10over", 2);

				GameLogicTests.NewTile(application.World, "Lone").OnPointerDown();
				Assert.Equal(0, skill.SkillScore);

				var tiles = GameLogicTests.NewCluster(application, 3);
				tiles[0].OnPointerDown();
				Assert.Equal((2, 1), (skill.SkillScore, skill.OverchargedSkillScore));
				Assert.Equal(18, logic.MovesCount);
				GameLogicTests.RunCollections(tiles);
			});
		}

		[Fact]
		public void OverchargingTheSkillFillsTheMeterAndKeepsAsMuchAgainAsOvercharge()
		{
			GameRun.InWorld(application =>
			{
				var (_, skill) = LoadLevelWithSkill(application, "g10overcharge", 3);

				SkillCharge.OverChargeSkill();

				Assert.Equal((3, 3), (skill.SkillScore, skill.OverchargedSkillScore));
			});
		}

		[Fact]
		public void AStoppedMeterNoLongerChargesOnAMove()
		{
			GameRun.InWorld(application =>
			{
				var (logic, skill) = LoadLevelWithSkill(application, "g10stop", 4);
				Game.Components.Find.First<SkillCharge>().Destroy();

				var tiles = GameLogicTests.NewCluster(application, 3);
				tiles[0].OnPointerDown();
				Assert.Equal(0, skill.SkillScore);
				GameLogicTests.RunCollections(tiles);
			});
		}
	}
}
